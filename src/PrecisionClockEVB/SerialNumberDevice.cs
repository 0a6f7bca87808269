/*
 * Reads a 48-bit serial number from a device on the board by opening the MCU link, reading from a
 * slave address and closing the link. Two helpers name the board and the slave address, and a
 * shared routine does the read and builds the number.
 */
using System;

using MCUInterface;

namespace PrecisionClockEVB
{
    public class SerialNumberDevice
    {
        public static UInt64 ReadEVBNumber()
        {
            return ReadSerialNumberDevice("Precision Clock EVB", Identifier.EVB_SERIAL_NUMBER_ADDRESS);
        }
        public static UInt64 ReadDUTNumber()
        {
            return ReadSerialNumberDevice("Precision Clock EVB", Identifier.DUT_SERIAL_NUMBER_ADDRESS);
        }
        /// <summary>
        /// Opens the link, reads from the slave, then checks the reply length and packs the bytes;
        /// the link is closed in finally even when the read throws.
        /// </summary>
        public static UInt64 ReadSerialNumberDevice(string mcuIdentifier, byte slaveAddress)
        {
            const int DATALEN1 = 0x06; // Length of serial number

            F32xMCUCommunication f32x = new F32xMCUCommunication();
            byte[] readData;

            try
            {
                f32x.Open(mcuIdentifier);

                byte[] writeData = null;
                readData = f32x.CommunicateWithSlaveDevice(slaveAddress, ref writeData, DATALEN1, 100);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                f32x.Close();
            }

            // The reply must be exactly 7 bytes; byte 0 is not used in the result.
            if (readData.Length != 7)
            {
                throw new CommunicationException("SerialNumberDevice.ReadSerialNumberDevice: Did not receive enough data from the EVB for the serial number. Expected = 7. Actual = " + readData.Length.ToString());
            }

            UInt64 returnValue;

            // Bytes 1 to 6 are packed big-endian, byte 6 lowest; e.g. bytes 1 to 6 of 00 00 00 00
            // 01 02 give 0x0102 = 258.
            returnValue = readData[6];
            returnValue += (UInt64)readData[5] << 8;
            returnValue += (UInt64)readData[4] << 16;
            returnValue += (UInt64)readData[3] << 24;
            returnValue += (UInt64)readData[2] << 32;
            returnValue += (UInt64)readData[1] << 40;

            return returnValue;
        }
    }
}
