using System;

namespace FrequencyPlanner
{
	/// <summary>
	/// Free-run planning. N1 and N2 come from exact plans, and the N3 division is split into N31 on
	/// the fin side and N32 on the XA/XB side.
	/// </summary>
	public class FrequencyPlanFreeRun
	{
		public enum XAXBFreqBandType {MHz163_180, MHz109_125, MHz55_61, MHz37_41};
		/// <summary>
		/// Plans with f3 below this are skipped before any N32 search.
		/// </summary>
		public static long MINIMUM_F3_LIMIT_HZ = 16000; //The f3 cannot be lower than 16kHz
		public static double MAXIMUM_FOUT_ERROR_PPM = 50; //The frequency error of hte output, can not be larger than 50ppm
		private Range R;
		/// <summary>
		/// This value is passed as both the N1 and N2 cap, so the exact search is effectively
		/// unlimited.
		/// </summary>
		private const int MAX_N1_N2_COMBOS = 5000000;

		public FrequencyPlanFreeRun()
		{
			// Narrowband limits, matching the useNarrowband=true passed to FindDividers below.
			this.R = new Range(true);
		}
		/// <summary>
		/// Band edges in Hz. An unlisted band value gives 0.
		/// </summary>
		private long GetXAXBMin(XAXBFreqBandType band)
		{
			switch (band)
			{
					
				case XAXBFreqBandType.MHz163_180:
					return 163000000;
				case XAXBFreqBandType.MHz109_125:
					return 109000000;
				case XAXBFreqBandType.MHz55_61:
					return 55000000;
				case XAXBFreqBandType.MHz37_41:
					return 37000000;
				default:
					return 0;
			}
		}
		private long GetXAXBMax(XAXBFreqBandType band)
		{
			switch (band)
			{
				case XAXBFreqBandType.MHz163_180:
					return 180000000;
				case XAXBFreqBandType.MHz109_125:
					// The upper edge of this band is 125.5 MHz.
					return 125500000;
				case XAXBFreqBandType.MHz55_61:
					return 61000000;
				case XAXBFreqBandType.MHz37_41:
					return 41000000;
				default:
					return 0;
			}

		}
		
