using System;

namespace FrequencyPlanner
{
	/// <summary>
	/// Holds the plan of a pin-controlled chip: the FRQSEL and FRQTBL pin settings and the
	/// dividers and frequencies they select.
	/// </summary>
	public class FrequencyPlanValuesPin
	{
		public string FRQSEL;
		public string FRQTBL;
		public bool useFSYNC;

		public long fout, f3;
		public long N3;
		public int N1, N2;
	}
}
