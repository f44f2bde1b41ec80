/*
 * Counts running work items with a static total that each ThreadsFinishedCounters constructor
 * raises and Dispose lowers; SliderIgnoreDelta is a Slider that adds nothing of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Threading;

namespace IXRORA.app_code
{
    public class SliderIgnoreDelta : Slider
    {
        public SliderIgnoreDelta()
        {
        }
    }

    public class ThreadsFinishedCounters : IDisposable
    {
        /// <summary>
        /// Shared by all instances; Interlocked keeps concurrent updates from losing counts.
        /// </summary>
        private static int ThreadsActiveCounter;

        public ThreadsFinishedCounters()
        { Interlocked.Increment(ref ThreadsActiveCounter); }
        public void Dispose()
        { Interlocked.Decrement(ref ThreadsActiveCounter); }
        /// <summary>
        /// Zero means every counter created so far has been disposed.
        /// </summary>
        public static int ActiveThreads
        { get { return Volatile.Read(ref ThreadsActiveCounter); } }
    }
}
