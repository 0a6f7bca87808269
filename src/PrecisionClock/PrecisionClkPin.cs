/*
 * Gives pin-level control of a precision clock board by pairing DUTBasePin with a
 * PrecisionClkLowLevelPin controller. The constructor takes the controller. One of the Open
 * overloads also builds a FrequencyPlanner Range from the chip type, and the bandwidth, FSYNC and
 * frequency members read that Range, so one of them must run first. Setting enums are turned into
 * setting names through PrecisionClockSettingNamePin before they reach the base class.
 * WriteAllPins and ReadAllPins copy map entries 1 to 7 between the base map and the hardware,
 * opening and closing the controller around each pass, and only when connected.
 */
using System;
using PrecisionClockEVB;
using System.Reflection;
using System.Xml.Serialization;
using FrequencyPlanner;
using MCUInterface;
using Range = FrequencyPlanner.Range;

namespace PrecisionClock
{
	public class PrecisionClkPin:DUTBasePin
	{
		private Range _R;

		/// <summary>
		/// Loads the pin defaults and the configuration file from resources embedded in the
		/// assembly that contains Identifier.
		/// </summary>
		public PrecisionClkPin()
			:base(Assembly.GetAssembly((new Identifier()).GetType()).GetManifestResourceStream("PrecisionClockEVB.pinDefaults.txt"),
				  Assembly.GetAssembly((new Identifier()).GetType()).GetManifestResourceStream("PrecisionClockEVB.ValmerixPrecisionClock.exml"))
		{
			//This will use the default settings already defined in the base class
			_dut = new PrecisionClkLowLevelPin();
		}

		public PrecisionClkPin(string registerMapTextFile, string configXMLFile)
			:base(registerMapTextFile, configXMLFile)
		{
			_dut = new PrecisionClkLowLevelPin();
		}

		/// <summary>
		/// Assumes an Si5368 on the board named "Precision Clock EVB", with slave address -1.
		/// </summary>
		public void Open(bool connected)
		{
			base.Open(connected, ChipTypeOption.Si5368.ToString(), "Precision Clock EVB", -1);
			_R = new Range(ChipTypeOption.Si5368);
		}

		public void Open(bool connected, ChipTypeOption chipType, string mcuIdentifier)
		{
			base.Open(connected, chipType.ToString(), mcuIdentifier, -1);
			_R = new Range(chipType);
		}

		public void Open(bool connected, ChipTypeOption chipType, string mcuIdentifier, int slaveAddress)
		{
			base.Open(connected, chipType.ToString(), mcuIdentifier, slaveAddress);
			_R = new Range(chipType);
		}

		public void SetPin(PrecisionClockSettingTypePin setting, string pinValue)
		{
			base.SetPin(PrecisionClockSettingNamePin.GetSetting(setting), pinValue);
		}

		public void SetPin(PrecisionClockSettingTypePin setting, byte pinValue)
		{
			base.SetPin(PrecisionClockSettingNamePin.GetSetting(setting), pinValue);
		}

		public byte GetPin(PrecisionClockSettingTypePin setting)
		{
			return base.GetPin(PrecisionClockSettingNamePin.GetSetting(setting));
		}

		public string GetPinAsString(PrecisionClockSettingTypePin setting)
		{
			return base.GetPinAsString(PrecisionClockSettingNamePin.GetSetting(setting));
		}

		/// <summary>
		/// Turns the loop bandwidth index k into a two-letter BWSEL code, where the set of valid k
		/// depends on narrowband. For example, k = 3 gives "LH" in narrowband but is rejected
		/// otherwise, while k = 2 gives "LH" only when not narrowband.
		/// </summary>
		public void SetBWSEL(byte kValue)
		{
			string settingValue = "";

			switch (kValue)
			{
				case 0:
					settingValue = "LL";
					break;
				case 1:
					settingValue = "LM";
					break;
				case 2:
					settingValue = (_R.UseNarrowband) ? "" : "LH";
					break;
				case 3:
					settingValue = (_R.UseNarrowband) ? "LH" : "";
					break;
				case 4:
					settingValue = (_R.UseNarrowband) ? "ML" : "";
					break;
				case 5:
					settingValue = "";
					break;
				case 6:
					settingValue = (_R.UseNarrowband) ? "MM" : "";
					break;
				case 7:
					settingValue = "";
					break;
				case 8:
					settingValue = (_R.UseNarrowband) ? "MH" : "";;
					break;
				case 9:
					settingValue = (_R.UseNarrowband) ? "HL" : "";
					break;
				case 10:
					settingValue = (_R.UseNarrowband) ? "HM" : "";
					break;
				case 11:
					settingValue = (_R.UseNarrowband) ? "HH" : "";
					break;
				default:
					settingValue = "";
					break;
			}

			// An empty code marks a k that is invalid for this range, so the method throws before
			// any pin is written.
			if (settingValue.Length == 0)
				throw new ArgumentOutOfRangeException("kValue", "The selected k value is not valid for this device. k = " + kValue.ToString());
			base.SetPin("BWSEL", settingValue);
		}

