// Stand-in for the outside MCUInterface library: the base of a serially controlled chip. It keeps a
// RAM copy of the registers and reads and writes the control map's settings in it, and on the chip
// through the low-level controller when connected.
using System;
using System.IO;

namespace MCUInterface
{
    public class DUTBase
    {
        protected ILowLevelController _dut;
        /// <summary>
        /// The RAM copy of the chip's registers.
        /// </summary>
        protected RegisterMap _map;
        protected bool _connected;
        private ControlMap _controls;
        private string _chipType;

        public DUTBase(Stream registerMap, Stream controlMap)
        {
            _map = new RegisterMap(registerMap, true);
            _controls = new ControlMap(controlMap);
        }

        public DUTBase(string registerMapTextFile, string configXMLFile)
            : this(File.OpenRead(registerMapTextFile), File.OpenRead(configXMLFile)) { }

        /// <summary>
        /// When connected, opens the low-level controller on the MCU and leaves it open. With
        /// connected false no device is touched and every call works on the RAM copy alone. The chip
        /// type picks the setting definitions made for it.
        /// </summary>
        public void Open(bool connected, string chipType, string mcuIdentifier, int slaveAddress)
        {
            _connected = connected;
            _chipType = chipType;
            if (connected)
                _dut.Open(mcuIdentifier, slaveAddress);
        }

        /// <summary>
        /// Loads the file's registers into the RAM copy and, when connected, downloads the file to
        /// the chip.
        /// </summary>
        public void Open(bool connected, string chipType, string mcuIdentifier, int slaveAddress, string registerMapFile)
        {
            RegisterMap file = GenericReadRegisterMapTextFile(registerMapFile);
            for (int i = 0; i < file.Count; i++)
            {
                if (_map.Contains(file.Address(i)))
                    _map.SetRegister(file.Address(i), file.Register(i));
                else
                    _map.AddRegister(file.Address(i), file.Register(i));
            }
            Open(connected, chipType, mcuIdentifier, slaveAddress);
            if (connected)
                _dut.ReadRegisterMapFile(registerMapFile);
        }

        /// <summary>
        /// Reads a register map text file into a read-only map. A malformed line throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static RegisterMap GenericReadRegisterMapTextFile(string fileName)
        {
            return new RegisterMap(File.OpenRead(fileName), false);
        }

        /// <summary>
        /// Puts the value into the setting's bits. When connected, each register it touches is
        /// first read from the chip, so that its other bits keep the chip's values, and then written
        /// back. A value wider than the setting throws DUTException.
        /// </summary>
        public void WriteSetting(string settingName, ulong settingValue)
        {
            ControlMap.Field[] fields = _controls.GetSetting(settingName, _chipType);
            int shift = 0;
            foreach (ControlMap.Field field in fields)
                shift += field.Width;
            if (shift < 64 && (settingValue >> shift) != 0)
                throw new DUTException("The value " + settingValue.ToString() + " does not fit in the setting " + settingName);
            if (_connected)
                ReadRegisters(fields);
            foreach (ControlMap.Field field in fields)
            {
                shift -= field.Width;
                int mask = ((1 << field.Width) - 1) << field.Lsb;
                int part = (int)((settingValue >> shift) << field.Lsb) & mask;
                _map.SetRegister(field.Register, (byte)((_map.GetRegister(field.Register) & ~mask) | part));
            }
            if (_connected)
            {
                foreach (ControlMap.Field field in fields)
                {
                    _dut.SetAddress(field.Register);
                    _dut.Write(_map.GetRegister(field.Register));
                }
            }
        }

        /// <summary>
        /// Returns the setting's bits. When connected, its registers are first read from the chip.
        /// </summary>
        public ulong ReadSetting(string settingName)
        {
            ControlMap.Field[] fields = _controls.GetSetting(settingName, _chipType);
            if (_connected)
                ReadRegisters(fields);
            ulong value = 0;
            foreach (ControlMap.Field field in fields)
            {
                value = (value << field.Width) | (byte)((_map.GetRegister(field.Register) >> field.Lsb) & ((1 << field.Width) - 1));
            }
            return value;
        }

        protected virtual void WriteSettingDecimalFormat(string settingName, decimal settingValueDecimalFormat)
        {
            WriteSetting(settingName, (ulong)settingValueDecimalFormat);
        }

        protected virtual decimal ReadSettingDecimalFormat(string settingName)
        {
            return ReadSetting(settingName);
        }

        public virtual void WriteRegisterMapTextFile(string registerMapTextFile)
        {
            _map.WriteRegisterMapTextFile(registerMapTextFile);
        }

        /// <summary>
        /// When connected, reads every register of the map from the chip.
        /// </summary>
        public void ReadRAM(ref RegisterMap map)
        {
            if (!_connected) return;
            for (int i = 0; i < map.Count; i++)
            {
                _dut.SetAddress(map.Address(i));
                map.SetRegister(map.Address(i), _dut.Read());
            }
        }

        private void ReadRegisters(ControlMap.Field[] fields)
        {
            foreach (ControlMap.Field field in fields)
            {
                _dut.SetAddress(field.Register);
                _map.SetRegister(field.Register, _dut.Read());
            }
        }
    }
}
