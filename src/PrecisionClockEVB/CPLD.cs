/*
 * Reads and writes the CPLD registers on the evaluation board through an MCU link, which Open must
 * set up before any register command and Close releases. Each command sends a command byte, plus a
 * mask or data byte for writes, to slave address register + 7 and logs the status and data bytes
 * that come back. Failures that carry the DUT error text are ignored by the write commands but
 * rethrown by the query, with the command code added. On top of these calls sit a register-map
 * load from a text file, a dump of registers 1 to 32 to a file, and decoding of the build-info
 * register.
 */
using System;
using MCUInterface;

namespace PrecisionClockEVB
{
    public class CPLD
    {
        /// <summary>
        /// CPLD register r is reached at slave address r + ADDR_DELTA, so register 8 goes to slave
        /// address 15.
        /// </summary>
        private const byte ADDR_DELTA = 7;
        public const byte START_ADDR  = 1;
        public const byte CPLD_REGISTER_COUNT = 32;
        private const byte CPLD_CMD_SET   = 0x40;
        private const byte CPLD_CMD_CLEAR = 0x41;
        private const byte CPLD_CMD_WRITE = 0x43;
        private const byte CPLD_CMD_QUERY = 0x44;
        private const string ERROR_STRING = "error code from DUT";
        private MCUInterface.F32xMCUCommunication mcu;

        public CPLD()
        {
            mcu = new F32xMCUCommunication();
        }

        public void Open()
        {
            mcu.Open("Precision Clock EVB", F32xMCUCommunication.ConnectedControllerStringOption.ConnectedToSILabsMCUBoardNoSiMcuSerialNumbers);
        }

        public void Open(string mcuIdentifier)
        {
            mcu.Open(mcuIdentifier);
            LogStatus("CPLD device communication opened with " + mcuIdentifier);
        }

        public void Close()
        {
            mcu.Close();
        }

        /// <summary>
        /// Register 0 is rejected before anything is sent. The reply is read as status at index 0
        /// and data at index 1, and both go to the status log.
        /// </summary>
        public void SetDigitalBits(byte address, byte mask)
        {
            if (address == 0)
                throw new CommunicationException("CPLD address cannot be zero");
            try
            {
                byte[] command = new byte[] { CPLD_CMD_SET, mask };
                byte[] retVal = mcu.CommunicateWithSlaveDevice((byte)(address + ADDR_DELTA), ref command, 1,100);
                LogStatus("CPLD Command-SetDigitalBits (40h),Data-" + retVal[1].ToString("x") + "h,Return status-" + retVal[0].ToString());
            }
            catch (CommunicationException comX)
            {
                // A failure whose message contains the DUT error text is dropped, so the call
                // returns as if it succeeded. Any other failure is rethrown with the command code
                // in front.
                if (comX.Message.IndexOf(ERROR_STRING) < 0)
                    throw new CommunicationException(comX.Status, "SetDigitalBits (" + CPLD_CMD_SET.ToString("X") + "h) error. " + comX.Message);
            }
        }

        /// <summary>
        /// Works like SetDigitalBits, but sends the clear command, so bits set in mask are cleared
        /// and the others are left as they are.
        /// </summary>
        public void ClearDigitalBits(byte address, byte mask)
        {
            if (address == 0)
                throw new CommunicationException("CPLD address cannot be zero");
            try 
            {
                byte[] command = new byte[] { CPLD_CMD_CLEAR, mask };
                byte[] retVal = mcu.CommunicateWithSlaveDevice((byte)(address + ADDR_DELTA), ref command, 1,100);
                LogStatus("CPLD Command-ClearDigitalBits (41h),Data-" + retVal[1].ToString("x") + "h,Return status-" + retVal[0].ToString());
            }
            catch (CommunicationException comX)
            {
                if (comX.Message.IndexOf(ERROR_STRING) < 0)
                    throw new CommunicationException(comX.Status, "ClearDigitalBits (" + CPLD_CMD_CLEAR.ToString("X") + "h) error. " + comX.Message);
            }
        }

