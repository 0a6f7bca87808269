// Stand-in for the outside MCUInterface library: an ordered list of register addresses and values,
// read from and written to the project's register map text format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace MCUInterface
{
    /// <summary>
    /// The text format: '#' comment lines, then one "address,valueh" line a register, the address
    /// decimal and the value hex with a trailing h; spaces are allowed around both.
    /// </summary>
    public class RegisterMap
    {
        private List<byte> _addresses = new List<byte>();
        private List<byte> _values = new List<byte>();
        private bool _writable;

        /// <param name="writable">True when the caller may change the map with SetRegister and
        /// AddRegister; a map made with false is read only.</param>
        public RegisterMap(bool writable)
        {
            _writable = writable;
        }

        /// <summary>
        /// Reads a map in the text format. A malformed line throws ArgumentOutOfRangeException.
        /// </summary>
        public RegisterMap(Stream registerMapText, bool writable)
            : this(writable)
        {
            using (StreamReader reader = new StreamReader(registerMapText))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    string[] parts = line.Split(',');
                    string value = parts.Length == 2 ? parts[1].Trim() : "";
                    byte address, data;
                    if (!value.EndsWith("h", StringComparison.OrdinalIgnoreCase)
                        || !byte.TryParse(parts[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out address)
                        || !byte.TryParse(value.Substring(0, value.Length - 1).Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out data))
                        throw new ArgumentOutOfRangeException("registerMapText", "The register map line is not valid: " + line);
                    _addresses.Add(address);
                    _values.Add(data);
                }
            }
        }

        public int Count
        {
            get { return _addresses.Count; }
        }

        public byte Address(int index)
        {
            return _addresses[index];
        }

        public byte Register(int index)
        {
            return _values[index];
        }

        /// <summary>
        /// Changes the value of the register at this address; an address the map lacks throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetRegister(byte address, byte value)
        {
            CheckWritable();
            _values[IndexOf(address)] = value;
        }

        public void AddRegister(byte address, byte value)
        {
            CheckWritable();
            _addresses.Add(address);
            _values.Add(value);
        }

        public void WriteRegisterMapTextFile(string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.WriteLine("# Register map: address (decimal), value (hex)");
                for (int i = 0; i < Count; i++)
                    writer.WriteLine(Address(i).ToString().PadLeft(3, ' ') + "," + Register(i).ToString("x").PadLeft(2, ' ') + "h");
            }
        }

        internal bool Contains(byte address)
        {
            return _addresses.Contains(address);
        }

        internal byte GetRegister(byte address)
        {
            return _values[IndexOf(address)];
        }

        private int IndexOf(byte address)
        {
            int index = _addresses.IndexOf(address);
            if (index < 0)
                throw new ArgumentOutOfRangeException("address", "The register map holds no register at address " + address.ToString());
            return index;
        }

        private void CheckWritable()
        {
            if (!_writable)
                throw new InvalidOperationException("The register map is read only.");
        }
    }
}
