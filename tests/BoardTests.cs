/*
 * Runs the board-level wrappers EVB, CPLD, EEPROM, Identifier and SerialNumberDevice against the
 * simulated board, checking both what each wrapper reads back and the raw CPLD and clock-chip
 * registers behind it. The simulated board behind an identifier lives for the whole process, so a
 * helper that opens its own link under the same identifier sees everything an EVB call wrote
 * earlier. Each test method picks its own identifier, so state does not leak between methods.
 * QueryCpld and ReadChip open a short link, read one register and close it in a finally block, and
 * ImageArgs gives every EEPROM image the same three DUT registers. Tests that need the library's
 * default identifier sit in a separate class and collection.
 */
using System;
using System.IO;
using System.Linq;
using MCUInterface;
using PrecisionClock;
using PrecisionClockEVB;
using Xunit;

namespace PrecisionClock.Tests
{
    /// <summary>
    /// The board's triggers, clock routing, CPLD, boot EEPROM and identity, on the
    /// simulated board. Every test uses its own MCU identifier.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// Opens a fresh CPLD link just for one query. Because the board under that identifier
        /// persists, the value reflects every earlier write made through EVB. Close runs in
        /// finally, so a failed query still releases the link.
        /// </summary>
        private static byte QueryCpld(string id, byte register)
        {
            CPLD cpld = new CPLD();
            cpld.Open(id);
            try
            {
                return cpld.QueryDigitalIOPort(register);
            }
            finally
            {
                cpld.Close();
            }
        }

        /// <summary>
        /// Points the clock chip at one register and reads that register only. The link is closed
        /// even if the read throws.
        /// </summary>
        private static byte ReadChip(string id, byte register)
        {
            PrecisionClkLowLevel chip = new PrecisionClkLowLevel();
            chip.Open(id);
            try
            {
                chip.SetAddress(register);
                return chip.Read();
            }
            finally
            {
                chip.Close();
            }
        }

        /// <summary>
        /// Every image built here carries the same DUT registers 2, 19 and 25 with known values.
        /// The EEPROM tests can then find those pairs in the image bytes and, after writing, in the
        /// chip.
        /// </summary>
        private static EEPROM.EEPROMMapArgs ImageArgs(EEPROM.EVBType evbType, ChipTypeOption chipType)
        {
            RegisterMap dutMap = new RegisterMap(true);
            dutMap.AddRegister(2, 0xA2);
            dutMap.AddRegister(19, 0x2C);
            dutMap.AddRegister(25, 0x60);
            EEPROM.EEPROMMapArgs args = new EEPROM.EEPROMMapArgs();
            args.curEvbType = evbType;
            args.chipType = chipType;
            args.dutMap = dutMap;
            return args;
        }

        #region Triggers

