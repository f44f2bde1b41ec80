/*
 * ML tests that touch its static state: board ID and model through the native API, the clock
 * chip programming and its cache, and the frame variables' events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ML;
using Xunit;

namespace Tests.ML
{
    /// <summary>
    /// Keeps tests that change ML's static fields and events apart from each other.
    /// </summary>
    [Collection("ML static")]
    public class ClockAndBoardTests
    {
        [Fact]
        public void ReadBoardIdAndModel_LocalBoardAnswers_OtherAddressRefused()
        {
            // The local address reports ID 0x103B and model 1; any other gives -1 for both, and
            // Board_Id then reads -1.
            Assert.Equal(0x103B, MultilaneFrameVariables.TDA_Wrapper.ReadBoardID("127.0.0.1"));
            Assert.Equal(1, MultilaneFrameVariables.TDA_Wrapper.ReadModelNumber("127.0.0.1"));
            Assert.Equal(-1, MultilaneFrameVariables.TDA_Wrapper.ReadBoardID("10.0.0.1"));
            Assert.Equal(-1, MultilaneFrameVariables.TDA_Wrapper.ReadModelNumber("10.0.0.1"));
            Assert.Equal(-1, MultilaneFrameVariables.Board_Id);
        }

        static List<int[]> Program(ref double foutBert, ref double foutDso)
        {
            // Records each access as read/write flag, channel, address and data, and reports
            // success for every one.
            List<int[]> accesses = new List<int[]>();
            // Inputs are 50 for the BERT side and 156.25 for the DSO side; outputs go in by ref
            // and come back as the values reached.
            double finBert = 50, finDso = 156.25;
            SI5346Class.CalculateAndWriteOutput(ref finBert, ref foutBert, ref finDso, ref foutDso, ClockMode.Loopback,
                (ushort readWrite, ushort channel, ushort address, ref ushort data) =>
                {
                    accesses.Add(new int[] { readWrite, channel, address, data });
                    return 0;
                }, 10000);
            return accesses;
        }

        [Fact]
        public void CalculateAndWriteOutput_WritesChipRegistersThrough262And263_HandsBackReached_SecondCallFromCache()
        {
            // Board_Id is static and can be left at -1, so it is set to the local board's ID
            // first.
            MultilaneFrameVariables.Board_Id = 0x103B;
            string cache = Path.Combine("ClkConfig", "Si5346");
            // Deleting the cache makes the first call calculate the register values instead of
            // loading them.
            if (Directory.Exists(cache))
            {
                Directory.Delete(cache, true);
            }
            double foutBert = 250.123456789123, foutDso = 55.1234567891;

            List<int[]> first = Program(ref foutBert, ref foutDso);

            // The first access writes the last argument, 10000, to address 259 on channel 1; the
            // second reads address 30 on channel 0.
            Assert.Equal(new int[] { 1, 1, 259, 10000 }, first[0]);
            Assert.Equal(new int[] { 0, 0, 30, 0 }, first[1]);
            // 72 values follow as write pairs on channel 0, even positions to 262 and odd to 263,
            // for 146 accesses in all.
            Assert.Equal(2 + 2 * 72, first.Count);
            for (int i = 2; i < first.Count; i++)
            {
                Assert.Equal(new int[] { 1, 0, i % 2 == 0 ? 262 : 263 }, new int[] { first[i][0], first[i][1], first[i][2] });
            }
            Assert.Equal(new int[] { 520, 25 }, new int[] { first[2][3], first[3][3] }); // P = Fin / 2
            // The last pair, at positions 144 and 145, carries 2853 and 2.
            Assert.Equal(new int[] { 2853, 2 }, new int[] { first[144][3], first[145][3] });
            // The BERT output comes back rounded to nine decimals; the DSO output moves to a
            // reached value that still matches to six.
            Assert.Equal(250.123456789, foutBert);
            Assert.NotEqual(55.1234567891, foutDso);
            Assert.Equal(55.1234567891, foutDso, 6);
            Assert.Equal(2, Directory.GetFiles(cache).Length);

            // Mark the cached values, so the second call shows it read them
            string values = Directory.GetFiles(cache, "*d")[0];
            // The last value in the cache file ending in d becomes 3, and the expected last write
            // is changed to match.
            List<UInt16> cached = SerializationHelper.DeSerialize<List<UInt16>>(values);
            cached[cached.Count - 1] = 3;
            cached.Serialize(values);
            first[145][3] = 3;
            // The outputs were overwritten through ref, so the requests are set again; the second
            // call must repeat every access with the marked 3, showing it read the cache.
            foutBert = 250.123456789123;
            foutDso = 55.1234567891;
            Assert.Equal(first, Program(ref foutBert, ref foutDso));
        }

        [Fact]
        public void GetSi5436Mode_MapsEachClockMode()
        {
            // Loopback maps to the BERT-only-or-loopback mode; each other clock mode has its own.
            Assert.Equal(Si5436Mode.BertOnlyOrLoopback, SI5346Class.GetSi5436Mode(ClockMode.Loopback));
            Assert.Equal(Si5436Mode.BertDsoCdr, SI5346Class.GetSi5436Mode(ClockMode.CDR));
            Assert.Equal(Si5436Mode.BertDsoCdr_From_RX, SI5346Class.GetSi5436Mode(ClockMode.CDR_From_RX));
            Assert.Equal(Si5436Mode.BertDsoTCXO, SI5346Class.GetSi5436Mode(ClockMode.TCXO));
            Assert.Equal(Si5436Mode.BertDsoExternalClk, SI5346Class.GetSi5436Mode(ClockMode.ExternalClk));
        }

        [Fact]
        public void FrameEvents_IgnoreRaisingFromTheirOwnHandler()
        {
            int calls = 0;
            bool fromDso = false;
            // Each handler raises its own event again; that inner raise is ignored, so no handler
            // recurses.
            EventHandler dso = (s, e) =>
            {
                calls++;
                // The flag is captured while the DSO handler runs, where it is expected true.
                fromDso = MultilaneFrameVariables.IsBertApplyLineRateInitiatedFromDSO;
                MultilaneFrameVariables.OnDsoLoopbackConnectNeedsBertReset();
            };
            EventHandler starting = (s, e) => { calls++; MultilaneFrameVariables.OnBertLineRateStarting(); };
            EventHandler complete = (s, e) => { calls++; MultilaneFrameVariables.OnBertLineRateComplete(); };
            MultilaneFrameVariables.DsoLoopbackConnectNeedsBertReset += dso;
            MultilaneFrameVariables.BertLineRateStarting += starting;
            MultilaneFrameVariables.BertLineRateComplete += complete;
            try
            {
                MultilaneFrameVariables.OnDsoLoopbackConnectNeedsBertReset();
                MultilaneFrameVariables.OnBertLineRateStarting();
                MultilaneFrameVariables.OnBertLineRateComplete();
                MultilaneFrameVariables.OnBertLineRateComplete();
            }
            finally
            {
                // Removed in finally so the static events keep no handler for later tests.
                MultilaneFrameVariables.DsoLoopbackConnectNeedsBertReset -= dso;
                MultilaneFrameVariables.BertLineRateStarting -= starting;
                MultilaneFrameVariables.BertLineRateComplete -= complete;
            }

            // One call each for the DSO and starting events plus two for the complete raises gives
            // 4; the flag is false again after the DSO handler.
            Assert.Equal(4, calls);
            Assert.True(fromDso);
            Assert.False(MultilaneFrameVariables.IsBertApplyLineRateInitiatedFromDSO);
        }
    }
}
