/*
 * A mutable record of one divider solution: the input frequency and ratio, the VCO frequency fosc,
 * f3, and the N1, N2 and N31 dividers with their high-speed and low-speed parts. Clone gives a
 * field-by-field copy, so lists can hand out copies without sharing them. ToString gives a
 * fixed-width row whose column order matches FrequencyPlanList.GetTitle.
 */
using System;
using System.Text;

namespace FrequencyPlanner
{
	public class FrequencyPlanValues : ICloneable
	{			
		//this structure stores the answers for a frequency solution
		public long fin;
		public long fout;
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
		/// Every field is a value type, so the copy shares nothing with the original. A new field
		/// must also be copied here, or clones (such as those from CreateUniqueListBasedOnF3) will
		/// carry its default value.
		/// </summary>
		public object Clone()
		{
			FrequencyPlanValues val = new FrequencyPlanValues();
			
			val.fin = this.fin;
			val.fout = this.fout;
			val.numerator = this.numerator;
			val.denominator = this.denominator;
			val.useNarrowband = this.useNarrowband;
			
			val.fosc = this.fosc;
			val.f3 = this.f3;
			val.N1 = this.N1;
			val.NC1_LS = this.NC1_LS;
			val.N1_HS = this.N1_HS;
			val.N2_LS = this.N2_LS;
			val.N2_HS = this.N2_HS;
			val.N2 = this.N2;
			val.N31 = this.N31;
			
			return val;
		}


		/// <returns>Returns a string that formats all the frequencyPlanValues data in a pretty format</returns>
		public override string ToString()
		{
			StringBuilder ret = new StringBuilder ();
			// The "e7" format writes frequencies in scientific notation with seven decimals in the
			// mantissa, for example 19440000 becomes 1.9440000e+007.
			string freq = "e7";
			// These widths are the same as divPad and frqPad in FrequencyPlanList, so rows line up
			// under its GetTitle header.
			int divPad = 12;
			int frqPad = 20;
			string use_narrowband = this.useNarrowband ? "narrowband" : "wideband";
			string fin = this.fin.ToString (freq);
			string num = this.numerator.ToString ();
			string den = this.denominator.ToString ();
			string fout = this.fout.ToString (freq);
			string n1_hs = this.N1_HS.ToString();
			string n1_ls = this.NC1_LS.ToString();
			string n2_hs = this.N2_HS.ToString();
			string n2_ls = this.N2_LS.ToString();
			string n3 = this.N31.ToString();
			string f3 = this.f3.ToString (freq);
			string fosc = this.fosc.ToString (freq);

			ret.Append(use_narrowband.PadLeft(frqPad,' '));
			ret.Append(fin.PadLeft(frqPad,' '));
			ret.Append(num.PadLeft(divPad,' '));
			ret.Append(den.PadLeft(divPad,' '));
			ret.Append(fout.PadLeft(frqPad,' '));
			ret.Append(n1_hs.PadLeft(divPad,' '));
			ret.Append(n1_ls.PadLeft(divPad,' '));
			ret.Append(n2_hs.PadLeft(divPad,' '));
			ret.Append(n2_ls.PadLeft(divPad,' '));
			ret.Append(n3.PadLeft(divPad,' '));
			ret.Append(f3.PadLeft(frqPad, ' '));
			ret.Append(fosc.PadLeft(frqPad, ' '));

			return ret.ToString();
		}

	}
}
