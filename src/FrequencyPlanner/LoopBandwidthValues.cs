using System;
using System.Collections;
using System.Xml.Schema;


namespace FrequencyPlanner {
    /// <summary>
    /// Three parallel lists filled together by Add, one entry per candidate k. Count reads _f3dB,
    /// and all three lists always have the same length.
    /// </summary>
    public class LoopBandwidthValues {
        ArrayList _K;
        ArrayList _f3dB;
        ArrayList _bwsel;
        
        public LoopBandwidthValues() 
        {
            _f3dB = new ArrayList();
            _K = new ArrayList();
            _bwsel = new ArrayList();
        }

        /// <summary>
        /// This overload stores k, a boxed int, in the bwsel slot. Its entries must be read with
        /// GetBwselRegItem, because GetBwselPinItem would throw InvalidCastException; entries from
        /// the pin overload are the reverse.
        /// </summary>
        public void Add(long f3dB, int k) 
        {
            _K.Add(k);
            _f3dB.Add(f3dB);
            _bwsel.Add(k);
        }

        /// <summary>
        /// Overloaded Add() function that accepts a string defining the settings to get a particular loop bandwidth bwsel
        /// </summary>
        /// <param name="f3dB">target f3dB bandwidth</param>
        /// <param name="k">value of bwsel_reg 0-10 that corresponds to target bandwidth</param>
        /// <param name="bwsel">(xS) pin settings to achieve the target bandwidth</param>
        public void Add(long f3dB, int k, string bwsel) 
        {
            _K.Add(k);
            _f3dB.Add(f3dB);
            _bwsel.Add(bwsel);
        }

        public int Count 
        {
            get { return _f3dB.Count;}
        }

        /// <summary>
        /// Gets the actual bandwidth from a particular index
        /// </summary>
        /// <param name="index">index of loop bandwidths (0-8 total)</param>
        /// <returns></returns>
        public long Getf3dbItem(int index) 
        {
            return (long)_f3dB[index];
        }

        /// <summary>
        /// Gets the BWSEL_REG setting from a particular index
        /// </summary>
        /// <param name="index">index of loop bandwidths (0-8 total)</param>
        /// <returns></returns>
        public int GetkItem(int index) 
        {
            return (int)_K[index];
        }

        public string GetBwselPinItem(int index) 
        {
            return (string)_bwsel[index];
        }

        public int GetBwselRegItem(int index) 
        {
            return (int)_bwsel[index];
        }

        /// <summary>
        /// Takes a desired BWSEL_REG value and will return the corresponding f3dB bandwidth
        /// </summary>
        /// <param name="k">BWSEL_REG setting</param>
        /// <returns>f3dB that corresponds to the BWSEL_REG setting, if it exists</returns>
        /// <exception cref="ArgumentOutOfRangeException">if the k desired value doesn't exist it will be thrown</exception>
        public long Get_f3dB_ByK(int k) 
        {
            // IndexOf compares boxed ints by value and returns the first match if the same k was
            // added twice.
            int index = _K.IndexOf(k);
            if (index > -1)
                return Getf3dbItem(index);
            else
                throw new ArgumentOutOfRangeException("k", "The desired k value is out of range.");
        }

        public string GetTitle() 
        {
            // Column widths 3 and 12 match the padding in ToString so the headings line up with
            // the rows.
            return "k".PadLeft(3, ' ') + "f3dB (Hz)".PadLeft(12, ' ') + "\r\n";
        }

        public override string ToString() 
        {
            string output = "";

            for (int i = 0; i < Count; i++)
                output = output + GetkItem(i).ToString().PadLeft(3, ' ') + Getf3dbItem(i).ToString().PadLeft(12, ' ') + "\r\n";

            return output;
        }
    }
}
