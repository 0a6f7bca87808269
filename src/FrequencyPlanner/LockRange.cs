/*
 * Computes the input and output frequency ranges a clock chip can lock over for a given divider
 * plan, bounded by the chip's Range limits. LockRange turns the N1, N2 and N3 dividers of the
 * different plan types into the tightest input window via FindInputMax and FindInputMin. It then
 * maps each end of that window through FindOutput (fin*N2/(N1*N3)) to get the output window.
 * Results accumulate in LockRangeValues as parallel min/max lists with one entry per CKIN and
 * CKOUT, kept in the order they are added, which ToString relies on for numbering.
 */
using System;
using System.Collections;
using System.Xml.Schema;


using PrecisionClock;

//Class to find the lock range given the frequency plan
namespace FrequencyPlanner {
    public class LockRange {

        /// <summary>
        /// Frequency limits for one chip type; every bound in FindInputMax and FindInputMin reads
        /// from it, and nothing here changes it after construction.
        /// </summary>
        Range _R;

        public LockRange(ChipTypeOption chipType) 
        {
            _R = new Range(chipType);
        }

        public LockRange(Range r) 
        {
            _R = r;
        }

        public LockRangeValues FindRange(FrequencyPlanValues freqPlan) 
        {
            return FindRange(freqPlan.N1, freqPlan.N2, freqPlan.N31);
        }

        public LockRangeValues FindRange(FrequencyPlanValuesPin freqPlan) 
        {
            return FindRange(freqPlan.N1, freqPlan.N2, freqPlan.N3);
        }
        
        /// <summary>
        /// Single-input, single-output case: each end of the input window is scaled by N2/(N1*N3),
        /// so the results land at index 0 of each list.
        /// </summary>
        public LockRangeValues FindRange(int n1, int n2, long n3) 
        {
            LockRangeValues values = new LockRangeValues();

			long inMax = FindInputMax(n1, n2, n3);
			long inMin = FindInputMin (n1, n2, n3);
			long outMax = FindOutput (inMax, n1, n2, n3);
			long outMin = FindOutput (inMin, n1, n2, n3);

			values.AddInputFreq (inMin, inMax);
			values.AddOutputFreq (outMin, outMax);

            return values;
        }

