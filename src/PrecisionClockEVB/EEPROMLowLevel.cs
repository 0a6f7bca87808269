/*
 * Reads and writes single EEPROM bytes over the MCU link at a settable slave address, and sends
 * the command that applies a written image. The 512 addresses are split into two 256-byte halves,
 * and the command byte selects the half while a second byte gives the low address. Writes are
 * checked against the byte the device echoes back, and every command needs Open to have been
 * called first.
 */
using System;
using MCUInterface;

namespace PrecisionClockEVB
{
    public class EEPROMLowLevel
    {
        private F32xMCUCommunication mcu;
        private byte slaveAddr;

        public EEPROMLowLevel()
        {
            mcu = new F32xMCUCommunication();
            // The slave address stays 0 until it is set; both EEPROM constructors set it.
            slaveAddr = 0;
        }

        public void Open()
        {
            Open("Precision Clock EVB");
        }

        public void Open(string mcuIdentifier)
        {
            mcu.Open(mcuIdentifier);
        }

        public void Close()
        {
            mcu.Close();
        }

        public byte SlaveAddress
        {
            get { return slaveAddr; }
            set { slaveAddr = value; }
        }

        /// <summary>
        /// Sends the single command byte 0xAA and expects no reply bytes. Any exception, including
        /// a closed link, is turned into false instead of being thrown.
        /// </summary>
        public bool ApplyImage()
        {
            byte[] command = new byte [] {0xAA };
            try
            {
                mcu.CommunicateWithSlaveDevice(slaveAddr, ref command, 0, 100);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Addresses 0 to 255 use command 0x02 and addresses 256 to 511 use 0x0A, with only the low
        /// byte sent. For example, 0x1F3 goes out as 0x0A, 0xF3. The reply must be exactly two
        /// bytes, and the byte at index 1 must equal the data written.
        /// </summary>
        public void WriteEEPROMRegister(short address, byte data)
        {
            if ((address < 0) || (address > 511))
                throw new ArgumentOutOfRangeException("address", "WriteEEPROMRegister: The EEPROM address is either negative or too large. address range =  0 to 511");
            byte low    = 0;
            byte command= 0;

            if (address > 0xFF)
            {
                low = (byte)(address & 0xFF);
                command = 0xA;
            }
            else
            {
                low = (byte)address;
                command = 0x2;
            }

            byte[] sendData = new byte[] { command, low, data };
            byte[] retVal = mcu.CommunicateWithSlaveDevice(slaveAddr, ref sendData, 1, 100);

            if (retVal.Length == 2)
            {
                if (retVal[1] != data)
                    throw new CommunicationException("WriteEEPROMRegister: The returned data does not equal the sent data. returned data = " + retVal[1].ToString("X"));
            }
            else
                throw new CommunicationException("WriteEEPROMRegister: Did not receive enough data from the device. requested = 2, received = " + retVal.Length.ToString());
        }

        /// <summary>
        /// Read commands are the matching write command plus one: 0x03 for the lower half and 0x0B
        /// for the upper half. The data comes back at index 1 of a reply that must be exactly two
        /// bytes.
        /// </summary>
        public byte ReadEEPROMRegister(short address)
        {
            if ((address < 0) || (address > 511))
                throw new ArgumentOutOfRangeException("address", "WriteEEPROMRegister: The EEPROM address is either negative or too large. address range =  0 to 511");
            
            byte low = 0;
            byte command = 0;

            if (address > 0xFF)
            {
                low = (byte) (address & 0xFF);
                command = 0xA + 1;
            }
            else
            {
                low = (byte)address;
                command = 0x2 + 1;
            }

            byte[] sendData = new byte[] {command, low };
            byte[] retVal = mcu.CommunicateWithSlaveDevice(slaveAddr, ref sendData, 1, 100);

            if (retVal.Length == 2)
                return retVal[1];
            else
                throw new CommunicationException("WriteEEPROMRegister: Did not receive enough data from the device. requested = 2, received = " + retVal.Length.ToString());

        }

    }
}
