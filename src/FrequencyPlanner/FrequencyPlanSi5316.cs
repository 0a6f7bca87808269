using System;
using System.Xml.Schema;

using freqPlanner = FrequencyPlanner;

namespace FrequencyPlanner {
    //Si5316 Frequency Planning Functionality 
    public class FrequencyPlanSi5316  {

        /// <summary>
        /// Maps a FRQSEL code, in any letter case, to one of six fixed CKIN1 frequencies, so
        /// desiredFreq and targetFreq are always equal here. Any code other than LL, LM, LH, ML, MM
        /// or MH throws ArgumentOutOfRangeException, and a null code throws at ToLower.
        /// </summary>
        public FrequencyPlanValuesSi5316 FindSolution(string desiredFrqsel) {

            FrequencyPlanValuesSi5316 freqPlan = new FrequencyPlanValuesSi5316();
            string pinCombination = "";

            //set the target frequency based off the desired FRQSEL of the user
            desiredFrqsel = desiredFrqsel.ToLower();
            //LL
            if (desiredFrqsel.Equals("ll"))
            {
                freqPlan.FRQSEL = "LL";
                freqPlan.targetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F19M44;
                pinCombination = "LLHM";                    //FSEL3=L, FSEL2=L, FSEL1=H, FSEL0=M
                freqPlan.desiredFreq = 19440000;
                freqPlan.targetFreq = 19440000;
            }
            //LM
            else if (desiredFrqsel.Equals("lm"))
            {
                freqPlan.FRQSEL = "LM";
                freqPlan.targetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F38M88;
                pinCombination = "LHML";                    //FSEL3=L, FSEL2=H, FSEL1=M, FSEL0=L
                freqPlan.desiredFreq = 38880000;
                freqPlan.targetFreq = 38880000;
            }
            //LH
            else if (desiredFrqsel.Equals("lh"))
            {
                freqPlan.FRQSEL = "LH";
                freqPlan.targetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F77M76;
                pinCombination = "MLML";                    //FSEL3=M, FSEL2=L, FSEL1=M, FSEL0=L
                freqPlan.desiredFreq = 77760000;
                freqPlan.targetFreq = 77760000;
            }
            //ML
            else if (desiredFrqsel.Equals("ml"))
            {
                freqPlan.FRQSEL = "ML";
                freqPlan.targetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F155M52;
                pinCombination = "MMHM";                    //FSEL3=M, FSEL2=M, FSEL1=H, FSEL0=M
                freqPlan.desiredFreq = 155520000;
                freqPlan.targetFreq = 155520000;
            }
            //MM
            else if (desiredFrqsel.Equals("mm"))
            {
                freqPlan.FRQSEL = "MM";
                freqPlan.targetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F311M04;
                pinCombination = "HLMM";                    //FSEL3=H, FSEL2=L, FSEL1=M, FSEL0=M
                freqPlan.desiredFreq = 311040000;
                freqPlan.targetFreq = 311040000;
            }
            //MH
            else if (desiredFrqsel.Equals("mh"))
            {
                freqPlan.FRQSEL = "MH";
                freqPlan.targetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F622M08;
                pinCombination = "HMMH";                    //FSEL3=H, FSEL2=M, FSEL1=M, FSEL0=H
                freqPlan.desiredFreq = 622080000;
                freqPlan.targetFreq = 622080000;
            }
            else
                throw new ArgumentOutOfRangeException("desiredFrqsel", "The provided FRQSEL is out of range and a solution cannot be found");

            //use the Frequency Plan family that finds Si5316 solution for N1, N2, and N3 based off of the pin combination (FSEL3-FSEL0)
            FrequencyPlanPin freqPlanpin = new FrequencyPlanPin();
            // N1, N2 and N3 come only from the FSEL pin pattern, so plans with the same FRQSEL
            // always share dividers. Both overloads pass the same "L" and true arguments.
            FrequencyPlanValuesPin values = freqPlanpin.FindSolution(pinCombination, "L", true);
            freqPlan.N1 = values.N1;
            freqPlan.N2 = values.N2;
            freqPlan.N3 = values.N3;
            
            //set the CKIN2 (settable) values based off of the desired CKIN1
            freqPlan.ck2divValues[0] = freqPlan.desiredFreq;
            // CKIN2 candidates are CKIN1 times 1, 4 and 32, stored in L, M, H order as
            // IsCK2INFreqValid reads them. For LL this gives 19,440,000, 77,760,000 and
            // 622,080,000 Hz.
            freqPlan.ck2divValues[1] = freqPlan.desiredFreq * 4;
            freqPlan.ck2divValues[2] = freqPlan.desiredFreq * 32;

            return freqPlan;
        }

