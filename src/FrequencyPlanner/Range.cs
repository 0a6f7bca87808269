/*
 * Holds the frequency and divider limits for a chosen clock chip configuration, and checks single
 * input and output frequencies against per-chip ranges. A Range instance keeps three flags
 * (narrowband, FSYNC, serial interface), set either directly or from a chip option, and each limit
 * property uses those flags to pick a value from the nested WidebandMode or NarrowbandMode tables.
 * The two static validators need no instance: they take the chip option and mode flags as
 * arguments and return a Status whose Feedback explains a failure.
 */
using System;

namespace FrequencyPlanner
{
    /// <summary>
    /// Result of a frequency check: isFine carries the verdict, and Feedback is filled in only when
    /// the check fails, so it stays null for a passing frequency.
    /// </summary>
    public class Status
    {
        public bool isFine;
        public string Feedback;
    }

    /// <summary>
    /// Flags are fixed at construction and only read afterwards, so every limit property of one
    /// instance gives answers for a single mode combination.
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Chooses between the NarrowbandMode and WidebandMode tables in nearly every property
        /// below; FSYNC and serial only affect the K, BWSEL_PIN and CLKOUT_5 divider properties.
        /// </summary>
        private bool _useNarrowband;
        private bool _useFSYNC;
        private bool _useSerial;

        /// <summary>
        /// Chains through the two-argument constructor to the three-argument one, so this form
        /// gives FSYNC off and serial interface on.
        /// </summary>
        public Range(bool useNarrowband)
            : this(useNarrowband, false) { }
        /// <summary>
        /// Serial interface defaults to true here, so this form selects the k_uC table and a null
        /// BWSEL_PIN when narrowband is on.
        /// </summary>
        public Range(bool useNarrowband, bool useFSYNC)
            : this(useNarrowband, useFSYNC, true) { }
        public Range(bool useNarrowband, bool useFSYNC, bool useSerialInterface)
        {
            _useNarrowband = useNarrowband;
            _useFSYNC = useFSYNC;
            _useSerial = useSerialInterface;
        }
        /// <summary>
        /// Maps each chip option to its fixed flag set; an option with no case leaves all three
        /// flags at their default of false, which means wideband, no FSYNC and pin control.
        /// </summary>
        public Range(PrecisionClock.ChipTypeOption option)
        {
            switch (option)
            {
                case PrecisionClock.ChipTypeOption.Si5319:
                    _useNarrowband = true;
                    _useFSYNC = false;
                    _useSerial = true;
                    break;
                case PrecisionClock.ChipTypeOption.Si5316:
                    _useNarrowband = true;
                    _useFSYNC = false;
                    _useSerial = false;
                    break;
                case PrecisionClock.ChipTypeOption.Si5322:
                    _useNarrowband = false;
                    _useFSYNC = false;
                    _useSerial = false;
                    break;
                case PrecisionClock.ChipTypeOption.Si5323:
                    _useNarrowband = true;
                    _useFSYNC = false;
                    _useSerial = false;
                    break;
                case PrecisionClock.ChipTypeOption.Si5324:
                    _useNarrowband = true;
                    _useFSYNC = false;
                    _useSerial = true;
                    break;
                case PrecisionClock.ChipTypeOption.Si5325:
                    _useNarrowband = false;
                    _useFSYNC = false;
                    _useSerial = true;
                    break;
                case PrecisionClock.ChipTypeOption.Si5326:
                    _useNarrowband = true;
                    _useFSYNC = false;
                    _useSerial = true;
                    break;
                case PrecisionClock.ChipTypeOption.Si5365:
                    _useNarrowband = false;
                    _useFSYNC = false;
                    _useSerial = false;
                    break;
                case PrecisionClock.ChipTypeOption.Si5366:
                    _useNarrowband = true;
                    _useFSYNC = true;
                    _useSerial = false;
                    break;
                case PrecisionClock.ChipTypeOption.Si5367:
                    _useNarrowband = false;
                    _useFSYNC = false;
                    _useSerial = true;
                    break;
                case PrecisionClock.ChipTypeOption.Si5368:
                    _useNarrowband = true;
                    _useFSYNC = true;
                    _useSerial = true;
                    break;
                // This option and the one below get the same flag set as the previous case:
                // narrowband, FSYNC and serial all on.
                case PrecisionClock.ChipTypeOption.Si5369:
                    _useNarrowband = true;
                    _useFSYNC = true;
                    _useSerial = true;
                    break;
                case PrecisionClock.ChipTypeOption.Si5365all:
                    _useNarrowband = true;
                    _useFSYNC = true;
                    _useSerial = true;
                    break;
            }
        }

