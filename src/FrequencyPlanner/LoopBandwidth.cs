using System;
using System.Xml.Schema;


using PrecisionClock;

namespace FrequencyPlanner {
    /// <summary>
    /// Lists candidate loop bandwidths for a plan. Range, built from the chip type, decides two
    /// things. It selects narrowband or wideband tables. It also decides whether each result
    /// carries a BWSEL pin code or only a register k.
    /// </summary>
    public class LoopBandwidth {
        Range R;
        ChipTypeOption chipType;
        public LoopBandwidth(ChipTypeOption chipType) 
        {
            R = new Range(chipType);
            this.chipType = chipType;

        }

        public LoopBandwidthValues CalculateBandwidths(FrequencyPlanValues values) 
        {
            return CalculateBandwidths(values.f3, values.N2);
        }

        public LoopBandwidthValues CalculateBandwidths(FrequencyPlanValuesM values) 
        {
            return CalculateBandwidths(values.f3, values.N2);
        }
        
        public LoopBandwidthValues CalculateBandwidths(FrequencyPlanValuesPin values) 
        {
            return CalculateBandwidths(values.f3, values.N2);
        }

        public LoopBandwidthValues CalculateBandwidths(FrequencyPlanValuesSi5316 values) 
        {
            // f3 is desiredFreq / N3 in integer division, truncated toward zero. For example,
            // 20,000,000 / 3 gives 6,666,666. An N3 of zero throws DivideByZeroException.
            return CalculateBandwidths(values.desiredFreq / values.N3, values.N2);
        }

        /// <summary>
        /// Narrowband selects the k set by N2, wideband by f3. In pin mode, k and bwsel_pin are
        /// paired by index and have equal length in every branch. Keep that true when editing a
        /// row, or bwsel_pin[i] runs out of range.
        /// </summary>
        public LoopBandwidthValues CalculateBandwidths(long f3, int n2) 
        {
            LoopBandwidthValues newBandwidths = new LoopBandwidthValues();
            // Narrowband bands cover every N2 value. Wideband requires f3 between 10,000 and
            // 131,072,000 Hz, because outside that range no branch assigns k.
            int[] k = null;
            string[] bwsel_pin = null;
            long f3dB;
            int i;

            //narrowband used
            if (R.UseNarrowband) 
            {
                //bwsel_reg values for narrowband
                if (n2 > 1280000) 
                {
                    k = new int[]{1};  //it must be the first one based off a n2 long multiplication
                    bwsel_pin = new string[]{"LM"};
                }
                else if (n2 > 640000 && n2 <= 1280000) 
                {
                    // Pin mode only ever offers k from 1, 3, 4, 6, 8, 9 and 10. The values 2, 5
                    // and 7 appear only with the serial interface.
                    if (!R.UseSerialInterface) {
                        k = new int[] {1};
                    }
                    else {
                        k = new int[] {1, 2};
                    }
                    bwsel_pin = new string[]{"LM"};
                }
                else if (n2 > 320000 && n2 <= 640000) 
                {
                    if (!R.UseSerialInterface) {
                        k = new int[] {1, 3};
                    }
                    else {
                        k = new int[] {1, 2, 3};
                    }
                    bwsel_pin = new string[]{"LM", "LH"};
                }
                else if (n2 > 160000 && n2 <= 320000) 
                {
                    k = R.UseSerialInterface ? new int[] {1, 2, 3, 4} : new int[] {1, 3, 4};
                    bwsel_pin = new string[]{"LM", "LH", "ML"};
                }
                else if (n2 > 80000 && n2 <= 160000) 
                {
                    k = R.UseSerialInterface ? new int[] {1, 2, 3, 4, 5} : new int[] {1, 3, 4};
                    bwsel_pin = new string[]{"LM", "LH", "ML"};
                }
                else if (n2 > 40000 && n2 <= 80000) 
                {
                    k = R.UseSerialInterface ? new int[] {1, 2, 3, 4, 5, 6} : new int[] {1, 3, 4, 6};
                    bwsel_pin = new string[]{"LM", "LH", "ML", "MM"};
                }
                else if (n2 > 20000 && n2 <= 40000) 
                {
                    k = R.UseSerialInterface ? new int[] {1, 2, 3, 4, 5, 6, 7} : new int[] {1, 3, 4, 6};
                    bwsel_pin = new string[]{"LM", "LH", "ML", "MM"};
                }
                else if (n2 > 10000 && n2 <= 20000) 
                {
                    k = R.UseSerialInterface ? new int[] { 2, 3, 4, 5, 6, 7, 8 } : new int[] { 3, 4, 6, 8 };
                    bwsel_pin = new string[]{"LH", "ML", "MM", "MH"};
                }
                else if (n2 > 5000 && n2 <= 10000) 
                {
                    k = R.UseSerialInterface ? new int[] { 3, 4, 5, 6, 7, 8, 9 } : new int[] { 3, 4, 6, 8, 9 };
                    bwsel_pin = new string[]{"LH", "ML", "MM", "MH", "HL"};
                }
                else if (n2 <= 5000) 
                {
                    k = R.UseSerialInterface ? new int[] { 4, 5, 6, 7, 8, 9, 10 } : new int[] { 4, 6, 8, 9, 10 };
                    bwsel_pin = new string[]{"ML", "MM", "MH", "HL", "HM"};
                }               

                for (i = 0; i < k.Length; i++) 
                {
                    //runs the F3dB narrowband calculation
                    f3dB = Run_NB_f3dB_Function(f3, k[i], n2);

                    //true = USB Interface for compatibility with Si534x
                    if (R.UseSerialInterface)     
                    {
                        // For Si5324 and Si5369, the register-mode bandwidth is divided by 16 and
                        // truncated. Other chips, and pin mode, use the computed value unchanged.
                        if (chipType == ChipTypeOption.Si5324 || chipType == ChipTypeOption.Si5369)
                            newBandwidths.Add((long)(f3dB / 16.0), k[i]);
                        else
                            newBandwidths.Add(f3dB, k[i]);
                    }
                    //false = ICE Interface, set up for pinout board official - JTAG version
                    else
                        newBandwidths.Add(f3dB, k[i], bwsel_pin[i]);
                }
            }
            //false = wideband mode
            else
            {
                //bwsel_reg values for wideband
                if (f3 >= 10000 && f3 <= 16384000) 
                {
                    k = new int[]{0};
                    bwsel_pin = new string[]{"LL"};
                }
                else if (f3 > 16384000 && f3 <= 32768000) 
                {
                    k = new int[]{0, 1};
                    bwsel_pin = new string[]{"LL", "LM"};
                }
                else if (f3 > 32768000 && f3 <= 65536000) 
                {
                    k = new int[]{1, 2};
                    bwsel_pin = new string[]{"LM", "LH"};
                }
                else if (f3 > 65536000 && f3 <= 131072000) 
                {
                    k = new int[]{2};
                    bwsel_pin = new string[]{"LH"};
                }

                for (i = 0; i < k.Length; i++) 
                {
                    //runs the F3dB wideband calculation
                    f3dB = Run_WB_f3dB_Function(f3, k[i], n2);

                    //true = USB Interface for compatibility with Si534x
                    if (R.UseSerialInterface)
                        newBandwidths.Add(f3dB, k[i]);
                    //false = ICE Interface, set up for pinout board official - JTAG version
                    else
                        newBandwidths.Add(f3dB, k[i], bwsel_pin[i]);
                }
            }
            return newBandwidths;
        }

