using System;
using System.Collections;

namespace FrequencyPlanner
{
	/// <summary>
	/// Inexact planning: accepts any N1/N2/N3 combination whose output lies within 1 ppm of the
	/// requested fout.
	/// </summary>
	public class FrequencyPlanInexact
	{	
		public static bool RUN_OPTIMIZED = true;
		public static long CROSS_OVER_FREQ_HZ = 10000000; //10 MHz
		public static long MINIMUM_F3_LIMIT_HZ = 16000; //The f3 cannot be lower than 16kHz
		public static double MAXIMUM_FOUT_ERROR_PPM = 1.0; //The frequency error of the output, can not be larger than 1ppm
		private Range R;
		private const int MAX_N1_COMBOS = 5000000;

		public FrequencyPlanInexact()
		{
			this.R = new Range(true);
		}
		public FrequencyPlanListInexact GetFrequencyPlans(long fin, long numerator, long denominator)
		{
			//This method gets frequency plans for inputs
			//1.) fin
			//2.) fout as a ratio of numerator and denominator
			
			//If the requirement is to produce an exact output then the two frequency plasn need to match
			//If f_in != f_out, then this algorithm will look for "close" and estimated frequencies that can 
			//represent an acceptable output frequencies, a few useful things to note here are:
			
			//order of search -> N3 (from smallest to larges) and fosc (also from smallest to largest) define the order of the search
			
			FrequencyPlanListInexact currAnswers = new FrequencyPlanListInexact();
			// Kept as a double here, unlike FrequencyPlan, which truncates fout.
			double fout = (double)fin * ((double)numerator / (double)denominator);
			FrequencyPlanValuesInexact currAnswer;
			FrequencyPlanValues currPlan;
	
			FrequencyPlan fp = new FrequencyPlan();
			fp.N1_MAX_FIND = FrequencyPlanInexact.MAX_N1_COMBOS;

			//The reason for doing this is that a search over some ranges will be faster			
			FrequencyPlanList validPlans;
			if (FrequencyPlanInexact.RUN_OPTIMIZED) 
			{
				// Below 10 MHz, the fosc window shrinks around its centre in proportion to fout/10
				// MHz. For example, a 1 MHz fout searches the middle tenth of the span. The result
				// is then clamped to the full range.
				if (fout < FrequencyPlanInexact.CROSS_OVER_FREQ_HZ) 
				{
					long foscSpan = (R.FOSC_MAX - R.FOSC_MIN); 
					long center = foscSpan/2 + R.FOSC_MIN;
					long min = (long)((double)center - (foscSpan/2) * (fout/(double)FrequencyPlanInexact.CROSS_OVER_FREQ_HZ));
					long max = (long)((double)center + (foscSpan/2) * (fout/(double)FrequencyPlanInexact.CROSS_OVER_FREQ_HZ));
					if (min < R.FOSC_MIN)
						min = R.FOSC_MIN;
					if (max > R.FOSC_MAX)
						max = R.FOSC_MAX;
					validPlans = fp.FindN1Combos(fin, numerator, denominator, true, max, min);					
				} 
				else 
				{
					validPlans = fp.FindN1Combos(fin, numerator, denominator, true);
				}
			} 
			else 
			{
				validPlans = fp.FindN1Combos(fin, numerator, denominator, true);
			}

			if (validPlans.Count == 0)
				return currAnswers;

			double foutActual;

			//For loop to check out all of the valid answer frequency plan frequency settings
			//First the F1 plan will be evaluated
			for (int i = 0; i < validPlans.Count; i++) //Scan through all of the possble valid F1 frequency plans
			{
				// Adds 2 ms per N1 plan; 1000 plans add about 2 s.
				System.Threading.Thread.Sleep (2);
				currPlan = validPlans.Item(i);

				//This section finds out where we start and stop with regards to dividing N3
				long n3Max = (long)Math.Floor ((double)fin/(double)R.F3_MIN);
				long n3Min = (long)Math.Ceiling ((double)fin/(double)R.F3_MAX);
				if (n3Min == 0)
					n3Min = 1;


				for (long n3_item = n3Min; n3_item <= n3Max; n3_item++)
				{
					// f3 = fin/N3, using integer division.
					long f3 = fin / n3_item;
					if (f3 >= FrequencyPlanInexact.MINIMUM_F3_LIMIT_HZ) 
					{						
						//Now we know what the bounds are for N3 (how fine we can, the make this search faster we can eliminate a couple of the loops at the begining
						//For efficiency later on we are going to calcualte N2 here and break out of the calcualtion only when needed
						//For each of the N3 items, we have to evaluate which of the F3 and FOSC conmbinations (frequencies) lead to valid outputs

						//The N2 is a variable to find which other configurations of N2_HS and N2_LS satisfy the requirement						
						
						double n2Exact = (1.0 * numerator * n3_item * currPlan.N1) / (1.0*denominator);
						double n2_max = System.Math.Ceiling (n2Exact);
						double n2_min = System.Math.Floor (n2Exact);
						System.Collections.ArrayList foundValues = this.FindN2Combos(n2_max);
						System.Collections.ArrayList foundValuesMin = this.FindN2Combos(n2_min);
						if (n2_min != n2_max)
							foundValues.AddRange (foundValuesMin);
						for (int n2_item = 0; n2_item < foundValues.Count; n2_item++)
						{
							N2Combos n = (N2Combos)foundValues[n2_item];
							// Achieved fout = fin*N2/(N3*N1).
							foutActual = ((double)fin * n.n2_hs * n.n2_ls) / (1.0*n3_item*currPlan.N1);
							double foutActualErrPpm = (foutActual - (double)fout) / (1.0 * (double)fout) * 1000000.0;
							if (Math.Abs(foutActualErrPpm) <= FrequencyPlanInexact.MAXIMUM_FOUT_ERROR_PPM)
							{
								if (n3_item <= R.N3_MAX && n3_item >= R.N3_MIN && f3 <= R.F3_MAX && f3 >= R.F3_MIN && foutActual <= R.FOUT_MAX && foutActual >= R.FOUT_MIN)
								{
									//For efficiency we can only arrive all the way up here if all the constraints were met
									currAnswer = new FrequencyPlanValuesInexact ();
									currAnswer.denominator = denominator;
									currAnswer.f3 = f3;
									currAnswer.fin = fin;
									currAnswer.fosc = currPlan.fosc;
									currAnswer.foutActual = (long) Math.Round (foutActual);
									currAnswer.foutError = foutActualErrPpm;
									currAnswer.foutUser = (long)fout;
									currAnswer.N1 = currPlan.N1;
									currAnswer.N1_HS = currPlan.N1_HS;
									currAnswer.N2 = n.n2_hs * n.n2_ls;
									currAnswer.N2_HS = n.n2_hs;
									currAnswer.N2_LS = n.n2_ls;
									currAnswer.NC1_LS = currPlan.NC1_LS;
									currAnswer.N31 = (int)n3_item;
									currAnswer.numerator = numerator;
									currAnswer.useNarrowband = true;

									currAnswers.Add (currAnswer);
						
								}
							}
						}
					}
				}
			}
			
			currAnswers.Sort();
			return currAnswers;
		}
		/// <summary>
		/// Only an even N2 is accepted. Each N2_HS is kept if the quotient N2_LS is even and within
		/// range. Unlike the exact planner, N2_LS = 1 is never produced here. An odd or fractional
		/// N2 yields an empty list.
		/// </summary>
		private ArrayList FindN2Combos(double n2Curr)
		{
			//here we need to intelligently find which n2's and n3's will work for the one curr that we are working on
			int i;
			double result;
			N2Combos val; 

			ArrayList setupCombos = new ArrayList();

			//This check here is to determine if the answer of n2_curr is an even integer... if not we tell 
			//the for loop that it is done
			if (n2Curr % 2 == 0)
			{
				for (i = 0; i < R.N2_HS.Length; i++)
				{
					//cycle through 1, 4, 5, 6, 7, and 9
					int n2_hs = this.R.N2_HS[i]; 
					result = n2Curr/(1.0 * n2_hs);
					if (result <= R.N2_LS_MAX && result >= R.N2_LS_MIN && result % 2 == 0)
					{
						//The value for the setup was determined and is good
						//store it in combos in order to figure out what follow up to do = run it again
						//In order to store teh value we need to_
						val = new N2Combos();
						val.n2_ls = (int)result; //this value gets pushed up into teh setup
						val.n2_hs = n2_hs;
						setupCombos.Add(val);
					}
				}
			}
			return setupCombos;
		}
		/// <summary>
		/// Keeps the first plan for each fosc in the current order, so after Sort it keeps the
		/// lowest-error one. Boxed longs compare by value. The returned plans are clones.
		/// </summary>
		public FrequencyPlanListInexact GetUniqueFoscValues(FrequencyPlanListInexact currentPlans)
		{
			FrequencyPlanListInexact retPlans = new FrequencyPlanListInexact();
			ArrayList foundAlready = new ArrayList();
			FrequencyPlanValuesInexact val = null;
			
			for (int i = 0; i < currentPlans.Count; i++)
			{
				val = currentPlans.Item(i);
				if (!foundAlready.Contains(val.fosc))
				{
					foundAlready.Add(val.fosc);
					retPlans.Add((FrequencyPlanValuesInexact)val.Clone());
				}
			}
			return retPlans;
		}

		private class N2Combos
		{
			public int n2_ls;
			public int n2_hs;
		}

	}
}
