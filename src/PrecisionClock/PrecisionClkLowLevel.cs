using System;
using MCUInterface;
using System.Runtime.InteropServices;

namespace PrecisionClock
{
  /// <summary>
  /// This class inherits from the iLowLevelController interface. The methods defined in this interface
  /// will be implemented in this class.
  /// </summary>
  public class PrecisionClkLowLevel : ILowLevelController
  {
    #region Fields
    /// <summary>
    /// Command bytes for the chip. Read, write and SetAddress go through these.
    /// CMD_SET_I2C_SLAVE_ADDR is sent only in I2C mode.
    /// </summary>
    private const byte CMD_READ = 0x80;
    private const byte CMD_READINC = 0xA0;
    private const byte CMD_WRITE = 0x40;
    private const byte CMD_WRITEINC = 0x60;
    private const byte CMD_SETADDR = 0x00;
    private const byte CMD_SET_I2C_SLAVE_ADDR = 0xFF;

    private F32xMCUCommunication _usbMcu;
    /// <summary>
    /// -1 means no slave device was given. Read, write and SetAddress use the slave-device path
    /// only when this is above 0, so 0 and -1 both go directly to the chip through
    /// CommunicateWithDUT.
    /// </summary>
    private int _slaveAddress;
    /// <summary>
    /// Stays -1 until the caller sets it. Open in I2C mode throws while it is still negative.
    /// </summary>
    public int I2C_ADDRESS;
    #endregion

    #region Properties
    public F32xMCUCommunication.CommunicationModeType CommunicationMode
    {
      get
      {
        return _usbMcu.CommunicationWithDUTMode;
      }
      set
      {
        //Precision clock EVB is not compatible with single wire mode.
        if (value == F32xMCUCommunication.CommunicationModeType.SINGLE_WIRE_MODE)
          throw new ArgumentOutOfRangeException("communication mode", "The communication mode for Precision Clock devices cannot be single wire.");
        //If slave address is 0 or greater, then the device was probably open in SPI mode
        //We cannot use the I2C mode in this case. 
        if (_slaveAddress > -1 && value == F32xMCUCommunication.CommunicationModeType.I2C_MODE)
          throw new ArgumentOutOfRangeException("communication mode", "The communication mode cannot be I2C and use the device as an MCU communication protocol device.");
        _usbMcu.CommunicationWithDUTMode = value;
      }
    }

    #endregion 


    #region Constructor

