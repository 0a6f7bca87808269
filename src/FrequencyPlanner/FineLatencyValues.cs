/*
 * Holds fine-latency records (k, rank, resolution) in the order they are added and looks them up
 * by k rather than by position. The list stores the smallest k at construction and subtracts it
 * from every lookup index.
 */
using System;

namespace FrequencyPlanner
{
    public class FineLatencyValues
    {
        public int k;
        public int rank;
        public int resolution;
    }

    public class FineLatencyList
    {
        System.Collections.ArrayList _list;
        private int _smallestK;

        public FineLatencyList(int smallestKValue)
        {
            _list = new System.Collections.ArrayList();
            _smallestK = smallestKValue;
        }

        public void Add(FineLatencyValues val)
        {
            _list.Add(val);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// With a smallest k of 3, GetItem(3) returns the first item added and GetItem(5) the
        /// third, so a lookup only finds the right k when items were added for consecutive k values
        /// starting at the smallest. The exception's parameter name is the index after the shift.
        /// </summary>
        public FineLatencyValues GetItem(int index)
        {
            index -= _smallestK;
            if ((index < 0) || (index >= _list.Count))
                throw new ArgumentOutOfRangeException(index.ToString(), "The index for the FineLatencyList object is out of range.");
            return (FineLatencyValues)_list[index];
        }
    }
}
