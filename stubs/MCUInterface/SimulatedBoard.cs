// Stand-in for the evaluation board itself (device stand-in, not the real hardware): a board in
// memory, one for each MCU identifier, kept for the life of the process. It holds the clock chip's
// 256 registers, the 512-byte boot EEPROM, the CPLD's 32 registers and the two serial number devices,
// and answers the commands the library sends to them.
using System;
using System.Collections.Generic;

namespace MCUInterface
{
    internal class SimulatedBoard
    {
        /// <summary>
        /// Slave addresses: the EEPROM at 0, the serial number devices of the chip and the board at 1
        /// and 2, the CPLD's registers 1 to 32 at 8 to 39. Any other address reaches the clock chip.
        /// </summary>
        private const byte EEPROM_ADDRESS = 0;
        private const byte DUT_SERIAL_NUMBER_ADDRESS = 1;
        private const byte EVB_SERIAL_NUMBER_ADDRESS = 2;
        private const byte CPLD_FIRST_ADDRESS = 8;
        private const int CPLD_REGISTER_COUNT = 32;
        /// <summary>
        /// CPLD register 15 holds the CPLD's build info (revision 3, signal image) and ignores writes.
        /// </summary>
        private const byte CPLD_BUILD_INFO_REGISTER = 15;
        private const byte CPLD_BUILD_INFO = 0x23;
        /// <summary>
        /// In I2C mode the clock chip answers only once the MCU has been given its I2C address.
        /// </summary>
        private const int CHIP_I2C_ADDRESS = 0x68;
        private static readonly byte[] DUT_SERIAL_NUMBER = { 0x00, 0x00, 0x12, 0x34, 0x56, 0x78 };
        private static readonly byte[] EVB_SERIAL_NUMBER = { 0xA1, 0xB2, 0xC3, 0xD4, 0xE5, 0xF6 };

        private static Dictionary<string, SimulatedBoard> _boards = new Dictionary<string, SimulatedBoard>();

        private byte[] _chip = new byte[256];
        private byte _chipAddress;
        private int _i2cAddress = -1;
        private byte[] _eeprom = new byte[512];
        private byte[] _cpld = new byte[CPLD_REGISTER_COUNT + 1];

        private SimulatedBoard()
        {
            for (int i = 0; i < _eeprom.Length; i++)
                _eeprom[i] = 0xFF;
            _cpld[CPLD_BUILD_INFO_REGISTER] = CPLD_BUILD_INFO;
        }

        internal static SimulatedBoard Get(string mcuIdentifier)
        {
            lock (_boards)
            {
                SimulatedBoard board;
                if (!_boards.TryGetValue(mcuIdentifier, out board))
                {
                    board = new SimulatedBoard();
                    _boards.Add(mcuIdentifier, board);
                }
                return board;
            }
        }

        internal float FirmwareVersion
        {
            get { return 3.1f; }
        }

        /// <summary>
        /// The clock chip's commands: set address 00h, write 40h, write and increment 60h, read 80h,
        /// read and increment A0h, set the I2C slave address FFh.
        /// </summary>
        internal byte[] Chip(bool i2c, byte command, byte data, int receiveLength)
        {
            lock (this)
            {
                if (command == 0xFF)
                {
                    _i2cAddress = data;
                    return Reply(receiveLength, data);
                }
                if (i2c && _i2cAddress != CHIP_I2C_ADDRESS)
                    throw new CommunicationException(1, "No device acknowledged the I2C address " + _i2cAddress.ToString());
                switch (command)
                {
                    case 0x00: _chipAddress = data; break;
                    case 0x40: _chip[_chipAddress] = data; break;
                    case 0x60: _chip[_chipAddress++] = data; break;
                    case 0x80: data = _chip[_chipAddress]; break;
                    case 0xA0: data = _chip[_chipAddress++]; break;
                    default: throw new CommunicationException(2, "Unknown chip command " + command.ToString("X") + "h");
                }
                return Reply(receiveLength, data);
            }
        }

