// Stand-in for the outside MCUInterface library: the base of a pin-controlled chip. It keeps a copy
// of the CPLD pin ports and sets and reads the control map's pins in it, and on the board through the
// low-level controller when connected.
using System;
using System.IO;
using System.Linq;

namespace MCUInterface
{
    public class DUTBasePin
    {
        protected ILowLevelControllerPin _dut;
        /// <summary>
        /// The CPLD pin ports, one entry an address.
        /// </summary>
        protected RegisterMap _map;
        protected bool _connected;
        /// <summary>
        /// The MCU identifier given to Open.
        /// </summary>
        protected string _serialNumber;
        private ControlMap _controls;
        private string _chipType;

        public DUTBasePin(Stream pinDefaults, Stream controlMap)
        {
            _map = new RegisterMap(pinDefaults, true);
            _controls = new ControlMap(controlMap);
        }

        public DUTBasePin(string pinDefaultsTextFile, string configXMLFile)
            : this(File.OpenRead(pinDefaultsTextFile), File.OpenRead(configXMLFile)) { }

        /// <summary>
        /// Records the link; the chip type picks the pin definitions made for it.
        /// </summary>
        public void Open(bool connected, string chipType, string mcuIdentifier, int slaveAddress)
        {
            _connected = connected;
            _chipType = chipType;
            _serialNumber = mcuIdentifier;
        }

        /// <summary>
        /// Sets each pin of the group to its letter in turn, e.g. "LLHM". A string of the wrong
        /// length or a level a pin lacks throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetPin(string name, string levels)
        {
            ControlMap.Line[] pins = _controls.GetPin(name, _chipType);
            if (levels == null || levels.Length != pins.Length)
                throw new ArgumentOutOfRangeException("levels", "The pin " + name + " takes " + pins.Length.ToString() + " levels.");
            int[] values = new int[pins.Length];
            for (int i = 0; i < pins.Length; i++)
            {
                values[i] = pins[i].Levels.IndexOf(char.ToUpperInvariant(levels[i]));
                if (values[i] < 0)
                    throw new ArgumentOutOfRangeException("levels", "The pin " + name + " has no level " + levels[i]);
            }
            SetLevels(pins, values);
        }

        /// <summary>
        /// The value is the levels' numbers (L = 0, then M and H upward), the last pin as the lowest
        /// digit.
        /// </summary>
        public void SetPin(string name, byte value)
        {
            ControlMap.Line[] pins = _controls.GetPin(name, _chipType);
            int[] values = new int[pins.Length];
            int rest = value;
            for (int i = pins.Length - 1; i >= 0; i--)
            {
                values[i] = rest % pins[i].Levels.Length;
                rest /= pins[i].Levels.Length;
            }
            if (rest != 0)
                throw new ArgumentOutOfRangeException("value", "The pin " + name + " has no level " + value.ToString());
            SetLevels(pins, values);
        }

        public byte GetPin(string name)
        {
            ControlMap.Line[] pins = _controls.GetPin(name, _chipType);
            int[] values = GetLevels(pins);
            int value = 0;
            for (int i = 0; i < pins.Length; i++)
                value = value * pins[i].Levels.Length + values[i];
            return (byte)value;
        }

        public string GetPinAsString(string name)
        {
            ControlMap.Line[] pins = _controls.GetPin(name, _chipType);
            int[] values = GetLevels(pins);
            string levels = "";
            for (int i = 0; i < pins.Length; i++)
                levels += pins[i].Levels[values[i]];
            return levels;
        }

        private void SetLevels(ControlMap.Line[] pins, int[] values)
        {
            ExchangePorts(pins, false);
            for (int i = 0; i < pins.Length; i++)
            {
                int mask = Mask(pins[i]);
                _map.SetRegister(pins[i].Port, (byte)((_map.GetRegister(pins[i].Port) & ~mask) | (values[i] << pins[i].Bit)));
            }
            ExchangePorts(pins, true);
        }

        private int[] GetLevels(ControlMap.Line[] pins)
        {
            ExchangePorts(pins, false);
            int[] values = new int[pins.Length];
            for (int i = 0; i < pins.Length; i++)
            {
                values[i] = (_map.GetRegister(pins[i].Port) & Mask(pins[i])) >> pins[i].Bit;
                if (values[i] >= pins[i].Levels.Length)
                    throw new ArgumentOutOfRangeException("pins", "The port " + pins[i].Port.ToString() + " holds no valid level.");
            }
            return values;
        }

        /// <summary>
        /// A pin with three levels takes two bits, one with two levels a single bit.
        /// </summary>
        private static int Mask(ControlMap.Line pin)
        {
            return (pin.Levels.Length > 2 ? 3 : 1) << pin.Bit;
        }

        /// <summary>
        /// When connected, reads the pins' ports from the board into the copy, or writes them from
        /// it.
        /// </summary>
        private void ExchangePorts(ControlMap.Line[] pins, bool write)
        {
            if (!_connected) return;
            _dut.Open(_serialNumber);
            try
            {
                foreach (byte port in pins.Select(p => p.Port).Distinct())
                {
                    if (write)
                        _dut.WriteReg(port, _map.GetRegister(port));
                    else
                        _map.SetRegister(port, _dut.ReadReg(port));
                }
            }
            finally
            {
                _dut.Close();
            }
        }
    }
}
