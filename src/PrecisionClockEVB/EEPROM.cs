/*
 * Builds, writes and reads the configuration EEPROM image of the evaluation board.
 * CreateImageForMCUControlledDevice starts from a blank map embedded in the assembly, then fills
 * in the board type, the DUT register pairs, a fixed tail, pair counts and an XOR checksum.
 * WriteImage then writes that map entry by entry through EEPROMLowLevel and applies it. Every
 * public access opens the MCU link by its identifier and closes it in a finally block, so no
 * connection stays open between calls.
 */
using System;

using MCUInterface;
using FrequencyPlanner;

namespace PrecisionClockEVB
{
    public class EEPROM
    {
        /// <summary>
        /// Defines all of the EVB variations.
        /// </summary>
        public enum EVBType
        {
            Not_Connected       = 0,
            TQFP_Engineering    = 1,
            QFN_Engineering     = 2,
            Si5367_68_Customer  = 3,
            Si5325_26_Customer  = 4,
            Si5365_66_Customer  = 5,
            Si5322_23_Customer  = 6,
            Si5316_Customer     = 7,
            /// <summary>
            /// Code 9 is declared out of numeric order. ReadEVBVersion also returns it for codes 0
            /// and above 11, as well as for a stored 9.
            /// </summary>
            EVB_Info_Not_Available  = 9,
            Si5319_Customer         = 8,
            Si5324_Customer         = 10,
            Si5369_Customer         = 11
        }

        /// <summary>
        /// Specifies the EVB type when calling CreateImageForMCUControlledDevice.
        /// chipType specifies that only MCU-controlled chips can be used to define the parameter.
        /// </summary>
        public class EEPROMMapArgs
        {
            /// <summary>
            /// curEvbType is written to EEPROM byte 7. dutMap must hold at least one entry, because
            /// its first pair is read directly by index 0.
            /// </summary>
            public EVBType curEvbType;
            public PrecisionClock.ChipTypeOption chipType;
            public RegisterMap dutMap;
        }

        /// <summary>
        /// Added to the DUT pair count before it is stored in EEPROM byte 21.
        /// </summary>
        private const byte CPLD_PAIR_COUNT  = 15;
        private const byte CPLD_REG_START   = 24;
        private string _mcuId;
        private EEPROMLowLevel _eeprom;

        /// <summary>
        /// Constructor using the default value for the mcu unit's serial number.
        /// </summary>
        public EEPROM()
        {
            _mcuId = "Precision Clock EVB";
            _eeprom = new EEPROMLowLevel();
            _eeprom.SlaveAddress = Identifier.EEPROM_ADDRESS;
        }

        public EEPROM(string mcuIdentifier, byte slaveAddress)
        {
            _mcuId = mcuIdentifier;
            _eeprom = new EEPROMLowLevel();
            _eeprom.SlaveAddress = slaveAddress;
        }


        public RegisterMap CreateImageForMCUControlledDevice(EEPROMMapArgs args)
        {
            // Rejects chip type None and the four listed non-MCU-controlled types; every other
            // chip type is let through.
            if ((args.chipType == PrecisionClock.ChipTypeOption.None) || (args.chipType == PrecisionClock.ChipTypeOption.Si5322) ||
                (args.chipType == PrecisionClock.ChipTypeOption.Si5323) || (args.chipType == PrecisionClock.ChipTypeOption.Si5365) ||
                (args.chipType == PrecisionClock.ChipTypeOption.Si5366))
                throw new ArgumentOutOfRangeException("EEPROMMapArgs.chipType","Only MCU-controlled clock devices can be used to generate an EEPROM map.");

            RegisterMap rMap = null;

            // The DUT register pairs are written from EEPROM address 54 onward, and startAddr
            // keeps that start so the pair count can be derived later.
            byte addr = 54;
            byte startAddr = addr;

            try
            {
                // The blank map comes from an embedded resource in the assembly that defines
                // Identifier, and every later SetRegister call overwrites bytes of it.
                rMap = new RegisterMap
                (
                    System.Reflection.Assembly.GetAssembly(new Identifier().GetType()).GetManifestResourceStream("PrecisionClockEVB.blank_EEPROM_map.txt"),
                    true
                );
            }
            catch (CommunicationException ex)
            {
                throw ex;
            }
            rMap.SetRegister(7, (byte)args.curEvbType);

            // For this one chip type, EEPROM bytes 28 and 29 are set to 0x07 and 0xFF.
            if (args.chipType == PrecisionClock.ChipTypeOption.Si5319)
            {
                rMap.SetRegister(8+20, 0x7);
                rMap.SetRegister(9+20, 0xff);
            }

            // The first DUT pair is written here and then again by the loop, which also starts at
            // index 0, and once more after it. For a 3-entry map this gives the first pair at
            // 54-55, all three pairs at 56-61, the first pair again at 62-63 and 0x88, 0x40, 0x88,
            // 0x40 at 64-67.
            rMap.SetRegister(addr++,args.dutMap.Address(0));  // combines addr++ operations with rMap.SetRegister
            rMap.SetRegister(addr++,args.dutMap.Register(0));  // combines addr++ operations with rMap.SetRegister
            for (int i = 0; i< args.dutMap.Count; i++)
            {   // combines addr++ operations with rMap.SetRegister
                rMap.SetRegister(addr++,args.dutMap.Address(i));
                rMap.SetRegister(addr++,args.dutMap.Register(i));
            }
             
            rMap.SetRegister(addr++, args.dutMap.Address(0)); //combines addr++ operations with rMap.SetRegister

            rMap.SetRegister(addr++, args.dutMap.Register(0));//combines addr++ operations with rMap.SetRegister
            rMap.SetRegister(addr++, 0x88);//combines addr++ operations with rMap.SetRegister
            rMap.SetRegister(addr++, 0x40);//combines addr++ operations with rMap.SetRegister
            rMap.SetRegister(addr++, 0x88);//combines addr++ operations with rMap.SetRegister

            rMap.SetRegister(addr,   0x40);
            // Register 1 gets the low byte of the address the map holds at index addr, which is
            // the last byte filled, and register 2 is cleared.
            rMap.SetRegister(1, (byte)(rMap.Address(addr) & 0xFF));
            rMap.SetRegister(2, 0x00 );
            // addr is on the final byte, so with a 3-entry map it ends at 67 and pairCount is
            // (67 + 1 - 54) / 2 = 7.
            byte pairCount = (byte) ((addr + 1 - startAddr) / 2);
            // With a pair count of 7, byte 21 gets 7 + 15 = 22 and byte 23 gets 7.
            rMap.SetRegister(21, (byte) (pairCount + CPLD_PAIR_COUNT));
            rMap.SetRegister(23, pairCount);

            // The checksum is computed last, so it covers every other byte already set.
            rMap.SetRegister(0, RunCheckSum(rMap, addr));

            return rMap;
        }