        internal byte[] SlaveDevice(byte slaveAddress, byte[] transmit, int receiveLength)
        {
            lock (this)
            {
                if (slaveAddress == DUT_SERIAL_NUMBER_ADDRESS)
                    return Reply(receiveLength, DUT_SERIAL_NUMBER);
                if (slaveAddress == EVB_SERIAL_NUMBER_ADDRESS)
                    return Reply(receiveLength, EVB_SERIAL_NUMBER);
                if (transmit == null || transmit.Length == 0)
                    throw new CommunicationException(1, "No device answered a plain read at slave address " + slaveAddress.ToString());
                if (slaveAddress == EEPROM_ADDRESS)
                    return Eeprom(transmit, receiveLength);
                if (slaveAddress >= CPLD_FIRST_ADDRESS && slaveAddress < CPLD_FIRST_ADDRESS + CPLD_REGISTER_COUNT)
                    return Cpld(slaveAddress - CPLD_FIRST_ADDRESS + 1, transmit, receiveLength);
                return Chip(false, transmit[0], transmit[1], receiveLength);
            }
        }

        /// <summary>
        /// Only the MCAL command (50h) is known; it answers with a status.
        /// </summary>
        internal byte[] UsbCommand(byte[] transmit, int receiveLength)
        {
            if (transmit[0] != 0x50)
                throw new CommunicationException(2, "Unknown USB command " + transmit[0].ToString("X") + "h");
            return Reply(0);
        }

        /// <summary>
        /// 02h and 0Ah write the lower and upper half and echo the data, 03h and 0Bh read them, AAh
        /// applies the image.
        /// </summary>
        private byte[] Eeprom(byte[] transmit, int receiveLength)
        {
            switch (transmit[0])
            {
                case 0x02: _eeprom[transmit[1]] = transmit[2]; return Reply(receiveLength, transmit[2]);
                case 0x0A: _eeprom[0x100 + transmit[1]] = transmit[2]; return Reply(receiveLength, transmit[2]);
                case 0x03: return Reply(receiveLength, _eeprom[transmit[1]]);
                case 0x0B: return Reply(receiveLength, _eeprom[0x100 + transmit[1]]);
                case 0xAA: ApplyImage(); return Reply(receiveLength);
                default: throw new CommunicationException(2, "Unknown EEPROM command " + transmit[0].ToString("X") + "h");
            }
        }

        /// <summary>
        /// Programs the CPLD from the 15 register pairs at bytes 24 to 53 and the chip from the
        /// pairs from byte 54 on, as many as byte 23 counts.
        /// </summary>
        private void ApplyImage()
        {
            for (int i = 24; i < 54; i += 2)
                WriteCpld(_eeprom[i], _eeprom[i + 1]);
            for (int i = 54; i < 54 + 2 * _eeprom[23] && i + 1 < _eeprom.Length; i += 2)
                _chip[_eeprom[i]] = _eeprom[i + 1];
        }

        /// <summary>
        /// 40h sets bits, 41h clears bits, 43h writes, 44h queries; each reply holds the register.
        /// </summary>
        private byte[] Cpld(int register, byte[] transmit, int receiveLength)
        {
            switch (transmit[0])
            {
                case 0x40: WriteCpld(register, _cpld[register] | transmit[1]); break;
                case 0x41: WriteCpld(register, _cpld[register] & ~transmit[1]); break;
                case 0x43: WriteCpld(register, transmit[1]); break;
                case 0x44: break;
                default: throw new CommunicationException(2, "Unknown CPLD command " + transmit[0].ToString("X") + "h");
            }
            return Reply(receiveLength, _cpld[register]);
        }

        private void WriteCpld(int register, int value)
        {
            if (register >= 1 && register <= CPLD_REGISTER_COUNT && register != CPLD_BUILD_INFO_REGISTER)
                _cpld[register] = (byte)value;
        }

        private static byte[] Reply(int receiveLength, params byte[] data)
        {
            byte[] reply = new byte[1 + receiveLength];
            Array.Copy(data, 0, reply, 1, Math.Min(data.Length, receiveLength));
            return reply;
        }
    }
}
