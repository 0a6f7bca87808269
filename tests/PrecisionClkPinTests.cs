/*
 * Drives the pin-level clock control and its low-level CPLD port access through a board session
 * chosen by an identifier string, checking both decoded pin letters and raw port bytes. Objects
 * opened connected with the same identifier share ports, so a value set through one object is read
 * back through a second object or through ReadPort. Objects opened offline hold pins in memory
 * until they are reopened connected and WriteAllPins sends them. Each test adds its own suffix to
 * ID, and error paths check exception types and messages for bad names, levels, lengths, files and
 * CPLD address zero.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using FrequencyPlanner;
using MCUInterface;
using PrecisionClock;
using PrecisionClockEVB;
using Xunit;

namespace PrecisionClock.Tests
{
    /// <summary>
    /// The pin-controlled chip on the board's CPLD. Control map: FRQSEL four
    /// three-level pins on port 1 (bits 6, 4, 2, 0; two pins at bits 2, 0 on an Si5316), FRQTBL on
    /// port 2 bit 0, BWSEL on port 2 bits 4 and 2, CK_CONF one two-level pin on port 3 bit 0, CK1DIV
    /// (Si5316) on port 3 bit 1, every other pin one two-level pin on ports 2 to 6, port 4 bit 4 left to
    /// the CPLD reset line. A three-level pin holds L = 0, M = 1, H = 2 in two bits.
    /// </summary>
    public class PrecisionClkPinTests
    {
        /// <summary>
        /// This is the prefix for each board identifier; each test adds a suffix after it.
        /// </summary>
        private const string ID = "PrecisionClkPinTests.";

        /// <summary>
        /// With connected false, settings stay in the object, and a later read of port 1 shows
        /// nothing reached the board.
        /// </summary>
        private static PrecisionClkPin OpenPin(ChipTypeOption chip, string id, bool connected)
        {
            PrecisionClkPin pin = new PrecisionClkPin();
            pin.Open(connected, chip, ID + id);
            return pin;
        }

        /// <summary>
        /// The raw byte is read through a separate low-level object on the same identifier, closed
        /// in finally, so the assert sees what reached the port.
        /// </summary>
        private static byte ReadPort(string id, byte port)
        {
            PrecisionClkLowLevelPin low = new PrecisionClkLowLevelPin();
            low.Open(ID + id);
            try
            {
                return low.ReadReg(port);
            }
            finally
            {
                low.Close();
            }
        }

        /// <summary>
        /// The GUID in N format gives a unique name; the caller deletes the file.
        /// </summary>
        private static string TempFile(string text)
        {
            string file = Path.Combine(Path.GetTempPath(), "PrecisionClkPinTests." + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, text);
            return file;
        }

        // ---- pins ----

        [Fact]
        public void SetPin_IsHeldOnTheBoardForASecondObject()
        {
            PrecisionClkPin first = OpenPin(ChipTypeOption.Si5368, "Pins", true);
            first.SetPin(PrecisionClockSettingTypePin.FRQSEL, "MMHM");
            // Pin names and levels are accepted in lower case.
            first.SetPin("frqtbl", "h");
            // BWSEL as a number: 5 = 1 * 3 + 2, which is MH.
            first.SetPin(PrecisionClockSettingTypePin.BWSEL, (byte)5);

            PrecisionClkPin second = OpenPin(ChipTypeOption.Si5368, "Pins", true);
            Assert.Equal("MMHM", second.GetPinAsString(PrecisionClockSettingTypePin.FRQSEL));
            // GetPin reads the letters as a base-3 number, with the first pin most significant.
            Assert.Equal(1 * 27 + 1 * 9 + 2 * 3 + 1, second.GetPin(PrecisionClockSettingTypePin.FRQSEL));
            Assert.Equal(2, second.GetPin("FRQTBL"));
            Assert.Equal("MH", second.GetPinAsString("bwsel"));
            // Port 1: M at bit 6, M at bit 4, H at bit 2, M at bit 0; port 2: M at bit 4, H at bit 2, H at bit 0.
            Assert.Equal(0x59, ReadPort("Pins", 1));
            // M at bit 4 (0x10), H at bit 2 (0x08) and H at bit 0 (0x02) sum to 0x1A.
            Assert.Equal(0x1A, ReadPort("Pins", 2));
        }

        [Fact]
        public void SetPin_EveryPinIsHeldOnItsOwnBits()
        {
            // Each pin gets a fresh identifier, so all other pins start low.
            PrecisionClockSettingTypePin[] pins = (PrecisionClockSettingTypePin[])Enum.GetValues(typeof(PrecisionClockSettingTypePin));
            foreach (PrecisionClockSettingTypePin set in pins)
            {
                PrecisionClkPin first = OpenPin(ChipTypeOption.Si5368, "EveryPin." + set, true);
                // All H at the pin's own length must appear on that pin only; if any bit were
                // shared, another pin would read high.
                first.SetPin(set, new string('H', first.GetPinAsString(set).Length));

                PrecisionClkPin second = OpenPin(ChipTypeOption.Si5368, "EveryPin." + set, true);
                foreach (PrecisionClockSettingTypePin pin in pins)
                    Assert.Matches(pin == set ? "^H+$" : "^L+$", second.GetPinAsString(pin));
            }
        }

        [Fact]
        public void WriteAllPins_SendsPortsSetOfflineToTheBoard()
        {
            PrecisionClkLowLevelPin low = new PrecisionClkLowLevelPin();
            low.Open(ID + "WriteAll");
            // Port 7 is preset to 0x10 so that the later read shows WriteAllPins overwriting it
            // with 0.
            low.WriteReg(7, 0x10);
            low.Close();

            PrecisionClkPin pin = OpenPin(ChipTypeOption.Si5366, "WriteAll", false);
            pin.SetPin(PrecisionClockSettingTypePin.FRQSEL, "HMMH");
            pin.SetPin(PrecisionClockSettingTypePin.CK_CONF, "H");
            pin.WriteAllPins();
            // Written offline, so the port is still 0.
            Assert.Equal(0x00, ReadPort("WriteAll", 1));

            // Reopening the same object connected keeps the settings made offline and lets
            // WriteAllPins send them.
            pin.Open(true, ChipTypeOption.Si5366, ID + "WriteAll");
            pin.WriteAllPins();
            // H at bit 6 (0x80), M at 4 (0x10), M at 2 (0x04) and H at 0 (0x02) give 0x96; port 3
            // bit 0 holds CK_CONF.
            Assert.Equal(0x96, ReadPort("WriteAll", 1));
            Assert.Equal(0x01, ReadPort("WriteAll", 3));
            Assert.Equal(0x00, ReadPort("WriteAll", 7));
            // The CPLD reset line, active low, stays high.
            Assert.Equal(0x10, ReadPort("WriteAll", 4));
            PrecisionClkPin second = OpenPin(ChipTypeOption.Si5366, "WriteAll", true);
            Assert.Equal("HMMH", second.GetPinAsString(PrecisionClockSettingTypePin.FRQSEL));
            // CK_CONF H reads back as FSYNC enabled.
            Assert.True(second.IsFsyncEnabled);

            // ReadAllPins keeps what it read for use offline.
            PrecisionClkPin third = OpenPin(ChipTypeOption.Si5366, "WriteAll", true);
            // Reads the ports into the object, and reopening it offline keeps those values.
            third.ReadAllPins();
            third.Open(false, ChipTypeOption.Si5366, ID + "WriteAll");
            Assert.Equal("HMMH", third.GetPinAsString(PrecisionClockSettingTypePin.FRQSEL));
        }

        [Fact]
        public void PinAccess_RefusesUnknownNamesMissingLevelsAndWrongLengths()
        {
            PrecisionClkPin pin = OpenPin(ChipTypeOption.Si5368, "PinErrors", false);
            // 80 = 2*27 + 2*9 + 2*3 + 2 is the largest four-letter value, HHHH; 81 is one past it.
            pin.SetPin(PrecisionClockSettingTypePin.FRQSEL, (byte)80);
            Assert.Equal("HHHH", pin.GetPinAsString(PrecisionClockSettingTypePin.FRQSEL));

            // RST is not a pin name, and CK_CONF is two-level, so M and 2 are refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => pin.GetPin("RST"));
            Assert.Throws<ArgumentOutOfRangeException>(() => pin.SetPin(PrecisionClockSettingTypePin.CK_CONF, "M"));
            Assert.Throws<ArgumentOutOfRangeException>(() => pin.SetPin(PrecisionClockSettingTypePin.CK_CONF, (byte)2));
            Assert.Throws<ArgumentOutOfRangeException>(() => pin.SetPin(PrecisionClockSettingTypePin.FRQSEL, "LLH"));
            Assert.Throws<ArgumentOutOfRangeException>(() => pin.SetPin(PrecisionClockSettingTypePin.FRQSEL, "LLLX"));
            Assert.Throws<ArgumentOutOfRangeException>(() => pin.SetPin(PrecisionClockSettingTypePin.FRQSEL, (byte)81));
            // None of the refused calls changed the held value.
            Assert.Equal("HHHH", pin.GetPinAsString(PrecisionClockSettingTypePin.FRQSEL));
        }

        [Fact]
        public void WriteAndReadAllPins_WrapFailuresInDUTExceptionOnlyWhenConnected()
        {
            // A pin defaults file with ports 0 to 3 only: entries 4 to 7 are missing.
            string defaults = TempFile("# short\n0, 0h\n1, 0h\n2, 0h\n3, 0h\n");
            // The defaults text above uses '#' comment lines and hex values with an h suffix; the
            // control map file gets a unique name as well.
            string controlMap = Path.Combine(Path.GetTempPath(), "PrecisionClkPinTests." + Guid.NewGuid().ToString("N") + ".exml");
            try
            {
                // The control map is copied from an embedded resource to a temporary file because
                // the constructor takes a path.
                using (Stream resource = Assembly.GetAssembly(typeof(Identifier)).GetManifestResourceStream("PrecisionClockEVB.ValmerixPrecisionClock.exml"))
                using (FileStream file = File.Create(controlMap))
                    resource.CopyTo(file);

                PrecisionClkPin pin = new PrecisionClkPin(defaults, controlMap);
                pin.Open(false, ChipTypeOption.Si5368, ID + "AllPinsErrors");
                // Offline, the short defaults file causes no error in either call.
                pin.WriteAllPins();
                pin.ReadAllPins();

                pin.Open(true, ChipTypeOption.Si5368, ID + "AllPinsErrors");
                // Connected, both calls fail with a DUTException whose message starts with the
                // method name.
                DUTException write = Assert.Throws<DUTException>(() => pin.WriteAllPins());
                Assert.StartsWith("WriteAllPins: Cannot access all the pins on the device.", write.Message);
                DUTException read = Assert.Throws<DUTException>(() => pin.ReadAllPins());
                Assert.StartsWith("ReadAllPins: Cannot access all the pins on the device.", read.Message);
            }
            finally
            {
                File.Delete(defaults);
                File.Delete(controlMap);
            }
        }

        // ---- loop bandwidth pins ----

        [Fact]
        public void SetBwsel_IsReadBackAsKByASecondObject()
        {
            // k 8 is written through BWSEL, and a second object must read it back.
            OpenPin(ChipTypeOption.Si5366, "Bwsel", true).SetBWSEL(8);

            Assert.Equal(8, OpenPin(ChipTypeOption.Si5366, "Bwsel", true).Get_k());
            // k 8 is MH: M at bit 4 (0x10) plus H at bit 2 (0x08) gives 0x18.
            Assert.Equal(0x18, ReadPort("Bwsel", 2));
        }

        /// <summary>
        /// kTable lists the BWSEL pins for k = 0 to 12, "-" where the chip refuses k.
        /// </summary>
        [Theory]
        [InlineData(ChipTypeOption.Si5323, "LL LM - LH ML - MM - MH HL HM HH -")]
        [InlineData(ChipTypeOption.Si5322, "LL LM LH - - - - - - - - - -")]
        public void SetBwsel_AcceptsOnlyTheChipsKTableAndGetKInvertsIt(ChipTypeOption chip, string kTable)
        {
            // Entry k of the table is the pin pair for k; the object is offline, so only held
            // state is checked.
            string[] table = kTable.Split(' ');
            PrecisionClkPin pin = OpenPin(chip, "BwselTable", false);
            string held = pin.GetPinAsString("BWSEL");
            for (int k = 0; k < table.Length; k++)
            {
                if (table[k] == "-")
                {
                    // A refused k throws with ParamName kValue and leaves the previous pins, so
                    // held stays unchanged.
                    ArgumentOutOfRangeException refused = Assert.Throws<ArgumentOutOfRangeException>(() => pin.SetBWSEL((byte)k));
                    Assert.Equal("kValue", refused.ParamName);
                }
                else
                {
                    pin.SetBWSEL((byte)k);
                    held = table[k];
                }
                Assert.Equal(held, pin.GetPinAsString("BWSEL"));
            }

            // In the reverse direction, each of the nine pairs maps back to its k, or throws if
            // the table lacks it; for Si5323 all nine appear, for Si5322 only LL, LM and LH.
            foreach (string pins in new[] { "LL", "LM", "LH", "ML", "MM", "MH", "HL", "HM", "HH" })
            {
                pin.SetPin("BWSEL", pins);
                int k = Array.IndexOf(table, pins);
                if (k < 0)
                    Assert.Throws<ArgumentOutOfRangeException>(() => pin.Get_k());
                else
                    Assert.Equal(k, pin.Get_k());
            }
        }

        // ---- pin frequency plans ----

        [Fact]
        public void SetFrequencies_WithFsync_IsReadBackFromTheBoard()
        {
            FrequencyPlanValuesPin plan = new FrequencyPlanPin().FindSolution("MMHM", "L", true);
            // Turning FSYNC on must drive CK_CONF high, which is port 3 bit 0.
            plan.useFSYNC = true;
            OpenPin(ChipTypeOption.Si5366, "Frequencies", true).SetFrequencies(plan);

            PrecisionClkPin second = OpenPin(ChipTypeOption.Si5366, "Frequencies", true);
            // The second object decodes the plan from the pins alone: fout 155.52 MHz with N1 32,
            // N2 2496 and N3 78.
            FrequencyPlanValuesPin read = second.GetFrequencies();
            Assert.Equal("MMHM", read.FRQSEL);
            Assert.Equal("L", read.FRQTBL);
            Assert.Equal(155520000, read.fout);
            Assert.Equal(32, read.N1);
            Assert.Equal(2496, read.N2);
            Assert.Equal(78, read.N3);
            Assert.True(read.useFSYNC);
            Assert.True(second.IsFsyncEnabled);
            Assert.True(second.IsNarrowband);
            Assert.Equal(0x01, ReadPort("Frequencies", 3));
        }

        [Fact]
        public void SetFrequencies_DrivesCkConfOnlyOnFsyncParts()
        {
            FrequencyPlanValuesPin plan = new FrequencyPlanPin().FindSolution("MMHM", "L", true);

            // Setting FSYNC and then clearing it returns CK_CONF to L.
            PrecisionClkPin fsync = OpenPin(ChipTypeOption.Si5366, "Fsync", false);
            plan.useFSYNC = true;
            fsync.SetFrequencies(plan);
            plan.useFSYNC = false;
            fsync.SetFrequencies(plan);
            Assert.Equal("L", fsync.GetPinAsString(PrecisionClockSettingTypePin.CK_CONF));
            Assert.False(fsync.GetFrequencies().useFSYNC);
            Assert.False(fsync.IsFsyncEnabled);

            // The Si5323 has no FSYNC: CK_CONF is neither set nor read.
            PrecisionClkPin noFsync = OpenPin(ChipTypeOption.Si5323, "NoFsync", false);
            plan.useFSYNC = true;
            // On Si5323, CK_CONF stays L even with FSYNC requested, and if it is set to H by hand,
            // GetFrequencies still reports no FSYNC.
            noFsync.SetFrequencies(plan);
            Assert.Equal("L", noFsync.GetPinAsString(PrecisionClockSettingTypePin.CK_CONF));
            noFsync.SetPin(PrecisionClockSettingTypePin.CK_CONF, "H");
            Assert.False(noFsync.GetFrequencies().useFSYNC);
            Assert.False(noFsync.IsFsyncEnabled);
        }

        [Fact]
        public void GetFrequencies_TakesDividersForTheChipsBandwidthAndRefusesUnknownPins()
        {
            PrecisionClkPin wideband = OpenPin(ChipTypeOption.Si5322, "Wideband", false);
            Assert.False(wideband.IsNarrowband);
            // The initial pins match no wideband plan, so GetFrequencies throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => wideband.GetFrequencies());

            // Wideband MMHM: N2 64, N3 2 and f3 = 155.52 MHz / 2 = 77.76 MHz.
            wideband.SetFrequencies(new FrequencyPlanPin().FindSolution("MMHM", "L", false));
            FrequencyPlanValuesPin read = wideband.GetFrequencies();
            Assert.Equal(32, read.N1);
            Assert.Equal(64, read.N2);
            Assert.Equal(2, read.N3);
            Assert.Equal(77760000, read.f3);
        }

        [Fact]
        public void SetFrequenciesSi5316_SetsItsTwoFrqselPinsAndCk1divLow()
        {
            PrecisionClkPin pin = OpenPin(ChipTypeOption.Si5316, "Si5316", true);
            pin.SetPin("CK1DIV", "H");
            // H = 2 written from bit 1 gives 0x04.
            Assert.Equal(0x04, ReadPort("Si5316", 3));

            // FRQSEL MM on bits 2 and 0 gives 0x04 | 0x01 = 0x05, and CK1DIV is driven back to L.
            pin.SetFrequencies(new FrequencyPlanSi5316().FindSolution("MM"));
            Assert.Equal(0x05, ReadPort("Si5316", 1));
            Assert.Equal(0x00, ReadPort("Si5316", 3));

            PrecisionClkPin second = OpenPin(ChipTypeOption.Si5316, "Si5316", true);
            Assert.True(second.IsNarrowband);
            // Decoded from the pins: target 311.04 MHz, N1 16, N2 2496 and N3 156.
            FrequencyPlanValuesSi5316 read = second.GetFrequenciesSi5316();
            Assert.Equal("MM", read.FRQSEL);
            Assert.Equal(311040000, read.targetFreq);
            Assert.Equal(16, read.N1);
            Assert.Equal(2496, read.N2);
            Assert.Equal(156, read.N3);
        }

        // ---- low-level pins ----

        [Fact]
        public void LowLevelPin_SetPinKeepsTheOtherBitsOfThePort()
        {
            PrecisionClkLowLevelPin low = new PrecisionClkLowLevelPin();
            low.Open(ID + "LowLevel");
            try
            {
                low.WriteReg(5, 0x0F);
                // Setting bit 4 of 0x0F gives 0x1F, and clearing bit 0 then gives 0x1E; the other
                // bits are kept.
                low.SetPin(5, 4, 1);
                Assert.Equal(0x1F, low.ReadReg(5));
                low.SetPin(5, 0, 0);
                Assert.Equal(0x1E, low.ReadReg(5));
                low.SetPin(5, 7, 2);
                Assert.Equal(0x9E, low.ReadReg(5));
                Assert.Equal(1, low.ReadPin(5, 7));
                Assert.Equal(0, low.ReadPin(5, 0));
            }
            finally
            {
                low.Close();
            }
        }

        [Fact]
        public void LowLevelPin_ResetPulsesPort4Bit4AndLeavesItHigh()
        {
            PrecisionClkLowLevelPin low = new PrecisionClkLowLevelPin();
            low.Open(ID + "Reset");
            try
            {
                // 0x03 before the reset becomes 0x13: bit 4 ends high while bits 0 and 1 are kept,
                // and the pulse takes at least 180 ms.
                low.WriteReg(4, 0x03);
                Stopwatch watch = Stopwatch.StartNew();
                low.Reset();
                Assert.True(watch.ElapsedMilliseconds >= 180, "Reset took " + watch.ElapsedMilliseconds.ToString() + " ms");
                Assert.Equal(0x13, low.ReadReg(4));
            }
            finally
            {
                low.Close();
            }
        }

        [Fact]
        public void LowLevelPin_ReadRegisterMapFileWritesPortsAndWrapsBadFiles()
        {
            // Leading spaces, mixed-case hex and '#' comment lines are accepted.
            string good = TempFile("# ports\n# address, value\n 6, a5h\n7,3Ch\n");
            string malformed = TempFile("6, 11h\n6, zzh\n");
            string addressZero = TempFile("0, 1h\n");
            PrecisionClkLowLevelPin low = new PrecisionClkLowLevelPin();
            low.Open(ID + "MapFile");
            try
            {
                low.ReadRegisterMapFile(good);
                Assert.Equal(0xA5, low.ReadReg(6));
                Assert.Equal(0x3C, low.ReadReg(7));

                // The second line is bad, and port 6 keeps 0xA5 rather than taking 0x11 from the
                // valid first line, so nothing is written until the whole file parses.
                CommunicationException bad = Assert.Throws<CommunicationException>(() => low.ReadRegisterMapFile(malformed));
                Assert.StartsWith("PrecisionClkLowLevelPin.ReadRegisterMapFile: Error while reading the input file", bad.Message);
                Assert.Equal(0xA5, low.ReadReg(6));

                // Address zero in a map file is refused with its own exact message.
                CommunicationException zero = Assert.Throws<CommunicationException>(() => low.ReadRegisterMapFile(addressZero));
                Assert.Equal("PrecisionClkLowLevelPin.ReadRegisterMapFile: CPLD address cannot be zero", zero.Message);
            }
            finally
            {
                low.Close();
                File.Delete(good);
                File.Delete(malformed);
                File.Delete(addressZero);
            }
        }

        [Fact]
        public void LowLevelPin_RefusesCpldAddressZero()
        {
            PrecisionClkLowLevelPin low = new PrecisionClkLowLevelPin();
            low.Open(ID + "AddressZero");
            try
            {
                // Writes, reads and SetPin all refuse address zero, and the read error names
                // QueryDigitalIOPort rather than ReadReg.
                CommunicationException write = Assert.Throws<CommunicationException>(() => low.WriteReg(0, 1));
                Assert.Equal("PrecisionClkLowLevelPin.WriteReg error. CPLD address cannot be zero", write.Message);
                CommunicationException read = Assert.Throws<CommunicationException>(() => low.ReadReg(0));
                Assert.Equal("PrecisionClkLowLevelPin.QueryDigitalIOPort error. CPLD address cannot be zero", read.Message);
                Assert.Throws<CommunicationException>(() => low.SetPin(0, 1, 1));
            }
            finally
            {
                low.Close();
            }
        }
    }
}
