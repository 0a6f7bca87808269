// PrecisionClk and PrecisionClkLowLevel on the simulated board, one identifier a test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FrequencyPlanner;
using MCUInterface;
using Xunit;
using Chip = PrecisionClock.ChipTypeOption;
using Mode = MCUInterface.F32xMCUCommunication.CommunicationModeType;
using Setting = PrecisionClockSettingType;

namespace PrecisionClock.Tests
{
    // Deletes the temporary files a test made.
    public abstract class PrecisionClkTempFiles : IDisposable
    {
        /// <summary>
        /// Paths that TempFile created for the current test; xUnit disposes each test class
        /// instance after its test, so Dispose empties this list's files per test.
        /// </summary>
        private readonly List<string> _files = new List<string>();

        public void Dispose()
        {
            // Deletes in creation order; File.Delete does not throw for a path that is already
            // gone.
            _files.ForEach(File.Delete);
        }

        protected string TempFile(string contents)
        {
            // GetTempFileName already creates an empty file, so the path is recorded before
            // writing and is deleted even when the write fails. TempFile("") gives an empty file
            // that the code under test then overwrites.
            string path = Path.GetTempFileName();
            _files.Add(path);
            File.WriteAllText(path, contents);
            return path;
        }
    }

    public class PrecisionClkTests : PrecisionClkTempFiles
    {
        /// <summary>
        /// 19.44 MHz main input frequency in hertz; the plan tests trace their frequencies from it,
        /// and the customer file header prints it as "19.4400000 MHz".
        /// </summary>
        private const long FIN = 19440000;

        /// <summary>
        /// Opens connected (true) to the board named by id, so clocks opened with the same id share
        /// one chip's registers and a fresh id starts with every setting at 0.
        /// </summary>
        private static PrecisionClk OpenClk(string id, Chip chip = Chip.Si5368)
        {
            PrecisionClk clk = new PrecisionClk();
            clk.Open(true, chip, id);
            return clk;
        }

        // Open

        [Fact]
        public void Open_EveryOverloadReachesTheSameChip()
        {
            const string id = "PrecisionClkTests.Open";
            PrecisionClk a = OpenClk(id);
            // a, b and c share one id, so each reads the chip that a wrote.
            a.WriteSettingDecimalFormat(Setting.N31, 6);

            PrecisionClk b = new PrecisionClk();
            // Slave address -1 takes the direct path, like the three-argument overload.
            b.Open(true, Chip.Si5368, id, -1);
            Assert.Equal(6m, b.ReadSettingDecimalFormat(Setting.N31));

            // A slave address above 0 goes over the slave-device path to the same chip.
            PrecisionClk c = new PrecisionClk();
            c.Open(true, Chip.Si5368, id, 0x50);
            Assert.Equal(6m, c.ReadSettingDecimalFormat(Setting.N31));
            // The write goes the other way, from the slave-path clock to a, so the slave path
            // carries writes as well as reads.
            c.WriteSettingDecimalFormat(Setting.N32, 3);
            Assert.Equal(3m, a.ReadSettingDecimalFormat(Setting.N32));
        }

        /// <summary>
        /// Each of these chip types is refused even offline (false). The register file holds a
        /// well-formed line, so the five-argument overload also fails on the chip type alone.
        /// </summary>
        [Theory]
        [InlineData(Chip.Si5316)]
        [InlineData(Chip.Si5322)]
        [InlineData(Chip.Si5323)]
        [InlineData(Chip.Si5365)]
        [InlineData(Chip.Si5366)]
        public void Open_PinOnlyChipTypesAreRefusedByEveryOverload(Chip chip)
        {
            string id = "PrecisionClkTests.PinOnly." + chip;
            string file = TempFile(" 45, 5h\n");
            Assert.Throws<ArgumentOutOfRangeException>(() => new PrecisionClk().Open(false, chip, id));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PrecisionClk().Open(false, chip, id, -1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PrecisionClk().Open(false, chip, id, file, -1));
        }

        [Fact]
        public void EnableI2C_SettingsAreWrittenAndReadThroughI2C()
        {
            const string id = "PrecisionClkTests.I2C";
            PrecisionClk clk = new PrecisionClk();
            // EnableI2C is called before Open, so Open already uses I2C at address 0x68.
            clk.EnableI2C(true, 0x68);
            clk.Open(true, Chip.Si5368, id);
            clk.WriteSettingDecimalFormat(Setting.NC1_LS, 10);
            Assert.Equal(10m, clk.ReadSettingDecimalFormat(Setting.NC1_LS));
            // A clock opened without I2C sees it on the board's chip.
            Assert.Equal(10m, OpenClk(id).ReadSettingDecimalFormat(Setting.NC1_LS));
        }

