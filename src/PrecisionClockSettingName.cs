/// <summary>
/// Maps values of the PrecisionClockSettingType enum to the fixed text names of clock settings,
/// holding those names as public string constants and exposing them through one static lookup,
/// GetSetting. Each constant's value is spelled exactly like its own identifier, and each constant
/// has one matching case in GetSetting, in the same order as the declarations. The class holds no
/// instance state: callers either read a constant directly or pass an enum value to GetSetting.
/// Only the string values carry meaning outside this class, so identifiers and declaration order
/// can be rearranged as long as each case still returns the constant of the same name.
/// </summary>
public class PrecisionClockSettingName
{
    // Name of the clock setting type.
    // THESE NAMES MUST MATCH WHAT IS IN THE DEVICE XML FILE.
    public const string FREE_RUN_EN               = "FREE_RUN_EN";
    /// <summary>
    /// Because these are const fields, the compiler copies each string value into every assembly
    /// that reads it, so a changed value reaches other assemblies only after they are rebuilt
    /// against this class.
    /// </summary>
    public const string CKOUT_ALWAYS_ON           = "CKOUT_ALWAYS_ON";
    public const string FSYNC_SKEW                = "FSYNC_SKEW";
    /// <summary>
    /// NC1_LS to NC5_LS differ only in their digit, but nothing here builds a name from a number,
    /// so a new member of this family needs its own constant, its own enum member and its own case
    /// in GetSetting.
    /// </summary>
    public const string NC1_LS                    = "NC1_LS" ;
    public const string NC2_LS                    = "NC2_LS" ;
    public const string NC3_LS                    = "NC3_LS";
    public const string NC4_LS                    = "NC4_LS";
    public const string NC5_LS                    = "NC5_LS";
    public const string NFS                       = "NFS";
    public const string N2_LS                     = "N2_LS";
    /// <summary>
    /// N31 to N34 are declared in ascending order, while several later families such as CK_PRIOR,
    /// SFOUT, HLOG, DSBL and PD_CK run from the highest digit down to 1. The order has no effect on
    /// behaviour, because GetSetting selects names through the enum switch and never by position.
    /// </summary>
    public const string N31                       = "N31";
    public const string N32                       = "N32";
    public const string N33                       = "N33";
    public const string N34                       = "N34";
    public const string N1_LS                     = "N1_LS";
    public const string N3                        = "N3";
    public const string FSYNC_PW                  = "FSYNC_PW";
    public const string FLAT                      = "FLAT";
    public const string PARTNUM                   = "PARTNUM";
    public const string ALIGN_ERR                 = "ALIGN_ERR";
    /// <summary>
    /// PARTNUM_RO is a separate name from PARTNUM, even though one extends the other, so the two
    /// are always looked up as distinct settings. REVID and REVID_RO further down follow the same
    /// rule.
    /// </summary>
    public const string PARTNUM_RO                = "PARTNUM_RO";
    public const string CK_CONFIG_REG             = "CK_CONFIG_REG";
    public const string SPIM                      = "SPIM";
    public const string BYPASS_REG                = "BYPASS_REG";
    public const string FXDLY                     = "FXDLY";
    public const string CK_PRIOR4                 = "CK_PRIOR4";
    public const string CK_PRIOR3                 = "CK_PRIOR3";
    public const string CK_PRIOR2                 = "CK_PRIOR2";
    public const string CK_PRIOR1                 = "CK_PRIOR1";
    public const string BWSEL_REG                 = "BWSEL_REG";
    public const string RATE_REG                  = "RATE_REG";
    public const string CKSEL_REG                 = "CKSEL_REG";
    public const string DHOLD                     = "DHOLD";
    public const string VCOFREEZE                 = "VCOFREEZE";
    public const string SQ_ICAL                   = "SQ_ICAL";
    public const string OVT                       = "OVT";
    public const string AUTOSEL_REG               = "AUTOSEL_REG";
    public const string HIST_DEL                  = "HIST_DEL";
    public const string ICMOS                     = "ICMOS";
    public const string SLEEP                     = "SLEEP";
    public const string SFOUT_FSYNC_REG           = "SFOUT_FSYNC_REG";
    /// <summary>
    /// SFOUT_FSYNC_REG opens the SFOUT group ahead of the numbered members, and DSBLFSYNC_REG does
    /// the same for DSBL below. HLOG_FSYNC, by contrast, sits between HIST_AVG and HLOG_5.
    /// </summary>
    public const string SFOUT5_REG                = "SFOUT5_REG";
    public const string SFOUT4_REG                = "SFOUT4_REG";
    public const string SFOUT3_REG                = "SFOUT3_REG";
    public const string SFOUT2_REG                = "SFOUT2_REG";
    public const string SFOUT1_REG                = "SFOUT1_REG";
    public const string FOSREFSEL                 = "FOSREFSEL";
    /// <summary>
    /// HLOG_4 to HLOG_1 are separated from HLOG_5 by HIST_AVG and HLOG_FSYNC. Searching for the
    /// HLOG prefix finds every member of the group, while reading only the neighbouring lines does
    /// not.
    /// </summary>
    public const string HLOG_4                    = "HLOG_4";
    public const string HLOG_3                    = "HLOG_3";
    public const string HLOG_2                    = "HLOG_2";
    public const string HLOG_1                    = "HLOG_1";
    public const string HIST_AVG                  = "HIST_AVG";
    public const string HLOG_FSYNC                = "HLOG_FSYNC";
    public const string HLOG_5                    = "HLOG_5";
    public const string DSBLFSYNC_REG             = "DSBLFSYNC_REG";
    public const string DSBL5_REG                 = "DSBL5_REG";
    public const string DSBL4_REG                 = "DSBL4_REG";
    public const string DSBL3_REG                 = "DSBL3_REG";
    public const string DSBL2_REG                 = "DSBL2_REG";
    public const string DSBL1_REG                 = "DSBL1_REG";
    public const string ALIGN_THR                 = "ALIGN_THR";
    public const string PD_CK4                    = "PD_CK4";
    public const string PD_CK3                    = "PD_CK3";
    public const string PD_CK2                    = "PD_CK2";
    public const string PD_CK1                    = "PD_CK1";
    public const string FPW_VALID                 = "FPW_VALID";
    public const string FSYNC_ALIGN_REG           = "FSYNC_ALIGN_REG";
    public const string FSYNC_SWTCH_REG           = "FSYNC_SWTCH_REG";
    public const string FSKEW_VALID               = "FSKEW_VALID";
    public const string CLAT                      = "CLAT";
    public const string FLAT_VALID                = "FLAT_VALID";
    public const string FOS_EN                    = "FOS_EN";
    public const string FOS_THR                   = "FOS_THR";
    public const string VALTIME                   = "VALTIME";
    public const string LOCKT                     = "LOCKT";
    /// <summary>
    /// The _PIN, _POL, _MSK, _INT and _FLG suffixes repeat across inputs, and each suffix is part
    /// of the exact value. For example, LOL_PIN, LOL_POL, LOL_MSK, LOL_INT and LOL_FLG are five
    /// distinct names with five separate cases.
    /// </summary>
    public const string ALRMOUT_PIN               = "ALRMOUT_PIN" ;
    public const string CK3_BAD_PIN               = "CK3_BAD_PIN" ;
    public const string CK2_BAD_PIN               = "CK2_BAD_PIN" ;
    public const string CK1_BAD_PIN               = "CK1_BAD_PIN" ;
    public const string LOL_PIN                   = "LOL_PIN";
    public const string INT_PIN                   = "INT_PIN";
    public const string INCDEC_PIN                = "INCDEC_PIN";
    public const string FSYNC_ALIGN_PIN           = "FSYNC_ALIGN_PIN";
    public const string CK4_ACTV_PIN              = "CK4_ACTV_PIN";
    public const string CK3_ACTV_PIN              = "CK3_ACTV_PIN";
    public const string CK2_ACTV_PIN              = "CK2_ACTV_PIN";
    public const string CK1_ACTV_PIN              = "CK1_ACTV_PIN";
    public const string CKSEL_PIN                 = "CKSEL_PIN";
    public const string FSYNC_ALIGN_POL           = "FSYNC_ALIGN_POL";
    public const string FSYNC_POL                 = "FSYNC_POL";
    public const string FSYNCOUT_POL              = "FSYNCOUT_POL";
    public const string CKOUT5_POL                = "CKOUT5_POL";
    public const string CK_ACTV_POL               = "CK_ACTV_POL";
    public const string CK_BAD_POL                = "CK_BAD_POL";
    public const string LOL_POL                   = "LOL_POL";
    public const string INT_POL                   = "INT_POL";
    /// <summary>
    /// The LOSX names here and in the INT and FLG groups use a literal X where their neighbours use
    /// the digits 1 to 4. They fit no digit-indexed pattern and are reached only through their own
    /// constant or enum member.
    /// </summary>
    public const string LOS4_MSK                  = "LOS4_MSK";
    public const string LOS3_MSK                  = "LOS3_MSK";
    public const string LOS2_MSK                  = "LOS2_MSK";
    public const string LOS1_MSK                  = "LOS1_MSK";
    public const string LOSX_MSK                  = "LOSX_MSK";
    public const string ALIGN_MSK                 = "ALIGN_MSK";
    public const string FOS4_MSK                  = "FOS4_MSK";
    public const string FOS3_MSK                  = "FOS3_MSK";
    public const string FOS2_MSK                  = "FOS2_MSK";
    public const string FOS1_MSK                  = "FOS1_MSK";
    public const string LOL_MSK                   = "LOL_MSK";
    /// <summary>
    /// N1_HS and N2_HS are declared well away from N1_LS and N2_LS. Each pair is two distinct names
    /// with two separate cases, and there is no shared entry behind them.
    /// </summary>
    public const string N1_HS                     = "N1_HS";
    public const string N2_HS                     = "N2_HS";
    public const string CLKIN4RATE                = "CLKIN4RATE";
    public const string CLKIN3RATE                = "CLKIN3RATE";
    public const string CLKIN2RATE                = "CLKIN2RATE";
    public const string CLKIN1RATE                = "CLKIN1RATE";
    public const string REVID                     = "REVID";
    public const string PNR_ON                    = "PNR_ON";
    /// <summary>
    /// inc_dec_ctrl is written in lower case with underscores, unlike its upper-case neighbours.
    /// Its value keeps that exact casing, and the enum member and case label use the same spelling.
    /// </summary>
    public const string inc_dec_ctrl              = "inc_dec_ctrl";
    public const string GRADE                     = "GRADE" ;
    public const string CK4_ACTV_REG              = "CK4_ACTV_REG" ;
    public const string CK3_ACTV_REG              = "CK3_ACTV_REG" ;
    public const string CK2_ACTV_REG              = "CK2_ACTV_REG" ;
    public const string CK1_ACTV_REG              = "CK1_ACTV_REG";
    public const string LOS4_INT                  = "LOS4_INT" ;
    public const string LOS3_INT                  = "LOS3_INT" ;
    public const string LOS2_INT                  = "LOS2_INT" ;
    public const string LOS1_INT                  = "LOS1_INT" ;
    public const string LOSX_INT                  = "LOSX_INT" ;
    public const string CLATPROGRESS              = "CLATPROGRESS";
    /// <summary>
    /// digHoldValid is in camel case. Like inc_dec_ctrl, its value is exactly this spelling and not
    /// an upper-case form of it.
    /// </summary>
    public const string digHoldValid              = "digHoldValid";
    public const string ALIGN_INT                 = "ALIGN_INT" ;
    public const string FOS4_INT                  = "FOS4_INT" ;
    public const string FOS3_INT                  = "FOS3_INT" ;
    public const string FOS2_INT                  = "FOS2_INT" ;
    public const string FOS1_INT                  = "FOS1_INT" ;
    public const string LOL_INT                   = "LOL_INT";
    /// <summary>
    /// The _FLG group repeats the member set of the _INT and _MSK groups: LOS4 to LOS1, LOSX,
    /// ALIGN, FOS4 to FOS1 and LOL. Each name still has its own enum member and case.
    /// </summary>
    public const string LOS4_FLG                  = "LOS4_FLG" ;
    public const string LOS3_FLG                  = "LOS3_FLG" ;
    public const string LOS2_FLG                  = "LOS2_FLG" ;
    public const string LOS1_FLG                  = "LOS1_FLG" ;
    public const string LOSX_FLG                  = "LOSX_FLG" ;
    public const string ALIGN_FLG                 = "ALIGN_FLG" ;
    public const string FOS4_FLG                  = "FOS4_FLG" ;
    public const string FOS3_FLG                  = "FOS3_FLG" ;
    public const string FOS2_FLG                  = "FOS2_FLG" ;
    public const string FOS1_FLG                  = "FOS1_FLG" ;
    public const string LOL_FLG                   = "LOL_FLG";
    public const string REVID_RO                  = "REVID_RO";
    public const string RST_REG                   = "RST_REG";
    public const string ICAL                      = "ICAL";
    public const string FASTLOCK                  = "FASTLOCK";
    /// <summary>
    /// LOS1_EN to LOS4_EN and FOS1_EN to FOS4_EN ascend from 1, the reverse of the _MSK, _INT and
    /// _FLG groups above. FOS_EN, which has no digit, is a separate name declared earlier.
    /// </summary>
    public const string LOS1_EN                   = "LOS1_EN";
    public const string LOS2_EN                   = "LOS2_EN";
    public const string LOS3_EN                   = "LOS3_EN";
    public const string LOS4_EN                   = "LOS4_EN";
    public const string FOS1_EN                   = "FOS1_EN";
    public const string FOS2_EN                   = "FOS2_EN";
    public const string FOS3_EN                   = "FOS3_EN";
    public const string FOS4_EN                   = "FOS4_EN";
    /// <summary>
    /// IndependentSkew1 to IndependentSkew5 use mixed case and count up to 5, one more than the
    /// families numbered 1 to 4. FSYNC_SKEW is an unrelated name with its own case.
    /// </summary>
    public const string IndependentSkew1          = "IndependentSkew1";
    public const string IndependentSkew2          = "IndependentSkew2";
    public const string IndependentSkew3          = "IndependentSkew3";
    public const string IndependentSkew4          = "IndependentSkew4";
    public const string IndependentSkew5          = "IndependentSkew5";
    /// <summary>
    /// NVM_REV is the last constant and pairs with the last case before default. A new setting
    /// needs a constant here, a member in PrecisionClockSettingType and a case in GetSetting;
    /// without the case, GetSetting returns the empty default for it.
    /// </summary>
    public const string NVM_REV                   = "NVM_REV";