        public bool UseNarrowband
        {
            get { return _useNarrowband; }
        }
        public bool UseFSYNC
        {
            get { return _useFSYNC; }
        }
        public bool UseSerialInterface
        {
            get { return _useSerial; }
        }
        /// <summary>
        /// Constant limits used when narrowband is off; frequencies are in Hz, and the N and NFS
        /// values are divider ratios.
        /// </summary>
        public class WidebandMode
        {
            public const long FOSC_MAX = 5670000000;
            public const long FOSC_MIN = 4850000000;
            public const long FIN_MAX = 710000000;
            public const long FIN_MIN = 2000;
            public const long FOUT_MAX = 1417500000;
            public const long FOUT_MIN = 2000;
            public const long F3_MAX = 131072000;
            public const long F3_MIN = 10000000;
            public const long FSYNCOUT_MIN = 2000;
            public const long FSYNCOUT_MAX = 710000000;
            public const int N1_LS_MIN = 1;
            public const int N1_LS_MAX = 1048576;
            /// <summary>
            /// Allowed high-speed divider values, listed from largest to smallest, for the output
            /// (N1) path.
            /// </summary>
            public static int[] N1_HS = new int[] { 11, 10, 9, 8, 7, 6, 5, 4 };
            /// <summary>
            /// Values from N1_HS that this table lists separately; the table only lists them, and
            /// any skipping is up to the caller.
            /// </summary>
            public static int[] N1_HS_SKIP = new int[] { 10, 8 };
            public const int N2_LS_MIN = 16;
            public const int N2_LS_MAX = 512;
            /// <summary>
            /// In wideband mode the feedback high-speed divider can only be 1, so the feedback
            /// ratio range comes from N2_LS alone (16 to 512).
            /// </summary>
            public static int[] N2_HS = new int[] { 1 };
            public const int N3_MIN = 1;
            public const int N3_MAX = 524288;
            public const int NFS_MIN = 1;
            public const int NFS_MAX = 524288;
            public const long F3dB_MIN = 30000;
            public const long F3dB_MAX = 1300000;
            /// <summary>
            /// Only three values here, and each matches a pin pair at the same index in bwsel_pin.
            /// </summary>
            public static int[] k = new int[] { 0, 1, 2 };
            public static string[] bwsel_pin = new string[] { "LL", "LM", "LH" };
        }
        /// <summary>
        /// Limits used when narrowband is on; the oscillator, input, output, N1, N3 and NFS limits
        /// equal the wideband ones, and F3, N2, F3dB and the K tables are what differ.
        /// </summary>
        public class NarrowbandMode
        {
            public const long FOSC_MAX = 5670000000;
            public const long FOSC_MIN = 4850000000;
            public const long FIN_MAX = 710000000;
            public const long FIN_MIN = 2000;
            public const long FOUT_MAX = 1417500000;
            public const long FOUT_MIN = 2000;
            /// <summary>
            /// Allowed range for F3, 2 kHz to 2 MHz, far lower than the wideband range of 10 MHz to
            /// 131.072 MHz.
            /// </summary>
            public const long F3_MAX = 2000000;
            public const long F3_MIN = 2000;
            public const long FSYNCOUT_MIN = 2000;
            public const long FSYNCOUT_MAX = 710000000;
            public const int N1_LS_MIN = 1;
            public const int N1_LS_MAX = 1048576;
            public static int[] N1_HS = new int[] { 11, 10, 9, 8, 7, 6, 5, 4 };
            public static int[] N1_HS_SKIP = new int[] { 10, 8 };
            public const int N2_LS_MIN = 1;
            public const int N2_LS_MAX = 1048576;
            /// <summary>
            /// Unlike wideband mode, narrowband lets the feedback path use the same high-speed
            /// divider choices as N1, with a wide N2_LS range of 1 to 1048576.
            /// </summary>
            public static int[] N2_HS = new int[] { 11, 10, 9, 8, 7, 6, 5, 4 };
            public const int N3_MIN = 1;
            public const int N3_MAX = 524288;
            public const int NFS_MIN = 1;
            public const int NFS_MAX = 524288;
            /// <summary>
            /// Narrowband 3 dB bandwidth limits run from 60 Hz to 8.4 kHz, compared with 30 kHz to
            /// 1.3 MHz in wideband.
            /// </summary>
            public const long F3dB_MIN = 60;
            public const long F3dB_MAX = 8400;
            /// <summary>
            /// Nine K values reachable by pin control, each matching the pin string at the same
            /// index in bwsel_pin, e.g. k_pin[2] = 3 pairs with "LH".
            /// </summary>
            public static int[] k_pin = new int[] { 0, 1, 3, 4, 6, 8, 9, 10, 11 };
            /// <summary>
            /// Full set of twelve K values, 0 to 11, offered when the chip is controlled over the
            /// serial interface.
            /// </summary>
            public static int[] k_uC = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
            public static string[] bwsel_pin = new string[] { "LL", "LM", "LH", "ML", "MM", "MH", "HL", "HM", "HH" };
        }