        [Fact]
        public void EnableI2C_UnansweredAddressFailsAndDisablingGoesBackToDirectAccess()
        {
            const string id = "PrecisionClkTests.I2CWrongAddress";
            // Open accepts the unanswered address 0x10; the failure only shows at the first
            // register access.
            PrecisionClk wrong = new PrecisionClk();
            wrong.EnableI2C(true, 0x10);
            wrong.Open(true, Chip.Si5368, id);
            Assert.Throws<CommunicationException>(() => wrong.ReadSetting(Setting.N31));

            // Turned off again, no I2C address is needed (the board still holds 0x10).
            PrecisionClk off = new PrecisionClk();
            off.EnableI2C(true, 0x68);
            // The address passed with false is the same 0x68, and turning I2C off leaves direct
            // access as in OpenClk.
            off.EnableI2C(false, 0x68);
            off.Open(true, Chip.Si5368, id);
            off.WriteSetting(Setting.FREE_RUN_EN, 1);
            Assert.Equal(1UL, off.ReadSetting(Setting.FREE_RUN_EN));
        }

        // Settings

        [Fact]
        public void Settings_WrittenByOneClockAreReadByAnotherOnTheSameBoard()
        {
            const string id = "PrecisionClkTests.Settings";
            PrecisionClk writer = OpenClk(id);
            writer.WriteSetting(Setting.FREE_RUN_EN, 1);
            writer.WriteSettingDecimalFormat(Setting.N2_HS, 10);

            // A fresh clock on the same board, so the values come from the chip and not from
            // writer's RAM copy.
            PrecisionClk reader = OpenClk(id);
            Assert.Equal(1UL, reader.ReadSetting(Setting.FREE_RUN_EN));
            // N2_HS is stored as the divider minus 4, so 10 reads back raw as 6.
            Assert.Equal(6UL, reader.ReadSetting(Setting.N2_HS));
            Assert.Equal(10m, reader.ReadSettingDecimalFormat(Setting.N2_HS));
        }

        [Fact]
        public void Settings_EveryMemberIsHeldOnItsOwnBits()
        {
            // Each setting gets its own board id, so all settings start at 0 and only the one
            // under test is ever written.
            Setting[] settings = (Setting[])Enum.GetValues(typeof(Setting));
            Dictionary<Setting, ulong> widest = new Dictionary<Setting, ulong>();
            foreach (Setting set in settings)
            {
                string id = "PrecisionClkTests.EverySetting." + set;
                PrecisionClk writer = OpenClk(id);
                // The value widens until the setting refuses it; the last one written fills it.
                widest[set] = 0;
                try
                {
                    // Each step adds one set bit (1, 3, 7, 15, ...). For example, a 3-bit field
                    // takes 7 and refuses 15, leaving widest at 7. The loop ends only through the
                    // DUTException.
                    for (ulong value = 1; ; value = value * 2 + 1)
                    {
                        writer.WriteSetting(set, value);
                        // Recorded only after the write succeeded, so a setting that refuses even
                        // 1 keeps 0.
                        widest[set] = value;
                    }
                }
                catch (DUTException) { }
                // A separate reader reads from the chip. Every other setting must still read 0,
                // which shows that no two settings' bits overlap.
                PrecisionClk reader = OpenClk(id);
                foreach (Setting other in settings)
                    Assert.Equal(other == set ? widest[set] : 0UL, reader.ReadSetting(other));
            }
            // FineLatency's 15-bit code, k up to 10, NFS as wide as NC1_LS, the four input rates alike.
            Assert.Equal(0x7FFFUL, widest[Setting.FLAT]);
            // Four bits: 15 is accepted and 31 is refused.
            Assert.Equal(0xFUL, widest[Setting.BWSEL_REG]);
            Assert.Equal(widest[Setting.NC1_LS], widest[Setting.NFS]);
            // Each listed rate field takes 7 and refuses 15, so each is three bits wide.
            Assert.Equal(new[] { 7UL, 7UL, 7UL }, new[] { Setting.CLKIN1RATE, Setting.CLKIN2RATE, Setting.CLKIN4RATE }.Select(s => widest[s]));
        }