		/// <summary>
		/// For each unique f3 plan, this steps N32 upward so that the XA/XB frequency fin*N32/N31
		/// walks through the band. Each step adds fin/N31 Hz; for example, fin 19440000 with N31 8
		/// gives steps of 2430000 Hz. A candidate is kept only if its output error is within 50 ppm
		/// and fout, N32 and the range limits all pass.
		/// </summary>
		public FrequencyPlanListFreeRun GetFrequencyPlansXAXBRange(XAXBFreqBandType band, long finHz, long numerator, long denominator)
		{
			//This method gets frequency plans for inputs
			//1.) fin
			//2.) fout as a ratio of numerator and denominator
			//3.) a frequency bank where the output of RFDIV|XAXB needs to fit in
			//It is known that a frequency plan exist and the entire bank of frequencies will be explored

			//In order to produce a FrequencyPlan that falls within the bank examples are given below
			//1) an example when fin = 19.44e6
			//a) fout of 156.25MHz is to be solved for... the range needs to be examined when the frequency dividers N31 runs from 1 to 10			
			//b) fout of 156.25010418617MHz is to be solved for... the range needs to be examined when the frequency dividers N31 runs from 1 to 1000
			//as seen from a. and b. without knowing what fout is there is no way to know how many iterations it would take

			FrequencyPlanListFreeRun currAnswers = new FrequencyPlanListFreeRun();
			FrequencyPlanValuesFreeRun currAnswer = null;
			FrequencyPlanValues currPlan = null;
			long left, right;
			double ratioAnswer, fout_actual_err_ppm, fout_Actual;
			long xaxbFreq;
			
			FrequencyPlan fp = new FrequencyPlan();
			fp.N1_MAX_FIND = FrequencyPlanFreeRun.MAX_N1_N2_COMBOS;
			fp.N2_MAX_FIND = FrequencyPlanFreeRun.MAX_N1_N2_COMBOS;
			FrequencyPlanList validPlans = fp.FindDividers(finHz, numerator, denominator, true);

			if (validPlans.Count == 0)
				return currAnswers;
			else
			{
				//Create unique list, which will remove repeating F3 values
				//For example freequency settings of 19440000 * 16 / 1 will give F3 answers of
				//freqTest.FindDividers(f_in, 16, 1, true).CreateUniqueListBasedOnF3().ToString)
				/*well_done	    19440000       	  16	           1	     311040000	     19	      2	      2	      8	     19440000     311040000
                well_fair        19440000       	  16	           1	     311040000	     19	      1	      4	      8	     29160000     311040000
                well_fair        19440000       	  16	           1	     311040000	     29	      1	      6	      6	     19440000     311040000
                well_done	    19440000       	  16	           1	     311040000	     19	      4	      1	      8	     38880000     311040000
                well_fair        19440000       	  16	           1	     311040000	     29	      4	      1	      6	     29160000     311040000
                well_fair        19440000       	  16	           1	     311040000	     29	      6	      1	      6	     19440000     311040000
                
                The following is how the list is cut down
                
                ans.CreateUnique ListBasedOnF3().ToString())
                well_done	    19440000       	  16	           1	     311040000	     19	      2	      2	      8	     19440000     311040000
                well_fair        19440000       	  16	           1	     311040000	     19	      1	      4	      8	     29160000     311040000
                well_done	    19440000       	  16	           1	     311040000	     19	      4	      1	      8	     38880000     311040000
 */
				FrequencyPlanList uniqueAnswers = validPlans.CreateUniqueListBasedOnF3();

				///Sort through the F3 values to find a combination what produces the ouput frequency in the range of the answer
				left = GetXAXBMin(band);
				right = GetXAXBMax(band);

				for (int i = 0; i < uniqueAnswers.Count; i++)
				{
					currPlan = uniqueAnswers.Item(i);
					if (currPlan.f3 >= FrequencyPlanFreeRun.MINIMUM_F3_LIMIT_HZ)
					{
						// Starting N32 is left*N31/fin, rounded up to an integer.
						int n32Min = (int)Math.Ceiling((double)(left*currPlan.N31) / currPlan.fin);
						xaxbFreq = currPlan.fin * n32Min / currPlan.N31;
						int n32 = n32Min;
						while (xaxbFreq <= right)
						{
							// Long integer arithmetic is used here, so fout_Actual is truncated to
							// whole Hz before it becomes a double.
							fout_Actual = xaxbFreq * currPlan.N2 / ((long)n32 * currPlan.N1);
							// Error is in ppm of the requested fout. At 311040000 Hz, 50 ppm is
							// 15552 Hz.
							fout_actual_err_ppm = ((fout_Actual - (double)currPlan.fout) / (1.0 * (double)currPlan.fout)) * 1000000.0;
							if (Math.Abs (fout_actual_err_ppm) <= FrequencyPlanFreeRun.MAXIMUM_FOUT_ERROR_PPM) 
							{
								ratioAnswer = 1.0 * fout_Actual / xaxbFreq;
								if ((fout_Actual >= R.FOUT_MIN) && (fout_Actual <= R.FOUT_MAX) && n32 >= R.N3_MIN && n32 <= R.N3_MAX)
								{
									currAnswer = new FrequencyPlanValuesFreeRun(currPlan);
									currAnswer.foutActual = (long)fout_Actual;
									currAnswer.foutError = fout_actual_err_ppm;
									currAnswer.xaxbFreq = xaxbFreq; 
									currAnswer.N32 = n32;
									currAnswer.ratio = ratioAnswer;
									currAnswers.Add (currAnswer);
								}
							}
							n32++;
							xaxbFreq = currPlan.fin * n32 / currPlan.N31;
						}
					}
				}

				// Sorted by absolute error, smallest first.
				currAnswers.Sort();
				return currAnswers;

			}
		}