        /// <summary>
        /// Every limit property from here on reads the flag each time it is called, picking the
        /// narrowband or wideband constant.
        /// </summary>
        public long FOSC_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.FOSC_MAX : WidebandMode.FOSC_MAX; }
        }
        public long FOSC_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.FOSC_MIN : WidebandMode.FOSC_MIN; }
        }
        public long FIN_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.FIN_MAX : WidebandMode.FIN_MAX; }
        }
        public long FIN_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.FIN_MIN : WidebandMode.FIN_MIN; }
        }
        public long FOUT_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.FOUT_MAX : WidebandMode.FOUT_MAX; }
        }
        public long FOUT_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.FOUT_MIN : WidebandMode.FOUT_MIN; }
        }
        public long F3_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.F3_MAX : WidebandMode.F3_MAX; }
        }
        public long F3_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.F3_MIN : WidebandMode.F3_MIN; }
        }

        public int N1_LS_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.N1_LS_MIN : WidebandMode.N1_LS_MIN; }
        }
        public int N1_LS_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.N1_LS_MAX : WidebandMode.N1_LS_MAX; }
        }
        /// <summary>
        /// Returns the shared static array itself rather than a copy, so any write into it is seen
        /// by every Range instance.
        /// </summary>
        public int[] N1_HS
        {
            get { return (_useNarrowband) ? NarrowbandMode.N1_HS : WidebandMode.N1_HS; }
        }
        public int[] N1_HS_SKIP
        {
            get { return (_useNarrowband) ? NarrowbandMode.N1_HS_SKIP : WidebandMode.N1_HS_SKIP; }
        }
        public int N2_LS_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.N2_LS_MIN : WidebandMode.N2_LS_MIN; }
        }
        public int N2_LS_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.N2_LS_MAX : WidebandMode.N2_LS_MAX; }
        }
        public int[] N2_HS
        {
            get { return (_useNarrowband) ? NarrowbandMode.N2_HS : WidebandMode.N2_HS; }
        }
        public int N3_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.N3_MIN : WidebandMode.N3_MIN; }
        }
        public int N3_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.N3_MAX : WidebandMode.N3_MAX; }
        }
        /// <summary>
        /// Allowed divider values, built as a new array on each call and the same in both modes.
        /// </summary>
        public int[] DIV34
        {
            get { return new int[] { 1, 2, 4, 5, 6, 8, 10, 16, 32 }; }
        }

        public long F3dB_MIN
        {
            get { return (_useNarrowband) ? NarrowbandMode.F3dB_MIN : WidebandMode.F3dB_MIN; }
        }
        public long F3dB_MAX
        {
            get { return (_useNarrowband) ? NarrowbandMode.F3dB_MAX : WidebandMode.F3dB_MAX; }
        }

        /// <summary>
        /// Three cases: narrowband with serial gives the twelve-entry k_uC list, narrowband with
        /// pins gives the nine-entry k_pin list, and wideband gives the three-entry k list whatever
        /// the serial flag.
        /// </summary>
        public int[] K
        {
            get
            {
                if (_useNarrowband)
                {
                    return (_useSerial) ? NarrowbandMode.k_uC : NarrowbandMode.k_pin;
                }
                else
                {
                    return WidebandMode.k;
                }
            }
        }
        /// <summary>
        /// Pin strings exist only for pin control; the narrowband and wideband lists have the same
        /// length and order as k_pin and k, so index i in one matches index i in the other.
        /// </summary>
        public string[] BWSEL_PIN
        {
            get
            {
                if (_useNarrowband && !_useSerial)
                {
                    return NarrowbandMode.bwsel_pin;
                }
                if (!_useNarrowband && !_useSerial)
                {
                    return WidebandMode.bwsel_pin;
                }
                // Reached whenever the serial interface is on, so callers must expect null in that
                // case.
                return null;
            }
        }

        /// <summary>
        /// With FSYNC on, the fifth output divider uses the NFS range (1 to 524288 in both modes);
        /// with it off, it falls back to the ordinary N1 low-speed range (1 to 1048576).
        /// </summary>
        public int CLKOUT_5_DIV_MIN
        {
            get { return (_useFSYNC) ? ((_useNarrowband) ? NarrowbandMode.NFS_MIN : WidebandMode.NFS_MIN) : N1_LS_MIN; }
        }
        public int CLKOUT_5_DIV_MAX
        {
            get { return (_useFSYNC) ? ((_useNarrowband) ? NarrowbandMode.NFS_MAX : WidebandMode.NFS_MAX) : N1_LS_MAX; }
        }

        /// <summary>
        /// Checks one input frequency in Hz against the input range of the given chip; only some
        /// chips use the FSYNC flag, and any other chip ignores it.
        /// </summary>
        public static Status IsValidInputFrequency(PrecisionClock.ChipTypeOption chipType, bool useFsync, long frequencyHz)
        {
            // Starts at true, so a chip option with no case below passes any frequency and gets no
            // Feedback.
            bool conditionMet = true;
            string message = "";

            switch (chipType)
            {
                case PrecisionClock.ChipTypeOption.Si5316:
                    // Both bounds are inclusive, so exactly 19.38 MHz and exactly 710 MHz pass.
                    conditionMet = (frequencyHz >= 19380000 && frequencyHz <= 710000000);
                    message = ("The input frequency should be between 19.38MHz and 710MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5319:
                    conditionMet = (frequencyHz >= 2000 && frequencyHz <= 710000000);
                    message = ("The input frequency should be between 2kHz and 710MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5322:
                    conditionMet = (frequencyHz >= 15000000 && frequencyHz <= 707350000);
                    message = ("The input frequency should be between 15MHz and 707.35MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5323:
                    conditionMet = (frequencyHz >= 8000 && frequencyHz <= 707350000);
                    message = ("The input frequency should be between 8kHz and 707.35MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5325:
                    conditionMet = (frequencyHz >= 10000000 && frequencyHz <= 710000000);
                    message = ("The input frequency should be between 10MHz and 710MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5326:
                // Shares the case above, so both options get the 2 kHz to 710 MHz range.
                case PrecisionClock.ChipTypeOption.Si5324:
                    conditionMet = (frequencyHz >= 2000 && frequencyHz <= 710000000);
                    message = ("The input frequency should be between 2kHz and 710MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5365:
                    conditionMet = (frequencyHz >= 15000000 && frequencyHz <= 707350000);
                    message = ("The input frequency should be between 15MHz and 707.35MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5366:
                    if (useFsync)
                    {
                        // With FSYNC on, this chip accepts only exactly 8000 Hz, so 8001 Hz fails
                        // here even though it would pass without FSYNC.
                        conditionMet = (frequencyHz == 8000);
                        message = ("The input frequency must be 8kHz for frame synchronization.");
                    }
                    else
                    {
                        conditionMet = (frequencyHz >= 8000 && frequencyHz <= 707350000);
                        message = ("The input frequency should be between 8kHz and 707.35MHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5367:
                    conditionMet = (frequencyHz >= 10000000 && frequencyHz <= 710000000);
                    message = ("The input frequency should be between 10MHz and 710MHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5368:
                case PrecisionClock.ChipTypeOption.Si5369:
                    if (useFsync)
                    {
                        // With FSYNC the upper bound drops from 710 MHz to 512 kHz; for example, 1
                        // MHz passes without FSYNC but fails with it.
                        conditionMet = (frequencyHz >= 2000 && frequencyHz <= 512000);
                        message = ("The input frequency should be between 2kHz and 512kHz for frame synchronization.");
                    }
                    else
                    {
                        conditionMet = (frequencyHz >= 2000 && frequencyHz <= 710000000);
                        message = ("The input frequency should be between 2kHz and 710MHz.");
                    }
                    break;
            }

            Status newStatus = new Status();
            newStatus.isFine = conditionMet;
            // Feedback joins the range text with the rejected value in "e6" exponential format,
            // e.g. 5000000000 becomes "5.000000e+009".
            if (!newStatus.isFine) newStatus.Feedback = message + " attempted frequency (Hz)=" + frequencyHz.ToString("e6");
            return newStatus;
        }

        /// <summary>
        /// Checks one output frequency in Hz; most chips have a narrower CMOS range capped at 212.5
        /// MHz and a wider range for other outputs.
        /// </summary>
        public static Status IsValidOutputFrequency(PrecisionClock.ChipTypeOption chipType, bool useFsync, bool useCMOS, long frequencyHz)
        {
            // As with inputs, an option with no case leaves this true and is reported as fine.
            bool conditionMet = true;
            string message = "";

            switch (chipType)
            {
                case PrecisionClock.ChipTypeOption.Si5316:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 19380000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 19.38MHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        conditionMet = (frequencyHz >= 19380000 && frequencyHz <= 710000000);
                        message = ("The output frequency should be between 19.38MHz and 710MHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5319:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 2000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 2kHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        // Allowed frequencies form three separate bands with gaps between them;
                        // for example, 950 MHz fails because it lies above 945 MHz and below 970
                        // MHz, and 1.2 GHz fails because it falls between 1134 MHz and 1212.5 MHz.
                        conditionMet = ((frequencyHz >= 2000 && frequencyHz <= 945000000)
                            || (frequencyHz >= 970000000 && frequencyHz <= 1134000000)
                            || (frequencyHz >= 1212500000 && frequencyHz <= 1417500000));
                        message = ("The output frequency should be between 2kHz and 945MHz or 970MHz and 1134MHz or 1.2125GHz and 1.4175GHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5322:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 19440000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 19.44MHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        conditionMet = (frequencyHz >= 19440000 && frequencyHz <= 1049760000);
                        message = ("The output frequency should be between 19.44MHz and 1049.76MHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5323:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 8000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 8kHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        conditionMet = (frequencyHz >= 8000 && frequencyHz <= 1049760000);
                        message = ("The output frequency should be between 8kHz and 1049.76MHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5325:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 10000000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 10MHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        conditionMet = ((frequencyHz >= 10000000 && frequencyHz <= 945000000)
                            || (frequencyHz >= 970000000 && frequencyHz <= 1134000000)
                            || (frequencyHz >= 1212500000 && frequencyHz <= 1417500000));
                        message = ("The output frequency should be between 10MHz and 945MHz or 970MHz and 1134MHz or 1.2125GHz and 1.4175GHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5326:
                case PrecisionClock.ChipTypeOption.Si5324:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 2000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 2kHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        conditionMet = ((frequencyHz >= 2000 && frequencyHz <= 945000000)
                            || (frequencyHz >= 970000000 && frequencyHz <= 1134000000)
                            || (frequencyHz >= 1212500000 && frequencyHz <= 1417500000));
                        message = ("The output frequency should be between 2kHz and 945MHz or 970MHz and 1134MHz or 1.2125GHz and 1.4175GHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5365:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 19440000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 19.44MHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        conditionMet = (frequencyHz >= 19440000 && frequencyHz <= 1049760000);
                        message = ("The output frequency should be between 19.44MHz and 1049.76MHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5366:
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 8000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 8kHz and 212.5MHz for CMOS.");
                    }
                    else
                    {
                        conditionMet = (frequencyHz >= 8000 && frequencyHz <= 1049760000);
                        message = ("The output frequency should be between 8kHz and 1049.76MHz.");
                    }
                    break;
                case PrecisionClock.ChipTypeOption.Si5367:
                    // This chip has no CMOS branch, so useCMOS and useFsync are both ignored and
                    // only the three-band check applies.
                    conditionMet = ((frequencyHz >= 10000000 && frequencyHz <= 945000000)
                        || (frequencyHz >= 970000000 && frequencyHz <= 1134000000)
                        || (frequencyHz >= 1212500000 && frequencyHz <= 1417500000));
                    message = ("The output frequency should be between 10MHz and 945MHz or 970MHz and 1134MHz or 1.2125GHz and 1.4175GHz.");
                    break;
                case PrecisionClock.ChipTypeOption.Si5368:
                case PrecisionClock.ChipTypeOption.Si5369:
                    // CMOS is tested first, so with both flags set the CMOS limit of 212.5 MHz
                    // applies, not the FSYNC one.
                    if (useCMOS)
                    {
                        conditionMet = (frequencyHz >= 2000 && frequencyHz <= 212500000);
                        message = ("The output frequency should be between 2kHz and 212.5MHz for CMOS.");
                    }
                    else if (useFsync)
                    {
                        // With FSYNC on but CMOS off, a single range up to 710 MHz replaces the
                        // three-band check.
                        conditionMet = (frequencyHz >= 2000 && frequencyHz <= 710000000);
                        message = ("The output frequency should be between 2kHz and 710MHz for frame synchronization.");
                    }
                    else
                    {
                        conditionMet = ((frequencyHz >= 2000 && frequencyHz <= 945000000)
                            || (frequencyHz >= 970000000 && frequencyHz <= 1134000000)
                            || (frequencyHz >= 1212500000 && frequencyHz <= 1417500000));
                        message = ("The output frequency should be between 2kHz and 945MHz or 970MHz and 1134MHz or 1.2125GHz and 1.4175GHz.");
                    }
                    break;
            }

            Status newStatus = new Status();
            newStatus.isFine = conditionMet;
            // Same Feedback format as the input check: range text followed by the attempted
            // frequency in exponential notation.
            if (!newStatus.isFine) newStatus.Feedback = message + " attempted frequency (Hz)=" + frequencyHz.ToString("e6");
            return newStatus;
        }
    }
}