        /// <summary>
        /// Decimal-to-raw pairs: N1_HS stores value - 4 (4→0, 11→7); NC1_LS, N31 and Si5368 N2_LS
        /// store value - 1 (10→9, 6→5, 32→31); Si5325 N2_LS and CLKIN3RATE store the value
        /// unchanged.
        /// </summary>
        [Theory]
        [InlineData(Chip.Si5368, Setting.N1_HS, 4, 0UL)]
        [InlineData(Chip.Si5368, Setting.N1_HS, 11, 7UL)]
        [InlineData(Chip.Si5368, Setting.NC1_LS, 1, 0UL)]
        [InlineData(Chip.Si5368, Setting.NC1_LS, 2, 1UL)]
        [InlineData(Chip.Si5368, Setting.NC1_LS, 10, 9UL)]
        [InlineData(Chip.Si5368, Setting.N2_LS, 32, 31UL)]
        [InlineData(Chip.Si5325, Setting.N2_LS, 32, 32UL)]
        [InlineData(Chip.Si5368, Setting.N31, 6, 5UL)]
        [InlineData(Chip.Si5368, Setting.CLKIN3RATE, 3, 3UL)]
        public void DecimalFormat_StoresEachDividerKindInItsEncoding(Chip chip, Setting setting, int value, ulong raw)
        {
            // The id includes chip, setting and value, so each row starts on a fresh board.
            PrecisionClk clk = OpenClk("PrecisionClkTests.Decimal." + chip + "." + setting + "." + value, chip);
            clk.WriteSettingDecimalFormat(setting, value);
            Assert.Equal(raw, clk.ReadSetting(setting));
            Assert.Equal((decimal)value, clk.ReadSettingDecimalFormat(setting));
        }

        [Fact]
        public void DecimalFormat_InvalidValuesThrowAndWriteNothing()
        {
            PrecisionClk clk = OpenClk("PrecisionClkTests.DecimalInvalid");
            // N1_HS starts at 4 (raw 0), so 3 would be raw -1.
            Assert.Throws<DUTException>(() => clk.WriteSettingDecimalFormat(Setting.N1_HS, 3));
            Assert.Throws<DUTException>(() => clk.WriteSettingDecimalFormat(Setting.N2_HS, 12));
            // N31 = 0 would be stored as -1; a value wider than the 3-bit N1_HS field.
            Assert.Throws<DUTException>(() => clk.WriteSettingDecimalFormat(Setting.N31, 0));
            Assert.Throws<DUTException>(() => clk.WriteSetting(Setting.N1_HS, 8));
            // A negative rate is refused like the other out-of-range values.
            Assert.Throws<DUTException>(() => clk.WriteSettingDecimalFormat(Setting.CLKIN3RATE, -1));
            // All three fields still read 0, so a refused write leaves no partial value on the
            // chip.
            Assert.Equal(new ulong[] { 0, 0, 0 }, new[] { Setting.N1_HS, Setting.N2_HS, Setting.N31 }.Select(clk.ReadSetting));
        }

        [Fact]
        public void Settings_SharingARegisterKeepTheOtherBitsFromTheChip()
        {
            const string id = "PrecisionClkTests.SharedRegister";
            PrecisionClk a = OpenClk(id);
            // Both clocks are opened before a writes, so b holds the old register contents.
            PrecisionClk b = OpenClk(id);
            // NC1_LS raw 0x2FFFF puts 2 in the low nibble of register 25, which N1_HS shares.
            a.WriteSettingDecimalFormat(Setting.NC1_LS, 0x30000);
            // b's RAM copy still holds 0 in register 25.
            b.WriteSettingDecimalFormat(Setting.N1_HS, 7);
            // Had b written register 25 from its RAM copy, the nibble holding 2 would have been
            // cleared and NC1_LS would read 0xFFFF.
            Assert.Equal(0x2FFFFUL, a.ReadSetting(Setting.NC1_LS));
            // The decimal form adds the 1 back: 0x2FFFF + 1 = 0x30000 = 196608.
            Assert.Equal(196608m, a.ReadSettingDecimalFormat(Setting.NC1_LS));
            // a sees b's N1_HS, so reads go to the chip rather than to a's own copy.
            Assert.Equal(7m, a.ReadSettingDecimalFormat(Setting.N1_HS));
        }

        [Fact]
        public void NarrowbandAndFsync_FollowTheChipTypeAndCkConfig()
        {
            PrecisionClk si5368 = OpenClk("PrecisionClkTests.Fsync5368");
            Assert.True(si5368.IsNarrowband);
            Assert.False(si5368.IsFsyncEnabled);
            // On an Si5368, a CK_CONFIG_REG of 1 is enough to report FSYNC as enabled.
            si5368.WriteSetting(Setting.CK_CONFIG_REG, 1);
            Assert.True(si5368.IsFsyncEnabled);

            PrecisionClk si5325 = OpenClk("PrecisionClkTests.Fsync5325", Chip.Si5325);
            // The same write on the wideband Si5325 still reports FSYNC off.
            si5325.WriteSetting(Setting.CK_CONFIG_REG, 1);
            Assert.False(si5325.IsNarrowband);
            Assert.False(si5325.IsFsyncEnabled);
        }