        /// <summary>
        /// Picks the option whose band contains targetFreqHz. Bands are inclusive and leave gaps.
        /// For example, 30,000,000 Hz falls between the first two bands and throws
        /// ArgumentOutOfRangeException, as does anything below 19,400,000 or above 708,750,000.
        /// </summary>
        public FrequencyPlanValuesSi5316 FindSolution(long targetFreqHz) {

            FrequencyPlanValuesSi5316 freqPlan = new FrequencyPlanValuesSi5316();
            FrequencyPlanValuesSi5316.FrequencyPlanOptionType alternateTargetFreqOption;
            string FRQSEL = "";
            string pinCombination = "";
            long alternateTargetFreqHz;

            //find the target frequency option (one of the six predefined options)
            //F19M44
            if (targetFreqHz >= 19400000 && targetFreqHz <= 22000000) 
            {
                alternateTargetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F19M44;
                // The nominal option frequency need not equal the request. For example, 20,000,000
                // Hz selects LL with targetFreq 19,440,000.
                alternateTargetFreqHz = 19440000;
                FRQSEL = "LL";
                pinCombination = "LLHM";

            }
            //F38M88
            else if (targetFreqHz >= 38492060 && targetFreqHz <= 44000000) 
            {
                alternateTargetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F38M88;
                alternateTargetFreqHz = 38880000;
                FRQSEL = "LM";
                pinCombination = "LHML";
            }
            //F77M76
            else if (targetFreqHz >= 75781250 && targetFreqHz <= 88593750)
            {                      
                alternateTargetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F77M76;
                alternateTargetFreqHz = 77760000;
                FRQSEL = "LH";
                pinCombination = "MLML";
            }
            //F155M52
            else if (targetFreqHz >= 151562500 && targetFreqHz <= 177187500) 
            {
                alternateTargetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F155M52;
                alternateTargetFreqHz = 155520000;
                FRQSEL = "ML";
                pinCombination = "MMHM";
            }
            //F311M04
            else if (targetFreqHz >= 303125000 && targetFreqHz <= 354375000) 
            {
                alternateTargetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F311M04;
                alternateTargetFreqHz = 311040000;
                FRQSEL = "MM";
                pinCombination = "HLMM";
            }
            //F622M08
            else if (targetFreqHz >= 606250000 && targetFreqHz <= 708750000)
            {                      
                alternateTargetFreqOption = FrequencyPlanValuesSi5316.FrequencyPlanOptionType.F622M08;
                alternateTargetFreqHz = 622080000;
                FRQSEL = "MH";
                pinCombination = "HMMH";
            }
            else
                throw new ArgumentOutOfRangeException("targetFreqHz", "The provided frequency is out of range and a solution cannot be found");

            //set the target frequency that the user is trying to hit
            freqPlan.desiredFreq = targetFreqHz;

            //set the frqsel and the target freq option and target freq
            freqPlan.FRQSEL = FRQSEL;
            freqPlan.targetFreqOption = alternateTargetFreqOption;
            freqPlan.targetFreq = alternateTargetFreqHz;

            //set the CKIN2 (settable) values based off of the desired CKIN1
            freqPlan.ck2divValues = new long[3];
            // Scaled from the requested frequency, not the nominal one. For example, 80,000,000 Hz
            // gives 80,000,000, 320,000,000 and 2,560,000,000 Hz, and the last is above the
            // 710,000,000 Hz limit in IsCK2INFreqValid.
            freqPlan.ck2divValues[0] = freqPlan.desiredFreq;
            freqPlan.ck2divValues[1] = freqPlan.desiredFreq*4;
            freqPlan.ck2divValues[2] = freqPlan.desiredFreq*32;

            //use the Frequency Plan family that finds Si5316 solution for N1, N2, and N3 based off of the pin combination (FSEL3-FSEL0)
            FrequencyPlanPin freqPlanpin = new FrequencyPlanPin();
            // The dividers depend only on the band, so every request inside one band gets the same
            // N1, N2 and N3.
            FrequencyPlanValuesPin values = freqPlanpin.FindSolution(pinCombination, "L", true);
            freqPlan.N1 = values.N1;
            freqPlan.N2 = values.N2;
            freqPlan.N3 = values.N3;

            return freqPlan;
        }
        
    }
}
