using System;
using System.IO;
namespace PrecisionClock
{
    /// <summary>
    /// This class provides access to the Precision Clock Eval Board operations using the F32x MCU hardware connection.
    /// </summary>
    public class PrecisionClk : MCUInterface.DUTBase
    {
        private FrequencyPlanner.Range _R;
        private ChipTypeOption _chipType;
        /// <summary>
        /// Constructor.
        /// These defaults are assumed unless changed by a different constructor:
        ///     1. The chip is a Si5368.
        ///     2. The low level object will contain a SMBus Client to communicate with the device.
        ///     3. The HID Client will contain timing constant information for a special Si5368 re-programming operation.
        /// </summary>
        public PrecisionClk()
            : base(System.Reflection.Assembly.GetAssembly(new PrecisionClockEVB.Identifier().GetType()).GetManifestResourceStream("PrecisionClockEVB.5368_reset_regMap_all_5jun.txt"),
                   System.Reflection.Assembly.GetAssembly(new PrecisionClockEVB.Identifier().GetType()).GetManifestResourceStream("PrecisionClockEVB.ValmerixPrecisionClock.exml"))
        {
            _dut = new PrecisionClkLowLevel();
            _chipType = ChipTypeOption.Si5368;
        }
        /// <summary>
        /// Constructor used when text file lines should be read, rather than the ones stored in the software itself.
        /// These defaults are assumed unless changed by a different constructor:
        ///     1. The chip is a Si5368.
        ///     2. The low level object will contain a SMBus Client to communicate with the device.
        ///     3. The HID Client will contain timing constant information for a special Si5368 re-programming operation.
        /// </summary>
        /// <param name="registerMapTextFile">The full path of a text file that holds a register map to be downloaded.</param>
        /// <param name="configXMLFile">The full path of an XML file that contains the configuration information of the control map.</param>
        public PrecisionClk(string registerMapTextFile, string configXMLFile)
            : base(registerMapTextFile, configXMLFile)
        {
            _dut = new PrecisionClkLowLevel();
            _chipType = ChipTypeOption.Si5368;
        }
        #region Public Methods
        #region I2C Methods
        /// <summary>
        /// Enable communication with an external device via I2C
        /// </summary>
        /// <param name="enable">When true, enable I2C, when false enable F32x MCU</param>
        /// <param name="I2C_address">I2C address of external device</param>
        public void EnableI2C(bool enable, byte I2C_address)
        {
            // The casts rely on _dut being the PrecisionClkLowLevel that both constructors assign.
            // Turning I2C off goes back to SMB_dbg mode and sets the address to -1.
            if (enable)
            {
                ((PrecisionClkLowLevel)this._dut).CommunicationMode = MCUInterface.F32xMCUCommunication.CommunicationModeType.I2C_MODE;
                ((PrecisionClkLowLevel)this._dut).I2C_ADDRESS = I2C_address;
            }
            else
            {
                ((PrecisionClkLowLevel)this._dut).CommunicationMode = MCUInterface.F32xMCUCommunication.CommunicationModeType.SMB_dbg;
                ((PrecisionClkLowLevel)this._dut).I2C_ADDRESS = -1;
            }
        }
        #endregion
        #region Open Methods
        /// <summary>
        /// For the Precision Clock EVB App Note, this method starts the I2C for Valmerix parts only.
        /// Opens the DUT and assigns the pass-through setting for MCU i2c communications.
        /// The MCU connection remains open.
        /// Using this method will attempt to open a device with the Si5368 assumed as chip type.
        /// </summary>
        public void Open(bool connected)
        {
            // Same as the four-argument overload, with the chip type fixed to Si5368 and slave
            // address -1.
            Open(connected, ChipTypeOption.Si5368.ToString(), "Precision Clock EVB", -1);
            _R = new FrequencyPlanner.Range(ChipTypeOption.Si5368);
            _chipType = ChipTypeOption.Si5368;
        }
        /// <summary>
        /// Opens the DUT and assigns the pass-through setting for MCU I2C communications.
        /// The MCU connection remains open.
        /// </summary>
        /// <param name="chipType">The part number that is on the board.</param>
        public void Open(bool connected, ChipTypeOption chipType, string mcuIdentifier)
        {
            // The base Open runs before the chip type check. A rejected type throws after it has
            // run, and _R and _chipType keep their earlier values.
            Open(connected, chipType.ToString(), mcuIdentifier, -1);
            switch (chipType)
            {
                case ChipTypeOption.Si5322:
                case ChipTypeOption.Si5365:
                case ChipTypeOption.Si5316:
                case ChipTypeOption.Si5323:
                case ChipTypeOption.Si5366:
                    throw new ArgumentOutOfRangeException("chipType", "The selected chipType does not have any registers to control. selected chip = " + chipType.ToString());
            }
            _R = new FrequencyPlanner.Range(chipType);
            _chipType = chipType;
        }
        /// <summary>
        /// Opens the DUT and assigns the pass-through setting and the new I2C slave address the MCU will use to communicate with the DUT.
        /// The MCU connection remains open.
        /// </summary>
        /// <param name="chipType">The chip type on the PrecisionClock.</param>
        /// <param name="slaveAddress">The slave address the MCU is to use to communicate with the chip.</param>
        public void Open(bool connected, ChipTypeOption chipType, string mcuIdentifier, int slaveAddress)
        {
            Open(connected, chipType.ToString(), mcuIdentifier, slaveAddress);
            switch (chipType)
            {
                case ChipTypeOption.Si5322:
                case ChipTypeOption.Si5365:
                case ChipTypeOption.Si5316:
                case ChipTypeOption.Si5323:
                case ChipTypeOption.Si5366:
                    throw new ArgumentOutOfRangeException("chipType", "The selected chipType does not have any registers to control. selected chip = " + chipType.ToString());
            }
            _R = new FrequencyPlanner.Range(chipType);
            _chipType = chipType;
        }
        /// <summary>
        /// Opens the DUT and assigns the pass-through setting and the new I2C slave address the MCU will use to communicate with the DUT.
        /// The MCU connection remains open.
        /// </summary>
        /// <param name="chipType">The chip type on the PrecisionClock.</param>
        /// <param name="slaveAddress">The slave address the MCU is to use to communicate with the chip.</param>
        public void Open(bool connected, ChipTypeOption chipType, string mcuIdentifier, string registerMapFile, int slaveAddress)
        {
            Open(connected, chipType.ToString(), mcuIdentifier, slaveAddress, registerMapFile);
            switch (chipType)
            {
                case ChipTypeOption.Si5322:
                case ChipTypeOption.Si5365:
                case ChipTypeOption.Si5316:
                case ChipTypeOption.Si5323:
                case ChipTypeOption.Si5366:
                    throw new ArgumentOutOfRangeException("chipType", "The selected chipType does not have any registers to control. selected chip = " + chipType.ToString());
            }
            _R = new FrequencyPlanner.Range(chipType);
            _chipType = chipType;
        }
        #endregion
        #region File Access Methods
        /// <summary>
        /// Writes all of the values in the RAM to a text file.
        /// </summary>
        /// <param name="registerMapTextFile">The full name of the file.</param>
        public override void WriteRegisterMapTextFile(string registerMapTextFile)
        {
            if (registerMapTextFile == null) throw new ArgumentException("WriteRegisterMapTextFile: The register map text file string is null.");
            StreamWriter aFile = null;
            try
            {
                aFile = new System.IO.StreamWriter(registerMapTextFile);
                aFile.WriteLine("# These are binary register contents organized by register, not by control field.");
                aFile.WriteLine("# Created on: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString());
                aFile.WriteLine("# Generated by Precision Clock EVB Software version 4.0.4 - build date November 9, 2009");
                aFile.WriteLine("# Part type: " + _chipType.ToString());
                string[] lines = new string[_map.Count];
                for (int index = 0; index < lines.Length; index++)
                {
                    // Lines are built in map order, with the same "addr,xxh" format as
                    // WriteTextLine.
                    lines[index] = _map.Address(index).ToString().PadLeft(3, ' ') + "," + _map.Register(index).ToString("x").PadLeft(2, ' ') + "h";
                }
                for (int index = 0; index < lines.Length; index++)
                {
                    aFile.WriteLine(lines[index]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The file is closed even when a write fails, so a partially written file can
                // remain.
                if (aFile != null) aFile.Close();
            }//end finally.
        }//end method.
        /// <summary>
        /// Writes all of the customer included registers to a file.
        /// This method does not write back the values in non-free registers to the chip.
        /// </summary>
        /// <param name="registerMapFileName">The full name of the file.</param>
        public void WriteCustomerRegisters(string registerMapFileName) { WriteCustomerRegisters(registerMapFileName, -1); }
        /// <summary>
        /// Writes all of the customer included registers to a file.
        /// </summary>
        /// <param name="registerMapFileName">The full name of the file.</param>
        public void WriteCustomerRegisters(string registerMapFileName, double fin)
        {
            if (registerMapFileName == null) throw new ArgumentException("WriteCustomerRegisters: The register map text file name string is null.");
            StreamWriter aFile = null;

            byte[] customerRegisters = null;
            // Only these seven chip types have a customer register list. For any other type
            // customerRegisters stays null.
            switch (_chipType)
            {
                case ChipTypeOption.Si5319:
                    customerRegisters = SettingsFileManager.DataArrays.GetSi5319Array(); break;
                case ChipTypeOption.Si5324:
                    customerRegisters = SettingsFileManager.DataArrays.GetSi5324Array(); break;
                case ChipTypeOption.Si5325:
                    customerRegisters = SettingsFileManager.DataArrays.GetSi5325Array(); break;
                case ChipTypeOption.Si5326:
                    customerRegisters = SettingsFileManager.DataArrays.GetSi5326Array(); break;
                case ChipTypeOption.Si5367:
                    customerRegisters = SettingsFileManager.DataArrays.GetSi5367Array(); break;
                case ChipTypeOption.Si5368:
                    customerRegisters = SettingsFileManager.DataArrays.GetSi5368Array(); break;
                case ChipTypeOption.Si5369:
                    customerRegisters = SettingsFileManager.DataArrays.GetSi5369Array(); break;
            }//end switch.

            try
            {
                aFile = new System.IO.StreamWriter(registerMapFileName);
                // When connected, the map is first refreshed from the device. Otherwise the file
                // holds whatever the cached map contains.
                if (_connected)
                {
                    //update the RAM contents.
                    base.ReadRAM(ref _map);
                }
                aFile.WriteLine("# These are binary register contents organized by register, not by control field.");
                aFile.WriteLine("# Created on: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString());
                aFile.WriteLine("# Generated by Precision Clock EVB Software version 4.0.4 - build date November 9, 2009");
                aFile.WriteLine("# Part type: " + _chipType.ToString());
                // The default fin of -1 leaves out the input frequency line, while any fin of 0 or
                // more is written in MHz with seven decimals. For example, 19,440,000 gives
                // "19.4400000 MHz".
                if (fin > -1) aFile.WriteLine("# Main Input Frequency (CKIN1): " + (fin / (1e6)).ToString("f7") + " MHz");
                for (int index = 0; index < customerRegisters.Length; index++)
                {
                    // Each list entry is passed to the map as an index, the same way the full dump
                    // passes its loop index.
                    aFile.WriteLine(WriteTextLine(customerRegisters[index]));
                }
                // This fixed line, "136,40h", is always appended last so that ICAL runs at the end
                // of the programming sequence.
                aFile.WriteLine(WriteTextLine(136, 64)); //write line to perform ICAL at the end of the programming sequence.
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (aFile != null) aFile.Close();
            }//end finally.
        }//end method.
        #endregion
        #region Private Methods
        private string WriteTextLine(byte addr)
        {
            // The address is padded to 3 characters, and the register value is lower-case hex
            // padded to 2 characters. Address 5 holding 0x0A gives "  5, ah".
            return _map.Address(addr).ToString().PadLeft(3, ' ') + "," + _map.Register(addr).ToString("x").PadLeft(2, ' ') + "h";
        }
        private string WriteTextLine(byte addr, byte data)
        {
            return addr.ToString().PadLeft(3, ' ') + "," + data.ToString("x").PadLeft(2, ' ') + "h";
        }
        #endregion
        #region Read and Write Control Map Settings
        /// <summary>
        /// Writes the setting value to the setting in the binary registers.
        /// </summary>
        /// <param name="setting">The setting to be edited in the RAM memory.</param>
        /// <param name="settingValue">The new setting value to be put in the RAM memory.</param>
        public void WriteSetting(PrecisionClockSettingType setting, ulong settingValue)
        {
            this.WriteSetting(PrecisionClockSettingName.GetSetting(setting), settingValue);
        }
        /// <summary>
        /// Reads the setting value from the binary registers.
        /// </summary>
        /// <param name="setting">The setting to be read from the RAM memory.</param>
        /// <returns>The setting value from the RAM memory.</returns>
        public ulong ReadSetting(PrecisionClockSettingType setting)
        {
            return this.ReadSetting(PrecisionClockSettingName.GetSetting(setting));
        }
        /// <summary>
        /// This method writes a value is written to the setting with decimal formatting.
        /// Decimal formatting exists in:
        ///     Divider N1_HS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N2_HS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N1_LS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N2_LS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N3 should have decimal format "1" for divide by 1 and so on.
        /// </summary>
        /// <param name="setting">The setting with the new decimal format value.</param>
        /// <param name="settingValueDecimalFormat">The new setting value to be written to the byte array in decimal format.</param>
        public void WriteSettingDecimalFormat(PrecisionClockSettingType setting, decimal settingValueDecimalFormat)
        {
            this.WriteSettingDecimalFormat(PrecisionClockSettingName.GetSetting(setting), settingValueDecimalFormat);
        }
        /// <summary>
        /// Reads a value from the setting with decimal formatting.
        /// Decimal formatting exists in:
        ///     Divider N1_HS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N2_HS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N1_LS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N2_LS should have decimal format "4" for divide by 4 and so on.
        ///     Divider N3 should have decimal format "1" for divide by 1 and so on.
        /// </summary>
        /// <param name="setting">The setting to be read from the binary register map.</param>
        public decimal ReadSettingDecimalFormat(PrecisionClockSettingType setting)
        {
            return this.ReadSettingDecimalFormat(PrecisionClockSettingName.GetSetting(setting));
        }
        /// <summary>
        /// When a register is read, it is in binary hexidecimal format.
        /// This function is used to re-format the setting so that setting is read from and written to the DUT as it should appear in decimal format.
        /// Note:  For N divider values that represent one less than their actual value, add one to the actual value to get the decimal value.
        /// </summary>
        protected override void WriteSettingDecimalFormat(string settingName, decimal settingValueDecimalFormat)
        {
            ulong newVal = 0;
            int settingValHolder;
            try
            {
                // The explicit decimal-to-int cast drops any fraction toward zero, so 4.7 becomes
                // 4. A value outside the int range throws, and that is reported as a DUTException.
                settingValHolder = (int)settingValueDecimalFormat;
            }
            catch (Exception)
            {
                throw new MCUInterface.DUTException("The attempted new setting value cannot be cast to an integer for " + settingName);
            }
            if (settingName.Equals("N1_HS") || settingName.Equals("N2_HS"))
            {
                // The high-speed dividers hold decimal 4 through 11 as raw 0 through 7, which is
                // raw = decimal - 4. Any other decimal value throws DUTException, and nothing is
                // written.
                switch (settingValHolder)
                {
                    case 4: newVal = 0; break;
                    case 5: newVal = 1; break;
                    case 6: newVal = 2; break;
                    case 7: newVal = 3; break;
                    case 8: newVal = 4; break;
                    case 9: newVal = 5; break;
                    case 10: newVal = 6; break;
                    case 11: newVal = 7; break;
                    default: throw new MCUInterface.DUTException("The attempted high speed divider value is not valid.");
                }
            }
            else if (settingName.Equals("NC1_LS") || settingName.Equals("NC2_LS") || settingName.Equals("NC3_LS") || settingName.Equals("NC4_LS") || settingName.Equals("NC5_LS") || settingName.Equals("NFS"))
            {
                newVal = (ulong)ConvertLowSpeedDivider(false, settingValHolder);
            }
            else if (settingName.Equals("N2_LS")) //narrowband single output devices supporting N2_LS do not have N2_HS, so it must be combined with N2_HS outside the low level.
            {
                // N2_LS uses the low-speed encoding only in narrowband mode. In wideband mode the
                // decimal value is written unchanged, and the read path mirrors this.
                if (_R.UseNarrowband) newVal = (ulong)ConvertLowSpeedDivider(false, settingValHolder);
                else newVal = (ulong)settingValHolder;
            }
            else if (settingName.Equals("N31") || settingName.Equals("N32") || settingName.Equals("N33") || settingName.Equals("N34"))
            {
                // N31 to N34 are stored as one less than the divide ratio, so decimal 1 writes raw
                // 0.
                newVal = (ulong)settingValHolder - 1;
            }
            else
            {
                try
                {
                    // The decimal-to-ulong cast throws for values below zero after truncation,
                    // which this catch reports as a DUTException.
                    newVal = (ulong)settingValueDecimalFormat;
                }
                catch (Exception)
                {
                    throw new MCUInterface.DUTException("The attempted new setting value cannot be cast to an integer for " + settingName);
                }
            }
            base.WriteSetting(settingName, newVal);
        }//end method.
        /// <summary>
        /// When a register is read, it is in binary hexidecimal format.
        /// This function is used to re-format the bits that comprise a setting so that setting is read from the DUT as it should appear in decimal format.
        /// Note:  For N divider values that represent one less than their actual value, add one to the actual value to get the decimal value.
        /// </summary>
        protected override decimal ReadSettingDecimalFormat(string settingName)
        {
            ulong rawValue = base.ReadSetting(settingName);
            int rawValueConverted;
            try
            {
                rawValueConverted = (int)rawValue;
            }
            catch (Exception)
            {
                throw new MCUInterface.DUTException("The attempted new setting value cannot be cast to an integer for " + settingName);
            }
            if (settingName.Equals("N1_HS") || settingName.Equals("N2_HS"))
            {
                // This is the reverse of the high-speed mapping on the write side, decimal = raw +
                // 4. A raw value above 7 is reported as an invalid device value.
                switch (rawValue)
                {
                    case 0: return 4;
                    case 1: return 5;
                    case 2: return 6;
                    case 3: return 7;
                    case 4: return 8;
                    case 5: return 9;
                    case 6: return 10;
                    case 7: return 11;
                    default: throw new MCUInterface.DUTException("The value from the device is not valid. setting = " + settingName + " value = " + rawValue.ToString());
                }
            }
            else if (settingName.Equals("NC1_LS") || settingName.Equals("NC2_LS") || settingName.Equals("NC3_LS") || settingName.Equals("NC4_LS") || settingName.Equals("NC5_LS") || settingName.Equals("NFS"))
            {
                return ConvertLowSpeedDivider(true, rawValueConverted);
            }
            else if (settingName.Equals("N2_LS")) //narrowband single output devices supporting N2_LS do not have N2_HS, so it must be combined with N2_HS outside the low level.
            {
                if (_R.UseNarrowband) return ConvertLowSpeedDivider(true, rawValueConverted);
                else return rawValueConverted;
            }
            else if (settingName.Equals("N31") || settingName.Equals("N32") || settingName.Equals("N33") || settingName.Equals("N34"))
            {
                // The stored value plus one gives the divide ratio, so raw 0 reads back as 1.
                return rawValue + 1;
            }
            else
            {
                return rawValue;
            }

        }//end method.
        /// <summary>
        /// Converts low-speed divider fields between the raw register value and the decimal divide
        /// ratio. Decimal to raw maps 1 to 0, 2 to 1, and any other value n to n - 1. Raw to
        /// decimal maps 0 to 1, 1 to 2, and any other raw r to ((r &gt;&gt; 1) + 1) * 2. Raw 5
        /// gives (2 + 1) * 2 = 6, and decimal 6 writes raw 5, so 1, 2 and even ratios round-trip.
        /// </summary>
        private int ConvertLowSpeedDivider(bool fromBinToDec, int val)
        {
            if (fromBinToDec)
            {
                if (val == 0) return 1;
                else if (val == 1) return 2;
                else
                {
                    // Shifting right drops the low bit, so raw 4 and raw 5 both read back as 6.
                    int iHolder = val >> 1;
                    return (iHolder + 1) * 2;
                }
            }//end from bin to dec.
            else
            {
                if (val == 1) return 0;
                else if (val == 2) return 1;
                else return val - 1;
            }//end from dec to bin
        }//end method.
        #endregion
        #region Calculations
        /// <summary>
        /// Indicates the current status of the device in terms of if it is narrowband or wideband.
        /// True if in narrowband mode.
        /// </summary>
        public bool IsNarrowband
        {
            // _R is assigned only in the Open overloads. This property, IsFsyncEnabled, and the
            // decimal read and write of N2_LS therefore need Open to have run first.
            get { return _R.UseNarrowband; }
        }
        /// <summary>
        /// Indicates the current status of the device in terms of if FSYNC is enabled.
        /// True if FSYNC is enabled.
        /// </summary>
        public bool IsFsyncEnabled
        {
            get
            {
                // FSYNC counts as enabled only when the chip range supports it and CK_CONFIG_REG
                // reads exactly 1. Any other value reads as false.
                if (_R.UseFSYNC)
                {
                    byte addressVal = (byte)ReadSetting(PrecisionClockSettingType.CK_CONFIG_REG);
                    if (addressVal == 1) return true;
                }//end if.
                return false;
            }//end get.
        }
        /// <summary>
        /// Calculates certain frequency values given certain dividers and inputs.
        /// </summary>
        public FrequencyPlanner.FrequencyPlanValues GetFrequencies(long fin)
        {
            FrequencyPlanner.FrequencyPlanValues values = new FrequencyPlanner.FrequencyPlanValues();
            values.fin = fin;
            values.useNarrowband = IsNarrowband;
            // In wideband mode N2_HS is not read and counts as 1, so N2 equals N2_LS.
            if (IsNarrowband) values.N2_HS = (int)ReadSettingDecimalFormat(PrecisionClockSettingType.N2_HS);
            else values.N2_HS = 1;
            values.N1_HS = (int)ReadSettingDecimalFormat(PrecisionClockSettingType.N1_HS);
            values.NC1_LS = (int)ReadSettingDecimalFormat(PrecisionClockSettingType.NC1_LS);
            values.N1 = values.N1_HS * values.NC1_LS;
            values.N2_LS = (int)ReadSettingDecimalFormat(PrecisionClockSettingType.N2_LS);
            values.N2 = values.N2_HS * values.N2_LS;
            values.N31 = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.N31);
            // fosc is computed from fin in double, so fin / N31 keeps its fraction, and fout from
            // fosc. numerator / denominator is the unreduced fout / fin ratio N2 / (N1 * N31).
            values.f3 = values.fin / values.N31;
            values.fosc = (long)((values.fin * 1.0 / values.N31) * values.N2);
            values.fout = values.fosc / values.N1;
            values.numerator = values.N2;
            values.denominator = values.N1 * values.N31;
            return values;
        }//end get frequencies.
        /// <summary>
        /// Calculates all frequency values given certain dividers and inputs.
        /// </summary>
        public FrequencyPlanner.FrequencyPlanValuesM GetFrequencies(long fin, bool computeAllRatios, bool computeOutputRatioSetCKOUT1)
        {
            FrequencyPlanner.FrequencyPlanValuesM values = new FrequencyPlanner.FrequencyPlanValuesM();
            values.useNarrowband = this.IsNarrowband;
            values.fin1 = fin;
            values.useFSYNC = this.IsFsyncEnabled;
            // The N2_HS setting is read only in narrowband mode. In wideband mode it counts as 1,
            // so N2 equals N2_LS.
            if (this.IsNarrowband) values.N2_HS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.N2_HS);
            else values.N2_HS = 1;
            values.N1_HS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.N1_HS);
            values.NC1_LS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.NC1_LS);

            // NC2_LS is read for Si5324/25/26, and NC2 to NC5 are read for Si5367/68/69. Other
            // types leave these fields as constructed.
            if (_chipType == ChipTypeOption.Si5324 || _chipType == ChipTypeOption.Si5325 || _chipType == ChipTypeOption.Si5326) values.NC2_LS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.NC2_LS);
            else if (_chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367 || _chipType == ChipTypeOption.Si5369)
            {
                values.NC2_LS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.NC2_LS);
                values.NC3_LS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.NC3_LS);
                values.NC4_LS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.NC4_LS);
                values.NC5_LS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.NC5_LS);
            }
            values.N1 = values.N1_HS * values.NC1_LS;
            values.N2_LS = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.N2_LS);
            values.N2 = values.N2_HS * values.N2_LS;
            values.N31 = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.N31);
            values.f3 = values.fin1 / values.N31;
            values.N32 = (int)this.ReadSettingDecimalFormat(PrecisionClockSettingType.N32);
            // CKIN2 is inferred from the shared f3, so fin2 = (fin1 / N31) * N32. This stays in
            // double until the final cast.
            if (_chipType == ChipTypeOption.Si5325 || _chipType == ChipTypeOption.Si5326 || _chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367 || _chipType == ChipTypeOption.Si5324 || _chipType == ChipTypeOption.Si5369)
                values.fin2 = (long)((values.fin1 * 1.0 / values.N31) * values.N32);
            
            if (_chipType == ChipTypeOption.Si5319 || _chipType == ChipTypeOption.Si5326 || _chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5324 || _chipType == ChipTypeOption.Si5369)
            {
                values.useFreeRun = (this.ReadSetting(PrecisionClockSettingType.FREE_RUN_EN) == 1);
                // In free-run mode the XA/XB frequency is (fin1 / N31) * N32, in double like fin2.
                if (values.useFreeRun) values.xaxbFreq = (long)((values.fin1 * 1.0 / values.N31) * values.N32);
            }
            if (_chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367 || _chipType == ChipTypeOption.Si5369)
            {
                // With FSYNC enabled, N33 and N34 hold the raw CLKIN3RATE and CLKIN4RATE values
                // rather than divide ratios. fin3 and fin4 depend on fout5, so they are computed
                // further below.
                if (values.useFSYNC)
                {
                    values.N33 = (int)ReadSetting(PrecisionClockSettingType.CLKIN3RATE);
                    values.N34 = (int)ReadSetting(PrecisionClockSettingType.CLKIN4RATE);
                }
                else
                {
                    values.N33 = (int)ReadSettingDecimalFormat(PrecisionClockSettingType.N33);
                    values.N34 = (int)ReadSettingDecimalFormat(PrecisionClockSettingType.N34);
                    values.fin3 = (long)((values.fin1 * 1.0 / values.N31) * values.N33);
                    values.fin4 = (long)((values.fin1 * 1.0 / values.N31) * values.N34);
                }
            }
            // The division is done in double so that fin1 / N31 keeps its fraction. For example,
            // fin1 = 19,440,000 Hz, N31 = 1, N2_HS = 10 and N2_LS = 32 give N2 = 320 and Fosc =
            // 6,220,800,000 Hz.
            double Fosc = (values.fin1 * 1.0 / values.N31) * values.N2;
            // The cast to long drops fractional hertz before storing. With N1_HS = 4 and NC1_LS =
            // 10, N1 = 40 and fout1 = 155,520,000 Hz.
            double Fout1 = (long)(Fosc / values.N1);
            values.fosc = (long)Fosc;
            values.fout1 = (long)Fout1;
            if (_chipType == ChipTypeOption.Si5325 || _chipType == ChipTypeOption.Si5326 || _chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367 || _chipType == ChipTypeOption.Si5324 || _chipType == ChipTypeOption.Si5369)
                values.fout2 = (long)(Fosc / (values.N1_HS * values.NC2_LS));
            if (_chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367 || _chipType == ChipTypeOption.Si5369)
            {
                values.fout3 = (long)(Fosc / (values.N1_HS * values.NC3_LS));
                values.fout4 = (long)(Fosc / (values.N1_HS * values.NC4_LS));
                if (values.useFSYNC)
                {
                    // In FSYNC mode fout5 is the NC2 output divided again by NC5_LS.
                    values.fout5 = (long)(Fosc / (values.N1_HS * values.NC2_LS) / values.NC5_LS);
                    // CLKIN3RATE is used as a power-of-two exponent, so fout5 = 8,000 Hz with N33
                    // = 3 gives fin3 = 64,000 Hz.
                    values.fin3 = (long)(values.fout5 * Math.Pow(2, values.N33));
                    values.fin4 = (long)(values.fout5 * Math.Pow(2, values.N34));
                }//end if.
                else values.fout5 = (long)(Fosc / (values.N1_HS * values.NC5_LS));
            }//end if.
            // The overall ratio is fout1 / fin1 = N2 / (N1 * N31). For the numbers above this is
            // 320 / 40, and dividing by the GCD of 40 reduces it to 8 / 1.
            values.numerator = values.N2;
            values.denominator = values.N1 * values.N31;
            long gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.numerator, values.denominator);
            values.numerator = values.numerator / gcd;
            values.denominator = values.denominator / gcd;
            if (computeAllRatios)
            {
                FrequencyPlanner.RatioList rt = new FrequencyPlanner.RatioList();
                FrequencyPlanner.RatioList ot = new FrequencyPlanner.RatioList(true);
                // Si5319 gets empty ratio lists, because its ratios are all skipped.
                if (_chipType != ChipTypeOption.Si5319)
                {
                    // Input ratios are expressed against N31, so ratio 2 is N32 : N31 in lowest
                    // terms. For example, N32 = 4 and N31 = 6 give 2 : 3.
                    gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.N32, values.N31);
                    rt.SetRatio(2, new FrequencyPlanner.Ratio(values.N32 / (int)gcd, values.N31 / (int)gcd));
                    // Input ratios 3 and 4 are set only for Si5368 and Si5367, while output ratios
                    // 3 to 5 also cover Si5369.
                    if (_chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367)
                    {
                        gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.N33, values.N31);
                        rt.SetRatio(3, new FrequencyPlanner.Ratio((int)(values.N33 / gcd), values.N31 / (int)gcd));
                        gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.N34, values.N31);
                        rt.SetRatio(4, new FrequencyPlanner.Ratio((int)(values.N34 / gcd), values.N31 / (int)gcd));
                    }//end if.
                    // Output ratios are expressed against NC1_LS, because every output shares
                    // N1_HS.
                    gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.NC2_LS, values.NC1_LS);
                    ot.SetRatio(2, new FrequencyPlanner.Ratio(values.NC2_LS / (int)gcd, values.NC1_LS / (int)gcd));
                    if (_chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367 || _chipType == ChipTypeOption.Si5369)
                    {
                        gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.NC3_LS, values.NC1_LS);
                        ot.SetRatio(3, new FrequencyPlanner.Ratio((int)(values.NC3_LS / gcd), values.NC1_LS / (int)gcd));
                        gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.NC4_LS, values.NC1_LS);
                        ot.SetRatio(4, new FrequencyPlanner.Ratio((int)(values.NC4_LS / gcd), values.NC1_LS / (int)gcd));
                        if (values.useFSYNC)
                        {
                            // In FSYNC mode output 5 is derived from the NC2 path, so its ratio is
                            // taken against NC2_LS instead of NC1_LS.
                            gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.NC5_LS, values.NC2_LS);
                            ot.SetRatio(5, new FrequencyPlanner.Ratio((int)(values.NC5_LS / gcd), values.NC2_LS / (int)gcd));
                        }//end if.
                        else
                        {
                            gcd = FrequencyPlanner.GCD.ComputeGCD_Iterative(values.NC5_LS, values.NC1_LS);
                            ot.SetRatio(5, new FrequencyPlanner.Ratio((int)(values.NC5_LS / gcd), values.NC1_LS / (int)gcd));
                        }//end else.
                    }//end if.
                    rt.ReduceAll();
                    ot.ReduceAll();
                }//end if.
                // The lists are cloned into the result. When computeAllRatios is false,
                // inputRatios and outputRatios keep whatever the FrequencyPlanValuesM constructor
                // set.
                values.inputRatios = (FrequencyPlanner.RatioList)rt.Clone();
                values.outputRatios = (FrequencyPlanner.RatioList)ot.Clone();
            }//end if.
            return values;
        }//end get frequencies.
        /// <summary>
        /// Sets all the values into the chip.
        /// </summary>
        /// <param name="values">The new values.</param>
        public void SetFrequencies(FrequencyPlanner.FrequencyPlanValues values)
        {
            // N2_HS is written only in narrowband mode, matching the read side, which treats it as
            // 1 in wideband mode.
            if (IsNarrowband) WriteSettingDecimalFormat(PrecisionClockSettingType.N2_HS, values.N2_HS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.N1_HS, values.N1_HS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.NC1_LS, values.NC1_LS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.N2_LS, values.N2_LS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.N31, values.N31);
            // This overload carries no FSYNC fields, so on Si5368 CK_CONFIG_REG is set to 0.
            // IsFsyncEnabled then reports false.
            if (_chipType == ChipTypeOption.Si5368) WriteSetting(PrecisionClockSettingType.CK_CONFIG_REG, 0);
            // ICAL is written after every divider, keeping it at the end of the sequence, as the
            // customer register file also does.
            WriteSetting(PrecisionClockSettingType.ICAL, 1);
        }//end.
        /// <summary>
        /// Sets all the values into the chip.
        /// </summary>
        /// <param name="values">The new values.</param>
        public void SetFrequencies(FrequencyPlanner.FrequencyPlanValuesM values)
        {
            if (IsNarrowband) WriteSettingDecimalFormat(PrecisionClockSettingType.N2_HS, values.N2_HS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.N1_HS, values.N1_HS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.NC1_LS, values.NC1_LS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.N2_LS, values.N2_LS);
            WriteSettingDecimalFormat(PrecisionClockSettingType.N31, values.N31);
            WriteSettingDecimalFormat(PrecisionClockSettingType.N32, values.N32);
            if (_chipType == ChipTypeOption.Si5325 || _chipType == ChipTypeOption.Si5326 || _chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5367 || _chipType == ChipTypeOption.Si5324 || _chipType == ChipTypeOption.Si5369)
                WriteSettingDecimalFormat(PrecisionClockSettingType.NC2_LS, values.NC2_LS);
            if (_chipType == ChipTypeOption.Si5319 || _chipType == ChipTypeOption.Si5326 || _chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5324 || _chipType == ChipTypeOption.Si5369)
            {
                if (values.useFreeRun) WriteSetting(PrecisionClockSettingType.FREE_RUN_EN, 1);
                else WriteSetting(PrecisionClockSettingType.FREE_RUN_EN, 0);
            }//end if.
            if (_chipType == ChipTypeOption.Si5368 || _chipType == ChipTypeOption.Si5369)
            {
                WriteSettingDecimalFormat(PrecisionClockSettingType.NC3_LS, values.NC3_LS);
                WriteSettingDecimalFormat(PrecisionClockSettingType.NC4_LS, values.NC4_LS);
                // CK_CONFIG_REG = 1 is the value IsFsyncEnabled tests for. In FSYNC mode the raw
                // rate exponents are written with WriteSetting, not the decimal converter.
                if (values.useFSYNC)
                {
                    WriteSetting(PrecisionClockSettingType.CLKIN3RATE, (ulong)values.N33);
                    WriteSetting(PrecisionClockSettingType.CLKIN4RATE, (ulong)values.N34);
                    WriteSettingDecimalFormat(PrecisionClockSettingType.NC5_LS, values.NC5_LS);
                    WriteSetting(PrecisionClockSettingType.CK_CONFIG_REG, 1);
                }//end if.
                else if (!values.useFSYNC)
                {
                    // Without FSYNC, N33 and N34 go through the decimal converter, which stores
                    // each as ratio - 1.
                    WriteSetting(PrecisionClockSettingType.CK_CONFIG_REG, 0);
                    WriteSettingDecimalFormat(PrecisionClockSettingType.N33, values.N33);
                    WriteSettingDecimalFormat(PrecisionClockSettingType.N34, values.N34);
                    WriteSettingDecimalFormat(PrecisionClockSettingType.NC5_LS, values.NC5_LS);
                }//end else if.
            }//end if.
            else if (_chipType == ChipTypeOption.Si5367)
            {
                WriteSettingDecimalFormat(PrecisionClockSettingType.NC3_LS, values.NC3_LS);
                WriteSettingDecimalFormat(PrecisionClockSettingType.NC4_LS, values.NC4_LS);
                WriteSettingDecimalFormat(PrecisionClockSettingType.NC5_LS, values.NC5_LS);
                WriteSettingDecimalFormat(PrecisionClockSettingType.N33, values.N33);
                WriteSettingDecimalFormat(PrecisionClockSettingType.N34, values.N34);
            }//end else if.
            // ICAL is written last so that it follows every divider and mode write above.
            WriteSetting(PrecisionClockSettingType.ICAL, 1);
        }//end.
        #endregion
        #endregion
    }//end of class.
}//end namespace.