		/// <summary>
		/// Fixed XA/XB frequency. For each unique f3 plan, N32 is fin/N31 scaled to xaxb and
		/// rounded. For example, xaxb 170000000, fin 19440000 and N31 8 give 69.96, which rounds to
		/// 70.
		/// </summary>
		public FrequencyPlanListFreeRun GetFrequencyPlans(long xaxbFreqHz, long finHz, long numerator, long denominator)
		{
			FrequencyPlanValuesFreeRun currAnswer = null;
			FrequencyPlanValues currPlan = null;
			FrequencyPlanListFreeRun currAnswers = new FrequencyPlanListFreeRun();
			double N32_curr, N32_rounded, ratio, foutResultErrPpm;
			int N32_int;

			FrequencyPlan fp = new FrequencyPlan();
			fp.N1_MAX_FIND = FrequencyPlanFreeRun.MAX_N1_N2_COMBOS;
			fp.N2_MAX_FIND = FrequencyPlanFreeRun.MAX_N1_N2_COMBOS;
			FrequencyPlanList validPlans = fp.FindDividers(finHz, numerator, denominator, true);

			if (validPlans.Count == 0)
				return currAnswers;
			else
			{
				//Create unique list, which will remove repeating F3 values
				//For example freequency settings of 19440000 * 16 / 1 will give F3 answers of
				//freqTest.FindDividers(f_in, 16, 1, true).CreateUniqueListBasedOnF3().ToString)
				/*well_done	    19440000       	  16	           1	     311040000	     19	      2	      2	      8	     19440000     311040000
                well_fair        19440000       	  16	           1	     311040000	     19	      1	      4	      8	     29160000     311040000
                well_fair        19440000       	  16	           1	     311040000	     29	      1	      6	      6	     19440000     311040000
                well_done	    19440000       	  16	           1	     311040000	     19	      4	      1	      8	     38880000     311040000
                well_fair        19440000       	  16	           1	     311040000	     29	      4	      1	      6	     29160000     311040000
                well_fair        19440000       	  16	           1	     311040000	     29	      6	      1	      6	     19440000     311040000
                
                The following is how the list is cut down
                
                ans.CreateUnique ListBasedOnF3().ToString())
                well_done	    19440000       	  16	           1	     311040000	     19	      2	      2	      8	     19440000     311040000
                well_fair        19440000       	  16	           1	     311040000	     19	      1	      4	      8	     29160000     311040000
                well_done	    19440000       	  16	           1	     311040000	     19	      4	      1	      8	     38880000     311040000
 */
				FrequencyPlanList uniqueAnswers = validPlans.CreateUniqueListBasedOnF3();
				
				for (int i = 0; i < uniqueAnswers.Count; i++)
				{
					currPlan = uniqueAnswers.Item(i);
					if (currPlan.f3 >= FrequencyPlanFreeRun.MINIMUM_F3_LIMIT_HZ)
					{
						N32_curr = (double)xaxbFreqHz * (double)currPlan.N31 / (double)finHz;
						N32_rounded = System.Math.Round (N32_curr);
						N32_int = (int)N32_rounded;
						// Long integer arithmetic, so the result is truncated to whole Hz before
						// being stored as a double.
						double xaxbrounded = xaxbFreqHz * currPlan.N2 / ((long)N32_int * currPlan.N1);
						foutResultErrPpm = (xaxbrounded - (double)currPlan.fout) / (1.0 * (double)currPlan.fout) * 1000000.0;
						if (System.Math.Abs (foutResultErrPpm) <= FrequencyPlanFreeRun.MAXIMUM_FOUT_ERROR_PPM)
						{
							//This error estimate alone fails when the XAXBRounded (PLL's VCO Freq)
							//is more than 20ppm away from the exact VCO frequency, because it does not detect that
							//the VCO Frequency would overshoot. Ex fin 26 MHz fout 143 MHz the N32 would be 187.384615 
							//To counter act this effect, the N32 is checked separately
							ratio = xaxbrounded / xaxbFreqHz;

						
							// Built before the range checks, but only added when both the fout and
							// N32 limits pass.
							currAnswer = new FrequencyPlanValuesFreeRun(currPlan);
							currAnswer.foutActual = (long) xaxbrounded;
							currAnswer.foutError = foutResultErrPpm;
							currAnswer.xaxbFreq = xaxbFreqHz; 
							currAnswer.N32 = (int)N32_rounded;
							currAnswer.ratio = ratio;

							//Finally make sure that the value is valid, N32 has to be in the limits too
							if (xaxbrounded >= R.FOUT_MIN && xaxbrounded <= R.FOUT_MAX)
							{
								if (N32_int >= R.N3_MIN && N32_int <= R.N3_MAX)
								{

									currAnswers.Add (currAnswer);
								}
							}
						}
					}
				}

				currAnswers.Sort();
				return currAnswers;
			}
		}
	}
}
