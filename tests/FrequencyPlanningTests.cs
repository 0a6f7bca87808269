/*
 * Exercises the frequency planners, loop bandwidth, fine latency, lock range, output divider and
 * range checks entirely in memory, comparing results with values worked by hand from the divider
 * rules. Most asserts join several fields into one comma string with J, so a failure shows every
 * field at once. Plan311 feeds its plan to the bandwidth, latency and lock range tests, so a
 * change in the plan it returns moves those expectations too. CSV and row text is produced under a
 * comma-decimal culture and compared with invariant formatting.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using FrequencyPlanner;
using PrecisionClock;
using Xunit;
using Range = FrequencyPlanner.Range;

namespace PrecisionClock.Tests
{
    // Frequency planning, no board; values worked out from the rules.
    public class FrequencyPlanningTests
    {
        /// <summary>
        /// Each value is formatted with its own ToString under the current culture, so a double
        /// joined inside WithCommaDecimals would print with a comma; the tests call J only outside
        /// it or on values already formatted invariantly.
        /// </summary>
        private static string J(params object[] values)
        {
            return string.Join(",", values);
        }

        /// <summary>
        /// Reads the k column index by index from 0 to Count - 1; an empty list gives an empty
        /// string rather than an exception.
        /// </summary>
        private static string Ks(LoopBandwidthValues v)
        {
            return J(Enumerable.Range(0, v.Count).Select(i => (object)v.GetkItem(i)).ToArray());
        }

        /// <summary>
        /// Same walk as Ks over the 3 dB bandwidths in hertz, in the list's own order.
        /// </summary>
        private static string Bws(LoopBandwidthValues v)
        {
            return J(Enumerable.Range(0, v.Count).Select(i => (object)v.Getf3dbItem(i)).ToArray());
        }

        /// <summary>
        /// Same walk over the BWSEL pin letters; it is used only with chips that report pins.
        /// </summary>
        private static string Pins(LoopBandwidthValues v)
        {
            return J(Enumerable.Range(0, v.Count).Select(i => (object)v.GetBwselPinItem(i)).ToArray());
        }

        /// <summary>
        /// Splits on spaces, CR and LF and drops empty pieces, so column padding and line breaks
        /// vanish and only the field order is compared: for example "  8   2\r\n" becomes "8 2".
        /// </summary>
        private static string Words(string s)
        {
            return string.Join(" ", s.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// de-DE uses a comma as decimal separator; the finally restores the saved culture even
        /// when an assertion inside throws, so later tests on the thread keep their culture.
        /// </summary>
        private static void WithCommaDecimals(Action action)
        {
            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        /// <summary>
        /// 19.44 MHz times 16/1 gives the 311.04 MHz output; Item(0) is the 8x2 plan with N2 2560
        /// and N31 10 in narrowband, and N31 1 with N2 256 in wideband.
        /// </summary>
        private static FrequencyPlanValues Plan311(bool narrowband)
        {
            return new FrequencyPlan().FindDividers(19440000, 16, 1, narrowband).Item(0);
        }

        // ---------- one test per planner ----------

        [Fact]
        public void ExactPlans_FindDividersWithTitleAndRows()
        {
            // fout 311.04 MHz: N1 16 (8x2, 4x4) and 18 (9x2); narrowband N31 starts at 10.
            FrequencyPlanList plans = new FrequencyPlan().FindDividers(19440000, 16, 1, true);

            // Three plans: 8x2 and 4x4 for N1 16, then 9x2 for N1 18, so Item(2) is the only N1 18
            // plan.
            Assert.Equal(3, plans.Count);
            FrequencyPlanValues p = plans.Item(0);
            // fosc = fout * N1 = 311040000 * 16 = 4976640000 and f3 = fin / N31 = 19440000 / 10 =
            // 1944000, so N2 = fosc / f3 = 2560 = 10 * 256.
            Assert.Equal("19440000,311040000,4976640000,1944000", J(p.fin, p.fout, p.fosc, p.f3));
            Assert.Equal("8,2,16,10,256,2560,10", J(p.N1_HS, p.NC1_LS, p.N1, p.N2_HS, p.N2_LS, p.N2, p.N31));
            // For N1 18, fosc is 5598720000; with the same f3, N2 becomes 2880, so only N2_LS
            // changes, to 288.
            Assert.Equal("9,2,18,288,2880", J(plans.Item(2).N1_HS, plans.Item(2).NC1_LS, plans.Item(2).N1, plans.Item(2).N2_LS, plans.Item(2).N2));

            // Five 20-wide and seven 12-wide columns.
            string title = plans.GetTitle();
            // The title is two characters longer than a data row, 186 against 184.
            Assert.Equal(5 * 20 + 7 * 12 + 2, title.Length);
            Assert.Equal("band fin num den fout N1_HS N1_LS N2_HS N2_LS N3 f3 fosc", Words(title));
            // Each row ends with CRLF, so three plans split into three rows plus a trailing empty
            // string, four pieces in all.
            string[] rows = plans.ToString().Split("\r\n");
            Assert.Equal(4, rows.Length);
            Assert.Equal(5 * 20 + 7 * 12, rows[0].Length);
            // Frequencies use exponential form with seven decimals and a three-digit exponent,
            // dividers are plain integers, and the N3 column shows N31.
            Assert.Equal("narrowband 1.9440000e+007 16 1 3.1104000e+008 8 2 10 256 10 1.9440000e+006 4.9766400e+009", Words(rows[0]));
        }

        [Fact]
        public void FreeRun_GetFrequencyPlansAndSaveToCsv()
        {
            // Unique f3 = 40000/N31. N31 2 divides 170.02 MHz exactly (N32 8501); N31 1 rounds
            // N32 to 4250 (117 ppm); N31 >= 3 gives f3 < 16 kHz and is skipped (N31 4 would be exact).
            FrequencyPlanListFreeRun plans = new FrequencyPlanFreeRun().GetFrequencyPlans(170020000, 40000, 7776, 1);

            // fout is 40000 * 7776 / 1 = 311040000 Hz; only the N31 2 plan is left, as worked out
            // above.
            Assert.Equal(1, plans.Count);
            FrequencyPlanValuesFreeRun p = plans.Item(0);
            // ratio is fout over the XA-XB frequency, compared against the same double expression
            // so no rounding tolerance is needed.
            Assert.Equal(311040000.0 / 170020000.0, p.ratio);
            // 10 kHz out at 170 MHz: N31 1 and 2 are exact; N32 * N1 (8500 * 485000 for N31 2) is beyond int.
            Assert.Equal(2, new FrequencyPlanFreeRun().GetFrequencyPlans(170000000, 40000, 1, 4).Count);
            // GetTempFileName creates the file; the finally deletes it whatever the asserts do.
            string file = Path.GetTempFileName();
            try
            {
                // A comma as decimal separator must not split the ratio.
                WithCommaDecimals(() => plans.SaveToCSVFile(file));
                string[] lines = File.ReadAllLines(file);
                // One header line and one data line for the single plan.
                Assert.Equal(2, lines.Length);
                Assert.Equal("row number,fin (Hz),fout (Hz),fout actual (Hz),error (ppm),fout/XA-XB ratio,f3 (Hz),XA-XB (Hz),"
                    + "numerator,denominator,fosc (Hz),N1,N1_HS,N1_LS,N2,N2_HS,N2_LS,N31,N32", lines[0]);
                // Worked row: f3 = 40000 / 2 = 20000, N32 = 170020000 / 20000 = 8501, fosc =
                // 311040000 * 16 = 4976640000, N2 = fosc / f3 = 248832 = 9 * 27648, error 0
                // because the division is exact. The ratio is matched in invariant form although
                // the file was written under de-DE.
                Assert.Equal("1,40000,311040000,311040000,0," + p.ratio.ToString(CultureInfo.InvariantCulture) + ",20000,170020000,7776,1,4976640000,16,8,2,248832,9,27648,2,8501", lines[1]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Inexact_PlansSortedByErrorAndUniqueFoscKeepsBest()
        {
            // fout 622080310 Hz, N1 8 (4x2) or 9 (9x1). Best: 2e6*333124/(119*9) = 622080298.79 Hz.
            FrequencyPlanInexact planner = new FrequencyPlanInexact();
            // The requested output is 2000000 * 311040155 / 1000000 = 622080310 Hz.
            FrequencyPlanListInexact plans = planner.GetFrequencyPlans(2000000, 311040155, 1000000);

            FrequencyPlanValuesInexact best = plans.Item(0);
            // foutActual rounds 622080298.79 up to 622080299, f3 = 2000000 / 119 = 16806.7
            // truncates to 16806, and fosc is foutUser * N1 = 622080310 * 9, not the actual output
            // times N1.
            Assert.Equal("622080310,622080299,16806,5598722790", J(best.foutUser, best.foutActual, best.f3, best.fosc));
            // N2 = 11 * 30284 = 333124, and N1 9 is 9 x 1.
            Assert.Equal("9,9,1,333124,11,30284,119", J(best.N1, best.N1_HS, best.NC1_LS, best.N2, best.N2_HS, best.N2_LS, best.N31));
            // In ppm, (622080298.79 - 622080310) / 622080310 * 1e6 is about -0.018026, checked to
            // six decimals.
            Assert.Equal(-0.018026, best.foutError, 6);
            string row = null;
            // ToString runs under de-DE but must match the invariant text, so the row never takes
            // the culture's decimal comma.
            WithCommaDecimals(() => row = best.ToString());
            Assert.Equal("2000000,622080310,622080299," + best.foutError.ToString(CultureInfo.InvariantCulture)
                + ",16806,311040155,1000000,5598722790,9,9,1,333124,11,30284,119", row);
            // Each plan must lie within 1 ppm, have an f3 of at least 16 kHz and come after no
            // plan with a larger absolute error.
            for (int i = 0; i < plans.Count; i++)
            {
                Assert.True(Math.Abs(plans.Item(i).foutError) <= 1.0);
                Assert.True(plans.Item(i).f3 >= 16000);
                Assert.True(i == 0 || Math.Abs(plans.Item(i - 1).foutError) <= Math.Abs(plans.Item(i).foutError));
            }

            // One plan per fosc: N1 9 gives 5598722790 and N1 8 gives 622080310 * 8 = 4976642480;
            // the first entry keeps the best plan's N2 of 333124.
            FrequencyPlanListInexact unique = planner.GetUniqueFoscValues(plans);
            Assert.Equal("2,5598722790,333124,4976642480", J(unique.Count, unique.Item(0).fosc, unique.Item(0).N2, unique.Item(1).fosc));
            // The unique list holds distinct objects, not references into plans.
            Assert.NotSame(best, unique.Item(0));
        }

        [Fact]
        public void PinPlan_FindSolutionInAnyLetterCase()
        {
            // LLHM/L: 19.44 MHz in and out; first narrowband plan N1 250 (5x50), N2 2500, N3 10.
            FrequencyPlanValuesPin p = new FrequencyPlanPin().FindSolution("llhm", "l", true);

            // Letters come back in upper case. fout 19.44 MHz times N1 250 gives fosc 4.86e9, and
            // f3 = 19.44e6 / 10 = 1944000 times N2 2500 gives the same fosc.
            Assert.Equal("LLHM,L,250,2500,10,1944000,19440000", J(p.FRQSEL, p.FRQTBL, p.N1, p.N2, p.N3, p.f3, p.fout));
        }

        [Fact]
        public void Si5316_FindSolutionByFrqselWithCkin2Choices()
        {
            // LH -> pins MLML, 77.76 MHz: N1 64 (8x8), N31 39, N2 64*39 = 2496.
            FrequencyPlanValuesSi5316 p = new FrequencyPlanSi5316().FindSolution("lH");

            // The code is accepted in mixed case and returned in upper case; desiredFreq equals
            // targetFreq because the request was a code, not a frequency.
            Assert.Equal("LH,F77M76,77760000,77760000,64,2496,39", J(p.FRQSEL, p.targetFreqOption, p.desiredFreq, p.targetFreq, p.N1, p.N2, p.N3));
            // The CKIN2 choices are CKIN1 times 1, 4 and 32.
            Assert.Equal(new long[] { 77760000, 311040000, 2488320000 }, p.ck2divValues);
            // The third multiple, 2488.32 MHz, is flagged invalid, and ToString lists only the
            // first two.
            Assert.Equal("True,True,False", J(p.IsCK2INFreqValid("L"), p.IsCK2INFreqValid("m"), p.IsCK2INFreqValid("H")));
            Assert.Equal("CKIN1 Frequency (MHz) = 77.760000\r\n\r\nFRQSEL = LH\r\n\r\nCK1DIV = L\r\n\r\n"
                + "CKIN2 Frequencies using CK2DIV (MHz)\r\n   77.760000\r\n   311.040000\r\n\r\n", p.ToString());
        }

        [Fact]
        public void LoopBandwidth_CalculateBandwidthsForExactPlan()
        {
            // Si5368 (narrowband, serial): N2 2560 <= 5000 gives k 4..10 from f3 1944000.
            LoopBandwidthValues bw = new LoopBandwidth(ChipTypeOption.Si5368).CalculateBandwidths(Plan311(true));

            // N2 2560 is at most 5000, so k runs from 4 to 10; the NarrowbandKSetFollowsN2 theory
            // covers larger N2.
            Assert.Equal("4,5,6,7,8,9,10", Ks(bw));
            // Each step of k roughly halves the bandwidth: 7696, 3722, 1832 and so on.
            Assert.Equal("7696,3722,1832,908,452,225,112", Bws(bw));
            // Without BWSEL pins the register code equals k, so index 2 holds 6.
            Assert.Equal(6, bw.GetBwselRegItem(2));
            Assert.Equal(1832, bw.Get_f3dB_ByK(6));
            // k is looked up in the list, so k 3, outside 4..10, throws instead of yielding a
            // computed value.
            Assert.Throws<ArgumentOutOfRangeException>(() => bw.Get_f3dB_ByK(3));
            // Rows are fixed width: k right-aligned in three columns and the bandwidth in twelve,
            // each ending with CRLF.
            Assert.Equal("  k   f3dB (Hz)\r\n", bw.GetTitle());
            Assert.StartsWith("  4        7696\r\n  5        3722\r\n", bw.ToString());
            Assert.EndsWith(" 10         112\r\n", bw.ToString());
        }

        [Fact]
        public void FineLatency_TableAndConversions()
        {
            // The table is built from the narrowband bandwidth list for Plan311, k 4 to 10.
            FineLatency fl = new FineLatency(new LoopBandwidth(ChipTypeOption.Si5368).CalculateBandwidths(Plan311(true)));

            // Seven entries found by k (4..10); rank counts down; 7696 Hz -> 4.5*(1+504/4200) = 5.
            FineLatencyList table = fl.FineLatencyTable;
            Assert.Equal(7, table.Count);
            Assert.Equal("4,6,5,10,0", J(table.GetItem(4).k, table.GetItem(4).rank, table.GetItem(4).resolution, table.GetItem(10).k, table.GetItem(10).rank));

            // -50 ps (advance) in 7 ps steps: 7, shifted left once = 14; and back to -49 ps.
            Assert.Equal(14, FineLatency.ConvertFromPicosecond(-50, 1, 7));
            Assert.Equal(-49, FineLatency.ConvertFromBinary(14, 1, 7));
            // 55 Hz is the lowest bandwidth that still gets a nonzero resolution; its result, 9,
            // is twice the 4.5 base.
            Assert.Equal(9, FineLatency.GetFineLatencyResolution(55));
        }

        [Fact]
        public void LockRange_FindRangeForExactPlan()
        {
            // N1 16, N2 2560, N3 10: in max = min(5.67e9*10/2560, 2e6*10, ...) = 20 MHz,
            // in min = 4.85e9*10/2560 = 18945312; out = in*2560/160.
            LockRangeValues r = new LockRange(ChipTypeOption.Si5368).FindRange(Plan311(true));

            Assert.Equal("Input Frequency Operating Range (MHz)\r\n   CKIN1 Min: 18.945312  Max: 20.000000\r\n\r\n"
                + "Output Frequency Operating Range (MHz)\r\n   CKOUT1 Min: 303.124992  Max: 320.000000\r\n\r\n", r.ToString());
            // Values are whole hertz: 4.85e9 * 10 / 2560 = 18945312.5 truncates to 18945312, and
            // the output minimum is that times 16, 303124992.
            Assert.Equal("18945312,303124992", J(r.GetInputMinVal(0), r.GetOutputMinVal(0)));
        }

        [Fact]
        public void Div34_FindDividersKeepsValidOutputs()
        {
            // CMOS caps Si5368 outputs at 212.5 MHz, so 622.08/1 and /2 are dropped.
            Div34Values d = new Div34(ChipTypeOption.Si5368).FindDividers(622080000, true, false);

            // The seven dividers run from 4, giving 622080000 / 4 = 155520000, to 32, giving
            // 19440000.
            Assert.Equal("7,4,155520000,32,19440000", J(d.Count, d.GetItem_Divider(0), d.GetItem_FrequencyHz(0), d.GetItem_Divider(6), d.GetItem_FrequencyHz(6)));
        }

        [Fact]
        public void Range_ValidatesFrequenciesForChip()
        {
            Status ok = Range.IsValidInputFrequency(ChipTypeOption.Si5316, false, 19380000);
            Status bad = Range.IsValidInputFrequency(ChipTypeOption.Si5316, false, 19379999);
            // Feedback is empty for a valid frequency, so J shows nothing between the commas;
            // 19380000 Hz is the inclusive lower limit, and one hertz less fails.
            Assert.Equal("True,,False", J(ok.isFine, ok.Feedback, bad.isFine));
            // The message gives the limits in MHz and the attempted value in exponential form with
            // six decimals.
            Assert.Equal("The input frequency should be between 19.38MHz and 710MHz. attempted frequency (Hz)=1.938000e+007", bad.Feedback);
            Assert.True(Range.IsValidOutputFrequency(ChipTypeOption.Si5368, false, false, 1000000000).isFine);
            // GCD: recursive, iterative and long iterative (values beyond int), with the zero cases.
            Assert.Equal("6,6,622080000", J(GCD.ComputeGCD(48, 18), GCD.ComputeGCD_Iterative(18, 48), GCD.ComputeGCD_Iterative(4976640000L, 5598720000L)));
            // A zero operand returns the other one, and two zeros give 0.
            Assert.Equal("7,7,0", J(GCD.ComputeGCD(0, 7), GCD.ComputeGCD_Iterative(7, 0), GCD.ComputeGCD_Iterative(0L, 0L)));
        }

        // ---------- rules, branches and error paths ----------

        [Fact]
        public void ExactPlans_N1SearchSkipListWindowAndCap()
        {
            // fout 622.08 MHz: N1 8 as 8x1 is refused (8 is in the skip list), 4x2 kept; 9x1 kept.
            FrequencyPlanList n1s = new FrequencyPlan().FindN1Combos(622080000, 1, 1, false);
            // fosc is fout * N1: 622080000 * 8 = 4976640000 and 622080000 * 9 = 5598720000.
            Assert.Equal("2,4,2,4976640000,9,1,5598720000", J(n1s.Count, n1s.Item(0).N1_HS, n1s.Item(0).NC1_LS, n1s.Item(0).fosc,
                n1s.Item(1).N1_HS, n1s.Item(1).NC1_LS, n1s.Item(1).fosc));

            // The caller's fosc window replaces the Range one.
            FrequencyPlanList narrow = new FrequencyPlan().FindN1Combos(622080000, 1, 1, false, 5598720000, 5598720000);
            // A window of exactly 5598720000 leaves only the N1 9 combination.
            Assert.Equal("1,9", J(narrow.Count, narrow.Item(0).N1));

            // N1_MAX_FIND (10) caps a 19.44 MHz search that has far more N1 candidates.
            Assert.Equal(10, new FrequencyPlan().FindN1Combos(19440000, 1, 1, false).Count);
        }

        [Fact]
        public void ExactPlans_WidebandLimitsAndUniqueF3List()
        {
            // Wideband: N2_HS 1, N2_LS 16..512, f3 10..131.072 MHz, so N31 = 1 here.
            FrequencyPlanValues wb = Plan311(false);
            // In wideband N31 is 1, so f3 equals fin, 19440000, and N2 = 4976640000 / 19440000 =
            // 256 falls on N2_LS alone.
            Assert.Equal("False,1,256,1,19440000", J(wb.useNarrowband, wb.N2_HS, wb.N2_LS, wb.N31, wb.f3));
            // An 8 kHz input cannot reach the 10 MHz wideband f3 minimum.
            Assert.Equal(0, new FrequencyPlan().FindDividers(8000, 1, 1, false).Count);

            // N2_MAX_FIND counts per N1: N31 2 and 3 for each of 3 N1s; f3 77.76 or 51.84 MHz.
            FrequencyPlan fp = new FrequencyPlan();
            // Limits the plans kept per N1 to two; fout is 155520000 * 2 = 311040000, and three N1
            // choices give six plans.
            fp.N2_MAX_FIND = 2;
            FrequencyPlanList plans = fp.FindDividers(155520000, 2, 1, false);
            Assert.Equal(6, plans.Count);
            // Plans sharing an f3 collapse to one each, with N31 2 (77760000) ahead of N31 3
            // (51840000).
            FrequencyPlanList unique = plans.CreateUniqueListBasedOnF3();
            Assert.Equal("2,77760000,2,51840000,3", J(unique.Count, unique.Item(0).f3, unique.Item(0).N31, unique.Item(1).f3, unique.Item(1).N31));
            Assert.NotSame(plans.Item(0), unique.Item(0));
        }

        [Fact]
        public void FreeRun_XaxbRangeWalksN32ThroughTheBand()
        {
            // 37..41 MHz: N31 1 steps 40 kHz (N32 925..1025), N31 2 steps 20 kHz (N32 1850..2050).
            FrequencyPlanListFreeRun plans = new FrequencyPlanFreeRun().GetFrequencyPlansXAXBRange(
                FrequencyPlanFreeRun.XAXBFreqBandType.MHz37_41, 40000, 7776, 1);

            // 101 N32 values for N31 1 (925 to 1025) plus 201 for N31 2 (1850 to 2050) give 302;
            // N31 3 would make f3 13.3 kHz, below 16 kHz.
            Assert.Equal(302, plans.Count);
            for (int i = 0; i < plans.Count; i++)
            {
                FrequencyPlanValuesFreeRun p = plans.Item(i);
                Assert.InRange(p.xaxbFreq, 37000000, 41000000);
                // XA-XB = fin * N32 / N31, checked by cross-multiplying so no fraction appears.
                Assert.Equal(40000L * p.N32, p.xaxbFreq * p.N31);
                // Because each N32 divides the band exactly, each plan hits 311040000 Hz with zero
                // error.
                Assert.Equal("311040000,0", J(p.foutActual, p.foutError));
            }
            Assert.Equal(101, Enumerable.Range(0, plans.Count).Count(i => plans.Item(i).N31 == 1));

            // 64 kHz: N32 starts at the ceiling of 37 MHz * N31 / fin (2312.5 -> 2313 for N31 4).
            FrequencyPlanListFreeRun odd = new FrequencyPlanFreeRun().GetFrequencyPlansXAXBRange(
                FrequencyPlanFreeRun.XAXBFreqBandType.MHz37_41, 64000, 2430, 1);
            // 64000 * 2313 / 4 = 37008000, the first frequency at or above 37 MHz.
            Assert.Equal(37008000, Enumerable.Range(0, odd.Count).Min(i => odd.Item(i).xaxbFreq));

            // 10 kHz out: N32 * N1 is beyond int. Every N32 is exact: 426 (N31 1) + 851 (N31 2) plans.
            Assert.Equal(1277, new FrequencyPlanFreeRun().GetFrequencyPlansXAXBRange(
                FrequencyPlanFreeRun.XAXBFreqBandType.MHz163_180, 40000, 1, 4).Count);
        }

        [Fact]
        public void Inexact_BelowTenMHzSearchesOnlyTheCentreOfTheFoscWindow()
        {
            // fout 80 kHz: window 5.26e9 +- 410e6*0.008 = [5256720000, 5263280000]; the first N1
            // there with a valid split is 65710 (5x13142), the last 65790 (5x13158).
            FrequencyPlanListInexact plans = new FrequencyPlanInexact().GetFrequencyPlans(40000, 2, 1);

            long[] fosc = Enumerable.Range(0, plans.Count).Select(i => plans.Item(i).fosc).ToArray();
            // fosc = 80000 * N1: 80000 * 65710 = 5256800000 and 80000 * 65790 = 5263200000, both
            // inside the window.
            Assert.Equal(5256800000, fosc.Min());
            Assert.Equal(5263200000, fosc.Max());
        }

        [Fact]
        public void PinPlan_PassesBandFlagAndRejectsUnknownCombinations()
        {
            // Wideband: N2 250 (1x250) with N3 1.
            FrequencyPlanValuesPin wb = new FrequencyPlanPin().FindSolution("LLHM", "L", false);
            // Wideband gives N3 1, so f3 is the whole 19.44 MHz input.
            Assert.Equal("250,250,1,19440000", J(wb.N1, wb.N2, wb.N3, wb.f3));

            FrequencyPlanPin planner = new FrequencyPlanPin();
            // FRQTBL H has no plan for LLHM, and HHHH has no plan at all; both throw rather than
            // return null.
            Assert.Throws<ArgumentOutOfRangeException>(() => planner.FindSolution("LLHM", "H", true));
            Assert.Throws<ArgumentOutOfRangeException>(() => planner.FindSolution("HHHH", "L", true));
        }

        [Fact]
        public void Si5316_FrequencyOverloadKeepsRequestAndRejectsBadCodes()
        {
            FrequencyPlanSi5316 planner = new FrequencyPlanSi5316();
            FrequencyPlanValuesSi5316 p = planner.FindSolution(20000000);

            // 20 MHz falls in the LL band, whose nominal 19.44 MHz becomes targetFreq, while
            // desiredFreq keeps the request.
            Assert.Equal("LL,20000000,19440000,250,2500,10", J(p.FRQSEL, p.desiredFreq, p.targetFreq, p.N1, p.N2, p.N3));
            // CKIN2 choices scale the requested, not the nominal, frequency.
            Assert.Equal(new long[] { 20000000, 80000000, 640000000 }, p.ck2divValues);

            // HH is not an accepted code here, and X is not a CK2DIV letter.
            Assert.Throws<ArgumentOutOfRangeException>(() => planner.FindSolution("HH"));
            Assert.Throws<ArgumentOutOfRangeException>(() => p.IsCK2INFreqValid("X"));
        }

        [Theory]
        [InlineData(19399999, null)]
        [InlineData(22000001, null)]
        [InlineData(38492060, "LM")]
        [InlineData(44000001, null)]
        [InlineData(75781250, "LH")]
        [InlineData(88593751, null)]
        [InlineData(151562500, "ML")]
        [InlineData(303124999, null)]
        [InlineData(708750000, "MH")]
        [InlineData(708750001, null)]
        public void Si5316_FrequencyBandsAreInclusiveWithGaps(long freqHz, string frqsel)
        {
            // A null frqsel marks a frequency one hertz beyond a band edge, which must throw; the
            // other cases sit exactly on an edge and must still be accepted.
            FrequencyPlanSi5316 planner = new FrequencyPlanSi5316();
            if (frqsel == null)
                Assert.Throws<ArgumentOutOfRangeException>(() => planner.FindSolution(freqHz));
            else
                Assert.Equal(frqsel, planner.FindSolution(freqHz).FRQSEL);
        }

        [Fact]
        public void LoopBandwidth_EveryOverloadUsesItsPlansF3AndN2()
        {
            // Pin plan HMMH: f3 1993846, N2 2496; Si5316 is narrowband pin mode, so BWSEL codes.
            FrequencyPlanValuesPin pin = new FrequencyPlanPin().FindSolution("HMMH", "L", true);
            LoopBandwidthValues a = new LoopBandwidth(ChipTypeOption.Si5316).CalculateBandwidths(pin);
            Assert.Equal("4,6,8,9,10", Ks(a));
            Assert.Equal("7905,1879,464,231,115", Bws(a));
            Assert.Equal("ML,MM,MH,HL,HM", Pins(a));

            // Si5316 plan: f3 = desiredFreq / N3 = 20000001 / 10 = 2000000 (not targetFreq / N3).
            LoopBandwidthValues b = new LoopBandwidth(ChipTypeOption.Si5316).CalculateBandwidths(new FrequencyPlanSi5316().FindSolution(20000001));
            Assert.Equal("7928,1885,465,232,116", Bws(b));
            // The (f3, N2) overload gives the same list as the plan overload.
            Assert.Equal(Bws(b), Bws(new LoopBandwidth(ChipTypeOption.Si5316).CalculateBandwidths(2000000, 2500)));

            // A hand-built plan with only f3 and N2 set reproduces the 311.04 MHz results, so the
            // bandwidth depends only on those two fields.
            FrequencyPlanValuesM m = new FrequencyPlanValuesM();
            m.f3 = 1944000;
            m.N2 = 2560;
            // The Si5324 check below divides each of these values by 16 and truncates, so 908 / 16
            // = 56.75 becomes 56.
            Assert.Equal("7696,3722,1832,908,452,225,112", Bws(new LoopBandwidth(ChipTypeOption.Si5368).CalculateBandwidths(m)));
            // Si5324 (and Si5369) divide the register-mode bandwidth by 16.
            Assert.Equal("481,232,114,56,28,14,7", Bws(new LoopBandwidth(ChipTypeOption.Si5324).CalculateBandwidths(m)));
        }

        [Theory]
        [InlineData(ChipTypeOption.Si5368, 5000, "4,5,6,7,8,9,10", null)]
        [InlineData(ChipTypeOption.Si5368, 5001, "3,4,5,6,7,8,9", null)]
        [InlineData(ChipTypeOption.Si5368, 20001, "1,2,3,4,5,6,7", null)]
        [InlineData(ChipTypeOption.Si5368, 640001, "1,2", null)]
        [InlineData(ChipTypeOption.Si5368, 1280001, "1", null)]
        [InlineData(ChipTypeOption.Si5316, 10001, "3,4,6,8", "LH,ML,MM,MH")]
        [InlineData(ChipTypeOption.Si5316, 40001, "1,3,4,6", "LM,LH,ML,MM")]
        [InlineData(ChipTypeOption.Si5316, 1280001, "1", "LM")]
        public void LoopBandwidth_NarrowbandKSetFollowsN2(ChipTypeOption chip, int n2, string ks, string pins)
        {
            // f3 stays at 1944000 and only N2 changes; as N2 crosses 5000, 20000, 640000 and
            // 1280000, the k set moves down and shrinks.
            LoopBandwidthValues bw = new LoopBandwidth(chip).CalculateBandwidths(1944000, n2);
            Assert.Equal(ks, Ks(bw));
            // Pin-mode chips report BWSEL letters in step with k, while serial chips report a
            // register code that equals k.
            if (pins != null)
                Assert.Equal(pins, Pins(bw));
            else
                Assert.Equal(bw.GetkItem(0), bw.GetBwselRegItem(0));
        }

        [Fact]
        public void LoopBandwidth_WidebandKSetFollowsF3()
        {
            // f3 19.44 MHz: k 0 and 1, register mode on Si5325.
            LoopBandwidthValues reg = new LoopBandwidth(ChipTypeOption.Si5325).CalculateBandwidths(Plan311(false));
            Assert.Equal("0,1", Ks(reg));
            Assert.Equal("425267,207264", Bws(reg));

            // f3 40 MHz: k 1 and 2; Si5322 is wideband pin mode.
            LoopBandwidthValues pin = new LoopBandwidth(ChipTypeOption.Si5322).CalculateBandwidths(40000000, 128);
            Assert.Equal("1,2", Ks(pin));
            Assert.Equal("402921,266409", Bws(pin));
            Assert.Equal("LM,LH", Pins(pin));
        }

        [Fact]
        public void FineLatency_ShortAnswerLimitsAndResolutionTable()
        {
            // Only two k values for the wideband plan: the table stays empty.
            FineLatency fl = new FineLatency(new LoopBandwidth(ChipTypeOption.Si5325).CalculateBandwidths(Plan311(false)));
            Assert.Equal(0, fl.FineLatencyTable.Count);
            // GetItem on the empty table throws ArgumentOutOfRangeException instead of returning
            // null.
            Assert.Throws<ArgumentOutOfRangeException>(() => fl.FineLatencyTable.GetItem(0));

            // +-110 ps is the limit; positive (delay) values become 15-bit two's complement.
            Assert.Equal(32768 - 15, FineLatency.ConvertFromPicosecond(110, 0, 7));
            // 50 / 7 gives 7 steps, shifted left once to 14, stored as 32768 - 14.
            Assert.Equal(32768 - 14, FineLatency.ConvertFromPicosecond(50, 1, 7));
            // Zero stays zero whatever the shift.
            Assert.Equal(0, FineLatency.ConvertFromPicosecond(0, 3, 7));
            // A delay code reads back positive: 50 ps in 7 ps steps is 49 ps.
            Assert.Equal(49, FineLatency.ConvertFromBinary(32768 - 14, 1, 7));
            // One picosecond past the limit in either direction throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => FineLatency.ConvertFromPicosecond(111, 0, 7));
            Assert.Throws<ArgumentOutOfRangeException>(() => FineLatency.ConvertFromPicosecond(-111, 0, 7));

            // Resolution: 4.5*(1 + (upper - bw)/(upper - lower)) inside 55..8200 Hz, else 0.
            Assert.Equal("0,9,5,0", J(FineLatency.GetFineLatencyResolution(54), FineLatency.GetFineLatencyResolution(120),
                FineLatency.GetFineLatencyResolution(8199), FineLatency.GetFineLatencyResolution(8200)));
        }

        [Fact]
        public void LockRange_PinAndSi5316Plans()
        {
            // Pin LLHM and Si5316 LL: N1 250, N2 2500, N3 10 -> 19.4 (fosc floor) to 20 MHz (f3 cap).
            LockRange lr = new LockRange(ChipTypeOption.Si5316);
            LockRangeValues pin = lr.FindRange(new FrequencyPlanPin().FindSolution("LLHM", "L", true));
            LockRangeValues si = lr.FindRange(new FrequencyPlanSi5316().FindSolution("LL"));
            // fin equals fout in these plans, so the output range matches the input range.
            foreach (LockRangeValues r in new[] { pin, si })
                Assert.Equal("19400000,20000000,19400000,20000000", J(r.GetInputMinVal(0), r.GetInputMaxVal(0), r.GetOutputMinVal(0), r.GetOutputMaxVal(0)));
        }

        /// <summary>
        /// A hand-built multi-output plan: N1_HS 4, output dividers 4, 8, 2, 16 and 10, N2 2560 and
        /// input dividers 10, 20, 5 and 40, so each input and output range differs.
        /// </summary>
        private static FrequencyPlanValuesM MultiPlan(bool useFsync)
        {
            FrequencyPlanValuesM m = new FrequencyPlanValuesM();
            m.useFSYNC = useFsync;
            m.N1_HS = 4;
            m.NC1_LS = 4;
            m.NC2_LS = 8;
            m.NC3_LS = 2;
            m.NC4_LS = 16;
            m.NC5_LS = 10;
            m.N2 = 2560;
            m.N31 = 10;
            m.N32 = 20;
            m.N33 = 5;
            m.N34 = 40;
            return m;
        }

        /// <summary>
        /// Formats each input as min-max, then a bar, then each output the same way.
        /// </summary>
        private static string Ranges(LockRangeValues r)
        {
            return J(Enumerable.Range(0, r.InputFreqCount).Select(i => (object)(r.GetInputMinVal(i) + "-" + r.GetInputMaxVal(i))).ToArray())
                + "|" + J(Enumerable.Range(0, r.OutputFreqCount).Select(i => (object)(r.GetOutputMinVal(i) + "-" + r.GetOutputMaxVal(i))).ToArray());
        }

        [Fact]
        public void LockRange_MultiOutputPlanAndItsFsyncBranch()
        {
            // Input n: max capped by 2 MHz * N3n, min by 4.85e9*N3n/2560. Output n from input 1's
            // range: in*2560/(4*NCn_LS*10). With FSYNC inputs 3, 4 drop and output 5 = output 2 / NC5_LS.
            LockRange lr = new LockRange(ChipTypeOption.Si5368);
            string outs = "303124992-320000000,151562496-160000000,606249984-640000000,75781248-80000000,";
            // Input 2: max = 2e6 * 20 = 40e6 and min = 4.85e9 * 20 / 2560 = 37890625. Output 5:
            // 18945312 * 2560 / 400 = 121249996.8, truncated.
            Assert.Equal("18945312-20000000,37890625-40000000,9472656-10000000,75781250-80000000|" + outs + "121249996-128000000",
                Ranges(lr.FindRange(4, 5, MultiPlan(false))));
            // FSYNC output 5 is 151562496 / 10 = 15156249.6, truncated to 15156249.
            Assert.Equal("18945312-20000000,37890625-40000000|" + outs + "15156249-16000000", Ranges(lr.FindRange(4, 5, MultiPlan(true))));
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(5, 1)]
        [InlineData(1, 0)]
        [InlineData(1, 6)]
        public void LockRange_MultiOutputRejectsCountsOutOfRange(int numInputs, int numOutputs)
        {
            LockRange lr = new LockRange(ChipTypeOption.Si5368);
            // Zero or five inputs and zero or six outputs throw, while four inputs and five
            // outputs are accepted above.
            Assert.Throws<ArgumentOutOfRangeException>(() => lr.FindRange(numInputs, numOutputs, MultiPlan(false)));
        }

        [Fact]
        public void Div34_PinOverloadUsesPinFoutAndFsync()
        {
            FrequencyPlanValuesPin pin = new FrequencyPlanValuesPin();
            pin.fout = 1244160000;
            pin.useFSYNC = true;
            Div34 div = new Div34(ChipTypeOption.Si5368);

            // With frame sync the 710 MHz limit drops the undivided 1.24416 GHz.
            Div34Values d = div.FindDividers(pin, false);
            // With FSYNC the list starts at divider 2: 1244160000 / 2 = 622080000.
            Assert.Equal("8,2,622080000", J(d.Count, d.GetItem_Divider(0), d.GetItem_FrequencyHz(0)));
            pin.useFSYNC = false;
            // Without FSYNC the undivided frequency is kept, which adds one entry.
            Assert.Equal(9, div.FindDividers(pin, false).Count);
        }

        [Theory]
        [InlineData(ChipTypeOption.Si5322, false, 707350001, false)]
        [InlineData(ChipTypeOption.Si5366, true, 8001, false)]
        [InlineData(ChipTypeOption.Si5368, true, 512001, false)]
        [InlineData(ChipTypeOption.Si5368, false, 710000000, true)]
        [InlineData(ChipTypeOption.Si5365all, false, 1, true)]
        public void Range_InputFrequencyLimits(ChipTypeOption chip, bool fsync, long freqHz, bool expected)
        {
            // Each case sits one hertz past a chip's limit or inside it, depending on chip and
            // FSYNC.
            Assert.Equal(expected, Range.IsValidInputFrequency(chip, fsync, freqHz).isFine);
        }

        [Theory]
        [InlineData(ChipTypeOption.Si5368, false, false, 950000000, false)]
        [InlineData(ChipTypeOption.Si5368, false, false, 1417500001, false)]
        [InlineData(ChipTypeOption.Si5368, true, false, 1000000000, false)]
        [InlineData(ChipTypeOption.Si5368, true, true, 212500001, false)]
        [InlineData(ChipTypeOption.Si5367, false, true, 1000000000, true)]
        [InlineData(ChipTypeOption.Si5322, false, false, 1049760000, true)]
        [InlineData(ChipTypeOption.Si5365all, false, true, 5000000000, true)]
        public void Range_OutputFrequencyLimits(ChipTypeOption chip, bool fsync, bool cmos, long freqHz, bool expected)
        {
            Status s = Range.IsValidOutputFrequency(chip, fsync, cmos, freqHz);
            Assert.Equal(expected, s.isFine);
            // Feedback is null exactly when the frequency is valid, and set otherwise.
            Assert.Equal(expected, s.Feedback == null);
        }

        [Fact]
        public void Range_ModeLimitsFollowChipType()
        {
            Range nb = new Range(ChipTypeOption.Si5368);
            Range wb = new Range(ChipTypeOption.Si5322);
            // Narrowband and wideband chips get different f3, N2_LS, 3 dB bandwidth and CLKOUT 5
            // divider limits.
            Assert.Equal("2000,2000000,1,1048576,60,8400,524288", J(nb.F3_MIN, nb.F3_MAX, nb.N2_LS_MIN, nb.N2_LS_MAX, nb.F3dB_MIN, nb.F3dB_MAX, nb.CLKOUT_5_DIV_MAX));
            Assert.Equal("10000000,131072000,16,512,30000,1300000,1048576", J(wb.F3_MIN, wb.F3_MAX, wb.N2_LS_MIN, wb.N2_LS_MAX, wb.F3dB_MIN, wb.F3dB_MAX, wb.CLKOUT_5_DIV_MAX));
            // Wideband fixes N2_HS to the single value 1.
            Assert.Equal(new[] { 1 }, wb.N2_HS);
            // k and BWSEL pins: narrowband serial 0..11 (no pins), narrowband pin 9, wideband 3.
            Assert.Equal(12, nb.K.Length);
            Assert.Null(nb.BWSEL_PIN);
            Assert.Equal(new[] { 0, 1, 3, 4, 6, 8, 9, 10, 11 }, new Range(ChipTypeOption.Si5316).K);
            Assert.Equal(9, new Range(ChipTypeOption.Si5316).BWSEL_PIN.Length);
            Assert.Equal(new[] { "LL", "LM", "LH" }, wb.BWSEL_PIN);
        }
    }
}
