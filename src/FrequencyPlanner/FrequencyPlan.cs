using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace FrequencyPlanner
{
	//
	//   The N1, N2, and N3 frequency planner
	//   Also can plan N3 and N2 for XA/XB to F3' conversion
	//
	// Examples of use
	//		FrequencyPlan fp = new FrequencyPlan();
	//		fp.FindDividers(20000000, 16, 1, false);
	//

	public class FrequencyPlan
	{
		#region fields
		
		/// <summary>
		/// R and the two FOSC bounds are set by each public entry point before FindN1s runs, and
		/// FindN1s reads them.
		/// </summary>
		private Range R;
		private long FOSC_MAX;
		private long FOSC_MIN;
		/// <summary>
		/// N1_MAX_FIND caps the total number of N1 plans. N2_MAX_FIND caps the number of N2/N3
		/// plans kept for each N1.
		/// </summary>
		public int N1_MAX_FIND = 10;
		public int N2_MAX_FIND = 1;
		#endregion
		
		#region methods

		public FrequencyPlan () 
		{
		}

		#region Top Functions for simple frequency plans
		
		[STAThread]
		private static void Main(string[] args)
		{
			FrequencyPlan fp = new FrequencyPlan ();
			fp.FindDividers(19440000, 16, 1, false);
		}
		
		/// <summary>
		/// Returns a FrequencyPlanList that contains items conforms to frequency plan classes FrequencyPlanList and FrequencyPlanValues
		/// </summary>
		/// <param name="fin">Input frequency in Hz as an integer</param>
		/// <param name="numerator">Numerator</param>
		/// <param name="denominator">Denominator</param>
		/// <returns>This method will always find the closest frequency to the user request</returns>
		public FrequencyPlanList FindDividers(long fin, long numerator, long denominator, bool useNarrowband)
		{
			R = new Range(useNarrowband);
			
			FrequencyPlanValues fpvs = new FrequencyPlanValues();
			fpvs.fin = fin;
			fpvs.numerator = numerator;
			fpvs.denominator = denominator;
			fpvs.useNarrowband = useNarrowband;			
			// fout is truncated to whole Hz. For example, 19440000*16/1 gives 311040000.
			fpvs.fout = (long)(fin * ((double)numerator / (double)denominator));						

			//setup the initital constraints for finding N1s
			FOSC_MAX = R.FOSC_MAX;
			FOSC_MIN = R.FOSC_MIN;
			FrequencyPlanList N1s = FindN1s (fpvs);
			return FindN2andN3Combos(fpvs, N1s);
		}

		public FrequencyPlanList FindN1Combos(long fin, long numerator, long denominator, bool useNarrowband)
		{
			FrequencyPlanValues fpvs = new FrequencyPlanValues();
			fpvs.fin = fin;
			fpvs.numerator = numerator;
			fpvs.denominator = denominator;			
			fpvs.fout = (long)(fin * ((double)numerator / (double)denominator));			
			
			this.R = new Range(useNarrowband);
			FOSC_MAX = R.FOSC_MAX;
			FOSC_MIN = R.FOSC_MIN;
			
			return FindN1s (fpvs);
		}

		/// <summary>
		/// This overload replaces the fosc window from Range with the caller's bounds. All other
		/// limits still come from R.
		/// </summary>
		public FrequencyPlanList FindN1Combos(long fin, long numerator, long denominator, bool useNarrowband, long foscMaxHz, long foscMinHz)
		{
			FrequencyPlanValues fpvs = new FrequencyPlanValues();
			fpvs.fin = fin;
			fpvs.numerator = numerator;
			fpvs.denominator = denominator;
			fpvs.fout = (long)(fin * ((double)numerator / (double)denominator));			
			
			this.R = new Range(useNarrowband);
			
			FOSC_MAX = foscMaxHz;
			FOSC_MIN = foscMinHz;
			
			return FindN1s (fpvs);
		}


		public Range CurrentRanges
		{
			get {return this.R;}
		}

		#endregion
		
		#region Support Functions

		/// <summary>
		/// Here the loop value n1 is the total N1 divider, running over every integer N1 with
		/// fout*N1 inside [FOSC_MIN, FOSC_MAX]. Each N1_HS is tried, and the quotient NC1_LS must
		/// be within range and either 1 or even.
		/// </summary>
		private FrequencyPlanList FindN1s(FrequencyPlanValues input)
		{
			FrequencyPlanList plans = new FrequencyPlanList();
			FrequencyPlanValues currPlan = new FrequencyPlanValues();
			int n1;
			double nc1_ls;
			int n1_hs;
			bool skip;

			int n1_min_multiple = (int)Math.Ceiling ((double)FOSC_MIN/input.fout);
			int n1_max_multiple = (int)Math.Floor ((double)FOSC_MAX/input.fout);
			for (int k = 1; k <= (n1_max_multiple - n1_min_multiple) + 1 ; k++) 
			{
				n1 = (k - 1) + n1_min_multiple;
				for (int j = 1; j <= R.N1_HS.Length; j++) 
				{  
					n1_hs = R.N1_HS[j-1];

					//those values that we need to skip
					skip = (Array.IndexOf (R.N1_HS_SKIP, n1_hs, 0, R.N1_HS_SKIP.Length) > -1);

					nc1_ls = (double)n1 / (double)n1_hs;
					if ((nc1_ls >= R.N1_LS_MIN && nc1_ls <= R.N1_LS_MAX)) 
					{     //test range for even number
						if ((nc1_ls == 1 || nc1_ls % 2 == 0)) 
						{														//make sure we do not skip a resonable choice				
							// An NC1_LS of 1 is refused when this N1_HS is in the skip list. Even
							// quotients are always kept.
							if ((nc1_ls == 1 && !skip) || nc1_ls != 1) 
							{							
								//all tests passed, so we should store this value in the answersolution
								currPlan = new FrequencyPlanValues();
								currPlan.N1_HS = n1_hs;
								currPlan.NC1_LS = (int)nc1_ls;
								currPlan.N1 = currPlan.N1_HS * currPlan.NC1_LS;
								currPlan.fosc = (long)input.fout * currPlan.N1;
								
								plans.Add (currPlan);
							
								// Both loops stop once the cap is reached, so lower N1 values are
								// found first.
								if (plans.Count >= this.N1_MAX_FIND) 
								{
									break;
								}
							}
						}
					}
				}
				if (plans.Count >= this.N1_MAX_FIND) 
				{
					break;
				}
			}

			return plans;
		}
		/// <summary>
		/// N1*numerator/denominator is reduced by the GCD so that N31 = denSimple*n31 stays an
		/// integer. n31 is limited so that foscd/(numSimple*n31) falls within [F3_MIN, F3_MAX]. N2
		/// = numSimple*n31 is then split into N2_HS times an N2_LS that is 1 or even.
		/// </summary>
		private FrequencyPlanList FindN2andN3Combos(FrequencyPlanValues input, FrequencyPlanList goodN1s)
		{
			FrequencyPlanList plans = new FrequencyPlanList();
			FrequencyPlanValues currPlan = null;
			long newN31, n2_hs, rPrime, numSimple, denSimple, cFactor, n31Max, n31Min, fscxn31, foscd;			
			double n2_ls;
			int countFoundGood = 0;
			

			//First Loop through the known N1 values
			for (int L=0; L<goodN1s.Count; L++) 
			{
				// Reset for each N1, so N2_MAX_FIND limits plans per N1, not overall.
				countFoundGood = 0;
				
				numSimple = goodN1s.Item(L).N1 * input.numerator;
				denSimple = input.denominator;
				cFactor = GCD.ComputeGCD_Iterative(numSimple, denSimple);
				numSimple = numSimple / cFactor;
				denSimple = denSimple / cFactor;
				// foscd is recomputed from fin in double and truncated, rather than taken from the
				// N1 plan.
				foscd = (long)(input.fin * ((double)input.numerator / (double)input.denominator) * (double)goodN1s.Item(L).N1);
				n31Min = (int)Math.Ceiling ((double)foscd/(double)(R.F3_MAX*numSimple));
				n31Max = (int)Math.Floor ((double)foscd/(double)(R.F3_MIN*numSimple));
				for (int o = 1; o <= (n31Max - n31Min) + 1; o++) 
				{
					newN31 = (o-1) + n31Min;				// this is the current n31 value we will use now
					fscxn31 = numSimple * newN31;
					rPrime = denSimple * newN31;

					for (int k = 0; k < R.N2_HS.Length; k++) 
					{
						n2_hs = R.N2_HS[k];
						n2_ls = (double)fscxn31/(double)n2_hs;
						if (rPrime <= R.N3_MAX) 
						{
							if ((n2_ls % 2 == 0 || n2_ls == 1) && n2_ls >= R.N2_LS_MIN && n2_ls <= R.N2_LS_MAX)  
							{
								//recalculate the new f3 and fosc solutions and the other things
								currPlan = (FrequencyPlanValues)input.Clone ();
								currPlan.N1_HS = goodN1s.Item(L).N1_HS;
								currPlan.NC1_LS = goodN1s.Item(L).NC1_LS;
								currPlan.N1 = goodN1s.Item(L).N1;
								currPlan.fosc = foscd;
								currPlan.N2_HS = (int)n2_hs;
								currPlan.N2_LS = (int)n2_ls;
								currPlan.N2 = currPlan.N2_LS * currPlan.N2_HS;							
								currPlan.N31 = (int)rPrime;
								// Integer division, so f3 drops any fractional Hz.
								currPlan.f3 = foscd / currPlan.N2;

								countFoundGood++;
								plans.Add (currPlan);								

								if (countFoundGood >= this.N2_MAX_FIND) 
								{
									break;
								}								
							}
						}
					}

					if (countFoundGood >= this.N2_MAX_FIND) 
					{
						break;
					}
				}
			}
			return plans;
		}

		#endregion
		#endregion
	}
}
