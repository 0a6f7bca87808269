/*
 * Finds every div3/div4 divider that turns a main frequency into an allowed output frequency, and
 * collects the matches. Div34 takes its divider table from a Range built for the chip type and
 * checks each quotient with Range.IsValidOutputFrequency. Div34Values keeps each accepted
 * frequency and its divider in two lists that share an index, so callers read pairs back by index.
 */
using System;

namespace FrequencyPlanner
{
    /// <summary>
    /// Calculates the output frequency shared by div3 and div4 for a
    /// known "main" frequency value.
    /// </summary>
    public class Div34
    {
        private Range _R;
        private PrecisionClock.ChipTypeOption _chipType;

        public Div34(PrecisionClock.ChipTypeOption chipType)
        {
            _R = new Range(chipType);
            _chipType = chipType;
        }

        /// <summary>
        /// Each divider in the chip's DIV34 table is tried in table order, and the quotient uses
        /// integer division, so any remainder is dropped: 1,000,000,007 Hz / 4 gives 250,000,001
        /// Hz. Only quotients that pass the chip's output check for the given CMOS and FSYNC
        /// settings are added, so the result is empty when none pass.
        /// </summary>
        public Div34Values FindDividers(long mainFrequencyHz, bool useCmos, bool useFsync)
        {
            Div34Values rVal = new Div34Values();

            for (int i = 0; i < _R.DIV34.Length; i++)
            {
                long osfreq_hz = mainFrequencyHz / _R.DIV34[i];
                Status status = Range.IsValidOutputFrequency(_chipType, useFsync, useCmos, osfreq_hz);
                if (status.isFine)
                    rVal.Add(osfreq_hz, _R.DIV34[i]);
            }
            return rVal;
        }

        public Div34Values FindDividers(FrequencyPlanValuesPin values, bool useCmos)
        {
            // Takes the main frequency and the FSYNC flag from the pin values; only the CMOS flag
            // comes from the caller.
            return FindDividers(values.fout, useCmos, values.useFSYNC);
        }
    }

    /// <summary>
    /// Stores the dividers for div3 and div4 for a known
    /// "main" frequency value.
    /// </summary>
    public class Div34Values
    {
        /// <summary>
        /// The two lists run in parallel: index i of each holds one accepted frequency and the
        /// divider that produced it, and Add is the only writer, so they stay the same length.
        /// </summary>
        System.Collections.ArrayList _freqValue;
        System.Collections.ArrayList _dividerValue;

        public Div34Values()
        {
            _freqValue = new System.Collections.ArrayList();
            _dividerValue = new System.Collections.ArrayList();
        }

        public void Add(long frequencyHz, int divider)
        {
            _dividerValue.Add(divider);
            _freqValue.Add(frequencyHz);
        }

        public int Count
        {
            get { return _dividerValue.Count; }
        }

        /// <summary>
        /// The cast unboxes the stored long, and an index outside 0 to Count-1 throws from the
        /// ArrayList indexer.
        /// </summary>
        public long GetItem_FrequencyHz(int index)
        {
            return (long) _freqValue[index];
        }

        public int GetItem_Divider(int index)
        {
            return (int) _dividerValue[index];
        }
  
    }
}
