// Stand-in for the outside MCUInterface library: the USB link to the evaluation board's MCU. No
// board is attached here, so every link talks to the SimulatedBoard of its MCU identifier.

namespace MCUInterface
{
    /// <summary>
    /// Each reply is a status byte (0 for success) followed by receiveLength data bytes.
    /// </summary>
    public class F32xMCUCommunication
    {
        public enum CommunicationModeType
        {
            SPI_MODE,
            I2C_MODE,
            SINGLE_WIRE_MODE,
            SMB_dbg
        }

        public enum ConnectedControllerStringOption
        {
            ConnectedToSILabsMCUBoardNoSiMcuSerialNumbers
        }

        private SimulatedBoard _board;
        private CommunicationModeType _mode;

        public CommunicationModeType CommunicationWithDUTMode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public void Open(string mcuIdentifier)
        {
            _board = SimulatedBoard.Get(mcuIdentifier);
        }

        public void Open(string mcuIdentifier, ConnectedControllerStringOption option)
        {
            Open(mcuIdentifier);
        }

        public void Close()
        {
            _board = null;
        }

        public byte[] CommunicateWithDUT(byte command, byte data)
        {
            return CommunicateWithDUT(command, data, 1);
        }

        public byte[] CommunicateWithDUT(byte command, byte data, int receiveLength)
        {
            return Board.Chip(_mode == CommunicationModeType.I2C_MODE, command, data, receiveLength);
        }

        public byte[] CommunicateWithSlaveDevice(byte slaveAddress, ref byte[] transmit, int receiveLength)
        {
            return CommunicateWithSlaveDevice(slaveAddress, ref transmit, receiveLength, 100);
        }

        public byte[] CommunicateWithSlaveDevice(byte slaveAddress, ref byte[] transmit, int receiveLength, int timeoutMs)
        {
            return Board.SlaveDevice(slaveAddress, transmit, receiveLength);
        }

        public float QueryMicrocodeVersion()
        {
            return Board.FirmwareVersion;
        }

        public byte[] DoUSBTransaction(byte[] transmit, int receiveLength, int timeoutMs)
        {
            return Board.UsbCommand(transmit, receiveLength);
        }

        private SimulatedBoard Board
        {
            get
            {
                if (_board == null)
                    throw new CommunicationException("The link to the MCU is not open.");
                return _board;
            }
        }
    }
}
