/*
 * Wrapper, MSAManager and EyeClass over the board stand-in (stubs/board): SFP monitor scaling,
 * pins as register views, QSFP paging and decoding, BER counters, pattern lock, eye and jitter,
 * API call logging. The board's state is process-global, so every test runs in one collection
 * and puts back what it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IXRORA;
using Xunit;
using ZedGraph;

// The board stand-in and ML's frame variables are process-global: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.IXRORA
{
    /// <summary>
    /// Names the collection that every test touching the shared board state joins, so xUnit runs
    /// those classes one after another.
    /// </summary>
    [CollectionDefinition("Board")]
    public class BoardCollection { }

    /// <summary>
    /// Each test that changes a register, page, amplitude or supply writes its default back before
    /// returning, because the next test sees the same board state.
    /// </summary>
    [Collection("Board")]
    public class BoardTests
    {
        /// <summary>
        /// Static, so one Wrapper over board 0 serves every test; xUnit builds a new class instance
        /// per test, so msa starts fresh each time, including its remembered QSFP page.
        /// </summary>
        static readonly Wrapper wrapper = new Wrapper(0);
        readonly MSAManager msa = new MSAManager(wrapper);

        /// <summary>
        /// Runs before each test and reconnects to the loopback address, so a test that connected
        /// elsewhere cannot leave the next one without a board.
        /// </summary>
        public BoardTests()
        {
            Assert.True(wrapper.Connect("127.0.0.1"));
        }

        ushort ReadBoard(int channel, AddressOffset address)
        {
            // Seeded with 0xFFFF so a read that never fills the value cannot pass as a zeroed
            // register; the call must also return 0.
            ushort value = 0xFFFF;
            Assert.Equal(0, wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)channel, (ushort)address, ref value));
            return value;
        }

        void WriteBoard(int channel, AddressOffset address, int value)
        {
            ushort data = (ushort)value;
            // Access code 1 writes, as opposed to READ_REGISTER; its status is not checked, and
            // the cast keeps only the low 16 bits.
            wrapper.AccessBoardRegister(1, (ushort)channel, (ushort)address, ref data);
        }

        ushort A2(int module, ushort address)
        {
            ushort value = 0;
            // Reads a byte from the module's second SFP address, the SFF-8472 diagnostics page
            // holding monitor values and alarm and warning flags.
            msa.SFP_GetRegister(address, module, ref value, SFPI2CAddress.SecondAddress);
            return value;
        }

        [Fact]
        public void OnlyALocalBoardAnswers()
        {
            Assert.False(wrapper.Connect("10.1.2.3"));
            Assert.True(wrapper.Connect("127.0.0.1"));
        }

        [Fact]
        public void SfpDiagnosticsAreScaledAndFlagsClear()
        {
            double value = 0;
            Assert.True(msa.SFP_Get_temperature(1, ref value)); Assert.Equal(26, value);
            msa.SFP_SetRegister(0x60, 1, 0xFF, SFPI2CAddress.SecondAddress);
            msa.SFP_SetRegister(0x61, 1, 0x80, SFPI2CAddress.SecondAddress);
            // The temperature is signed 16-bit in 1/256 degree: 0xFF80 is -128, and -128 / 256
            // gives -0.5; the bytes 0x1A 0x00 written next restore the default 26.
            msa.SFP_Get_temperature(1, ref value); Assert.Equal(-0.5, value);
            msa.SFP_SetRegister(0x60, 1, 0x1A, SFPI2CAddress.SecondAddress);
            msa.SFP_SetRegister(0x61, 1, 0x00, SFPI2CAddress.SecondAddress);
            Assert.True(msa.SFP_GetVCC(0, ref value)); Assert.Equal(3.3, value, 6);
            Assert.True(msa.SFP_Get_TX_Power(0, ref value)); Assert.Equal(0.5, value, 6);
            Assert.True(msa.SFP_Get_RX_Power(0, ref value)); Assert.Equal(0.4, value, 6);
            Assert.True(msa.SFP_Get_bias_Curr(0, ref value)); Assert.Equal(0.006, value, 9);
            // With defaults, the alarm flags at 0x70-0x71 and the warning flags at 0x74-0x75 are
            // all clear.
            Assert.All(new ushort[] { 0x70, 0x71, 0x74, 0x75 }, a => Assert.Equal(0, A2(0, a)));
            Assert.True(msa.IsModulePresent(1));
            Assert.False(msa.IsModulePresent(2));
            // Module 2 is absent, so reading its temperature fails instead of giving a value.
            Assert.False(msa.SFP_Get_temperature(2, ref value));
        }

        [Fact]
        public void PartAndSerialNumberComeFromA0h()
        {
            // Reads count bytes from the first SFP address starting at first, turns each into a
            // character and trims the padding; bytes 40-55 hold the part number, 68-83 the serial.
            Func<int, int, string> text = (first, count) => new string(Enumerable.Range(first, count).Select(a =>
            {
                ushort b = 0;
                wrapper.SFP_GetRegister((ushort)a, 1, ref b, (ushort)SFPI2CAddress.FirstAddress);
                return (char)b;
            }).ToArray()).Trim();
            Assert.Equal("SFP-10G-M1", text(40, 16));
            Assert.Equal("SN0002", text(68, 16));
        }

        [Fact]
        public void TxDisableIsARegisterAndRaisesRxLosAndLowPowerFlags()
        {
            // Disabling transmit writes 1 to channel 0's disable register, after which both
            // MSAManager and the wrapper's signal check report loss of signal.
            Assert.True(msa.SFP_TXDISABLE(true, 0));
            Assert.Equal(1, ReadBoard(0, AddressOffset.IXRORA_TX0_DISABLE_CONTROL_ADDR));
            Assert.True(msa.IsTxDisabled(0));
            Assert.True(msa.IsRxLos(0));
            Assert.False(wrapper.SignalPresent_noLOS(0));
            // Byte 0x70 bit 0 is the TX power low alarm and byte 0x71 bit 6 the RX power low
            // alarm.
            Assert.True(msa.IsBitSet(A2(0, 0x70), BITS.BIT0));
            Assert.True(msa.IsBitSet(A2(0, 0x71), BITS.BIT6));
            msa.SFP_TXDISABLE(false, 0);
            Assert.Equal(0, ReadBoard(0, AddressOffset.IXRORA_TX0_DISABLE_CONTROL_ADDR));
            Assert.False(msa.IsRxLos(0));
            Assert.True(wrapper.SignalPresent_noLOS(0));
        }

        [Fact]
        public void RateSelectsAndSupplyAreRegisters()
        {
            // RS0 and RS1 of module 1 map onto two separate control registers, 1 for high and 0
            // for low, readable back independently.
            msa.SFP_RS0(true, 1);
            msa.SFP_RS1(false, 1);
            Assert.Equal(1, ReadBoard(1, AddressOffset.IXRORA_CTRL_REG0_4_ADDR));
            Assert.Equal(0, ReadBoard(1, AddressOffset.IXRORA_CTRL_REG0_5_ADDR));
            Assert.True(msa.IsRS0High(1));
            Assert.False(msa.IsRS1High(1));
            msa.SFP_RS0(false, 1);
            msa.SFP_RS1(true, 1);
            Assert.False(msa.IsRS0High(1));
            Assert.True(msa.IsRS1High(1));
            msa.SFP_RS1(false, 1);

            double vcc = 0;
            // The supply is stored in hundredths of a volt: 3.05 V becomes 305, and the
            // diagnostics then read 3.05 V.
            Assert.True(wrapper.Power_SetVoltage(1, 3.05));
            Assert.Equal(305, ReadBoard(1, AddressOffset.IXRORA_POWER_0_SFP_POWER_CONTROL_ADDR));
            msa.SFP_GetVCC(1, ref vcc);
            Assert.Equal(3.05, vcc, 6);
            // Byte 0x74 bit 4 is the Vcc low warning, raised at this lowered supply; 3.3 V is
            // restored after.
            Assert.True(msa.IsBitSet(A2(1, 0x74), BITS.BIT4));
            wrapper.Power_SetVoltage(1, 3.3);
        }

        [Fact]
        public void PageIsWrittenOnlyWhenItChanges()
        {
            ushort page = 0;
            // Byte 127 is the QSFP page select; the first SetPage writes it because this
            // MSAManager has no page remembered yet.
            msa.SetPage(0, QSFPI2cPage.Page1);
            wrapper.QSFP_GetRegister(0, 127, ref page);
            Assert.Equal(1, page);
            // Changing the byte behind MSAManager shows its cache: asking for Page1 again writes
            // nothing, so 3 stays.
            wrapper.QSFP_SetRegister(0, 127, 3);
            msa.SetPage(0, QSFPI2cPage.Page1);
            wrapper.QSFP_GetRegister(0, 127, ref page);
            Assert.Equal(3, page);
            // A different page is written, so byte 127 returns to 0 and low memory is left
            // selected.
            msa.SetPage(0, QSFPI2cPage.LowMemory);
            wrapper.QSFP_GetRegister(0, 127, ref page);
            Assert.Equal(0, page);
        }

        [Fact]
        public void BitChangesKeepTheOtherBits()
        {
            // 0xA5 with bit 1 set gives 0xA7; clearing bit 7 then gives 0x27, so only the named
            // bit changes.
            msa.SetRegister(0, 86, 0xA5);
            msa.RxTxTempVccCheckBox(0, 86, BITS.BIT1, true);
            Assert.Equal(0xA7, msa.GetRegister(0, 86));
            msa.RxTxTempVccCheckBox(0, 86, BITS.BIT7, false);
            Assert.Equal(0x27, msa.GetRegister(0, 86));
            // From zero, LimitedPower with false leaves only the second bit (0x02), and FullPower
            // with true only the first (0x01).
            msa.LimitedPower(0, 93, BITS.BIT0, BITS.BIT1, false);
            Assert.Equal(0x02, msa.GetRegister(0, 93));
            msa.FullPower(0, 93, BITS.BIT0, BITS.BIT1, true);
            Assert.Equal(0x01, msa.GetRegister(0, 93));
            msa.SetRegister(0, 86, 0);
            msa.SetRegister(0, 93, 0);
            string address = "255", text = "x1";
            // A decimal address like 255 passes; text that is not a number fails.
            Assert.True(msa.VerifyAddress(ref address));
            Assert.False(msa.VerifyAddress(ref text));
        }

        [Fact]
        public void IdentityBytesAreDecoded()
        {
            // Byte 128 holds 0x0D by default, which decodes as QSFP+.
            Assert.Equal(Identifier.QSFP_Plus.ToString(), msa.ModuleID(0));
            Assert.Equal("STANDIN", msa.AscciiDisplay(0, 148, 16, QSFPI2cPage.LowMemory).Trim());
            Assert.Equal("123456", msa.vendorOUI(0));
            Assert.Equal("1310", msa.CenteredWavelength(0));
            // The comma is swapped for a point so the check does not depend on the culture's
            // decimal separator.
            Assert.Equal("10.3", msa.BitrateVal(0).Replace(',', '.'));
            Assert.Equal(25f, msa.TemperatureMeasurement(0));
            // Bytes 22-23 hold 0x19 0x00: 25 degrees as a temperature, "1900" as hex text, and
            // 0x19 through ReadSquelch.
            Assert.Equal("1900", msa.ReadxByte(0, 22, QSFPI2cPage.LowMemory, 2));
            Assert.Equal(0x19, msa.ReadSquelch(0, 22));

            // 0x20 decodes as RESERVED and 0x90 as VENDOR_SPECIFIC before 0x0D goes back.
            msa.SetRegister(0, QSFPI2cPage.LowMemory, 128, 0x20);
            Assert.Equal(Identifier.RESERVED.ToString(), msa.ModuleID(0));
            msa.SetRegister(0, QSFPI2cPage.LowMemory, 128, 0x90);
            Assert.Equal(Identifier.VENDOR_SPECIFIC.ToString(), msa.ModuleID(0));
            msa.SetRegister(0, QSFPI2cPage.LowMemory, 128, 0x0D);
            msa.SetRegister(0, 22, 0xFF);
            msa.SetRegister(0, 23, 0x80);
            Assert.Equal(-0.5f, msa.TemperatureMeasurement(0));
            msa.SetRegister(0, 22, 0x19);
            msa.SetRegister(0, 23, 0x00);
        }

        [Fact]
        public void ChecksumsMatchTheStoredBytes()
        {
            // Each checksum is recomputed over bytes 128-190 or 192-222 and must equal the stored
            // byte at 191 or 223, compared as two-digit hex.
            Assert.Equal(msa.GetRegister(1, QSFPI2cPage.LowMemory, 191).ToString("X2"), msa.CheckSum128190Val(1));
            Assert.Equal(msa.GetRegister(1, QSFPI2cPage.LowMemory, 223).ToString("X2"), msa.CheckSum192222val(1));
        }

        [Fact]
        public void BerCountsInsertedErrorsPerChannelAndClears()
        {
            ulong[] errors = new ulong[3];
            uint[] ms = new uint[3];
            // Argument 20 clears every channel; a channel number clears only that channel.
            wrapper.BERClearErrorCounters(20);
            // Channel 0 is enabled directly, channel 1 through its QSFP; channel 2 never is, so
            // its inserted 10 errors are not counted and its time stays 0.
            Assert.True(wrapper.RealTimeBEREnableByChannel(0, 1));
            Assert.True(wrapper.RealTimeBEREnableByQSFP(1, 1));
            wrapper.ErrorInsertion(0, 10);
            wrapper.ErrorInsertion(1, 10);
            wrapper.ErrorInsertion(1, 10);
            wrapper.ErrorInsertion(2, 10);
            Thread.Sleep(60);
            Assert.True(wrapper.ReadBERRealTime(errors, ms));
            // Channel 1 got two insertions of 10, giving 20.
            Assert.Equal(new ulong[] { 10, 20, 0 }, errors);
            Assert.InRange(ms[0], 50u, 10000u);
            Assert.Equal(0u, ms[2]);

            // Clearing channel 1 alone zeroes its count and restarts its timer, so its time drops
            // below channel 0's.
            wrapper.BERClearErrorCounters(1);
            wrapper.ReadBERRealTime(errors, ms);
            Assert.Equal(new ulong[] { 10, 0, 0 }, errors);
            Assert.True(ms[1] < ms[0]);

            // Stopping freezes the timers: two reads 20 ms apart give channel 0 the same time.
            wrapper.DoBERRealTime(0);
            wrapper.ReadBERRealTime(errors, ms);
            uint stopped = ms[0];
            Thread.Sleep(20);
            wrapper.ReadBERRealTime(errors, ms);
            Assert.Equal(stopped, ms[0]);
            wrapper.BERClearErrorCounters(20);
            wrapper.ReadBERRealTime(errors, ms);
            Assert.Equal(new ulong[3], errors);
            Assert.Equal(new uint[3], ms);
        }

        [Fact]
        public void LockFollowsThePatternRegisters()
        {
            // With default registers the transmit and receive patterns match, so channel 0 reports
            // lock.
            Assert.True(wrapper.PRBSVerfication(0));
            WriteBoard(0, AddressOffset.IXRORA_BERT_RX_PATTERN_ADDR, 3);
            Assert.False(wrapper.PRBSVerfication(0));
            Assert.False(wrapper.SyncPresent_noLOSync(0));
            WriteBoard(0, AddressOffset.IXRORA_BERT_TX_PATTERN_ADDR, 3);
            Assert.True(wrapper.PRBSVerfication(0));
            // Inverting transmit fails the pattern check yet keeps sync.
            WriteBoard(0, AddressOffset.IXRORA_BERT_TX_INVERT_ADDR, 1);
            Assert.False(wrapper.PRBSVerfication(0));
            Assert.True(wrapper.SyncPresent_noLOSync(0));
            WriteBoard(0, AddressOffset.IXRORA_BERT_TX_INVERT_ADDR, 0);
            WriteBoard(0, AddressOffset.IXRORA_BERT_TX_PATTERN_ADDR, 0);
            WriteBoard(0, AddressOffset.IXRORA_BERT_RX_PATTERN_ADDR, 0);
            // Channel 2 reports no lock even with default registers.
            Assert.False(wrapper.PRBSVerfication(2));
        }

        /// <summary>
        /// Counts channel 0's zero-error eye points at the given amplitude, as a measure of how
        /// open the eye is.
        /// </summary>
        int OpenEyePoints(int amplitude)
        {
            // 33024 points are 129 horizontal by 256 vertical positions, stored at index x * 256 +
            // y.
            double[] x = new double[33024], y = new double[33024], ber = new double[33024];
            WriteBoard(0, AddressOffset.IXRORA_BERT_AMPLITUDE_ADDR, amplitude);
            Assert.True(wrapper.ReadEye(0, x, y, ber));
            return ber.Count(b => b == 0);
        }

        [Fact]
        public void EyeOpeningFollowsAmplitudeAndEyeClassFindsItCentred()
        {
            double[] x = new double[33024], y = new double[33024], ber = new double[33024];
            Assert.True(wrapper.ReadEye(0, x, y, ber));
            // The last index, 33023, is 128 * 256 + 255, the top corner.
            Assert.Equal(128, x[33023]);
            Assert.Equal(255, y[33023]);
            // The centre, x 64 and y 128 at 64 * 256 + 128, has no errors; the first corner has
            // BER 0.5.
            Assert.Equal(0, ber[64 * 256 + 128]);
            Assert.Equal(0.5, ber[0]);

            PointPairList points = new PointPairList(x, y, ber);
            List<int> removed = new List<int>();
            double shift = 0;
            EyeClass eyeClass = new EyeClass();
            // 0x103B is the board ID the local board reports; the scan finds the eye vertically
            // centred and sets shift.
            Assert.Equal(EyeVerticalOffset.Center, eyeClass.ReadEye(0x103B, ref points, ref removed, ref shift));
            // A second scan on the same EyeClass finds the same
            double firstShift = shift;
            // points is passed by ref and may be changed by ReadEye, so it is rebuilt from the raw
            // arrays before the second scan.
            points = new PointPairList(x, y, ber);
            Assert.Equal(EyeVerticalOffset.Center, eyeClass.ReadEye(0x103B, ref points, ref removed, ref shift));
            Assert.Equal(firstShift, shift);

            // More zero-error points at 800 than at 200; 500 is written back for the other tests.
            Assert.True(OpenEyePoints(200) < OpenEyePoints(800));
            WriteBoard(0, AddressOffset.IXRORA_BERT_AMPLITUDE_ADDR, 500);

            double[] bx = new double[33024], bber = new double[33024];
            Assert.True(wrapper.ReadBathtub(0, bx, bber));
            // The bathtub BER falls from index 0 towards index 64.
            Assert.True(bber[64] < bber[10] && bber[10] < bber[0]);
        }

        static List<int> EyeRemoved(Func<int, int, bool> isError)
        {
            // A 76 by 26 grid, i outer, so point (i, j) sits at index i * 26 + j; error points get
            // BER 1e-3.
            PointPairList points = new PointPairList();
            for (int i = 0; i <= 75; i++)
                for (int j = 0; j <= 25; j++)
                    points.Add(i, j, isError(i, j) ? 1e-3 : 0);
            List<int> removed = new List<int>();
            double shift = 0;
            new EyeClass().ReadEye(0x103B, ref points, ref removed, ref shift);
            return removed;
        }

        /// <summary>
        /// With no error points, ReadEye must return within 10 seconds; the island at i, j up to 1
        /// covers indices 0, 1, 26 and 27, which are the removed points once duplicates go, while
        /// the block from i 20, j 10 stays.
        /// </summary>
        [Fact]
        public void EyeClassRemovesAStrayErrorIslandBesideTheLastNumberedArea_AndEndsWhenNoPointHasErrors()
        {
            Assert.True(System.Threading.Tasks.Task.Run(() => EyeRemoved((i, j) => false)).Wait(10000));
            // The island in the first cell is area 0, the large error area is numbered last
            Assert.Equal(new[] { 0, 1, 26, 27 }, EyeRemoved((i, j) => (i <= 1 && j <= 1) || (i >= 20 && j >= 10)).Distinct());
        }

        [Fact]
        public void J9ExceedsJ2AndDiamondShrinksWithAmplitude()
        {
            double j2 = 0, j9 = 0, width = 0, height = 0, smallWidth = 0, smallHeight = 0;
            // The lower target BER, 2.5e-10, gives the larger jitter, and both are positive.
            Assert.True(wrapper.CalculateJitter(0, false, 2.5e-3, ref j2));
            Assert.True(wrapper.CalculateJitter(0, false, 2.5e-10, ref j9));
            Assert.True(j9 > j2 && j2 > 0);
            // The diamond at amplitude 200 is smaller but still open; 500 is restored in between.
            Assert.True(wrapper.FastDiamond(0, ref width, ref height));
            WriteBoard(0, AddressOffset.IXRORA_BERT_AMPLITUDE_ADDR, 200);
            wrapper.FastDiamond(0, ref smallWidth, ref smallHeight);
            WriteBoard(0, AddressOffset.IXRORA_BERT_AMPLITUDE_ADDR, 500);
            Assert.True(smallWidth < width && smallHeight < height && smallHeight > 0);
        }

        [Fact]
        public void ApiCallsAreLoggedOnlyWhenSwitchedOn()
        {
            // A MainWindowModel property switches logging for the shared wrapper.
            MainWindowModel model = new MainWindowModel();
            string log = Path.Combine(Wrapper.LogAPIFolder, "LogAPIFrequentCalls1.log");
            // With no log file beforehand and logging off, the first call must create none.
            File.Delete(log);
            wrapper.TempRead(1);
            Assert.False(File.Exists(log));
            model.IsLoggingAPICalls = true;
            try
            {
                wrapper.TempRead(1);
            }
            finally
            {
                // Switched off in finally so a failed call cannot leave later tests logging.
                model.IsLoggingAPICalls = false;
            }
            // The call is written with its parameter type, name and value; the file is removed
            // after.
            Assert.Contains("TempRead(int module: 1);", File.ReadAllText(log));
            File.Delete(log);
        }
    }
}
