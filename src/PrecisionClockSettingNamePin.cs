/// <summary>
/// Maps each PrecisionClockSettingTypePin value to the setting name string that DUTBasePin's pin
/// calls take. PrecisionClkPin passes every enum-based SetPin, GetPin and GetPinAsString call
/// through GetSetting first, so the string returned here is what the base class looks up. Other
/// code may also use the public constants directly as names.
/// </summary>
public class PrecisionClockSettingNamePin
{
	/// <summary>
	/// Each constant's value is spelled and cased exactly like its identifier, so a setting's name
	/// equals the enum member's name.
	/// </summary>
	public const string RSTb = "RSTb";
	public const string FRQTBL = "FRQTBL";
	public const string INT_CB = "INT_CB";
	public const string C1B = "C1B";
	public const string C2B = "C2B";
	public const string C3B = "C3B";
	public const string INT_ALM = "INT_ALM";
	public const string ALRMOUT = "ALRMOUT";
	public const string C3A = "C3A";
	public const string CS0 = "CS0";
	public const string CS = "CS";
	public const string FS_SW = "FS_SW";
	public const string FS_ALIGN = "FS_ALIGN";
	public const string AUTOSEL = "AUTOSEL";
	public const string DBL2_BY = "DBL2_BY";
	public const string RATE = "RATE";
	public const string LOL = "LOL";
	public const string DBL_FS = "DBL_FS";
	public const string CK_CONF = "CK_CONF";
	public const string DEC = "DEC";
	public const string INC = "INC";
	public const string FOS_CTL = "FOS_CTL";
	public const string C4A = "C4A";
	public const string CS1 = "CS1";
	public const string C1A = "C1A";
	public const string C2A = "C2A";
	public const string BWSEL = "BWSEL";
	public const string DIV34 = "DIV34";
	public const string FRQSEL = "FRQSEL";
	public const string SFOUT = "SFOUT";
	public const string DBL34 = "DBL34";
	
	public const string CMODE = "CMODE";
    public const string CS0_OUTPUT_ENABLE = "CS0_OUTPUT_ENABLE";
    public const string CS1_OUTPUT_ENABLE = "CS1_OUTPUT_ENABLE";

	/// <summary>
	/// A plain switch in which each listed enum member returns the constant of the same name.
	/// Adding a pin setting needs a new constant and a new case here; otherwise the enum value
	/// falls through to the default.
	/// </summary>
	public static string GetSetting (PrecisionClockSettingTypePin type)
	{
		switch (type)
		{
			case PrecisionClockSettingTypePin.RSTb:
				return RSTb;
			case PrecisionClockSettingTypePin.FRQTBL:
				return FRQTBL;
			case PrecisionClockSettingTypePin.INT_CB:
				return INT_CB;
			case PrecisionClockSettingTypePin.C1B:
				return C1B;
			case PrecisionClockSettingTypePin.C2B:
				return C2B;
			case PrecisionClockSettingTypePin.C3B:
				return C3B;
			case PrecisionClockSettingTypePin.INT_ALM:
				return INT_ALM;
			case PrecisionClockSettingTypePin.ALRMOUT:
				return ALRMOUT;
			case PrecisionClockSettingTypePin.C3A:
				return C3A;
			case PrecisionClockSettingTypePin.CS0:
				return CS0;
			case PrecisionClockSettingTypePin.CS:
				return CS;
			case PrecisionClockSettingTypePin.FS_SW:
				return FS_SW;
			case PrecisionClockSettingTypePin.FS_ALIGN:
				return FS_ALIGN;
			case PrecisionClockSettingTypePin.AUTOSEL:
				return AUTOSEL;
			case PrecisionClockSettingTypePin.DBL2_BY:
				return DBL2_BY;
			case PrecisionClockSettingTypePin.RATE:
				return RATE;
			case PrecisionClockSettingTypePin.LOL:
				return LOL;
			case PrecisionClockSettingTypePin.DBL_FS:
				return DBL_FS;
			case PrecisionClockSettingTypePin.CK_CONF:
				return CK_CONF;
			case PrecisionClockSettingTypePin.DEC:
				return DEC;
			case PrecisionClockSettingTypePin.INC:
				return INC;
			case PrecisionClockSettingTypePin.FOS_CTL:
				return FOS_CTL;
			case PrecisionClockSettingTypePin.C4A:
				return C4A;
			case PrecisionClockSettingTypePin.CS1:
				return CS1;
			case PrecisionClockSettingTypePin.C1A:
				return C1A;
			case PrecisionClockSettingTypePin.C2A:
				return C2A;
			case PrecisionClockSettingTypePin.BWSEL:
				return BWSEL;
			case PrecisionClockSettingTypePin.DIV34:
				return DIV34;
			case PrecisionClockSettingTypePin.FRQSEL:
				return FRQSEL;
			case PrecisionClockSettingTypePin.SFOUT:
				return SFOUT;
			case PrecisionClockSettingTypePin.DBL34:
				return DBL34;
			case PrecisionClockSettingTypePin.CMODE:
				return CMODE;
			case PrecisionClockSettingTypePin.CS0_OUTPUT_ENABLE:
				return CS0_OUTPUT_ENABLE;
			case PrecisionClockSettingTypePin.CS1_OUTPUT_ENABLE:
				return CS1_OUTPUT_ENABLE;
			// Enum values without a case yield an empty string. PrecisionClkPin passes that empty
			// name on to the base class unchanged.
			default:
				return "";
		}
	}
}