    /// <summary>
    /// Gets a setting name by switching on type, with one case per constant. Each case returns the
    /// constant whose identifier matches the enum member in its label. For example,
    /// GetSetting(PrecisionClockSettingType.LOL_MSK) reaches the LOL_MSK case and returns
    /// "LOL_MSK". An enum value with no case, such as an integer cast to the enum that names no
    /// member, reaches default and gets an empty string instead of an exception.
    /// </summary>
    public static string GetSetting(PrecisionClockSettingType type)
    {
        // The compiler does not require a switch on an enum to cover every member. A member added
        // to PrecisionClockSettingType without a case here still compiles and falls through to
        // default.
        switch(type)
        {
            // The cases follow the constant declarations one for one and in the same order.
            // Keeping that order when adding entries lets the two lists be checked against each
            // other by position.
            case PrecisionClockSettingType.FREE_RUN_EN:
                return FREE_RUN_EN;
            case PrecisionClockSettingType.CKOUT_ALWAYS_ON:
                return CKOUT_ALWAYS_ON;
            case PrecisionClockSettingType.FSYNC_SKEW:
                return FSYNC_SKEW;
            case PrecisionClockSettingType.NC1_LS:
                return NC1_LS;
            case PrecisionClockSettingType.NC2_LS:
                return NC2_LS;
            case PrecisionClockSettingType.NC3_LS:
                return NC3_LS;
            case PrecisionClockSettingType.NC4_LS:
                return NC4_LS;
            case PrecisionClockSettingType.NC5_LS:
                return NC5_LS;
            case PrecisionClockSettingType.NFS:
                return NFS;
            case PrecisionClockSettingType.N2_LS:
                return N2_LS;
            case PrecisionClockSettingType.N31:
                return N31;
            case PrecisionClockSettingType.N32:
                return N32;
            case PrecisionClockSettingType.N33:
                return N33;
            case PrecisionClockSettingType.N34:
                return N34;
            case PrecisionClockSettingType.N1_LS:
                return N1_LS;
            case PrecisionClockSettingType.N3:
                return N3;
            case PrecisionClockSettingType.FSYNC_PW:
                return FSYNC_PW;
            case PrecisionClockSettingType.FLAT:
                return FLAT;
            case PrecisionClockSettingType.PARTNUM:
                return PARTNUM;
            case PrecisionClockSettingType.ALIGN_ERR:
                return ALIGN_ERR;
            // PARTNUM_RO comes from its own enum member and returns its own string, never the
            // shorter PARTNUM name matched a few cases earlier.
            case PrecisionClockSettingType.PARTNUM_RO:
                return PARTNUM_RO;
            case PrecisionClockSettingType.CK_CONFIG_REG:
                return CK_CONFIG_REG;
            case PrecisionClockSettingType.SPIM:
                return SPIM;
            case PrecisionClockSettingType.BYPASS_REG:
                return BYPASS_REG;
            case PrecisionClockSettingType.FXDLY:
                return FXDLY;
            case PrecisionClockSettingType.CK_PRIOR4:
                return CK_PRIOR4;
            case PrecisionClockSettingType.CK_PRIOR3:
                return CK_PRIOR3;
            case PrecisionClockSettingType.CK_PRIOR2:
                return CK_PRIOR2;
            case PrecisionClockSettingType.CK_PRIOR1:
                return CK_PRIOR1;
            case PrecisionClockSettingType.BWSEL_REG:
                return BWSEL_REG;
            case PrecisionClockSettingType.RATE_REG:
                return RATE_REG;
            case PrecisionClockSettingType.CKSEL_REG:
                return CKSEL_REG;
            case PrecisionClockSettingType.DHOLD:
                return DHOLD;
            case PrecisionClockSettingType.VCOFREEZE:
                return VCOFREEZE;
            case PrecisionClockSettingType.SQ_ICAL:
                return SQ_ICAL;
            case PrecisionClockSettingType.OVT:
                return OVT;
            case PrecisionClockSettingType.AUTOSEL_REG:
                return AUTOSEL_REG;
            case PrecisionClockSettingType.HIST_DEL:
                return HIST_DEL;
            case PrecisionClockSettingType.ICMOS:
                return ICMOS;
            case PrecisionClockSettingType.SLEEP:
                return SLEEP;
            case PrecisionClockSettingType.SFOUT_FSYNC_REG:
                return SFOUT_FSYNC_REG;
            case PrecisionClockSettingType.SFOUT5_REG:
                return SFOUT5_REG;
            case PrecisionClockSettingType.SFOUT4_REG:
                return SFOUT4_REG;
            case PrecisionClockSettingType.SFOUT3_REG:
                return SFOUT3_REG;
            case PrecisionClockSettingType.SFOUT2_REG:
                return SFOUT2_REG;
            case PrecisionClockSettingType.SFOUT1_REG:
                return SFOUT1_REG;
            case PrecisionClockSettingType.FOSREFSEL:
                return FOSREFSEL;
            case PrecisionClockSettingType.HLOG_4:
                return HLOG_4;
            case PrecisionClockSettingType.HLOG_3:
                return HLOG_3;
            case PrecisionClockSettingType.HLOG_2:
                return HLOG_2;
            case PrecisionClockSettingType.HLOG_1:
                return HLOG_1;
            case PrecisionClockSettingType.HIST_AVG:
                return HIST_AVG;
            case PrecisionClockSettingType.HLOG_FSYNC:
                return HLOG_FSYNC;
            case PrecisionClockSettingType.HLOG_5:
                return HLOG_5;
            case PrecisionClockSettingType.DSBLFSYNC_REG:
                return DSBLFSYNC_REG;
            case PrecisionClockSettingType.DSBL5_REG:
                return DSBL5_REG;
            case PrecisionClockSettingType.DSBL4_REG:
                return DSBL4_REG;
            case PrecisionClockSettingType.DSBL3_REG:
                return DSBL3_REG;
            case PrecisionClockSettingType.DSBL2_REG:
                return DSBL2_REG;
            case PrecisionClockSettingType.DSBL1_REG:
                return DSBL1_REG;
            case PrecisionClockSettingType.ALIGN_THR:
                return ALIGN_THR;
            case PrecisionClockSettingType.PD_CK4:
                return PD_CK4;
            case PrecisionClockSettingType.PD_CK3:
                return PD_CK3;
            case PrecisionClockSettingType.PD_CK2:
                return PD_CK2;
            case PrecisionClockSettingType.PD_CK1:
                return PD_CK1;
            case PrecisionClockSettingType.FPW_VALID:
                return FPW_VALID;
            case PrecisionClockSettingType.FSYNC_ALIGN_REG:
                return FSYNC_ALIGN_REG;
            case PrecisionClockSettingType.FSYNC_SWTCH_REG:
                return FSYNC_SWTCH_REG;
            case PrecisionClockSettingType.FSKEW_VALID:
                return FSKEW_VALID;
            case PrecisionClockSettingType.CLAT:
                return CLAT;
            case PrecisionClockSettingType.FLAT_VALID:
                return FLAT_VALID;
            case PrecisionClockSettingType.FOS_EN:
                return FOS_EN;
            case PrecisionClockSettingType.FOS_THR:
                return FOS_THR;
            case PrecisionClockSettingType.VALTIME:
                return VALTIME;
            case PrecisionClockSettingType.LOCKT:
                return LOCKT;
            // Each _PIN case returns only the pin-suffixed name. The _REG or _POL name for the
            // same input, such as CK1_ACTV_REG for CK1_ACTV_PIN, is selected by a different enum
            // member.
            case PrecisionClockSettingType.ALRMOUT_PIN:
                return ALRMOUT_PIN;
            case PrecisionClockSettingType.CK3_BAD_PIN:
                return CK3_BAD_PIN;
            case PrecisionClockSettingType.CK2_BAD_PIN:
                return CK2_BAD_PIN;
            case PrecisionClockSettingType.CK1_BAD_PIN:
                return CK1_BAD_PIN;
            case PrecisionClockSettingType.LOL_PIN:
                return LOL_PIN;
            case PrecisionClockSettingType.INT_PIN:
                return INT_PIN;
            case PrecisionClockSettingType.INCDEC_PIN:
                return INCDEC_PIN;
            case PrecisionClockSettingType.FSYNC_ALIGN_PIN:
                return FSYNC_ALIGN_PIN;
            case PrecisionClockSettingType.CK4_ACTV_PIN:
                return CK4_ACTV_PIN;
            case PrecisionClockSettingType.CK3_ACTV_PIN:
                return CK3_ACTV_PIN;
            case PrecisionClockSettingType.CK2_ACTV_PIN:
                return CK2_ACTV_PIN;
            case PrecisionClockSettingType.CK1_ACTV_PIN:
                return CK1_ACTV_PIN;
            case PrecisionClockSettingType.CKSEL_PIN:
                return CKSEL_PIN;
            case PrecisionClockSettingType.FSYNC_ALIGN_POL:
                return FSYNC_ALIGN_POL;
            case PrecisionClockSettingType.FSYNC_POL:
                return FSYNC_POL;
            case PrecisionClockSettingType.FSYNCOUT_POL:
                return FSYNCOUT_POL;
            case PrecisionClockSettingType.CKOUT5_POL:
                return CKOUT5_POL;
            case PrecisionClockSettingType.CK_ACTV_POL:
                return CK_ACTV_POL;
            case PrecisionClockSettingType.CK_BAD_POL:
                return CK_BAD_POL;
            case PrecisionClockSettingType.LOL_POL:
                return LOL_POL;
            case PrecisionClockSettingType.INT_POL:
                return INT_POL;
            case PrecisionClockSettingType.LOS4_MSK:
                return LOS4_MSK;
            case PrecisionClockSettingType.LOS3_MSK:
                return LOS3_MSK;
            case PrecisionClockSettingType.LOS2_MSK:
                return LOS2_MSK;
            case PrecisionClockSettingType.LOS1_MSK:
                return LOS1_MSK;
            // LOSX_MSK has a case of its own because its name contains no digit, so it sits apart
            // from the numbered LOS masks around it.
            case PrecisionClockSettingType.LOSX_MSK:
                return LOSX_MSK;
            case PrecisionClockSettingType.ALIGN_MSK:
                return ALIGN_MSK;
            case PrecisionClockSettingType.FOS4_MSK:
                return FOS4_MSK;
            case PrecisionClockSettingType.FOS3_MSK:
                return FOS3_MSK;
            case PrecisionClockSettingType.FOS2_MSK:
                return FOS2_MSK;
            case PrecisionClockSettingType.FOS1_MSK:
                return FOS1_MSK;
            case PrecisionClockSettingType.LOL_MSK:
                return LOL_MSK;
            case PrecisionClockSettingType.N1_HS:
                return N1_HS;
            case PrecisionClockSettingType.N2_HS:
                return N2_HS;
            case PrecisionClockSettingType.CLKIN4RATE:
                return CLKIN4RATE;
            case PrecisionClockSettingType.CLKIN3RATE:
                return CLKIN3RATE;
            case PrecisionClockSettingType.CLKIN2RATE:
                return CLKIN2RATE;
            case PrecisionClockSettingType.CLKIN1RATE:
                return CLKIN1RATE;
            case PrecisionClockSettingType.REVID:
                return REVID;
            case PrecisionClockSettingType.PNR_ON:
                return PNR_ON;
            // The enum member inc_dec_ctrl is in lower case, and the returned value keeps that
            // casing exactly.
            case PrecisionClockSettingType.inc_dec_ctrl:
                return inc_dec_ctrl;
            case PrecisionClockSettingType.GRADE:
                return GRADE;
            case PrecisionClockSettingType.CK4_ACTV_REG:
                return CK4_ACTV_REG;
            case PrecisionClockSettingType.CK3_ACTV_REG:
                return CK3_ACTV_REG;
            case PrecisionClockSettingType.CK2_ACTV_REG:
                return CK2_ACTV_REG;
            case PrecisionClockSettingType.CK1_ACTV_REG:
                return CK1_ACTV_REG;
            case PrecisionClockSettingType.LOS4_INT:
                return LOS4_INT;
            case PrecisionClockSettingType.LOS3_INT:
                return LOS3_INT;
            case PrecisionClockSettingType.LOS2_INT:
                return LOS2_INT;
            case PrecisionClockSettingType.LOS1_INT:
                return LOS1_INT;
            case PrecisionClockSettingType.LOSX_INT:
                return LOSX_INT;
            case PrecisionClockSettingType.CLATPROGRESS:
                return CLATPROGRESS;
            // digHoldValid is returned in its camel-case spelling, unchanged.
            case PrecisionClockSettingType.digHoldValid:
                return digHoldValid;
            case PrecisionClockSettingType.ALIGN_INT:
                return ALIGN_INT;
            case PrecisionClockSettingType.FOS4_INT:
                return FOS4_INT;
            case PrecisionClockSettingType.FOS3_INT:
                return FOS3_INT;
            case PrecisionClockSettingType.FOS2_INT:
                return FOS2_INT;
            case PrecisionClockSettingType.FOS1_INT:
                return FOS1_INT;
            case PrecisionClockSettingType.LOL_INT:
                return LOL_INT;
            case PrecisionClockSettingType.LOS4_FLG:
                return LOS4_FLG;
            case PrecisionClockSettingType.LOS3_FLG:
                return LOS3_FLG;
            case PrecisionClockSettingType.LOS2_FLG:
                return LOS2_FLG;
            case PrecisionClockSettingType.LOS1_FLG:
                return LOS1_FLG;
            case PrecisionClockSettingType.LOSX_FLG:
                return LOSX_FLG;
            case PrecisionClockSettingType.ALIGN_FLG:
                return ALIGN_FLG;
            case PrecisionClockSettingType.FOS4_FLG:
                return FOS4_FLG;
            case PrecisionClockSettingType.FOS3_FLG:
                return FOS3_FLG;
            case PrecisionClockSettingType.FOS2_FLG:
                return FOS2_FLG;
            case PrecisionClockSettingType.FOS1_FLG:
                return FOS1_FLG;
            case PrecisionClockSettingType.LOL_FLG:
                return LOL_FLG;
            // REVID_RO returns its own name, separate from the REVID case earlier in the switch.
            case PrecisionClockSettingType.REVID_RO:
                return REVID_RO;
            case PrecisionClockSettingType.RST_REG:
                return RST_REG;
            case PrecisionClockSettingType.ICAL:
                return ICAL;
            case PrecisionClockSettingType.FASTLOCK:
                return FASTLOCK;
            case PrecisionClockSettingType.LOS1_EN:
                return LOS1_EN;
            case PrecisionClockSettingType.LOS2_EN:
                return LOS2_EN;
            case PrecisionClockSettingType.LOS3_EN:
                return LOS3_EN;
            case PrecisionClockSettingType.LOS4_EN:
                return LOS4_EN;
            case PrecisionClockSettingType.FOS1_EN:
                return FOS1_EN;
            case PrecisionClockSettingType.FOS2_EN:
                return FOS2_EN;
            case PrecisionClockSettingType.FOS3_EN:
                return FOS3_EN;
            case PrecisionClockSettingType.FOS4_EN:
                return FOS4_EN;
            // The five IndependentSkew cases return mixed-case names. Any spelling change here has
            // to match the constant, because the constant's value is what the caller receives.
            case PrecisionClockSettingType.IndependentSkew1:
                return IndependentSkew1;
            case PrecisionClockSettingType.IndependentSkew2:
                return IndependentSkew2;
            case PrecisionClockSettingType.IndependentSkew3:
                return IndependentSkew3;
            case PrecisionClockSettingType.IndependentSkew4:
                return IndependentSkew4;
            case PrecisionClockSettingType.IndependentSkew5:
                return IndependentSkew5;
            // This is the last mapped case. Any enum value past this point that has no case above
            // goes to default.
            case PrecisionClockSettingType.NVM_REV:
                return NVM_REV;
            // Default is the only path that returns something other than a declared constant. A
            // caller that needs to detect an unmapped type must test for the empty string, since
            // neither an exception nor null signals it.
            default:
                return "";
        }
    }
}