        public LockRangeValues FindRange(int numInputs, int numOutputs, FrequencyPlanValuesM freqPlan) 
        {
            if (numInputs < 1 || numInputs > 4) 
                throw new ArgumentOutOfRangeException("numInputs", "numInputs must be 1, 2, 3, or 4");
            if (numOutputs < 1 || numOutputs > 5) 
                throw new ArgumentOutOfRangeException("numOutputs", "numOutputs must be 1, 2, 3, 4, or 5");

            LockRangeValues values = new LockRangeValues();

            // Combined divider for output 1; input 1 and every output below use N31.
            int mN1 = freqPlan.N1_HS * freqPlan.NC1_LS; // for simplicity, don't enter all these N1's

            long inMax;
            long inMin;
            long otherInMax;
            long otherInMin;

            inMax = FindInputMax(mN1, freqPlan.N2, freqPlan.N31);
            inMin = FindInputMin(mN1, freqPlan.N2, freqPlan.N31);

            values.AddInputFreq(inMin, inMax);
            long outMax = FindOutput(inMax, mN1, freqPlan.N2, freqPlan.N31);
            long outMin = FindOutput(inMin, mN1, freqPlan.N2, freqPlan.N31);
            values.AddOutputFreq(outMin, outMax);

            // Extra inputs use their own NCn_LS and N3n but go into otherInMax/otherInMin, so
            // inMax/inMin still hold CKIN1's window for the output calculations below.
            if (numInputs >= 2) 
            {
                otherInMax = FindInputMax(freqPlan.N1_HS * freqPlan.NC2_LS, freqPlan.N2, freqPlan.N32);
                otherInMin = FindInputMin(freqPlan.N1_HS * freqPlan.NC2_LS, freqPlan.N2, freqPlan.N32);
                values.AddInputFreq(otherInMin, otherInMax);
            }

            // With useFSYNC set, inputs 3 and 4 are left out, so InputFreqCount can be lower than
            // numInputs.
            if (numInputs >= 3 && !freqPlan.useFSYNC) 
            {
                otherInMax = FindInputMax(freqPlan.N1_HS * freqPlan.NC3_LS, freqPlan.N2, freqPlan.N33);
                otherInMin = FindInputMin(freqPlan.N1_HS * freqPlan.NC3_LS, freqPlan.N2, freqPlan.N33);
                values.AddInputFreq(otherInMin, otherInMax);
            }

            if (numInputs >= 4 && !freqPlan.useFSYNC) 
            {
                otherInMax = FindInputMax(freqPlan.N1_HS * freqPlan.NC4_LS, freqPlan.N2, freqPlan.N34);
                otherInMin = FindInputMin(freqPlan.N1_HS * freqPlan.NC4_LS, freqPlan.N2, freqPlan.N34);
                values.AddInputFreq(otherInMin, otherInMax);
            }

            // Outputs 2 to 5 are all derived from CKIN1's window through N31 and differ only in
            // the low-speed divider.
            if (numOutputs >= 2)
            {
                outMax = FindOutput(inMax, freqPlan.N1_HS, freqPlan.NC2_LS, freqPlan.N2, freqPlan.N31);
                outMin = FindOutput(inMin, freqPlan.N1_HS, freqPlan.NC2_LS, freqPlan.N2, freqPlan.N31);
                values.AddOutputFreq(outMin, outMax);
            }

            if (numOutputs >= 3)
            {
                outMax = FindOutput(inMax, freqPlan.N1_HS, freqPlan.NC3_LS, freqPlan.N2, freqPlan.N31);
                outMin = FindOutput(inMin, freqPlan.N1_HS, freqPlan.NC3_LS, freqPlan.N2, freqPlan.N31);
                values.AddOutputFreq(outMin, outMax);
            }

            if (numOutputs >= 4)
            {
                outMax = FindOutput(inMax, freqPlan.N1_HS, freqPlan.NC4_LS, freqPlan.N2, freqPlan.N31);
                outMin = FindOutput(inMin, freqPlan.N1_HS, freqPlan.NC4_LS, freqPlan.N2, freqPlan.N31);
                values.AddOutputFreq(outMin, outMax);
            }

            if (numOutputs >= 5)
            {
                // With FSYNC, output 5 is divided by NC2_LS and NC5_LS together, so it is chained
                // after output 2's divider.
                if (freqPlan.useFSYNC)
                {
                    outMax = FindOutput(inMax, freqPlan.N1_HS, freqPlan.NC2_LS, freqPlan.N2, freqPlan.N31, freqPlan.NC5_LS);
                    outMin = FindOutput(inMin, freqPlan.N1_HS, freqPlan.NC2_LS, freqPlan.N2, freqPlan.N31, freqPlan.NC5_LS);
                }
                else
                {
                    outMax = FindOutput(inMax, freqPlan.N1_HS, freqPlan.NC5_LS, freqPlan.N2, freqPlan.N31);
                    outMin = FindOutput(inMin, freqPlan.N1_HS, freqPlan.NC5_LS, freqPlan.N2, freqPlan.N31);
                }
                values.AddOutputFreq(outMin, outMax);
            }

            return values;
        }

        /// <summary>
        /// Same computation as the three-argument FindRange, reading N1, N2 and N3 from the Si5316
        /// plan.
        /// </summary>
        public LockRangeValues FindRange(FrequencyPlanValuesSi5316 freqPlan) 
        {
            LockRangeValues values = new LockRangeValues();

			long inMax = FindInputMax(freqPlan.N1, freqPlan.N2, freqPlan.N3);
			long inMin = FindInputMin(freqPlan.N1, freqPlan.N2, freqPlan.N3);
			long outMax = FindOutput(inMax, freqPlan.N1, freqPlan.N2, freqPlan.N3);
			long outMin = FindOutput(inMin, freqPlan.N1, freqPlan.N2, freqPlan.N3);

			values.AddInputFreq (inMin, inMax);
			values.AddOutputFreq (outMin, outMax);

            return values;
        }

        private long FindInputMax(int N1, int N2, long N3) 
        {
            //pg 72 of ETS J7200B
            long[] FreqArray = new long[4];
            // Each entry is the highest input that keeps one stage within limits: oscillator
            // fin*N2/N3, phase detector fin/N3, the input itself, and the output fin*N2/(N1*N3);
            // integer division truncates.
            FreqArray[0] = _R.FOSC_MAX * N3 / N2;
            FreqArray[1] = _R.F3_MAX * N3;
            FreqArray[2] = _R.FIN_MAX;
            FreqArray[3] = _R.FOUT_MAX * (N1 * N3) / N2;

            // An ascending sort puts the tightest upper bound first; for example, bounds of 800e6,
            // 2e9, 710e6 and 750e6 give 710e6.
            Array.Sort(FreqArray);
            return FreqArray[0];
        }

