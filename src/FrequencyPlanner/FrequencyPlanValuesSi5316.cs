using System;

namespace FrequencyPlanner {
    /// <summary>
    /// Holds one plan from FrequencyPlanSi5316. ck2divValues always has three slots, indexed L, M,
    /// H.
    /// </summary>
    public class FrequencyPlanValuesSi5316 {

        public long desiredFreq;                                        // desired input frequency that user needs to hit
        public FrequencyPlanOptionType targetFreqOption;                // target frequency that matches the desired FRQSEL or that the desired frequency is within
        public long targetFreq;                                         // specific target frequency that corresponds to the above targetFreqOption
        public long[] ck2divValues;                                     // CKIN2 frequencies to occur based off of the desired CKIN1 inputs and CLK2DIV options
        public string FRQSEL;                                           // FRQSEL for Si5316 to hit a particular target frequency
        public int N1;                                                  // N1 value derived from the FSEL pin functionality
        public int N2;                                                  // N2 value derived from the FSEL pin functionality
        public long N3;                                                 // N3 value derived from the FSEL pin functionality

        public FrequencyPlanValuesSi5316() => ck2divValues = new long[3];

        //determines whether the CKIN2 settable frequency is valid (i.e., at most 710 MHz)
        public bool IsCK2INFreqValid(string setting) 
        {
            setting = setting.ToLower();
            // The setting is case-insensitive and the limit is inclusive, so exactly 710,000,000
            // Hz passes. Any other string throws ArgumentOutOfRangeException.
            if (setting.Equals("l"))
                return ck2divValues[0] <= 710000000;
            else if (setting.Equals("m"))
                return ck2divValues[1] <= 710000000;
            else if (setting.Equals("h"))
                return ck2divValues[2] <= 710000000;
            else
                throw new ArgumentOutOfRangeException("setting", "The setting must be L, M, or H. It is not valid.");

        }

        public override string ToString() {

            string CK2Freqs = "";
            // Lists only the candidates IsCK2INFreqValid accepts, up to 710,000,000 Hz. If none
            // qualify, the CKIN2 heading is left out as well.
            for(int i = 0; i < 3 ; i++)
                if (ck2divValues[i] <= 710_000_000)
                    CK2Freqs = CK2Freqs + "   " + (ck2divValues[i] / 1E+6).ToString("f6") + "\r\n";


            string CK2String = "";
            if (CK2Freqs.Length > 0)
                CK2String = "CKIN2 Frequencies using CK2DIV (MHz)\r\n" + CK2Freqs + "\r\n";

            string IN1String = "CKIN1 Frequency (MHz) = " + (desiredFreq / 1E+6).ToString("f6") + "\r\n\r\n";
            // CK1DIV is always reported as L; no field holds it.
            string div1 = "CK1DIV = L\r\n\r\n";
            string FRQSELstr = "FRQSEL = " + FRQSEL + "\r\n\r\n";
            
            return IN1String + FRQSELstr + div1 + CK2String;
        }

        /// <summary>
        /// Enumeration defining the six predefined target frequency options
        /// </summary>
        public enum FrequencyPlanOptionType {
            /// <summary>
            /// Declared in ascending frequency order, matching the FRQSEL codes LL through MH.
            /// </summary>
            F19M44, F38M88, F77M76, F155M52, F311M04, F622M08
        }

    }
}