        [Fact]
        public void Offline_WorksOnTheRamCopyOnly()
        {
            const string id = "PrecisionClkTests.Offline";
            // A register file line gives address, comma, then hex value with a trailing h; the "#"
            // line is a comment.
            string file = TempFile("# offline\n 45, 5h\n");
            PrecisionClk plain = new PrecisionClk();
            plain.Open(false, Chip.Si5368, id);
            plain.WriteSetting(Setting.FREE_RUN_EN, 1);
            // Offline, the write and the read both succeed on the RAM copy.
            Assert.Equal(1UL, plain.ReadSetting(Setting.FREE_RUN_EN));

            PrecisionClk withFile = new PrecisionClk();
            withFile.Open(false, Chip.Si5368, id, file, -1);
            // Register 45 gets 5, which is raw N31, and N31 stores the divider minus 1, so it
            // reads as 6.
            Assert.Equal(6m, withFile.ReadSettingDecimalFormat(Setting.N31));

            PrecisionClk board = OpenClk(id);
            // A connected clock on the same id still reads 0 for both, so neither the offline
            // write nor the offline file reached the chip.
            Assert.Equal(new ulong[] { 0, 0 }, new[] { Setting.FREE_RUN_EN, Setting.N31 }.Select(board.ReadSetting));
        }

        // Read the frequency plan

        [Fact]
        public void GetFrequencies_ComputesThePlanFromTheChipsDividers()
        {
            PrecisionClk clk = OpenClk("PrecisionClkTests.GetFrequencies");
            clk.WriteSettingDecimalFormat(Setting.N2_HS, 10);
            clk.WriteSettingDecimalFormat(Setting.N2_LS, 32);
            clk.WriteSettingDecimalFormat(Setting.N1_HS, 4);
            clk.WriteSettingDecimalFormat(Setting.NC1_LS, 10);
            clk.WriteSettingDecimalFormat(Setting.N31, 1);

            // f3 = 19.44 MHz / N31 1 = 19,440,000; N2 = 10 × 32 = 320; fosc = 19.44 MHz × 320 =
            // 6,220,800,000; N1 = 4 × 10 = 40; fout = fosc / 40 = 155,520,000. The numerator and
            // denominator are N2 and N1 unreduced.
            FrequencyPlanValues v = clk.GetFrequencies(FIN);
            Assert.Equal(new long[] { FIN, FIN, 6220800000, 155520000, 320, 40 },
                new long[] { v.fin, v.f3, v.fosc, v.fout, v.numerator, v.denominator });
            Assert.Equal(new[] { 40, 320, 10, 32 }, new[] { v.N1, v.N2, v.N2_HS, v.N2_LS });
        }

        private static FrequencyPlanValuesM MultiPlan()
        {
            // Shared divider set with N2 = 10 × 192 = 1920. The output dividers are N1_HS × NCn_LS
            // (40, 80, 16, 120, 4).
            FrequencyPlanValuesM m = new FrequencyPlanValuesM();
            m.N2_HS = 10; m.N2_LS = 192; m.N1_HS = 4;
            m.NC1_LS = 10; m.NC2_LS = 20; m.NC3_LS = 4; m.NC4_LS = 30; m.NC5_LS = 1;
            m.N31 = 6; m.N32 = 4; m.N33 = 9; m.N34 = 6;
            return m;
        }

        private static string Ratios(RatioList list, int last)
        {
            // Range(2, last - 1) yields indexes 2 through last inclusive; each ratio is formatted
            // as "numerator:denominator". A null ratio would throw here, so this is used only when
            // ratios were requested.
            return string.Join(" ", Enumerable.Range(2, last - 1).Select(n => list.GetFrequencyRatio(n))
                .Select(r => r.numerator + ":" + r.denominator));
        }

