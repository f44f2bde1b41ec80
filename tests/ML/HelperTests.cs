/*
 * ML helper tests: the extensions, XML serialization and the debug helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ML;
using Xunit;

namespace Tests.ML
{
    public class HelperTests
    {
        [Theory]
        [InlineData(new double[0], 0)]
        [InlineData(new double[] { 7 }, 0)]
        [InlineData(new double[] { 2, 4, 6 }, 2)]
        public void StdDev_IsSampleDeviation_ZeroForEmptyOrOneValue(double[] values, double expected)
        {
            // Divides by n - 1: for 2, 4, 6 the mean is 4, squared deviations sum to 8, 8 / 2 is 4
            // and its root 2; fewer than two values give 0.
            Assert.Equal(expected, values.StdDev(), 12);
        }

        [Fact]
        public void StartJoinAbort_AbortsOnlyAThreadPastItsTimeout()
        {
            // Set in the slow thread's own catch, showing the abort arrived during its sleep.
            bool aborted = false;
            Thread slow = new Thread(() =>
            {
                try { Thread.Sleep(10000); }
                catch (ThreadAbortException) { aborted = true; }
            });
            Thread quick = new Thread(() => { });

            // Starts the thread, waits up to the timeout and aborts it if still running, returning
            // false; the Join waits for the abort to finish.
            Assert.False(slow.StartJoinAbort(100));
            Assert.True(slow.Join(5000));
            Assert.True(aborted);
            // A thread ending in time gives true.
            Assert.True(quick.StartJoinAbort(5000));
        }

        [Fact]
        public void Serialization_RoundTripsToFile_MissingFileGivesNewObject()
        {
            string file = Path.Combine(Path.GetTempPath(), "ml_serialize_" + Guid.NewGuid() + ".xml");
            // Round-trips three values through XML, including the 16-bit maximum 65535.
            new List<UInt16> { 1, 520, 65535 }.Serialize(file);
            try
            {
                Assert.Equal(new List<UInt16> { 1, 520, 65535 }, SerializationHelper.DeSerialize<List<UInt16>>(file));
            }
            finally
            {
                File.Delete(file);
            }
            // With the file gone, a new empty list comes back instead of an error.
            Assert.Empty(SerializationHelper.DeSerialize<List<UInt16>>(file));
        }

        [Fact]
        public void IntToBinary_WritesMostSignificantBitFirst()
        {
            // Writes the given number of bits, most significant first, zero-padded: 5 in 4 bits is
            // 0101.
            Assert.Equal("0101", MLDebugHelper.IntToBinary(5, 4));
            Assert.Equal("110", MLDebugHelper.IntToBinary(6, 3));
        }

        [Fact]
        public void ArrayToFile_OnePerLine_OrCommaSeparated()
        {
            string file = Path.Combine(Path.GetTempPath(), "ml_array_" + Guid.NewGuid() + ".txt");
            try
            {
                MLDebugHelper.ArrayToFile(file, new[] { 1, 2, 3 });
                Assert.Equal(new[] { "1", "2", "3" }, File.ReadAllLines(file));
                // true writes one comma-separated line, overwriting the file rather than
                // appending.
                MLDebugHelper.ArrayToFile(file, new[] { 1, 2, 3 }, true);
                Assert.Equal(new[] { "1,2,3" }, File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }

    /// <summary>
    /// LogProcessTime keeps its file and start time between calls, so it runs in the ML static
    /// collection.
    /// </summary>
    [Collection("ML static")]
    public class LogProcessTimeTests
    {
        [Fact]
        public void LogProcessTime_AppendsStepTimes_RestartsOnInitialize_GivesUpWhileFileLocked()
        {
            string suffix = "_" + Guid.NewGuid().ToString("N");
            string file = "LogProcessTime" + suffix + ".csv";
            try
            {
                // true starts timing and names the file from the suffix, writing zero times; later
                // calls without a suffix append there.
                MLDebugHelper.LogProcessTime("start", true, suffix);
                Thread.Sleep(50);
                // After about 50 ms both time columns hold the same milliseconds; 40 to 5000
                // allows timer slack.
                MLDebugHelper.LogProcessTime("step");
                // Starting again resets the times but appends to the same file, so three lines are
                // expected.
                MLDebugHelper.LogProcessTime("again", true, suffix);
                // With no sharing, the call whose last argument is 2 cannot write, gives up
                // without throwing and adds no line.
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    MLDebugHelper.LogProcessTime("locked", false, "", 2);
                }

                string[] lines = File.ReadAllLines(file);
                Assert.Equal(3, lines.Length);
                Assert.Equal("start, 0, 0", lines[0]);
                string[] step = lines[1].Split(new[] { ", " }, StringSplitOptions.None);
                Assert.Equal("step", step[0]);
                Assert.InRange(int.Parse(step[1]), 40, 5000);
                Assert.Equal(step[1], step[2]);
                Assert.Equal("again, 0, 0", lines[2]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