        /// <summary>
        /// XORs the registers at map indices 1 to Count - 1, leaving index 0 out because that is
        /// where the result is stored. For example, bytes 0x12 and 0x34 give 0x26.
        /// </summary>
        static byte RunCheckSum(RegisterMap eepromMap, int maxAddress)
        {
            byte retVal = 0;

            for (int i = 1; i < eepromMap.Count; i++)   // address zero contains the check sum, not included in the calculation.
                retVal = (byte)(retVal ^ eepromMap.Register(i));

            return retVal;
        }

        /// <summary>
        /// Writes each entry in map order, and each write is checked against its echo at the lower
        /// level. The image is then applied, and a false result becomes a CommunicationException.
        /// Close runs even when a write fails partway through, which can leave the EEPROM only
        /// partly written.
        /// </summary>
        public void WriteImage(RegisterMap eMap)
        {
            try
            {
                    _eeprom.Open(_mcuId);
                    for (int i = 0; i < eMap.Count; i++)
                        _eeprom.WriteEEPROMRegister(eMap.Address(i), eMap.Register(i));
                    if (!_eeprom.ApplyImage())
                        throw new CommunicationException("WriteImage: The EEPROM image could not be applied.");
            }
            catch (CommunicationException coX)
            {
                throw coX;
            }
            finally { _eeprom.Close(); }
        }

        /// <summary>
        /// Reads EEPROM byte 7. Codes 0 and above 11 map to EVB_Info_Not_Available, and codes 1 to
        /// 11 are cast straight to the enum.
        /// </summary>
        public EVBType ReadEVBVersion()
        {
            try
            {
                _eeprom.Open(_mcuId);
                byte revCode = _eeprom.ReadEEPROMRegister(7);
                if (revCode == 0 || revCode > 11)
                    return EVBType.EVB_Info_Not_Available;
                return (EVBType)revCode;
            }
            catch (CommunicationException coX)
            {
                throw coX;
            }
            finally { _eeprom.Close(); }
        }

        /// <summary>
        /// Codes 0 and 9, and any code above 11, match no case and return an empty string.
        /// </summary>
        public string ReadVersion()
        {
            try
            {
                _eeprom.Open(_mcuId);
                byte revCode = _eeprom.ReadEEPROMRegister(7);
                byte hw1 = _eeprom.ReadEEPROMRegister(8);
                byte hw2 = _eeprom.ReadEEPROMRegister(9);

                string versionStr = "";
                switch(revCode)
                {
                    case 0x01: versionStr = "TQFP Engineering Board"; break;
                    case 0x02: versionStr = "QFN Engineering Board"; break;
                    case 0x03: versionStr = "Si5367/68 Customer Board"; break;
                    case 0x04: versionStr = "Si5325/26 Customer Board"; break;
                    case 0x05: versionStr = "Si5365/66 Customer Board"; break;
                    case 0x06: versionStr = "Si5322/23 Customer Board"; break;
                    case 0x07: versionStr = "Si5316 Customer Board"; break;
                    case 0x08: versionStr = "Si5319 Customer Board"; break;
                    case 0x0A: versionStr = "Si5324 Customer Board"; break;
                    case 0x0B: versionStr = "Si5369 Customer Board"; break;
                }
                return versionStr; 
            }
            catch (CommunicationException coX)
            {
                throw coX;
            }
            finally { _eeprom.Close(); }
        }

        /// <summary>
        /// Each single-register call opens and closes the link itself, so many calls in a row each
        /// pay for a new connection.
        /// </summary>
        public void WriteRegister(short address, byte data)
        {
            try
            {
                _eeprom.Open(_mcuId);
                _eeprom.WriteEEPROMRegister(address, data);
            }
            catch (CommunicationException coX)
            {
                throw coX;
            }
            finally { _eeprom.Close(); }
        }

        public byte ReadRegister(short address)
        {
            try
            {
                _eeprom.Open(_mcuId);
                return _eeprom.ReadEEPROMRegister(address);
            }
            catch (CommunicationException coX)
            {
                throw coX;
            }
            finally { _eeprom.Close(); }
        }
    }

}