        [Fact]
        public void GetFrequenciesM_ComputesEveryInputOutputAndRatio()
        {
            PrecisionClk clk = OpenClk("PrecisionClkTests.GetFrequenciesM");
            clk.SetFrequencies(MultiPlan());

            // f3 = 19.44 MHz / 6 = 3,240,000; fosc = 3.24 MHz × 1920 = 6,220,800,000. The other
            // inputs are f3 × N32/N33/N34 (12.96, 29.16, 19.44 MHz), and the ratio 8:1 equals 1920
            // / (40 × 6).
            FrequencyPlanValuesM v = clk.GetFrequencies(FIN, true, false);
            Assert.False(v.useFSYNC);
            Assert.False(v.useFreeRun);
            Assert.Equal(new long[] { 12960000, 29160000, 19440000, 3240000, 6220800000, 8, 1 },
                new long[] { v.fin2, v.fin3, v.fin4, v.f3, v.fosc, v.numerator, v.denominator });
            // fosc divided by 40, 80, 16, 120 and 4 in turn.
            Assert.Equal(new long[] { 155520000, 77760000, 388800000, 51840000, 1555200000 },
                new long[] { v.fout1, v.fout2, v.fout3, v.fout4, v.fout5 });
            // fin_n : fin1 (2 to 4) and fout_n : fout1 (2 to 5) in lowest terms.
            Assert.Equal("2:3 3:2 1:1", Ratios(v.inputRatios, 4));
            Assert.Equal("1:2 5:2 1:3 10:1", Ratios(v.outputRatios, 5));

            // With ratios off, the frequencies are still computed, but the ratio lists hold
            // nothing at index 2.
            FrequencyPlanValuesM noRatios = clk.GetFrequencies(FIN, false, false);
            Assert.Equal(155520000, noRatios.fout1);
            Assert.Null(noRatios.inputRatios.GetFrequencyRatio(2));
            Assert.Null(noRatios.outputRatios.GetFrequencyRatio(2));
        }

        // Program a frequency plan

        [Fact]
        public void SetFrequencies_ProgramsAPlanFromFindDividers()
        {
            PrecisionClk clk = OpenClk("PrecisionClkTests.SetFrequencies");
            // CK_CONFIG_REG is set first, so IsFsyncEnabled would be true; the later false shows
            // that SetFrequencies cleared it.
            clk.WriteSetting(Setting.CK_CONFIG_REG, 1);
            // The plan tested is the first one FindDividers returns.
            FrequencyPlanValues plan = new FrequencyPlan().FindDividers(25000000, 25, 8, true).Item(0);
            clk.SetFrequencies(plan);

            // fin / N31 keeps its fraction in fosc and fout; f3 stays whole hertz.
            FrequencyPlanValues v = clk.GetFrequencies(25000000);
            // 78,125,000 is 25 MHz × 25 / 8.
            Assert.Equal(new long[] { plan.f3, plan.fosc, 78125000 }, new long[] { v.f3, v.fosc, v.fout });
            Assert.True(v.useNarrowband);
            Assert.Equal(new[] { plan.N1_HS, plan.NC1_LS, plan.N2_HS, plan.N2_LS, plan.N31 },
                new[] { v.N1_HS, v.NC1_LS, v.N2_HS, v.N2_LS, v.N31 });
            // This overload turns FSYNC off on an Si5368 and sets ICAL last.
            Assert.False(clk.IsFsyncEnabled);
            Assert.Equal(1UL, clk.ReadSetting(Setting.ICAL));
        }

        [Fact]
        public void SetFrequencies_WidebandChipSkipsN2HSAndKeepsCkConfig()
        {
            // The same dividers as the GetFrequencies test, but on the wideband Si5325.
            PrecisionClk clk = OpenClk("PrecisionClkTests.SetFrequenciesWideband", Chip.Si5325);
            clk.WriteSetting(Setting.CK_CONFIG_REG, 1);
            FrequencyPlanValues plan = new FrequencyPlanValues();
            plan.N2_HS = 10; plan.N2_LS = 320; plan.N1_HS = 4; plan.NC1_LS = 10; plan.N31 = 1;
            clk.SetFrequencies(plan);

            // The plan's N2_HS of 10 is not written, so the field keeps its raw 0.
            Assert.Equal(0UL, clk.ReadSetting(Setting.N2_HS));
            Assert.Equal(1UL, clk.ReadSetting(Setting.CK_CONFIG_REG));
            FrequencyPlanValues v = clk.GetFrequencies(FIN);
            // N2_HS is reported as 1 on this chip, so N2 = 1 × 320 and fosc = 19.44 MHz × 320 =
            // 6,220,800,000; fout = fosc / (4 × 10) = 155,520,000.
            Assert.Equal(new long[] { 1, 320, 6220800000, 155520000 }, new long[] { v.N2_HS, v.N2, v.fosc, v.fout });
        }

