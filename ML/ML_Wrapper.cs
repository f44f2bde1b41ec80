/*
 * Reads a board ID and a model number through ML_WrapperX86 or ML_WrapperX64, chosen by process
 * bitness. Each read runs on its own thread with a three-second limit, and the result is stored in
 * a static class of shared instrument settings. That static class also holds default frequencies,
 * line-rate state and a Si5436Mode value. It mirrors Si5436Mode to and from an attached interface
 * object through that object's Dispatcher. Three static events are raised through guard methods
 * that ignore a nested raise of the same event while its handlers are still running.
 */
using System;
using System.Linq;

namespace ML
{
    public class ML_Wrapper
    {
        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this is fixed once per
        /// process and picks which wrapper class the two static methods below call.
        /// </summary>
        static readonly bool Is64 = IntPtr.Size == 8;

        static int apiReadBoardID(string iP)
        {
            if (!Is64)
            {
                return ML_WrapperX86.apiReadBoardID(iP);
            }
            else
            {
                return ML_WrapperX64.apiReadBoardID(iP);
            }
        }

        static int apiReadModelNumber(string iP)
        {
            if (!Is64)
            {
                return ML_WrapperX86.apiReadModelNumber(iP);
            }
            else
            {
                return ML_WrapperX64.apiReadModelNumber(iP);

            }
        }

        public int ReadBoardID(string iP)
        {
            // Stays -1 unless the worker thread finishes and assigns it.
            int value = -1;
            System.Threading.Thread myThread =
                new System.Threading.Thread(
                    () =>
                    {
                        value = apiReadBoardID(iP);
                    }
                );

            myThread.Start();
            // Join(3000) waits up to 3000 ms: if the read ends in time its value is stored,
            // otherwise -1 is stored and returned while the thread may still be running.
            MultilaneFrameVariables.Board_Id = myThread.Join(3000) ? value : -1;

            return MultilaneFrameVariables.Board_Id;
        }

        public int ReadModelNumber(string iP)
        {
            int value = -1;
            System.Threading.Thread myThread =
                new System.Threading.Thread(
                    () =>
                    {
                        value = apiReadModelNumber(iP);
                    }
                );

            myThread.Start();
            // Same timeout rule as ReadBoardID: a read slower than 3000 ms leaves -1 in
            // Board_Model_Number.
            MultilaneFrameVariables.Board_Model_Number = myThread.Join(3000) ? value : -1;

            return MultilaneFrameVariables.Board_Model_Number;
        }
    }


    public static class MultilaneFrameVariables
    {
        public static object ConnectionLockMonitor = new object();
        public static ML_Wrapper TDA_Wrapper = new ML_Wrapper();

        public static double Fin_BERT = 50.0;
        public static double Fout_BERT = 250.0;

        public static double Fin_DSO = 156.25;
        public static double Fout_DSO = 55;

        /// <summary>
        /// -1 marks a value not yet read or a read that timed out.
        /// </summary>
        public static int Board_Id = -1;
        public static int Board_Model_Number = -1;

        public static bool isTimeDomainAnalyserGui = false;

        public static string IP = "172.16.101.12";

        public static double BERT_line_rate = 0.0;
        public static double BERT_clock_out = 0.0;
        public static bool BER_FECMode = false;

        public static SignalCoding BERT_SignalCoding = SignalCoding.NRZ;

        public static UC_Instrument_Connect_Interface UC_Instrument_Connect_Interface;

        private static Si5436Mode _Si5436Mode;

        /// <summary>
        /// The getter first copies the value from the interface on its Dispatcher thread; with no
        /// interface attached it returns the last value set, or the enum default if none was.
        /// </summary>
        public static Si5436Mode Si5436Mode
        {
            get
            {
                if (UC_Instrument_Connect_Interface != null)
                {
                    UC_Instrument_Connect_Interface.Dispatcher.Invoke(new Action(() =>
                    {
                        _Si5436Mode = UC_Instrument_Connect_Interface.Si5436Mode;
                    }));
                }

                return _Si5436Mode;
            }
            set
            {
                // The field is written first, so the value is kept even when no interface is
                // attached.
                _Si5436Mode = value;

                if (UC_Instrument_Connect_Interface != null)
                {
                    UC_Instrument_Connect_Interface.Dispatcher.Invoke(new Action(() =>
                    {
                        UC_Instrument_Connect_Interface.Si5436Mode = value;
                    }));

                }
            }
        }

        /// <summary>
        /// True only while DsoLoopbackConnectNeedsBertReset handlers run, so code in those handlers
        /// can tell that a BERT line-rate apply came from this DSO path.
        /// </summary>
        static bool IsExecutingDsoLoopbackConnectNeedsBertReset = false;

        public static bool IsBertApplyLineRateInitiatedFromDSO
        {
            get
            {
                return IsExecutingDsoLoopbackConnectNeedsBertReset;
            }
        }

        static bool IsExecutingBertLineRateStarting = false;
        static bool IsExecutingBertLineRateComplete = false;

        public static event EventHandler DsoLoopbackConnectNeedsBertReset;
        /// <summary>
        /// If a handler raises this event again while running, the flag turns the nested call into
        /// a no-op; handlers receive a null sender and null args.
        /// </summary>
        public static void OnDsoLoopbackConnectNeedsBertReset()
        {
            if (DsoLoopbackConnectNeedsBertReset != null && !IsExecutingDsoLoopbackConnectNeedsBertReset)
            {
                IsExecutingDsoLoopbackConnectNeedsBertReset = true;
                DsoLoopbackConnectNeedsBertReset(null, null);
                IsExecutingDsoLoopbackConnectNeedsBertReset = false;
            }
        }

        public static event EventHandler BertLineRateStarting;
        /// <summary>
        /// Same re-entry guard with its own flag, so the starting and complete events do not block
        /// each other.
        /// </summary>
        public static void OnBertLineRateStarting()
        {
            if (BertLineRateStarting != null && !IsExecutingBertLineRateStarting)
            {
                IsExecutingBertLineRateStarting = true;
                BertLineRateStarting(null, null);
                IsExecutingBertLineRateStarting = false;
            }
        }

        public static event EventHandler BertLineRateComplete;
        public static void OnBertLineRateComplete()
        {
            if (BertLineRateComplete != null && !IsExecutingBertLineRateComplete)
            {
                IsExecutingBertLineRateComplete = true;
                BertLineRateComplete(null, null);
                IsExecutingBertLineRateComplete = false;
            }
        }
    }
}
