using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace ML
{
    /// <summary>
    /// MLDebugHelper is for those debug functions that are present only in the debug compilations and removed from the
    /// release version.
    /// </summary>
    public static class MLDebugHelper
    {
        public const bool IsDebugCompilation =
#if DEBUG
        true;
#else
        false;
#endif

        private static readonly object fileMonitor = new object();
        /// <summary> Write an IEnumerable - like an array, list, collection, etc. of a generic type <T> to a file.
        /// Data can be written with comma delimiting. </summary>
        // ReSharper disable once InconsistentNaming
        public static void ArrayToFile<T>(String filename, IEnumerable<T> array, bool csv = false)
        {
#if DEBUG
            using (StreamWriter writer = new StreamWriter(filename, false))
            {
                if (csv)
                {
                    writer.WriteLine(string.Join(",", array));
                }
                else
                {
                    foreach (T item in array)
                    {
                        writer.WriteLine(item);
                    }
                }
            }
#endif
        }


        public static string IntToBinary(int val, int bits)
        {
            int[] a = new int[bits];
            int[] b = new int[bits];
            //Write the base-10 number as binary (1's and 0's) then write to a string.
            a[0] = val / 2;
            b[0] = val % 2;
            for (int j = 1; j < bits; j++)
            {
                a[j] = a[j - 1] / 2;
                b[j] = a[j - 1] % 2;
            }

            StringBuilder stringBuilder = new StringBuilder(256);
            for (int j = bits - 1; j >= 0; j--)
            {
                stringBuilder.Append(b[j].ToString());
            }

            return stringBuilder.ToString();
        }

        #region LogProcessTime

        private static DateTime initial = DateTime.MinValue;
        private static DateTime previous = DateTime.MinValue;
        private static string fileSuffix = "";
        private static string fileName = "LogProcessTime.csv";

        // ReSharper disable once InconsistentNaming
        public static void LogProcessTime(string processStep, bool initialize = false, string suffix = "",
            int numberAttempts = 3)
        {
#if DEBUG
            lock (fileMonitor)
            {
                DateTime now = DateTime.Now;
                if (initialize || initial == DateTime.MinValue)
                {
                    initial = now;
                    previous = now;
                    fileSuffix = suffix;
                }

                string line = string.Format(CultureInfo.InvariantCulture, "{0}, {1:0}, {2:0}", processStep,
                    (now - previous).TotalMilliseconds, (now - initial).TotalMilliseconds);
                previous = now;
                string file = Path.GetFileNameWithoutExtension(fileName) + fileSuffix + Path.GetExtension(fileName);
                for (int attempt = 1; attempt <= numberAttempts; attempt++)
                {
                    try
                    {
                        File.AppendAllText(file, line + Environment.NewLine);
                        break;
                    }
                    catch (IOException)
                    {
                        // the file may be open elsewhere for a moment
                        Thread.Sleep(10);
                    }
                }
            }
#endif
        }
        #endregion
    }
}