        [Fact]
        public void SetFrequenciesM_FsyncWritesRateExponentsAndFreeRunIsReadBack()
        {
            PrecisionClk clk = OpenClk("PrecisionClkTests.SetFrequenciesFsync");
            FrequencyPlanValuesM plan = MultiPlan();
            // N2 = 10 × 32 = 320 and N31 = 1, so fosc = 19.44 MHz × 320 = 6,220,800,000.
            plan.N2_LS = 32; plan.N31 = 1; plan.N32 = 2; plan.NC3_LS = 40; plan.NC4_LS = 80;
            plan.NC5_LS = 9720; plan.N33 = 3; plan.N34 = 0;
            plan.useFSYNC = plan.useFreeRun = true;
            clk.SetFrequencies(plan);

            Assert.True(clk.IsFsyncEnabled);
            // The plan's N33 of 3 is written as the CLKIN3RATE exponent, while the N33 divider
            // field stays 0; GetFrequencies then reports N33 and N34 back from these rates.
            Assert.Equal(3UL, clk.ReadSetting(Setting.CLKIN3RATE));
            Assert.Equal(0UL, clk.ReadSetting(Setting.N33));
            Assert.Equal(1UL, clk.ReadSetting(Setting.ICAL));

            FrequencyPlanValuesM v = clk.GetFrequencies(FIN, false, false);
            Assert.True(v.useFSYNC);
            Assert.True(v.useFreeRun);
            // fout5 = fout2 / NC5_LS = 77.76 MHz / 9720; fin3 = fout5 * 2^3, fin4 = fout5 * 2^0.
            Assert.Equal(new long[] { 77760000, 38880000, 19440000, 8000, 64000, 8000, 38880000, 38880000 },
                new long[] { v.fout2, v.fout3, v.fout4, v.fout5, v.fin3, v.fin4, v.fin2, v.xaxbFreq });
            Assert.Equal(new[] { 3, 0 }, new[] { v.N33, v.N34 });

            // XA/XB = fin1 * N32 / N31 keeps the fraction of fin1 / N31: 25 MHz * 26 / 13.
            clk.WriteSettingDecimalFormat(Setting.N31, 13);
            clk.WriteSettingDecimalFormat(Setting.N32, 26);
            // A whole-hertz f3 of 1,923,076 would give 1,923,076 × 26 = 49,999,976 instead.
            Assert.Equal(50000000, clk.GetFrequencies(25000000, false, false).xaxbFreq);
        }

        // Register files

        [Fact]
        public void RegisterMapTextFile_IsDownloadedByOpenWithARegisterMapFile()
        {
            // Empty temp files that WriteRegisterMapTextFile overwrites.
            string file = TempFile("");
            string copy = TempFile("");
            PrecisionClk source = OpenClk("PrecisionClkTests.MapFileSource");
            source.WriteSettingDecimalFormat(Setting.N31, 6);
            source.WriteRegisterMapTextFile(file);
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(4 + 144, lines.Length);
            Assert.All(lines.Take(4), l => Assert.StartsWith("#", l));
            Assert.Equal("# Part type: Si5368", lines[3]);
            // Register 45 holds raw N31 5 for the divider 6, formatted as the address
            // right-aligned in three columns and the value in two hex columns.
            Assert.Equal(" 45, 5h", lines[4 + 45]);

            const string id = "PrecisionClkTests.MapFileTarget";
            PrecisionClk target = new PrecisionClk();
            target.Open(true, Chip.Si5368, id, file, -1);
            // A separate clock reads 6, so opening connected with a register file downloads it to
            // the chip.
            Assert.Equal(6m, OpenClk(id).ReadSettingDecimalFormat(Setting.N31));
            // The file went into target's RAM copy too, which WriteRegisterMapTextFile dumps.
            target.WriteRegisterMapTextFile(copy);
            Assert.Equal(" 45, 5h", File.ReadAllLines(copy)[4 + 45]);
        }

        // The expected register lines of the first-last address pairs, then the ICAL line.
        private static IEnumerable<string> CustomerLines(Func<int, int> value, params int[] ranges)
        {
            // ranges holds inclusive first-last pairs; Range(first, last - first + 1) expands each
            // pair. Each line pads the address to 3 characters and the lowercase hex value to 2.
            // For example, address 0 with 0x40 gives "  0,40h". The final "136,40h" is register
            // 0x88 with the value SetICAL leaves in the low-level test.
            return Enumerable.Range(0, ranges.Length / 2)
                .SelectMany(i => Enumerable.Range(ranges[2 * i], ranges[2 * i + 1] - ranges[2 * i] + 1))
                .Select(a => a.ToString().PadLeft(3, ' ') + "," + value(a).ToString("x").PadLeft(2, ' ') + "h")
                .Concat(new[] { "136,40h" });
        }