		/// <summary>
		/// Inverts SetBWSEL. "LH" reads back as 3 in narrowband and as 2 otherwise. Codes valid
		/// only in narrowband map to -1 and throw, and an unknown string throws at the default
		/// case.
		/// </summary>
		public byte Get_k()
		{
			int k;

			switch (GetPinAsString("BWSEL"))
			{
				case "HH":
					k = (_R.UseNarrowband) ? 11 : -1;
					break;
				case "HM":
					k = (_R.UseNarrowband) ? 10 : -1;
					break;
				case "HL":
					k = (_R.UseNarrowband) ? 9 : -1;
					break;
				case "MH":
					k = (_R.UseNarrowband) ? 8 : -1;
					break;
				case "MM":
					k = (_R.UseNarrowband) ? 6 : -1;
					break;
				case "ML":
					k = (_R.UseNarrowband) ? 4 : -1;
					break;
				case "LH":
					k = (_R.UseNarrowband) ? 3 : 2;
					break;
				case "LM":
					k = 1;
					break;
				case "LL":
					k = 0;
					break;
				default:
					throw new ArgumentOutOfRangeException("BWSEL", "The BWSEL setting read from the device is not valid");
			}
			if (k < 0)
				throw new ArgumentOutOfRangeException("BWSEL", "The BWSEL setting read from the device is not valid for this device. What's up?");
			return (byte)k;
		}

		public bool IsNarrowband
		{
			get
			{
				return _R.UseNarrowband;
			}
		}

		public bool IsFsyncEnabled
		{
			get
			{
				// Without FSYNC support this returns false without reading the device. Otherwise
				// it is true only when CK_CONF reads exactly "H".
				if (_R.UseFSYNC)
				{
					string CK_CONF = GetPinAsString("CK_CONF");
					return (CK_CONF.Equals("H"));
				}
				else
					return false;
			}
		}

		public void WriteAllPins()
		{
			if (_connected)
			{
				try
				{
					_dut.Open(_serialNumber);
					// Covers map indices 1 to 7 only, so index 0 is never written here.
					for(int i=1; i <= 7; i++)
						_dut.WriteReg(_map.Address(i), _map.Register(i));
				}
				catch (Exception e)
				{
					// The message carries the stack trace. The finally block closes the controller
					// even after a failed write.
					DUTException ex = new DUTException("WriteAllPins: Cannot access all the pins on the device. " + e.Message + e.StackTrace);
					ex.Log();
					throw ex;
				}
				finally
				{
					_dut.Close();
				}
			}
		}

		public void ReadAllPins()
		{
			if (_connected)
			{
				try
				{
					// Opens and closes the device around the reads, the same as WriteAllPins, and keeps
					// what it reads in the map.
					_dut.Open(_serialNumber);
					for(int i=1; i <= 7; i++)
						_map.SetRegister(_map.Address(i), _dut.ReadReg(_map.Address(i)));
				}
				catch (Exception e)
				{
					DUTException ex = new DUTException("ReadAllPins: Cannot access all the pins on the device. " + e.Message + e.StackTrace);
					ex.Log();
					throw ex;
				}
				finally
				{
					_dut.Close();
				}
			}
		}

		public void SetFrequencies(FrequencyPlanValuesPin values)
		{
			base.SetPin("FRQSEL", values.FRQSEL);
			base.SetPin("FRQTBL", values.FRQTBL);
			// ck_conf is written only when the chip's range supports FSYNC; otherwise only FRQSEL
			// and FRQTBL change.
			if (_R.UseFSYNC)
			{
				if (values.useFSYNC == true)
					base.SetPin("ck_conf", 1);
				else if (values.useFSYNC == false)
					base.SetPin("ck_conf", 0);
			}
		}

		public void SetFrequencies(FrequencyPlanValuesSi5316 values)
		{
			base.SetPin("FRQSEL", values.FRQSEL);
			base.SetPin("CK1DIV", "L");
		}

		public FrequencyPlanValuesPin GetFrequencies()
		{
			FrequencyPlanPin planPin = new FrequencyPlanPin();
			// Decodes the current FRQSEL and FRQTBL strings, together with the narrowband flag,
			// back into a frequency plan.
			FrequencyPlanValuesPin values = planPin.FindSolution(base.GetPinAsString("FRQSEL"), base.GetPinAsString("FRQTBL"), this.IsNarrowband);
			if (_R.UseFSYNC)
				values.useFSYNC = base.GetPinAsString("ck_conf").Equals("H");
			return values;
		}

		public FrequencyPlanValuesSi5316 GetFrequenciesSi5316()
		{
			// This getter also writes CK1DIV as "L", the same value SetFrequencies for the Si5316
			// writes, before it decodes FRQSEL.
			base.SetPin("CK1DIV", "L");
			FrequencyPlanSi5316 planSi5316 = new FrequencyPlanSi5316();
			return planSi5316.FindSolution(base.GetPinAsString("FRQSEL"));
		}
   }
}