    /// <summary>
    /// Initializes the communication object.
    /// </summary>
    public PrecisionClkLowLevel()
    {
      //Must do the following to initialize things.
      _usbMcu = new F32xMCUCommunication();

      // SPI is the default mode, so I2C must be selected before Open for the I2C address to be
      // sent.
      _usbMcu.CommunicationWithDUTMode = F32xMCUCommunication.CommunicationModeType.SPI_MODE;
      _slaveAddress = -1;
      I2C_ADDRESS = -1;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The Close method is called to end the connection with the PrecisionClock device.  
    /// </summary>
    public void Close()
    {
      _usbMcu.Close();
    }

    /// <summary>
    /// Opens the low level communication to the correct device, using the
    /// current communication mode.
    /// </summary>
    /// <param name="mcuIdentifier">Which device to connect to. There can be multiple
    /// devices connected.</param>
    /// <exception cref="DUTException">Cannot connect to the device.</exception>
    public void Open(string mcuIdentifier)
    {
      //We will actually honor the I2C_ADDRESS setting here. Should
      //not really use an hardcoded I2C address in this class.
      Open(mcuIdentifier, -1);
    }

    /// <summary>
    /// Opens the low level communication to the correct device. This version specify the
    /// communication protocol and addresses. Currently, only I2C and SPI mode are supported.
    /// </summary>
    /// <param name="mcuIdentifier">Which device to connect to. There can be multiple
    /// devices connected.</param>
    /// <param name="slaveAddress">
    /// In I2C mode the I2C_ADDRESS setting is used instead. Otherwise this is kept
    /// as the slave address of the device.
    /// </param>
    /// <exception cref="DUTException">Cannot connect to the device.</exception>
    public void Open(string mcuIdentifier, int slaveAddress)
    {
      // The MCU connection must be open first, because the I2C branch sends a command to the chip
      // straight away.
      _usbMcu.Open(mcuIdentifier);

      if (CommunicationMode == F32xMCUCommunication.CommunicationModeType.I2C_MODE)
      {
        // This check must come before the byte cast. Unchecked, -1 would become 0xFF and be sent
        // as an address. On either failure the MCU connection is closed again.
        try
        {
          if (I2C_ADDRESS < 0)
            throw new ArgumentOutOfRangeException("I2C address", "The I2C address cannot be a negative number.");
          SetI2CSlaveAddress((byte)I2C_ADDRESS);
        }
        catch (Exception)
        {
          _usbMcu.Close();
          throw;
        }
        LogStatus("Precision clock device communication opened with " + mcuIdentifier + " and I2C address " + I2C_ADDRESS.ToString());
      }
      else
      {
        // In I2C mode the slaveAddress argument is ignored and _slaveAddress keeps its earlier
        // value.
        _slaveAddress = slaveAddress;
        LogStatus("Precision clock device communication opened with " + mcuIdentifier + " and slave address " + _slaveAddress.ToString());
      }
    }

    /// <summary>
    /// Loads a register map file and writes each entry. The address must be set before each write,
    /// because Write goes to the current address. An empty map writes nothing. Parse errors
    /// (ArgumentOutOfRangeException) are rethrown as CommunicationException.
    /// </summary>
    public void ReadRegisterMapFile(string fileName)
    {
      try
      {
        RegisterMap m = DUTBase.GenericReadRegisterMapTextFile(fileName);

        for (int i = 0; i < m.Count; i++)
        {
          SetAddress(m.Address(i));
          Write(m.Register(i));
        }
      }
      catch (CommunicationException e)
      {
        throw new CommunicationException(e.Status, "ReadRegisterMapFile: " + e.Message);
      }
      catch (ArgumentOutOfRangeException e)
      {
        throw new CommunicationException("ReadRegisterMapFile: Error while reading the input file and setting the register map. Details: " + e.Message);
      }
    }

    /// <summary>
    /// Valid only in I2C mode. The mode error below is not a CommunicationException, so it passes
    /// through the catch unchanged.
    /// </summary>
    public void SetI2CSlaveAddress(byte address)
    {
      try
      {
        if (CommunicationMode == F32xMCUCommunication.CommunicationModeType.I2C_MODE)
        {
          byte[] ret = _usbMcu.CommunicateWithDUT(CMD_SET_I2C_SLAVE_ADDR, address, 0);
          LogStatus("Precision Clock Command-Set I2C Slave Address (" + CMD_SET_I2C_SLAVE_ADDR.ToString("X") + "h),Return status-" + ret[0].ToString());
        }
        else
          throw new ArgumentOutOfRangeException("communication mode", "PrecisionClockLowLevel.SetI2CSlaveAddress cannot be called unless the I2C mode is enabled.");
      }
      catch (CommunicationException e)
      {
        throw new CommunicationException(e.Status, "Set I2C Slave Address (" + CMD_SET_I2C_SLAVE_ADDR.ToString("X") + "h) error. " + e.Message);
      }
    }

    /// <summary>
    /// Read a byte from the device. 
    /// </summary>
    /// <returns>The byte at the current register address.</returns>
    public byte Read()
    {
      byte[] received = null;
      try
      {
        // On both paths the reply is status in byte 0 and register data in byte 1.
        if (_slaveAddress > 0)
        {
          byte[] txBuffer = { CMD_READ, 0xff };
          received = _usbMcu.CommunicateWithSlaveDevice((byte)_slaveAddress, ref txBuffer, 1);
        }
        else
          received = _usbMcu.CommunicateWithDUT(CMD_READ, 0xff);
        LogStatus("Precision Clock Command-Read (" + CMD_READ.ToString("X") + "h),Data-" +
                          received[1].ToString("x") + "h,Return status-" + received[0].ToString());

        return received[1];
      }
      catch (CommunicationException e)
      {
        throw new CommunicationException(e.Status, "Read (" + CMD_READ.ToString("X") + "h) error. " + e.Message);
      }
    }

    public byte ReadAndIncrement()
    {
      // The auto-increment commands are rejected in I2C mode before anything is sent.
      if (CommunicationMode == F32xMCUCommunication.CommunicationModeType.I2C_MODE)
        throw new ArgumentOutOfRangeException("communication mode", "The read and increment command is not valid in I2C mode.");

      byte[] received = null;
      try
      {
        if (_slaveAddress > 0)
        {
          byte[] txBuffer = { CMD_READINC, 0xff };
          received = _usbMcu.CommunicateWithSlaveDevice((byte)_slaveAddress, ref txBuffer, 1);
        }
        else
          received = _usbMcu.CommunicateWithDUT(CMD_READINC, 0xff);
        LogStatus("Precision Clock Command-Read and Increment (" + CMD_READINC.ToString("X") + "h),Data-" +
                          received[1].ToString("x") + "h,Return status-" + received[0].ToString());

        return received[1];
      }
      catch (CommunicationException e)
      {
        throw new CommunicationException(e.Status, "Read and Increment (" + CMD_READINC.ToString("X") + "h) error. " + e.Message);
      }
    }

    public void SetAddress(byte address)
    {
      try
      {
        byte[] ret;
        if (_slaveAddress > 0)
        {
          byte[] txBuffer = { CMD_SETADDR, address };
          ret = _usbMcu.CommunicateWithSlaveDevice((byte)_slaveAddress, ref txBuffer, 1);
        }
        else
          ret = _usbMcu.CommunicateWithDUT(CMD_SETADDR, address);
        LogStatus("Precision Clock Command-Set Address (" + CMD_SETADDR.ToString("X") + "h),Return status-" + ret[0].ToString());

      }
      catch (CommunicationException e)
      {
        throw new CommunicationException(e.Status, "Set Address (" + CMD_SETADDR.ToString("X") + "h) error. " + e.Message);
      }
    }

    public void Write(byte data)
    {
      try
      {
        byte[] ret;
        if (_slaveAddress > 0)
        {
          byte[] txBuffer = { CMD_WRITE, data };
          ret = _usbMcu.CommunicateWithSlaveDevice((byte)_slaveAddress, ref txBuffer, 1);
        }
        else
          ret = _usbMcu.CommunicateWithDUT(CMD_WRITE, data);
        LogStatus("Precision Clock Command-Write (" + CMD_WRITE.ToString("X") + "h),Data-" +
                          data.ToString("X") + "h,Return status-" + ret[0].ToString());
      }
      catch (CommunicationException e)
      {
        throw new CommunicationException(e.Status, "Write (" + CMD_WRITE.ToString("X") + "h) error. " + e.Message);
      }
    }

    public void WriteAndIncrement(byte data)
    {
      if (CommunicationMode == F32xMCUCommunication.CommunicationModeType.I2C_MODE)
        throw new ArgumentOutOfRangeException("communication mode", "The write and increment command is not valid in I2C mode.");

      try
      {
        byte[] ret;
        if (_slaveAddress > 0)
        {
          byte[] txBuffer = { CMD_WRITEINC, data };
          ret = _usbMcu.CommunicateWithSlaveDevice((byte)_slaveAddress, ref txBuffer, 1);
        }
        else
          ret = _usbMcu.CommunicateWithDUT(CMD_WRITEINC, data);

        LogStatus("Precision Clock Command-Write and Increment (" + CMD_WRITEINC.ToString("X") + "h),Data-" +
                          data.ToString("X") + "h,Return status-" + ret[0].ToString());
      }
      catch (CommunicationException e)
      {
        throw new CommunicationException(e.Status, "Write and Increment (" + CMD_WRITEINC.ToString("X") + "h) error. " + e.Message);
      }
    }

    public string QueryMCUFirmwareVersion()
    {
      float f = _usbMcu.QueryMicrocodeVersion();
      // Two decimal places, so a version of 1.5 is shown as "1.50".
      return f.ToString("f2");
    }

    public void Reset()
    {
      // Reset and SetICAL both write register 0x88: Reset writes 0x80 and SetICAL writes 0x40.
      // Each writes the whole byte, so every other bit of 0x88 is written as 0.
      SetAddress(0x88);
      Write(0x80);
    }

    public void SetICAL()
    {
      SetAddress(0x88);
      Write(0x40);
    }
    public void RunMCAL()
    {
      // The command goes straight through DoUSBTransaction and carries the slave address, which is
      // 0 when no slave device was given (-1).
      byte addressToSend = (byte)((_slaveAddress == -1) ? 0 : _slaveAddress);
      byte[] transmitData = { 0x50, addressToSend };
      try
      {
        _usbMcu.DoUSBTransaction(transmitData, 1, 100);  // We need a timeout of 100ms for MCAL, so use this version of USB transaction.
      }
      catch (CommunicationException e)
      {
        throw e;
      }
    }
    #endregion

    #region Private Methods
    private void LogStatus(string message)
    {
      StatusLogFile.WriteLine(message);
    }

    #endregion
  }

} // end of namespace