        [Fact]
        public void WriteCustomerRegisters_Si5368ListsItsRegistersWithTheChipsValues()
        {
            const string id = "PrecisionClkTests.Customer5368";
            string file = TempFile("");
            PrecisionClk clk = OpenClk(id);
            // Written by another clock, so clk's RAM copy is stale until the file refreshes it.
            PrecisionClk other = OpenClk(id);
            // These writes go to the chip only. The file must show them, so WriteCustomerRegisters
            // takes its values from the chip.
            other.WriteSettingDecimalFormat(Setting.N31, 6);
            other.WriteSetting(Setting.FREE_RUN_EN, 1);
            clk.WriteCustomerRegisters(file, FIN);

            string[] lines = File.ReadAllLines(file);
            Assert.Equal("# Part type: Si5368", lines[3]);
            Assert.Equal("# Main Input Frequency (CKIN1): 19.4400000 MHz", lines[4]);
            // Register 0 reads 0x40 because FREE_RUN_EN was set, and register 45 reads 5 for N31
            // 6. Every other listed register is 0 on this fresh board.
            Assert.Equal(CustomerLines(a => a == 0 ? 0x40 : a == 45 ? 5 : 0,
                0, 11, 16, 56, 131, 132, 137, 139, 142, 143), lines.Skip(5));
        }

        [Fact]
        public void WriteCustomerRegisters_Si5326FileRestoresItsOutputDividers()
        {
            string file = TempFile("");
            PrecisionClk source = OpenClk("PrecisionClkTests.Customer5326Source", Chip.Si5326);
            source.WriteSettingDecimalFormat(Setting.NC1_LS, 4);
            source.WriteSettingDecimalFormat(Setting.NC2_LS, 2);
            // The one-argument overload writes no input-frequency line.
            source.WriteCustomerRegisters(file);

            PrecisionClk target = new PrecisionClk();
            // A second board, so NC1_LS 4 and NC2_LS 2 can only come from the file, which must
            // therefore list their registers.
            target.Open(true, Chip.Si5326, "PrecisionClkTests.Customer5326Target", file, -1);
            Assert.Equal(4m, target.ReadSettingDecimalFormat(Setting.NC1_LS));
            Assert.Equal(2m, target.ReadSettingDecimalFormat(Setting.NC2_LS));
        }