        /// <summary>
        /// Writes the whole byte to the register instead of changing only the masked bits, and
        /// passes DUT errors over in the same way as the bit commands.
        /// </summary>
        public void WriteDigitalIOPort(byte address, byte data)
        {
            if (address == 0)
                throw new CommunicationException("CPLD address cannot be zero");
            try
            {
                byte[] command = new byte[] { CPLD_CMD_WRITE, data };
                byte[] retVal = mcu.CommunicateWithSlaveDevice((byte)(address + ADDR_DELTA), ref command, 1,100);
                LogStatus("CPLD Command-WriteDigitalIOPort (43h),Data-" + retVal[1].ToString("x") + "h,Return status-" + retVal[0].ToString());
            }
            catch (CommunicationException comX)
            {
                if (comX.Message.IndexOf(ERROR_STRING) < 0)
                    throw new CommunicationException(comX.Status, "WriteDigitalIOPort (" + CPLD_CMD_WRITE.ToString("X") + "h) error. " + comX.Message);
            }
        }

        public byte QueryDigitalIOPort(byte address)
        {
            if (address == 0)
                throw new CommunicationException("CPLD address cannot be zero");
            try
            {
                // Only the command byte is sent, because a query carries no data.
                byte[] command = new byte[] { CPLD_CMD_QUERY };
                byte[] retVal = mcu.CommunicateWithSlaveDevice((byte)(address + ADDR_DELTA), ref command, 1,100);
                LogStatus("CPLD Command-QueryDigitalIOPort (44h),Data-" + retVal[1].ToString("x") + "h,Return status-" + retVal[0].ToString());
                // Only the data byte at index 1 is returned. Unlike the write commands, which let an
                // error code from the DUT pass, every communication failure here is rethrown with
                // the command code added.
                return retVal[1];
            }
            catch (CommunicationException comX)
            {
                throw new CommunicationException(comX.Status, "QueryDigitalIOPort (" + CPLD_CMD_QUERY.ToString("X") + "h) error. " + comX.Message);
            }
        }

        /// <summary>
        /// Entries are written in file order, one WriteDigitalIOPort call each, so any entry at
        /// address 0 throws and stops the load partway through.
        /// </summary>
        public void ReadRegisterMapFile(string fileName)
        {
            RegisterMap registerMap = DUTBase.GenericReadRegisterMapTextFile(fileName);  // just calls a static method
  
            for (int i = 0; i < registerMap.Count; i++)
                WriteDigitalIOPort(registerMap.Address(i), registerMap.Register(i));
        }

        public void WriteRegisterMapFile(string fileName)
        {
            RegisterMap registerMap = new RegisterMap(true);

            // Queries registers 1 to 32 inclusive, which is 32 reads. A failed read throws before
            // the file is written, so no partial file is produced.
            for (int i = START_ADDR; i <= CPLD_REGISTER_COUNT; i++)
                registerMap.AddRegister((byte)i, this.QueryDigitalIOPort((byte)i));

            registerMap.WriteRegisterMapTextFile(fileName);

        }

        public string ReadBuildInfo()
        {
            // Register 15 holds the build info: the low nibble is the revision and the high nibble
            // the image type. For example, 0x23 gives "Revision: 3 Image type: signal".
            byte buildInfo = QueryDigitalIOPort(15);
            byte rev       = (byte) (buildInfo & 0x0F);
            byte typeVal   = (byte) ((buildInfo & 0xF0) >> 4);
            string typeStr;

            switch (typeVal)
            {
                case 0x00: typeStr = "special"; break;
                case 0x01: typeStr = "MCU";break;
                case 0x02: typeStr = "signal"; break;
                case 0x03: typeStr = "customer"; break;
                // Type codes 4 to 15 have no name and are shown as a decimal number.
                default: typeStr = typeVal.ToString(); break;
            }
            return "Revision: " + rev.ToString() + " Image type: " + typeStr;
        }

        /// <summary>
        /// All status lines from this class go to the shared StatusLogFile.
        /// </summary>
        private void LogStatus(string message)
        {
            StatusLogFile.WriteLine(message);
        }
    }
}