        /// <summary>
        /// Function to calculate the f3dB bandwidths in narrowband mode. 
        /// Source: pg 81 of ETSJ7200B user guide (Si5326 DEVKIT)
        /// </summary>
        /// <param name="f3">F3 frequency in Hz</param>
        /// <param name="k">value from BWSEL_REG 1-10</param>
        /// <param name="n2">value from N2 </param>
        /// <returns>f3dB value in Hz</returns>
        long Run_NB_f3dB_Function(long f3, int k, int n2)
        {
            double kk = Math.Pow(2, k);
            return (long)((f3 / (16.84 * kk)) * (1 / Math.Sqrt(1 - 1 / (3.35 * kk))) * (1 / Math.Sqrt(1 - 4276.0 / (n2 * kk))));
        }

        /// <summary>
        /// Function to calculate the f3dB bandwidths in wideband mode. 
        /// Source: pg 79 of ETSJ7200B user guide (Si5326 DEVKIT)
        /// </summary>
        /// <param name="f3">F3 frequency in Hz</param>
        /// <param name="k">value from BWSEL_REG 0-2</param>
        /// <param name="n2">value from N2 </param>
        /// <returns>f3dB value in Hz</returns>
        long Run_WB_f3dB_Function(long f3, int k, int n2)
        {
            int FASTLOCK = 1;
            return (long)((f3 / (101.235 * (k + 1))) * (1.235 / Math.Sqrt(1 - 0.095 / (k + 1))) *
                Math.Pow((5.2E+9 / (f3 * n2)) * (1 / (1 - 0.2 * FASTLOCK)), 2));
        }
    }
}
