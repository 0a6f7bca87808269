using System;

namespace FrequencyPlanner
{
	/// <summary>
	/// A ratio numerator : denominator of two dividers or two frequencies.
	/// </summary>
	public class Ratio
	{
		public int numerator;
		public int denominator;

		public Ratio(int numerator, int denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}
	}

	/// <summary>
	/// Ratios of inputs or outputs 2 to 5 against number 1, the reference, indexed by that
	/// number. A ratio that was never set is null.
	/// </summary>
	public class RatioList : ICloneable
	{
		private const int MAX_NUMBER = 5;

		// When inverted is true the stored ratios are upside down relative to the frequencies
		// they describe. Output ratios are stored as divider ratios NCn_LS : NC1_LS, which equal
		// fout1 : fout_n, so GetFrequencyRatio swaps them back.
		private bool _inverted;
		private Ratio[] _ratios;

		public RatioList() : this(false)
		{
		}

		public RatioList(bool inverted)
		{
			this._inverted = inverted;
			this._ratios = new Ratio[MAX_NUMBER + 1];
		}

		/// <summary>
		/// Stores ratio n as given (a divider ratio when the list is inverted).
		/// </summary>
		public void SetRatio(int n, Ratio ratio)
		{
			this._ratios[n] = ratio;
		}

		/// <summary>
		/// Returns ratio n as the frequency ratio fin_n : fin1 or fout_n : fout1, as a new Ratio,
		/// or null when ratio n was never set.
		/// </summary>
		public Ratio GetFrequencyRatio(int n)
		{
			Ratio r = this._ratios[n];
			if (r == null)
				return null;
			if (this._inverted)
				return new Ratio(r.denominator, r.numerator);
			return new Ratio(r.numerator, r.denominator);
		}

		/// <summary>
		/// Puts every set ratio in lowest terms.
		/// </summary>
		public void ReduceAll()
		{
			for (int i = 0; i < this._ratios.Length; i++)
			{
				Ratio r = this._ratios[i];
				if (r == null)
					continue;
				int gcd = GCD.ComputeGCD_Iterative(r.numerator, r.denominator);
				r.numerator = r.numerator / gcd;
				r.denominator = r.denominator / gcd;
			}
		}

		/// <summary>
		/// Deep copy: every set ratio is copied into a new Ratio.
		/// </summary>
		public object Clone()
		{
			RatioList list = new RatioList(this._inverted);
			for (int i = 0; i < this._ratios.Length; i++)
			{
				Ratio r = this._ratios[i];
				if (r != null)
					list._ratios[i] = new Ratio(r.numerator, r.denominator);
			}
			return list;
		}
	}
}
