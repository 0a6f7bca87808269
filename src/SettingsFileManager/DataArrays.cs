using System.Collections;

namespace SettingsFileManager
{
    /// <summary>
    /// The registers a customer programs on each register-controlled chip, in ascending order.
    /// WriteCustomerRegisters appends the ICAL line (register 136) itself.
    /// </summary>
    public class DataArrays
    {
        public static byte[] GetSi5319Array() { return GetSingleLoopArray(); }
        public static byte[] GetSi5324Array() { return GetSingleLoopArray(); }
        public static byte[] GetSi5325Array() { return GetSingleLoopArray(); }
        public static byte[] GetSi5326Array() { return GetSingleLoopArray(); }
        public static byte[] GetSi5367Array() { return GetMultiOutputArray(); }
        public static byte[] GetSi5368Array() { return GetMultiOutputArray(); }
        public static byte[] GetSi5369Array() { return GetMultiOutputArray(); }

        /// <summary>
        /// Registers 0 to 11, 19 to 25, 31 to 36, 40 to 48, 55, 131, 132, 137, 138, 139, 142 and 143.
        /// </summary>
        private static byte[] GetSingleLoopArray()
        {
            return Registers(new int[] { 0, 11, 19, 25, 31, 36, 40, 48, 55, 55, 131, 132, 137, 139, 142, 143 });
        }

        /// <summary>
        /// Registers 0 to 11, 16 to 56, 131, 132, 137, 138, 139, 142 and 143.
        /// </summary>
        private static byte[] GetMultiOutputArray()
        {
            return Registers(new int[] { 0, 11, 16, 56, 131, 132, 137, 139, 142, 143 });
        }

        /// <summary>
        /// Lists every address of the given first-last pairs.
        /// </summary>
        private static byte[] Registers(int[] ranges)
        {
            ArrayList registers = new ArrayList();
            for (int i = 0; i < ranges.Length; i += 2)
                for (int address = ranges[i]; address <= ranges[i + 1]; address++)
                    registers.Add((byte)address);
            return (byte[])registers.ToArray(typeof(byte));
        }
    }
}
