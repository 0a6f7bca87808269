using System;

namespace FrequencyPlanner
{
	/// <summary>
	/// Plans for pin-controlled chips, whose frequency plan is fixed by the FRQTBL and FRQSEL
	/// pins. The dividers come from the exact planner, FrequencyPlan.
	/// </summary>
	public class FrequencyPlanPin
	{
		// The pin table, one row per index: (FRQTBL, FRQSEL) -> (fin, numerator, denominator).
		// In every row fout equals fin.
		private static readonly string[] TABLE_FRQTBL = {"L", "L", "L", "L", "L", "L"};
		private static readonly string[] TABLE_FRQSEL = {"LLHM", "LHML", "MLML", "MMHM", "HLMM", "HMMH"};
		private static readonly long[] TABLE_FIN = {19440000, 38880000, 77760000, 155520000, 311040000, 622080000};
		private static readonly long[] TABLE_NUMERATOR = {1, 1, 1, 1, 1, 1};
		private static readonly long[] TABLE_DENOMINATOR = {1, 1, 1, 1, 1, 1};

		public FrequencyPlanPin()
		{
		}

		/// <summary>
		/// Looks up the pin combination, in any letter case, and takes N1, N2 and N3 from the first
		/// plan FrequencyPlan.FindDividers returns. A combination the table lacks throws
		/// ArgumentOutOfRangeException, and a null pin string throws at ToUpper.
		/// </summary>
		public FrequencyPlanValuesPin FindSolution(string frqsel, string frqtbl, bool narrowband)
		{
			string sel = frqsel.ToUpper();
			string tbl = frqtbl.ToUpper();

			int row = -1;
			for (int i = 0; i < TABLE_FRQSEL.Length; i++)
			{
				if (TABLE_FRQSEL[i].Equals(sel) && TABLE_FRQTBL[i].Equals(tbl))
				{
					row = i;
					break;
				}
			}
			if (row < 0)
				throw new ArgumentOutOfRangeException("frqsel", "The provided FRQSEL and FRQTBL combination is out of range and a solution cannot be found");

			long fin = TABLE_FIN[row];
			long numerator = TABLE_NUMERATOR[row];
			long denominator = TABLE_DENOMINATOR[row];

			FrequencyPlan fp = new FrequencyPlan();
			FrequencyPlanValues plan = fp.FindDividers(fin, numerator, denominator, narrowband).Item(0);

			FrequencyPlanValuesPin values = new FrequencyPlanValuesPin();
			values.FRQSEL = TABLE_FRQSEL[row];
			values.FRQTBL = TABLE_FRQTBL[row];
			values.N1 = plan.N1;
			values.N2 = plan.N2;
			values.N3 = plan.N31;
			values.f3 = fin / values.N3;
			values.fout = fin * numerator / denominator;

			return values;
		}
	}
}
