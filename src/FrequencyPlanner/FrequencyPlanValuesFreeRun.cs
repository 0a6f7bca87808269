/*
 * One free-run result: a FrequencyPlanValues solution plus the XA-XB frequency, the N32 divider,
 * the actual output frequency, its ppm error from the requested one, and the fout/XA-XB ratio. The
 * nested comparer ranks results by absolute error. ToString emits a comma-separated row that
 * matches the header written by FrequencyPlanListFreeRun.SaveToCSVFile.
 */
using System;
using System.Collections;

namespace FrequencyPlanner
{
	public class FrequencyPlanValuesFreeRun : ICloneable
	{
		
		public long fin;
		/// <summary>
		/// foutUser is the requested output frequency, and foutActual is what the chosen dividers
		/// actually produce.
		/// </summary>
		public long foutUser;
		public long foutActual;
		public long xaxbFreq;
		public long numerator;
		public long denominator;
		public bool useNarrowband;

		public long fosc, f3;
		public int N1, N2;
		public int NC1_LS;  //the LS ring divider
		public int N1_HS;
		public int N2_LS, N2_HS;
		public int N31, N32;

		public double foutError;
		public double ratio;

		public FrequencyPlanValuesFreeRun()
		{
			
		}

		/// <summary>
		/// The base plan's fout becomes foutUser. foutActual, xaxbFreq, N32, foutError and ratio
		/// stay at zero for the caller to fill in.
		/// </summary>
		public FrequencyPlanValuesFreeRun(FrequencyPlanValues curr)
		{
			this.denominator = curr.denominator;
			this.f3 = curr.f3;
			this.fin = curr.fin;
			this.fosc = curr.fosc;
			this.foutUser = curr.fout;
			this.N1 = curr.N1;
			this.N1_HS = curr.N1_HS;
			this.N2 = curr.N2;
			this.N2_HS = curr.N2_HS;
			this.N2_LS = curr.N2_LS;
			this.N31 = curr.N31;
			this.NC1_LS = curr.NC1_LS;
			this.numerator = curr.numerator;
			this.useNarrowband = curr.useNarrowband;
		}

		/// <summary>
		/// Copies every field, including the ones set after construction, so a clone keeps the
		/// XA-XB results.
		/// </summary>
		public object Clone()
		{
			FrequencyPlanValuesFreeRun val = new FrequencyPlanValuesFreeRun();
			
			val.fin = this.fin;
			val.foutActual = this.foutActual;
			val.foutUser = this.foutUser;
			val.foutError = this.foutError;
			val.xaxbFreq = this.xaxbFreq;
			val.numerator = this.numerator;
			val.denominator = this.denominator;
			val.useNarrowband = this.useNarrowband;
			val.fosc = this.fosc;
			val.f3 = this.f3;
			val.N1 = this.N1;
			val.N2 = this.N2;
			val.NC1_LS = this.NC1_LS;
			val.N1_HS = this.N1_HS;
			val.N2_LS = this.N2_LS;
			val.N2_HS = this.N2_HS;
			val.N31 = this.N31;
			val.N32 = this.N32;
			val.ratio = this.ratio;			
			return val;
		}

		public override string ToString()
		{
			// The doubles are formatted with the invariant culture, so the decimal point is always
			// '.' and cannot be mistaken for the comma that separates columns.
			return
				this.fin.ToString() + "," +
				this.foutUser.ToString () + "," +
				this.foutActual.ToString () + "," +
				this.foutError.ToString (System.Globalization.CultureInfo.InvariantCulture) + "," +			
				this.ratio.ToString (System.Globalization.CultureInfo.InvariantCulture) + "," +
				this.f3.ToString () + "," +
				this.xaxbFreq.ToString() + "," +
				this.numerator.ToString () + "," +
				this.denominator.ToString () + "," +
				this.fosc.ToString() + "," +
				this.N1.ToString() + "," +
				this.N1_HS.ToString() + "," +
				this.NC1_LS.ToString() + "," +
				this.N2.ToString() + "," +
				this.N2_HS.ToString() + "," +
				this.N2_LS.ToString() + "," +
				this.N31.ToString() + "," +
				this.N32.ToString();
		}

		public static System.Collections.IComparer sortErrorAscending() {
			return new FrequencyPlanValuesFreeRun.sortErrorAscendingHelper ();
		}

		/// <summary>
		/// Summary description for sortErrorAscending.
		/// </summary>
		private class sortErrorAscendingHelper : System.Collections.IComparer {
		
			#region IComparer Members

			int System.Collections.IComparer.Compare(object a, object b) {
				FrequencyPlanValuesFreeRun item1 = (FrequencyPlanValuesFreeRun)a;
				FrequencyPlanValuesFreeRun item2 = (FrequencyPlanValuesFreeRun)b;
			
				// Compares by magnitude only: -3 ppm and +3 ppm compare equal, and -1 ppm sorts
				// before +2 ppm.
				double item1err = System.Math.Abs (item1.foutError);
				double item2err = System.Math.Abs (item2.foutError);
				
				if (item1err > item2err) {
					return 1;
				} else if (item1err < item2err) {
					return -1;
				} else {
					return 0;
				}	

			}

			#endregion

		}

	}
}