        [Fact]
        public void WriteCustomerRegisters_Si5325ListWithoutInputFrequency()
        {
            string file = TempFile("");
            OpenClk("PrecisionClkTests.Customer5325", Chip.Si5325).WriteCustomerRegisters(file);
            string[] lines = File.ReadAllLines(file);
            Assert.Equal("# Part type: Si5325", lines[3]);
            // The Si5325 list covers more ranges than the Si5368 list. On a fresh board every
            // value is 0, yet the file still ends with the fixed "136,40h" line.
            Assert.Equal(CustomerLines(a => 0, 0, 11, 19, 25, 31, 36, 40, 48, 55, 55, 131, 132, 137, 139, 142, 143),
                lines.Skip(4));
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one after another.
    /// </summary>
    [Collection("Default board")]
    public class PrecisionClkDefaultBoardTests
    {
        [Fact]
        public void Open_ConnectedOpensAnSi5368OnTheDefaultBoard()
        {
            PrecisionClk clk = new PrecisionClk();
            // With no chip or id, Open uses an Si5368 on the board "Precision Clock EVB", as the
            // second clock below shows by reading this write.
            clk.Open(true);
            Assert.True(clk.IsNarrowband);
            // Narrowband Si5368 encoding: N2_LS 32 is stored as 31 on the chip.
            clk.WriteSettingDecimalFormat(Setting.N2_LS, 32);
            PrecisionClk other = new PrecisionClk();
            other.Open(true, Chip.Si5368, "Precision Clock EVB");
            Assert.Equal(31UL, other.ReadSetting(Setting.N2_LS));
        }
    }

    public class PrecisionClkLowLevelTests : PrecisionClkTempFiles
    {
        private static PrecisionClkLowLevel OpenSpi(string id)
        {
            // Open without a slave address or mode change, as the direct-access clock in the other
            // tests.
            PrecisionClkLowLevel ll = new PrecisionClkLowLevel();
            ll.Open(id);
            return ll;
        }

        private static byte ReadAt(PrecisionClkLowLevel ll, byte address)
        {
            // Read leaves the address where SetAddress put it.
            ll.SetAddress(address);
            return ll.Read();
        }

        [Fact]
        public void LowLevel_SpiReadsAndWritesWithAndWithoutIncrement()
        {
            PrecisionClkLowLevel ll = OpenSpi("PrecisionClkLowLevelTests.Spi");
            ll.SetAddress(5);
            ll.Write(0x12);
            Assert.Equal(0x12, ReadAt(ll, 5));

            ll.SetAddress(10);
            ll.WriteAndIncrement(0xA1);
            ll.WriteAndIncrement(0xB2);
            // Two ReadAndIncrement calls from 10 leave the address at 12, where the following
            // Write lands.
            ll.SetAddress(10);
            Assert.Equal(0xA1, ll.ReadAndIncrement());
            Assert.Equal(0xB2, ll.ReadAndIncrement());
            // Read does not move the address: register 12 twice.
            ll.Write(0x33);
            Assert.Equal(0x33, ll.Read());
            Assert.Equal(0x33, ReadAt(ll, 12));
        }

        [Fact]
        public void LowLevel_SlaveAddressReachesTheSameChipAndRulesOutI2C()
        {
            const string id = "PrecisionClkLowLevelTests.Slave";
            PrecisionClkLowLevel slave = new PrecisionClkLowLevel();
            slave.Open(id, 0x50);
            slave.SetAddress(7);
            slave.Write(0xA5);
            slave.SetAddress(8);
            // WriteAndIncrement also works over the slave path.
            slave.WriteAndIncrement(0x5A);
            Assert.Equal(0xA5, ReadAt(slave, 7));

            PrecisionClkLowLevel direct = OpenSpi(id);
            // A direct clock on the same id reads both bytes, so the slave path reaches the same
            // registers.
            Assert.Equal(0xA5, ReadAt(direct, 7));
            Assert.Equal(0x5A, ReadAt(direct, 8));
            // Once opened with a slave address, switching to I2C is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => slave.CommunicationMode = Mode.I2C_MODE);
        }

        [Fact]
        public void LowLevel_I2CModeSendsTheAddressAndRefusesIncrements()
        {
            const string id = "PrecisionClkLowLevelTests.I2C";
            PrecisionClkLowLevel ll = new PrecisionClkLowLevel();
            // The mode and I2C_ADDRESS must be set before Open.
            ll.CommunicationMode = Mode.I2C_MODE;
            ll.I2C_ADDRESS = 0x68;
            ll.Open(id);
            ll.SetAddress(20);
            ll.Write(0x44);
            Assert.Equal(0x44, ReadAt(ll, 20));
            // I2C mode has no auto-increment: both incrementing calls are refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => ll.ReadAndIncrement());
            Assert.Throws<ArgumentOutOfRangeException>(() => ll.WriteAndIncrement(1));
            // A direct-access instance on the same id reads the byte written over I2C.
            Assert.Equal(0x44, ReadAt(OpenSpi(id), 20));

            PrecisionClkLowLevel noAddress = new PrecisionClkLowLevel();
            noAddress.CommunicationMode = Mode.I2C_MODE;
            // I2C mode without I2C_ADDRESS fails at Open.
            Assert.Throws<ArgumentOutOfRangeException>(() => noAddress.Open(id));
            // After the refused Open, changing the mode is refused as well.
            Assert.Throws<ArgumentOutOfRangeException>(() => noAddress.CommunicationMode = Mode.SINGLE_WIRE_MODE);
        }

        [Fact]
        public void LowLevel_ReadRegisterMapFileWritesEachEntryOrFailsOnABadLine()
        {
            PrecisionClkLowLevel ll = OpenSpi("PrecisionClkLowLevelTests.MapFile");
            // The good file includes a "#" comment, leading spaces and lowercase hex ("1fh", "
            // 2h").
            string good = TempFile("# two registers\n  5,1fh\n 43, 2h\n");
            string bad = TempFile("  6,3h\n  7,zzh\n");
            ll.ReadRegisterMapFile(good);
            Assert.Equal(0x1F, ReadAt(ll, 5));
            Assert.Equal(0x02, ReadAt(ll, 43));
            // "zzh" is not hex, so the second line fails the whole call.
            Assert.Throws<CommunicationException>(() => ll.ReadRegisterMapFile(bad));
        }

        [Fact]
        public void LowLevel_FirmwareVersionResetIcalAndMcal()
        {
            PrecisionClkLowLevel ll = OpenSpi("PrecisionClkLowLevelTests.Commands");
            // The fixed firmware string this board's MCU reports.
            Assert.Equal("3.10", ll.QueryMCUFirmwareVersion());
            // 0x88 is register 136, the register of the customer file's last line.
            ll.SetAddress(0x88);
            ll.Write(0x3F);
            ll.Reset();
            // Reset leaves only 0x80 in register 136, whatever was written before.
            Assert.Equal(0x80, ReadAt(ll, 0x88));
            ll.SetICAL();
            // SetICAL replaces the value with 0x40.
            Assert.Equal(0x40, ReadAt(ll, 0x88));
            ll.RunMCAL();
            // RunMCAL leaves register 136 as SetICAL left it.
            Assert.Equal(0x40, ReadAt(ll, 0x88));
        }
    }
}
