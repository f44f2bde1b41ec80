/*
 * Extension helpers: StartJoinAbort starts a thread and defers to JoinAbort, which waits up to a
 * timeout and aborts on expiry; StdDev computes a sample standard deviation; FindParent climbs the
 * logical tree, and GetLogicalChildCollection gathers the descendants of one type; push_back appends to a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ML
{
    public static class Extensions
    {
        /// <summary>
        /// Try to start a thread, wait for a specified amount of time, and if the thread fails to complete, abort it.
        /// </summary>
        /// <returns>True if the thread completed, false otherwise.</returns>
        public static bool StartJoinAbort(this Thread t, int millisecondsTimeout = 0)
        {
            t.Start();
            // With the default timeout of 0, Join returns at once, so the thread is aborted unless
            // it has already finished.
            return JoinAbort(t, millisecondsTimeout);
        }

        public static bool JoinAbort(this Thread t, int millisecondsTimeout)
        {
            if (!t.Join(millisecondsTimeout))
            {
                t.Abort();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calculate the standard deviation of any enumerable collection of doubles.
        /// </summary>
        public static double StdDev(this IEnumerable<double> values)
        {
            // An empty sequence skips the calculation and returns 0.
            var ret = 0.0;
            if (values.Count() > 0)
            {
                //Compute the Average      
                var avg = values.Average();
                //Perform the Sum of (value-avg)_2_2      
                var sum = values.Sum(d => Math.Pow(d - avg, 2));
                //Put it all together      
                var n = values.Count() - 1;
                // Divides by n-1; one value gives n 0, clamped to 1, so the result is 0. E.g.
                // {2,4}: avg 3, sum 2, n 1, result √2.
                if (n <= 0)
                {
                    n = 1;
                }

                ret = Math.Sqrt((sum) / (n));
            }

            return ret;
        }

        /// <summary>
        /// Starts from the parent, so the child itself is never returned, and returns null when no
        /// ancestor of type T exists.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            //get parent item
            var parentObject = LogicalTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            var parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return FindParent<T>(parentObject);
        }

        /// <summary>
        /// Every logical descendant of the parent that is of type T, depth first.
        /// </summary>
        public static List<T> GetLogicalChildCollection<T>(this DependencyObject parent) where T : DependencyObject
        {
            List<T> logicalCollection = new List<T>();
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject depChild = child as DependencyObject;
                if (depChild != null)
                {
                    if (depChild is T)
                    {
                        logicalCollection.Add((T)depChild);
                    }
                    logicalCollection.AddRange(GetLogicalChildCollection<T>(depChild));
                }
            }
            return logicalCollection;
        }

        /// <summary>
        /// Appends an item, as the C++ vector call of that name does.
        /// </summary>
        public static void push_back(this List<UInt16> list, UInt16 item)
        {
            list.Add(item);
        }
    }
}
