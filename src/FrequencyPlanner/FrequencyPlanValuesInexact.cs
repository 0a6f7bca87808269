/*
 * The result of an inexact frequency search: a divider solution plus the requested and achieved
 * output frequencies and the ppm error between them, with no XA-XB or N32 fields. Clone gives an
 * independent copy, ToString a comma-separated row, and sortErrorAscending a comparer that ranks
 * results by absolute error.
 */
using System;
using System.Collections;

namespace FrequencyPlanner
{
	public class FrequencyPlanValuesInexact : ICloneable
	{
		//this structure stores the answers for a inexact frequency solution
		
		public long fin;
		public long foutUser;
		public long foutActual;
		public long numerator;
		public long denominator;
		public bool useNarrowband;

		public long fosc, f3;
		public int N1, N2;
		public int NC1_LS;  //the LS ring divider
		public int N1_HS;
		public int N2_LS, N2_HS;
		public int N31;

		/// <summary>
		/// FrequencyPlanInexact sets this from the unrounded actual frequency, so it can differ
		/// slightly from the error implied by the rounded foutActual.
		/// </summary>
		public double foutError;
		
		public FrequencyPlanValuesInexact()
		{
			
		}

		public object Clone()
		{
			FrequencyPlanValuesInexact val = new FrequencyPlanValuesInexact();
			
			val.fin = this.fin;
			val.foutActual = this.foutActual;
			val.foutUser = this.foutUser;
			val.foutError = this.foutError;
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
			
			return val;
		}

		public override string ToString()
		{
			// Column order is fin, foutUser, foutActual, error, f3, numerator, denominator, fosc,
			// then the N1 group, the N2 group and N31. No header is written here.
			return
				this.fin.ToString() + "," +
				this.foutUser.ToString () + "," +
				this.foutActual.ToString () + "," +
				this.foutError.ToString (System.Globalization.CultureInfo.InvariantCulture) + "," +			
				this.f3.ToString () + "," +
				this.numerator.ToString () + "," +
				this.denominator.ToString () + "," +
				this.fosc.ToString() + "," +
				this.N1.ToString() + "," +
				this.N1_HS.ToString() + "," +
				this.NC1_LS.ToString() + "," +
				this.N2.ToString() + "," +
				this.N2_HS.ToString() + "," +
				this.N2_LS.ToString() + "," +
				this.N31.ToString();
		}

		#region IComparer Members
		
		public static System.Collections.IComparer sortErrorAscending() {
			return new FrequencyPlanValuesInexact.sortErrorAscendingHelper ();
		}

		/// <summary>
		/// Summary description for sortErrorAscending.
		/// </summary>
		private class sortErrorAscendingHelper : System.Collections.IComparer {
		
			#region IComparer Members

			/// <summary>
			/// Uses the same magnitude ordering as the free-run comparer. The casts throw
			/// InvalidCastException if the sorted list holds any other type.
			/// </summary>
			int System.Collections.IComparer.Compare(object a, object b) {
				FrequencyPlanValuesInexact item1 = (FrequencyPlanValuesInexact)a;
				FrequencyPlanValuesInexact item2 = (FrequencyPlanValuesInexact)b;
			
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
		#endregion
	}
}