        private long FindInputMin(int N1, int N2, long N3) 
        {
            //pg 72 of ETS J7200B
            long[] FreqArray = new long[4];
            FreqArray[0] = _R.FOSC_MIN * N3 / N2;
            FreqArray[1] = _R.F3_MIN * N3;
            FreqArray[2] = _R.FIN_MIN;
            FreqArray[3] = _R.FOUT_MIN * (N1 * N3) / N2;

            Array.Sort(FreqArray);
            // Mirror of FindInputMax: after sorting, the last element is the largest lower bound,
            // the only one that meets all four minimums.
            return FreqArray[3];
        }

        private long FindOutput(long currFin, int N1, int N2, long N3) {
            // N1*N3 is computed as long because N3 is long; for example, fin 1,000,000 with N2
            // 100, N1 4 and N3 5 gives 100,000,000/20 = 5,000,000 Hz, with any remainder
            // truncated.
            return ((currFin * N2) / (N1 * N3));
        }

        private long FindOutput(long currFin, int N1_HS, int NCn_LS, int N2, long N3) {
            return (currFin * N2) / (N1_HS * NCn_LS * N3);
        }

        private long FindOutput(long currFin, int N1_HS, int NC2_LS, int N2, long N3, int NC5_LS) {
            return (currFin * N2) / (N1_HS * NC2_LS * N3 * NC5_LS);
        }

    }
    //Class to handle the lock range information
    public class LockRangeValues {
        /// <summary>
        /// Four parallel lists: index i of inputMin and inputMax describes CKIN(i+1), and the
        /// output lists work the same way. Only the Add methods write to them, and they always
        /// append both ends together, so the min and max counts match.
        /// </summary>
        private ArrayList inputMin;
        private ArrayList inputMax;
        private ArrayList outputMin;
        private ArrayList outputMax;

        //Constructor
        public LockRangeValues() {
            inputMin = new ArrayList();
            inputMax = new ArrayList();
            outputMin = new ArrayList();
            outputMax = new ArrayList();
        }

        /// <summary>
        /// Counts the max list, which equals the min list's count because the adds are paired.
        /// </summary>
        public int InputFreqCount {
            get {
                return inputMax.Count;
            }
        }

        public int OutputFreqCount {
            get {
                return outputMax.Count;
            }
        }

        public void AddInputFreq(long inputMinHz, long inputMaxHz) {
            inputMin.Add(inputMinHz);
            inputMax.Add(inputMaxHz);
        }

        public void AddOutputFreq(long outputMinHz, long outputMaxHz) {
            outputMin.Add(outputMinHz);
            outputMax.Add(outputMaxHz);
        }

        public long GetInputMinVal(int index) {
            // Values are stored as boxed longs, so the cast unboxes them; an index at or beyond
            // the count makes ArrayList throw ArgumentOutOfRangeException.
            return (long) inputMin[index];
        }

        public long GetInputMaxVal(int index) {
            return (long) inputMax[index];
        }

        public long GetOutputMinVal(int index) {
            return (long) outputMin[index];
        }

        public long GetOutputMaxVal(int index) {
            return (long) outputMax[index];
        }


        /// <summary>
        /// Frequencies are shown in MHz with six decimals and labeled CKIN1 and CKOUT1 onward by
        /// list position; each section ends with a blank line.
        /// </summary>
        public override string ToString() {
            string inputLockRange = "Input Frequency Operating Range (MHz)\r\n";
            for (int i = 0; i < inputMax.Count; i++) {
                inputLockRange = inputLockRange 
                    + "   CKIN" + (i + 1) + " Min: " + (GetInputMinVal(i) / 1E+6).ToString("f6") 
                    + "  Max: " + (GetInputMaxVal(i) / 1E+6).ToString("f6") + "\r\n";
            }
            inputLockRange = inputLockRange + "\r\n";

            string outputLockRange = "Output Frequency Operating Range (MHz)\r\n";
            for (int i = 0; i < outputMax.Count; i++) {
                outputLockRange = outputLockRange 
                    + "   CKOUT" + (i + 1) + " Min: " + (GetOutputMinVal(i) / 1E+6).ToString("f6") 
                    + "  Max: " + (GetOutputMaxVal(i) / 1E+6).ToString("f6") + "\r\n";
            }
            outputLockRange = outputLockRange + "\r\n";
            return inputLockRange + outputLockRange;
        }
    }
}
