using System;

namespace FrequencyPlanner
{
	/// <summary>
	/// Holds one multi-output plan: up to four inputs and five outputs, the dividers that link
	/// them, and the input and output ratios relative to input 1 and output 1.
	/// </summary>
	public class FrequencyPlanValuesM
	{
		//this structure stores the answers for a multiple input / output frequency solution
		public bool useNarrowband;
		public bool useFSYNC;
		public bool useFreeRun;

		public long fin1, fin2, fin3, fin4;
		public long f3, fosc;
		public long fout1, fout2, fout3, fout4, fout5;
		public long xaxbFreq;
		public long numerator;
		public long denominator;

		public int N1, N1_HS;
		public int NC1_LS, NC2_LS, NC3_LS, NC4_LS, NC5_LS;  //the LS ring dividers, one per output
		public int N2, N2_HS, N2_LS;
		public int N31, N32, N33, N34;

		/// <summary>
		/// fin_n : fin1, stored as N3n : N31.
		/// </summary>
		public RatioList inputRatios;
		/// <summary>
		/// fout_n : fout1, stored inverted as NCn_LS : NC1_LS.
		/// </summary>
		public RatioList outputRatios;

		/// <summary>
		/// Both ratio lists start empty, so they are never null.
		/// </summary>
		public FrequencyPlanValuesM()
		{
			this.inputRatios = new RatioList();
			this.outputRatios = new RatioList(true);
		}
	}
}