        [Fact]
        public void Triggers_SelectAndReadBack()
        {
            EVB evb = new EVB("BoardTests.Triggers");
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger1, EVB.TriggerSelectOption.LOL);
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger2, EVB.TriggerSelectOption.CK2_BAD);
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger3, EVB.TriggerSelectOption.CK1_BAD);

            Assert.Equal(EVB.TriggerSelectOption.LOL, evb.ReadTriggerOutput(EVB.TriggerNumberOption.Trigger1));
            Assert.Equal(EVB.TriggerSelectOption.CK2_BAD, evb.ReadTriggerOutput(EVB.TriggerNumberOption.Trigger2));
            Assert.Equal(EVB.TriggerSelectOption.CK1_BAD, evb.ReadTriggerOutput(EVB.TriggerNumberOption.Trigger3));
        }

        [Fact]
        public void Triggers_ReselectReplacesOnlyItsNibble()
        {
            const string id = "BoardTests.TriggerNibbles";
            EVB evb = new EVB(id);
            // Trigger1 is selected twice to check that the second code replaces the first inside
            // its field rather than being ORed onto it. The Trigger3 pair does the same for the
            // high nibble of register 9.
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger1, EVB.TriggerSelectOption.SPARE_15);
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger1, EVB.TriggerSelectOption.CK1_ACTV);
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger2, EVB.TriggerSelectOption.CK2_BAD);
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger3, EVB.TriggerSelectOption.CK1_BAD);
            evb.SelectTriggerOutput(EVB.TriggerNumberOption.Trigger3, EVB.TriggerSelectOption.CK3_ACTV);

            // Register 8: Trigger1 code 0x0A plus bit 4; register 9: Trigger3 0xC in the high
            // nibble, Trigger2 0x8 in the low one.
            Assert.Equal(0x1A, QueryCpld(id, 8));
            Assert.Equal(0xC8, QueryCpld(id, 9));
            Assert.Equal(EVB.TriggerSelectOption.CK1_ACTV, evb.ReadTriggerOutput(EVB.TriggerNumberOption.Trigger1));
            Assert.Equal(EVB.TriggerSelectOption.CK2_BAD, evb.ReadTriggerOutput(EVB.TriggerNumberOption.Trigger2));
            Assert.Equal(EVB.TriggerSelectOption.CK3_ACTV, evb.ReadTriggerOutput(EVB.TriggerNumberOption.Trigger3));
        }

        [Fact]
        public void Trigger1Delay_UnitsAndDisable()
        {
            const string id = "BoardTests.Delay";
            EVB evb = new EVB(id);

            // In the mode without microseconds, 1234 is not kept exactly and reads back as 1230.
            evb.SetTrigger1Delay(1234, false);
            Assert.Equal(1230, evb.ReadTrigger1Delay());
            Assert.False(evb.IsMicrosecondsEnabledForTrigger1Delay());

            evb.SetTrigger1Delay(0x1234, true);
            Assert.Equal(0x1234, evb.ReadTrigger1Delay());
            Assert.True(evb.IsMicrosecondsEnabledForTrigger1Delay());
            // Register 17 holds the count's low byte and register 18 its high byte, so 0x1234
            // splits into 0x34 and 0x12. Register 16 reads 0x03: the unit bit 0x01 plus the enable
            // bit 0x02. The 0x01 left after disabling below shows which bit is which.
            Assert.Equal(0x34, QueryCpld(id, 17));
            Assert.Equal(0x12, QueryCpld(id, 18));
            Assert.Equal(0x03, QueryCpld(id, 16));

            // 0 clears only the enable bit; the count and unit bit stay.
            evb.SetTrigger1Delay(0, true);
            Assert.Equal(0, evb.ReadTrigger1Delay());
            Assert.Equal(0x01, QueryCpld(id, 16));
            Assert.Equal(0x34, QueryCpld(id, 17));
        }

        [Fact]
        public void Trigger1Delay_OutOfRangeThrowsAndLeavesDelay()
        {
            EVB evb = new EVB("BoardTests.DelayRange");
            // 65535 is the largest count accepted with microseconds, while -1 and 65536 fall
            // outside 16 bits. 655351 is refused in the other mode as well. The refusals surface
            // as CommunicationException, not as an argument exception, and the final read shows
            // that none of them changed the stored delay.
            evb.SetTrigger1Delay(65535, true);
            Assert.Throws<CommunicationException>(() => evb.SetTrigger1Delay(-1, true));
            Assert.Throws<CommunicationException>(() => evb.SetTrigger1Delay(65536, true));
            Assert.Throws<CommunicationException>(() => evb.SetTrigger1Delay(655351, false));
            Assert.Equal(65535, evb.ReadTrigger1Delay());
        }

        #endregion

        #region Clock routing and control

        [Fact]
        public void Mux_ConnectAndReadBackPerClkin()
        {
            EVB evb = new EVB("BoardTests.Mux");
            evb.ConnectMUXInputToCLKIN(EVB.MUXInputOption.ExternalPECL, EVB.DUTInputOption.CLKIN_3);
            evb.ConnectMUXInputToCLKIN(EVB.MUXInputOption.ExternalCMOS, EVB.DUTInputOption.CLKIN_1);

            Assert.Equal(EVB.MUXInputOption.ExternalPECL, evb.ReadMUXState(EVB.DUTInputOption.CLKIN_3));
            Assert.Equal(EVB.MUXInputOption.ExternalCMOS, evb.ReadMUXState(EVB.DUTInputOption.CLKIN_1));
            // CLKIN_2 was never connected, so its field still holds the fresh board's zero, which
            // reads back as FirstSi5365Output.
            Assert.Equal(EVB.MUXInputOption.FirstSi5365Output, evb.ReadMUXState(EVB.DUTInputOption.CLKIN_2));
        }

        [Fact]
        public void Mux_ReconnectClearsOnlyItsField()
        {
            const string id = "BoardTests.MuxFields";
            EVB evb = new EVB(id);
            evb.ConnectMUXInputToCLKIN(EVB.MUXInputOption.ExternalCMOS, EVB.DUTInputOption.CLKIN_1);
            // CLKIN_3 is connected twice. If the second call only ORed its code in, the
            // ExternalPECL bits would survive and register 13 would not read 0xD3.
            evb.ConnectMUXInputToCLKIN(EVB.MUXInputOption.ExternalPECL, EVB.DUTInputOption.CLKIN_3);
            evb.ConnectMUXInputToCLKIN(EVB.MUXInputOption.SecondSi5365Output, EVB.DUTInputOption.CLKIN_3);
            evb.ConnectMUXInputToCLKIN(EVB.MUXInputOption.ExternalCMOS, EVB.DUTInputOption.CLKIN_4);

            Assert.Equal(0xD3, QueryCpld(id, 13));
            Assert.Equal(EVB.MUXInputOption.SecondSi5365Output, evb.ReadMUXState(EVB.DUTInputOption.CLKIN_3));
            Assert.Equal(EVB.MUXInputOption.ExternalCMOS, evb.ReadMUXState(EVB.DUTInputOption.CLKIN_4));
        }

        [Fact]
        public void DetectorSourcesAndRuntClock_ShareRegister12Independently()
        {
            const string id = "BoardTests.Register12";
            EVB evb = new EVB(id);
            // Register 12 is shared. The two detector sources and the runt disable each own one
            // bit, together making 0x0D, while other tests show the runt pulse using 0x02 and the
            // prescaler enable using 0x20.
            evb.SetPhaseDetectorSource(EVB.SourceOption.SMA);
            evb.SetPhaseFrequencyDetectorSource(EVB.SourceOption.SMA);
            evb.DisableRuntClock(true);
            Assert.Equal(0x0D, QueryCpld(id, 12));
            Assert.Equal(EVB.SourceOption.SMA, evb.ReadPhaseDetectorSource());
            Assert.Equal(EVB.SourceOption.SMA, evb.ReadPhaseFrequencyDetectorSource());
            Assert.True(evb.IsRuntClockDisabled());

            // Switching only the phase detector back to FSYNC must leave the frequency detector's
            // bit alone, which the next two asserts check.
            evb.SetPhaseDetectorSource(EVB.SourceOption.FSYNC);
            Assert.Equal(EVB.SourceOption.FSYNC, evb.ReadPhaseDetectorSource());
            Assert.Equal(EVB.SourceOption.SMA, evb.ReadPhaseFrequencyDetectorSource());

            evb.SetPhaseFrequencyDetectorSource(EVB.SourceOption.FSYNC);
            evb.DisableRuntClock(false);
            Assert.Equal(EVB.SourceOption.FSYNC, evb.ReadPhaseFrequencyDetectorSource());
            Assert.False(evb.IsRuntClockDisabled());
            // With all three settings reversed, register 12 is zero again, so each setter cleared
            // its own bit and nothing else.
            Assert.Equal(0x00, QueryCpld(id, 12));
        }

        [Fact]
        public void Prescaler_RoundTripsAndTwoTurnsItOff()
        {
            const string id = "BoardTests.Prescaler";
            EVB evb = new EVB(id);
            // Divisor 100 is stored in register 10 as 206 and sets the enable bit 0x20 in register
            // 12. The readback must turn those two registers back into 100.
            evb.SetPrescalerDivisor(100);
            Assert.Equal(100, evb.ReadPrescalerDivisor());
            Assert.Equal(206, QueryCpld(id, 10));
            Assert.Equal(0x20, QueryCpld(id, 12));

            evb.SetPrescalerDivisor(512);
            Assert.Equal(512, evb.ReadPrescalerDivisor());

            // A divisor of 2 clears the enable bit, so register 12 drops back to 0x00.
            evb.SetPrescalerDivisor(2);
            Assert.Equal(2, evb.ReadPrescalerDivisor());
            Assert.Equal(0x00, QueryCpld(id, 12));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(3)]
        [InlineData(514)]
        public void Prescaler_InvalidDivisorThrows(short divisor)
        {
            // The three cases share one identifier. Zero, an odd 3 and 514, which is above the 512
            // accepted earlier, are all refused with ArgumentOutOfRangeException. The readback of
            // 2, the fresh board's value, shows that no refused call switched the prescaler on.
            const string id = "BoardTests.PrescalerInvalid";
            EVB evb = new EVB(id);
            Assert.Throws<ArgumentOutOfRangeException>(() => evb.SetPrescalerDivisor(divisor));
            Assert.Equal(2, evb.ReadPrescalerDivisor());
        }

        [Fact]
        public void RuntAndResets_LeaveTheirBitsSet()
        {
            const string id = "BoardTests.Resets";
            EVB evb = new EVB(id);
            // A runt count of zero is refused. A count of 5 sets bit 0x02 of register 12, and that
            // bit is still set after the call returns.
            Assert.Throws<ArgumentOutOfRangeException>(() => evb.CreateRUNT(0));
            evb.CreateRUNT(5);
            Assert.Equal(0x02, QueryCpld(id, 12));

            // Each reset sets its own bit in register 11 and none is cleared afterwards, so the
            // register accumulates 0x01, then 0x03, then 0x07.
            evb.ResetSi5365_1st();
            Assert.Equal(0x01, QueryCpld(id, 11));
            evb.ResetSi5365_2nd();
            Assert.Equal(0x03, QueryCpld(id, 11));
            evb.ResetSi5301JIST();
            Assert.Equal(0x07, QueryCpld(id, 11));
        }

        [Fact]
        public void ReadCPLDBuildInfo_ReportsRevisionAndType()
        {
            // The text is built from CPLD register 15, which the board presets to 0x23 and
            // protects from writes.
            Assert.Equal("Revision: 3 Image type: signal", new EVB("BoardTests.EvbBuildInfo").ReadCPLDBuildInfo());
        }

        #endregion

        #region CPLD

        [Fact]
        public void Cpld_WriteSetClearQuery()
        {
            CPLD cpld = new CPLD();
            cpld.Open("BoardTests.Cpld");
            try
            {
                // Traced through the board's read-modify-write on register 5: 0xA5 with 0x0A set
                // gives 0xAF, and clearing 0x21 from that leaves 0x8E.
                cpld.WriteDigitalIOPort(5, 0xA5);
                cpld.SetDigitalBits(5, 0x0A);
                cpld.ClearDigitalBits(5, 0x21);
                Assert.Equal(0x8E, cpld.QueryDigitalIOPort(5));
                Assert.Equal("Revision: 3 Image type: signal", cpld.ReadBuildInfo());
            }
            finally
            {
                cpld.Close();
            }
            // With the link closed, every write fails and says so.
            Assert.Throws<CommunicationException>(() => cpld.SetDigitalBits(5, 0x01));
            Assert.Throws<CommunicationException>(() => cpld.ClearDigitalBits(5, 0x01));
            Assert.Throws<CommunicationException>(() => cpld.WriteDigitalIOPort(5, 0x01));
        }

        [Fact]
        public void Cpld_AddressZeroRefused()
        {
            CPLD cpld = new CPLD();
            cpld.Open("BoardTests.CpldZero");
            try
            {
                // The board numbers its CPLD registers from 1 to 32, so register 0 is refused by
                // all four operations with CommunicationException.
                Assert.Throws<CommunicationException>(() => cpld.SetDigitalBits(0, 1));
                Assert.Throws<CommunicationException>(() => cpld.ClearDigitalBits(0, 1));
                Assert.Throws<CommunicationException>(() => cpld.WriteDigitalIOPort(0, 1));
                Assert.Throws<CommunicationException>(() => cpld.QueryDigitalIOPort(0));
            }
            finally
            {
                cpld.Close();
            }
        }

        [Fact]
        public void Cpld_RegisterMapFileRoundTrip()
        {
            string saved = Path.GetTempFileName();
            string edited = Path.GetTempFileName();
            CPLD source = new CPLD();
            CPLD target = new CPLD();
            try
            {
                source.Open("BoardTests.CpldMapSource");
                source.WriteDigitalIOPort(1, 0x11);
                source.WriteDigitalIOPort(32, 0x5A);
                // The saved file holds lines starting with '#', skipped here, and one line for
                // each register 1 to 32. Each line has the register number right-aligned in three
                // places, a comma, and the value as two lowercase hex digits followed by h. Entry
                // 14 is register 15, carrying the preset 0x23.
                source.WriteRegisterMapFile(saved);
                source.Close();

                string[] entries = File.ReadAllLines(saved).Where(l => !l.StartsWith("#")).ToArray();
                Assert.Equal(32, entries.Length);
                Assert.Equal("  1,11h", entries[0]);
                Assert.Equal(" 15,23h", entries[14]);
                Assert.Equal(" 32,5ah", entries[31]);

                File.WriteAllText(edited, "# edited\n 20, 7fh\n");
                target.Open("BoardTests.CpldMapTarget");
                // Loading the saved map writes all 32 registers, including register 15, which the
                // board ignores. The edited file then touches only register 20 and still parses
                // with a space after the comma. Earlier values survive, and register 2, never
                // written, stays 0.
                target.ReadRegisterMapFile(saved);
                target.ReadRegisterMapFile(edited);
                Assert.Equal(0x11, target.QueryDigitalIOPort(1));
                Assert.Equal(0x5A, target.QueryDigitalIOPort(32));
                Assert.Equal(0x7F, target.QueryDigitalIOPort(20));
                Assert.Equal(0x00, target.QueryDigitalIOPort(2));
            }
            finally
            {
                target.Close();
                File.Delete(saved);
                File.Delete(edited);
            }
        }

        #endregion

        #region EEPROM

        [Fact]
        public void Eeprom_WriteImageSetsBoardTypeAndChip()
        {
            const string id = "BoardTests.EepromImage";
            EEPROM eeprom = new EEPROM(id, Identifier.EEPROM_ADDRESS);
            RegisterMap image = eeprom.CreateImageForMCUControlledDevice(
                ImageArgs(EEPROM.EVBType.Si5367_68_Customer, ChipTypeOption.Si5368));
            // WriteImage fills the EEPROM, yet the chip registers read below hold the DUT values.
            // The board's apply step must therefore have copied the image's chip pairs into the
            // clock chip.
            eeprom.WriteImage(image);

            Assert.Equal(EEPROM.EVBType.Si5367_68_Customer, eeprom.ReadEVBVersion());
            Assert.Equal("Si5367/68 Customer Board", eeprom.ReadVersion());
            Assert.Equal(0xA2, ReadChip(id, 2));
            Assert.Equal(0x2C, ReadChip(id, 19));
            Assert.Equal(0x60, ReadChip(id, 25));
            // Register 0x88 gets 0x40 from the two pairs the image appends after the DUT
            // registers, not from the DUT map.
            Assert.Equal(0x40, ReadChip(id, 0x88));
        }

        [Fact]
        public void Eeprom_ImageLayout()
        {
            EEPROM eeprom = new EEPROM("BoardTests.EepromLayout", Identifier.EEPROM_ADDRESS);
            RegisterMap image = eeprom.CreateImageForMCUControlledDevice(
                ImageArgs(EEPROM.EVBType.Si5367_68_Customer, ChipTypeOption.Si5368));

            // The image covers all 256 bytes of the EEPROM's lower half. Byte 7 holds the board
            // type code, which is 3 for this board.
            Assert.Equal(256, image.Count);
            Assert.Equal(3, image.Register(7));
            // First pair doubled, the three DUT pairs, the first again, then two 0x88/0x40 pairs.
            byte[] pairs = { 2, 0xA2, 2, 0xA2, 19, 0x2C, 25, 0x60, 2, 0xA2, 0x88, 0x40, 0x88, 0x40 };
            for (int i = 0; i < pairs.Length; i++)
                Assert.Equal(pairs[i], image.Register(54 + i));
            // Byte 23 counts 7 chip pairs, which occupy bytes 54 to 67. Byte 68 after them is 0,
            // and byte 1 holds 67, the last byte the pairs use.
            Assert.Equal(0, image.Register(68));
            Assert.Equal(67, image.Register(1));
            Assert.Equal(0, image.Register(2));
            Assert.Equal(7, image.Register(23));
            Assert.Equal(22, image.Register(21));
            Assert.Equal(7, image.Register(28));   // CPLD pair left blank without Si5319
            // Byte 0 must equal the XOR of bytes 1 through 255, so any change to another image
            // byte changes the expected checksum.
            byte checksum = 0;
            for (int i = 1; i < 256; i++)
                checksum ^= image.Register(i);
            Assert.Equal(checksum, image.Register(0));

            RegisterMap si5319 = eeprom.CreateImageForMCUControlledDevice(
                ImageArgs(EEPROM.EVBType.Si5319_Customer, ChipTypeOption.Si5319));
            // The Si5319 image carries board type 8 and fills the CPLD pair at bytes 28/29 with
            // register 7 and value 0xFF. Bytes 24 to 53 hold the CPLD pairs, and this is the third
            // of them.
            Assert.Equal(8, si5319.Register(7));
            Assert.Equal(0x07, si5319.Register(28));
            Assert.Equal(0xFF, si5319.Register(29));
            // The blank pair for CPLD register 7 sits at bytes 28/29, so no later pair clears it.
            eeprom.WriteImage(si5319);
            Assert.Equal(0xFF, QueryCpld("BoardTests.EepromLayout", 7));
        }

        [Theory]
        [InlineData(ChipTypeOption.None)]
        [InlineData(ChipTypeOption.Si5322)]
        [InlineData(ChipTypeOption.Si5323)]
        [InlineData(ChipTypeOption.Si5365)]
        [InlineData(ChipTypeOption.Si5366)]
        public void Eeprom_ImageRefusesPinOnlyChips(ChipTypeOption chipType)
        {
            EEPROM eeprom = new EEPROM("BoardTests.EepromRefused", Identifier.EEPROM_ADDRESS);
            // The image is refused with ArgumentOutOfRangeException for each of these chip types,
            // whatever the board type.
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                eeprom.CreateImageForMCUControlledDevice(ImageArgs(EEPROM.EVBType.Si5365_66_Customer, chipType)));
        }

        [Fact]
        public void Eeprom_EVBVersionCodes()
        {
            EEPROM eeprom = new EEPROM("BoardTests.EepromVersion", Identifier.EEPROM_ADDRESS);
            // A fresh EEPROM reads 0xFF everywhere, so byte 7 holds no known board code and the
            // version text is empty.
            Assert.Equal(EEPROM.EVBType.EVB_Info_Not_Available, eeprom.ReadEVBVersion());
            Assert.Equal("", eeprom.ReadVersion());

            // Codes 0 and 12 also map to not available, while 11 is recognised. This is the same
            // byte 7 that the image uses for the board type.
            eeprom.WriteRegister(7, 0);
            Assert.Equal(EEPROM.EVBType.EVB_Info_Not_Available, eeprom.ReadEVBVersion());
            eeprom.WriteRegister(7, 12);
            Assert.Equal(EEPROM.EVBType.EVB_Info_Not_Available, eeprom.ReadEVBVersion());

            eeprom.WriteRegister(7, 11);
            Assert.Equal(EEPROM.EVBType.Si5369_Customer, eeprom.ReadEVBVersion());
            Assert.Equal("Si5369 Customer Board", eeprom.ReadVersion());
        }

        [Fact]
        public void Eeprom_RegistersBothHalvesAndRange()
        {
            EEPROM eeprom = new EEPROM("BoardTests.EepromRegisters", Identifier.EEPROM_ADDRESS);
            // Offsets from 256 up address the upper half of the EEPROM, so 511 is its last byte.
            eeprom.WriteRegister(300, 0x5C);
            eeprom.WriteRegister(511, 0x3E);
            Assert.Equal(0x5C, eeprom.ReadRegister(300));
            Assert.Equal(0x3E, eeprom.ReadRegister(511));
            Assert.Equal(0xFF, eeprom.ReadRegister(44));   // 300 - 256: the lower half is untouched
            Assert.Equal(0xFF, eeprom.ReadRegister(255));

            // The two halves together span 0 to 511, and anything outside that range is refused
            // with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => eeprom.WriteRegister(512, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => eeprom.WriteRegister(-1, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => eeprom.ReadRegister(512));
            Assert.Throws<ArgumentOutOfRangeException>(() => eeprom.ReadRegister(-1));
        }

        #endregion

        #region Identity

        [Fact]
        public void Identifier_QueriesEachPart()
        {
            const string id = "BoardTests.Identifier";
            // The MCU query formats the board's firmware version 3.1 with two decimals, and the
            // EVB query prints the six serial-number bytes as uppercase hex. The EEPROM query
            // stays empty until an image with a known board type is written.
            Assert.Equal("3.10", Identifier.Query(id, Identifier.QueryTypeOption.MCU));
            Assert.Equal("Revision: 3 Image type: signal", Identifier.Query(id, Identifier.QueryTypeOption.CPLD));
            Assert.Equal("A1B2C3D4E5F6", Identifier.Query(id, Identifier.QueryTypeOption.EVB));
            Assert.Equal("", Identifier.Query(id, Identifier.QueryTypeOption.EEPROM));

            EEPROM eeprom = new EEPROM(id, Identifier.EEPROM_ADDRESS);
            eeprom.WriteImage(eeprom.CreateImageForMCUControlledDevice(
                ImageArgs(EEPROM.EVBType.Si5324_Customer, ChipTypeOption.Si5324)));
            Assert.Equal("Si5324 Customer Board", Identifier.Query(id, Identifier.QueryTypeOption.EEPROM));
        }

        [Fact]
        public void SerialNumberDevice_BuildsSixByteNumbers()
        {
            const string id = "BoardTests.Serial";
            // The six bytes are combined most significant first. A1 B2 C3 D4 E5 F6 becomes
            // 0xA1B2C3D4E5F6, and 00 00 12 34 56 78 becomes 0x12345678 because its leading bytes
            // are zero.
            Assert.Equal(0xA1B2C3D4E5F6UL, SerialNumberDevice.ReadSerialNumberDevice(id, Identifier.EVB_SERIAL_NUMBER_ADDRESS));
            Assert.Equal(0x12345678UL, SerialNumberDevice.ReadSerialNumberDevice(id, Identifier.DUT_SERIAL_NUMBER_ADDRESS));
            // The EEPROM does not answer a read without command bytes.
            Assert.Throws<CommunicationException>(() => SerialNumberDevice.ReadSerialNumberDevice(id, Identifier.EEPROM_ADDRESS));
        }

        #endregion
    }

    /// <summary>
    /// The wrappers that use the library's default identifier "Precision Clock EVB".
    /// </summary>
    [Collection("Default board")]
    public class BoardTestsDefaultBoard
    {
        /// <summary>
        /// These calls take no identifier and so share the default identifier's board. xUnit runs
        /// the tests of one collection one at a time, so no other test in this collection uses that
        /// board at the same moment.
        /// </summary>
        [Fact]
        public void SerialNumberDevice_DefaultBoardNumbers()
        {
            Assert.Equal(0xA1B2C3D4E5F6UL, SerialNumberDevice.ReadEVBNumber());
            Assert.Equal(0x12345678UL, SerialNumberDevice.ReadDUTNumber());
        }
    }
}
