/*
 * Drives the evaluation board's pin-level controls through a CPLD object, which the constructor
 * creates and Open and Close connect and release by identifier. Register reads and writes go to
 * the CPLD's digital IO ports. SetPin and ReadPin build single-bit access on top of ReadReg and
 * WriteReg, so one SetPin call costs one port read followed by one port write. Communication
 * errors are rethrown with this class's name added to the message, and a range error while loading
 * a register map file is turned into a CommunicationException.
 */
using System;
using System.Threading;
using PrecisionClockEVB;
using MCUInterface;

namespace PrecisionClock
{
	public class PrecisionClkLowLevelPin:ILowLevelControllerPin
	{
		private CPLD _cpld = null;

		public PrecisionClkLowLevelPin()
		{
			_cpld = new CPLD();
		}

		public void Open(string mcuIdentifier)
		{
			_cpld.Open(mcuIdentifier);
		}

		public void Close()
		{
			_cpld.Close();
		}

		public void ReadRegisterMapFile(string fileName)
		{
			try
			{
				_cpld.ReadRegisterMapFile(fileName);
			}
			catch (CommunicationException e)
			{
				throw new CommunicationException(e.Status, "PrecisionClkLowLevelPin.ReadRegisterMapFile: " + e.Message);
			}
			catch (ArgumentOutOfRangeException e)
			{
				throw new CommunicationException("PrecisionClkLowLevelPin.ReadRegisterMapFile: Error while reading the input file and setting the register map. Details: " + e.Message);
			}
		}

		public void WriteReg(byte address, byte data)
		{
			try
			{
				_cpld.WriteDigitalIOPort(address, data);
			}
			catch (CommunicationException e)
			{
				throw new CommunicationException(e.Status, "PrecisionClkLowLevelPin.WriteReg error. " + e.Message);
			}
		}

		public byte ReadReg(byte address)
		{
			try
			{
				return _cpld.QueryDigitalIOPort(address);
			}
			catch (CommunicationException e)
			{
				throw new CommunicationException(e.Status, "PrecisionClkLowLevelPin.QueryDigitalIOPort error. " + e.Message);
			}
		}

		/// <summary>
		/// Read-modify-write, so only the chosen bit changes and the other seven keep the value
		/// just read. For example, reg 0x5E with bitPosition 2 and pinValue 0 becomes 0x5A. Any
		/// nonzero pinValue sets the bit.
		/// </summary>
		public void SetPin(byte address, byte bitPosition, byte pinValue)
		{
			byte reg = ReadReg(address);
			byte newReg = 0;
            if (pinValue == 0)
                newReg = (byte)((~(1 << bitPosition)) & reg);
            else
                newReg = (byte)((1 << bitPosition) | reg);

			WriteReg(address, newReg);
		}

        public byte ReadPin(byte address, byte bitPosition)
        {
            byte reg = ReadReg(address);
            // The shift brings the bit down to position 0, so the result is always 0 or 1. For
            // example, reg 0x5E with bitPosition 3 gives 0x08, which becomes 1.
            return (byte)((reg & (1 << bitPosition)) >> bitPosition);
        }

		/// <summary>
		/// Drives bit 4 of port 4 high, low, then high again, with 100 ms between steps, so the pin
		/// is left high when the method returns.
		/// </summary>
		public void Reset()
		{
			//This will just reset the CPLD - not the chip!
            //CPLD reset procedure
            SetPin(4, 4, 1);
            Thread.Sleep(100);
            SetPin(4, 4, 0);
            Thread.Sleep(100);
            SetPin(4, 4, 1);

		}

		private void LogStatus(string message)
 		{
			StatusLogFile.WriteLine(message);
		}
	}
}
