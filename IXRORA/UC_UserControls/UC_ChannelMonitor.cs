/*
 * WPF control that monitors one SFP module slot through a shared hardware wrapper. It shows lock,
 * signal and sync indicators, a running BER and the elapsed time, hosts a ZedGraph plot and
 * exports a Word report. SetSharedVariables must be called first, because it stores the
 * SharedVariables instance and the module index that the other members read and write.
 * RefreshDispaly polls the wrapper through CheckChannelStatus, which fills the shared status and
 * BER arrays, and then paints the indicators from those arrays. Button handlers toggle or clear
 * BER counting, run jitter and eye measurements, or raise parameterless events that outside
 * handlers use for the channel stored in eyeBathtubChannel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Threading;
using ZedGraph;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms.Integration;
using System.IO;
using System.Windows.Controls.Ribbon;
using System.Reflection;
using System.Threading;

namespace IXRORA.UC_UserControls
{
    /// <summary>
    /// Interaction logic for UC_ChannelMonitor.xaml
    /// </summary>
    public partial class UC_ChannelMonitor : UserControl
    {
        #region Delegates and Events
        /// <summary>
        /// Raised from a thread-pool thread after BER counting is toggled for this module alone or
        /// by module, so handlers that touch UI must marshal back to the dispatcher.
        /// </summary>
        public delegate void BerStatus();
        public event BerStatus BERStatus_Changed;

        /// <summary>
        /// Raised from a thread-pool thread after BER counting is toggled for every entry of
        /// MainMonitorBER_Status.
        /// </summary>
        public delegate void BerStatusAllChannels();
        public event BerStatusAllChannels BERStatusAllChannels_Changed;

        /// <summary>
        /// Raised by bt_GetEye_Click only after sharedVariables.eyeBathtubChannel has been set to
        /// this module index, because the event itself carries no arguments.
        /// </summary>
        public delegate void GetEye();
        public event GetEye GetEye_event;

        /// <summary>
        /// Raised by bt_GetBath_Click under the same rule: eyeBathtubChannel is set to this module
        /// index before the event fires.
        /// </summary>
        public delegate void GetBath();
        public event GetBath GetBath_event;

        /// <summary>
        /// Raised by bt_EyeMask_Click, which catches and drops any exception thrown while raising
        /// it.
        /// </summary>
        public delegate void EyeMask();
        public event EyeMask EyeMask_event;
        #endregion
        #region Private Variables
        /// <summary>
        /// Null until SetSharedVariables runs; most handlers and the polling methods dereference it
        /// without checking.
        /// </summary>
        private SharedVariables sharedVariables;
        /// <summary>
        /// Index of the module this control represents; it indexes every per-module array in
        /// sharedVariables.
        /// </summary>
        private int SFP_ModuleIndex;
        private SFP_Monitor_ChannelBits monitorchannelBits;
        /// <summary>
        /// WinForms chart created in the constructor and passed by reference to graphManager.
        /// </summary>
        public ZedGraphControl graph;
        /// <summary>
        /// Created in SetSharedVariables, so it stays null until that call.
        /// </summary>
        public GraphManager graphManager;
        #endregion

        public UC_ChannelMonitor()
        {
            InitializeComponent();
            // ZedGraph is a WinForms control, so it is wrapped in a WindowsFormsHost before being
            // added to the WPF grid g_Graph.
            graph = new ZedGraphControl();
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = graph;
            g_Graph.Children.Add(host);
            graph.SendToBack();
            // Starts with neutral indicators and empty boxes before any shared state exists.
            ResetControls();
        }

        /// <summary>
        /// Touches no shared state, so it can be called before SetSharedVariables.
        /// </summary>
        public void ResetControls()
        {
            l_BertTX.Fill = Enumerations.statusNeutral;
            l_BertRX.Fill = Enumerations.statusNeutral;
            l_LOS.Fill = Enumerations.statusNeutral;
            l_LOSync.Fill = Enumerations.statusNeutral;
            tb_BER.Text = "";
            tb_timer.Text = "";
        }

        /// <summary>
        /// Stores the shared state and the index, then builds graphManager for the same index. The
        /// ref parameter is only read, so the caller's reference is never reassigned.
        /// </summary>
        public void SetSharedVariables(ref SharedVariables shared_Varaibles, int ModuleIndex)
        {
            this.sharedVariables = shared_Varaibles;
            this.SFP_ModuleIndex = ModuleIndex;
            this.graphManager = new GraphManager(ref this.graph, 1, this.SFP_ModuleIndex);
            this.graphManager.SetSharedVariables(ref shared_Varaibles);
        }

        private int ModuleIndex()
        {
            return this.SFP_ModuleIndex;
        }

        public void CheckChannelStatus()
        {
            // An absent module is not polled, so its status bits and BER values keep whatever they
            // last held.
            if (this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].ModulePresent)
            {
                // TX is marked active whenever the module is present. RX, LOS and LOSync come from
                // three separate wrapper queries.
                this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].BertTX = true;
                this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].BertRX = 
                    this.sharedVariables.wrapper.PRBSVerfication(this.SFP_ModuleIndex);
                this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].LOS = 
                    this.sharedVariables.wrapper.SignalPresent_noLOS(this.SFP_ModuleIndex);
                this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].LOSync = 
                    this.sharedVariables.wrapper.SyncPresent_noLOSync(this.SFP_ModuleIndex);

                // BER figures are read only while counting is enabled for this module through
                // bt_Rest_Click.
                if (this.sharedVariables.MainMonitorBER_Status[this.SFP_ModuleIndex])
                {
                    // Fills the shared error-count and elapsed-time arrays for all channels. The
                    // code divides these times by 1000 for display and again in the bit count
                    // below.
                    this.sharedVariables.wrapper.ReadBERRealTime(this.sharedVariables.berErrorCount, this.sharedVariables.timeSpentIns);

                    // Invoke marshals the text update to the control's UI thread, so this method
                    // can run on a worker thread. Any exception from indexing or formatting is
                    // swallowed, so the BER loop still runs.
                    this.Dispatcher.Invoke(()=> {
                        try
                        {
                            this.tb_timer.Text = (this.sharedVariables.timeSpentIns[this.SFP_ModuleIndex] / 1000).ToString();
                        }
                        catch
                        {

                        }
                        
                    });

                    // Recomputes BER for every channel because ReadBERRealTime refreshed all
                    // entries. Example: lineRate 10 and time 5000 give TotalBits 10 * 1e9 * 5 =
                    // 5e10, and 5 errors give a BER of 1e-10. A channel whose stored BertRX is
                    // false gets NaN. With zero elapsed time TotalBits is 0, so the ratio becomes
                    // NaN for zero errors and infinity otherwise.
                    for (int i = 0; i < this.sharedVariables.berRates.Length; i++)
                    {
                        this.sharedVariables.TotalBits[i] = this.sharedVariables.lineRate[i] * 1e9 *
                            (this.sharedVariables.timeSpentIns[i] / 1000);
                        this.sharedVariables.berValues[i] = 
                            (this.sharedVariables.monitorChannelBits_status[i].BertRX == false) ?
                            double.NaN : this.sharedVariables.berErrorCount[i] / this.sharedVariables.TotalBits[i];
                    }
                }
            }
        }

        /// <summary>
        /// Polls first so the indicators show the values CheckChannelStatus has just stored. The
        /// Fill and Text assignments are direct, so this method must run on the control's UI
        /// thread.
        /// </summary>
        public void RefreshDispaly()
        {
            CheckChannelStatus();
            this.l_BertTX.Fill =
                (this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].
                BertTX == true) ? Enumerations.statusTrue : Enumerations.statusFalse;
            this.l_BertRX.Fill =
                (this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].
                BertRX == true) ? Enumerations.statusTrue : Enumerations.statusFalse;
            // LOS holds the result of SignalPresent_noLOS, so statusTrue here means a signal is
            // present.
            this.l_LOS.Fill =
                (this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].
                LOS == true) ? Enumerations.statusTrue : Enumerations.statusFalse;
            this.l_LOSync.Fill =
                (this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].
                LOSync == true) ? Enumerations.statusTrue : Enumerations.statusFalse;
            // BER text is refreshed only while counting is on, so the previous text stays when it
            // is off. With format 0.00e+0, a value of 1.234e-10 shows as 1.23e-10.
            if (this.sharedVariables.MainMonitorBER_Status[this.SFP_ModuleIndex])
            {
                this.tb_BER.Text =
                (this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].BertRX == false) ?
                "Not Locked" : this.sharedVariables.berValues[this.SFP_ModuleIndex].ToString("0.00e+0");
            }
        }

        /// <summary>
        /// Same wrapper query that CheckChannelStatus uses to fill BertRX.
        /// </summary>
        private bool CheckBertRXlock()
        {
            return this.sharedVariables.wrapper.PRBSVerfication(this.SFP_ModuleIndex);
        }

        /// <summary>
        /// Toggles real-time BER counting. The cbBERMode text is checked for "all" first, then "by
        /// module", and otherwise the toggle applies per channel. The new state is the inverse of
        /// this module's current flag, read on the UI thread before the work is queued. In
        /// all-channels mode every flag gets that single value even if the flags differed before.
        /// </summary>
        private void bt_Rest_Click(object sender, RoutedEventArgs e)
        {
            // whether a module need to disable all channels or just one channel acorrding to the fist ComboBox
            bool isAllChans = cbBERMode.Text.ToLower().Contains("all");
            bool isByModule = cbBERMode.Text.ToLower().Contains("by module");
            bool isEnabling = !this.sharedVariables.MainMonitorBER_Status[this.SFP_ModuleIndex];

            // The wrapper calls and the events run on a thread-pool thread, not on the UI thread.
            ThreadPool.QueueUserWorkItem(param =>
            {
                if (isAllChans)
                {
                    for (int i = 0; i < this.sharedVariables.MainMonitorBER_Status.Length; i++)
                    {
                        this.sharedVariables.MainMonitorBER_Status[i] = isEnabling;
                    }
                    if (isEnabling)
                    {
                        // Enabling zeroes the shared lastTimeSpent; disabling leaves it unchanged.
                        this.sharedVariables.lastTimeSpent = 0;
                    }
                    this.sharedVariables.wrapper.DoBERRealTime(isEnabling ? 1 : 0);
                    this.BERStatusAllChannels_Changed();
                }
                else if(isByModule)
                {
                    // By-module and per-channel modes both change only this index's flag; they
                    // differ only in the wrapper call they make.
                    this.sharedVariables.MainMonitorBER_Status[ModuleIndex()] = isEnabling;
                    if (isEnabling)
                    {
                        this.sharedVariables.lastTimeSpent = 0;
                    }
                    this.sharedVariables.wrapper.RealTimeBEREnableByQSFP(ModuleIndex(), isEnabling ? 1 : 0);
                    this.BERStatus_Changed();
                }
                else
                {
                    this.sharedVariables.MainMonitorBER_Status[this.SFP_ModuleIndex] = isEnabling;
                    if (isEnabling)
                    {
                        this.sharedVariables.lastTimeSpent = 0;
                    }
                    this.sharedVariables.wrapper.RealTimeBEREnableByChannel(this.SFP_ModuleIndex, isEnabling ? 1 : 0);
                    this.BERStatus_Changed();
                }
               
            });
           
        }

        private void bt_GetEye_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing before SetSharedVariables. When there is no connection, it posts a
            // connection error through SetBoardMessages and raises no event.
            if(sharedVariables == null) { return;}
            if (!sharedVariables.statusConnection) { this.sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true, false); return; }
            // The channel is stored in shared state before the event is raised, because handlers
            // read it from there.
            sharedVariables.eyeBathtubChannel = this.SFP_ModuleIndex;
            this.GetEye_event();
        }

        private void bt_GetBath_Click(object sender, RoutedEventArgs e)
        {
            // Same guards and channel hand-off as bt_GetEye_Click.
            if (sharedVariables == null) { return; }
            if (!sharedVariables.statusConnection) { this.sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true, false); return; }
            sharedVariables.eyeBathtubChannel = this.SFP_ModuleIndex;
            this.GetBath_event();
        }

        /// <summary>
        /// Clear BER counters according to the selected BER mode
        /// </summary>
        private void bt_ClearBer_Click(object sender, RoutedEventArgs e)
        {
            // Matching here differs from bt_Rest_Click: any text containing "module" or "qsfp"
            // counts as by-module. Only all-channels mode passes Wrapper.AllChannels; the other
            // two modes both pass this module index.
            bool isAllChans = cbBERMode.Text.ToLower().Contains("all");
            bool isByModule = cbBERMode.Text.ToLower().Contains("module") || cbBERMode.Text.ToLower().Contains("qsfp");
            if (isAllChans)
            {
                this.sharedVariables.wrapper.BERClearErrorCounters(Wrapper.AllChannels);
            }
            else if (isByModule)
            {
                this.sharedVariables.wrapper.BERClearErrorCounters(this.SFP_ModuleIndex);
            }
            else
            {
                this.sharedVariables.wrapper.BERClearErrorCounters(this.SFP_ModuleIndex);
            }
            // Only the text boxes are cleared. berValues in shared state keep their numbers until
            // the next poll recomputes them.
            tb_BER.Text = "";
            tb_timer.Text = "";
        }

        private void bt_InjectBer_Click(object sender, RoutedEventArgs e)
        {
            // Asks the wrapper to insert errors on this module, passing 10 as its second argument.
            this.sharedVariables.wrapper.ErrorInsertion(this.SFP_ModuleIndex, 10);
        }

        private void bt_GetMeasurements_Click(object sender, RoutedEventArgs e)
        {
            // Computes two jitter figures using this module's stored bathtub orientation, then the
            // diamond eye size. Each result is written into shared arrays by ref, so
            // GenerateReport can reuse them. Any exception is shown in a message box.
            try
            {
                // The target 2.5e-3 fills j2Result and 2.5e-10 fills j9Result.
                this.sharedVariables.wrapper.CalculateJitter(
                    this.SFP_ModuleIndex,
                    this.sharedVariables.isVerticalBathtub[this.SFP_ModuleIndex],
                    2.5 * Math.Pow(10, -3),
                    ref this.sharedVariables.j2Result[this.SFP_ModuleIndex]);
                this.sharedVariables.wrapper.CalculateJitter(
                    this.SFP_ModuleIndex,
                    this.sharedVariables.isVerticalBathtub[this.SFP_ModuleIndex],
                    2.5 * Math.Pow(10, -10),
                    ref this.sharedVariables.j9Result[this.SFP_ModuleIndex]);
                this.sharedVariables.wrapper.FastDiamond(
                    this.SFP_ModuleIndex,
                    ref this.sharedVariables.diamondEyeWidth[this.SFP_ModuleIndex],
                    ref this.sharedVariables.diamondEyeHeight[this.SFP_ModuleIndex]);
                MessageBox.Show(string.Format("For Valid J2/J9, run Bathtub first.\r\nJ2: {0} ps\r\nJ9: {1} ps\r\nEW: {2} ps\r\nEH: {3} mV",
                    this.sharedVariables.j2Result[this.SFP_ModuleIndex] * 1000 / 1000,
                    this.sharedVariables.j9Result[this.SFP_ModuleIndex] * 1000 / 1000,
                    this.sharedVariables.diamondEyeWidth[this.SFP_ModuleIndex],
                    this.sharedVariables.diamondEyeHeight[this.SFP_ModuleIndex]));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns end minus start to one decimal place, or N/A when either value is negative or
        /// both are zero. Example: end 5.5 and start 2 give "3.5".
        /// </summary>
        private string FormatPositiveDoubleDiff(double end, double start)
        {
            if (end < 0 || start < 0 || (end == 0 && start == 0)) { return "N/A"; }
            return (end - start).ToString("0.0");
        }

        private void bt_Report_Click(object sender, RoutedEventArgs e)
        {
            // Skipped before SetSharedVariables. For index 3 the title is Module3, so the
            // suggested file name is Module3_report.
            if (this.sharedVariables != null)
            {
                GenerateReport("Module" + this.SFP_ModuleIndex);
            }
        }

        /// <summary>
        /// Builds a Word report for this module. The user picks a destination, and the template
        /// ModuleReport.docx is copied there from the current directory. Word then opens the copy,
        /// replaces each {token} with live shared state, inserts two images and adds header and
        /// footer fields, and finally the copy is saved and Word is closed. It runs synchronously
        /// on the calling thread and reports BER and J2/J9 values stored by earlier polls and
        /// measurements.
        /// </summary>
        public void GenerateReport(string title)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Title = "Report";
            saveFileDialog.DefaultExt = "doc"; // Default file extension
            saveFileDialog.Filter = "doc file (*.docx)|*.docx";
            saveFileDialog.FileName = title + "_report";
            string filename = "";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filename = saveFileDialog.FileName;
                if (filename == "")
                {
                    MessageBox.Show("Please enter a valid name.");
                }
                else
                {
                    // FileInfo.CopyTo without overwrite throws when the target exists, so any
                    // existing file is deleted first.
                    if (System.IO.File.Exists(filename))
                    {
                        System.IO.File.Delete(filename);
                    }
                    // A relative path, resolved against the process's current directory.
                    FileInfo fi = new FileInfo("ModuleReport.docx");
                    fi.CopyTo(filename);
                    
                    // Starts a separate Word instance, which is quit at the end of this method.
                    Microsoft.Office.Interop.Word.Application myWordApp =
                        new Microsoft.Office.Interop.Word.Application();

                    Documents myWordDocs = myWordApp.Documents;

                    Document myDoc = myWordDocs.Open(filename);

                    object missing = System.Reflection.Missing.Value;
                    // FindAndReplace and ReplaceTextwithImage work through the application's
                    // Selection, so this document must be the active one.
                    myDoc.Activate();

                    // Find and Replace Texts
                    
                    FindAndReplace(myWordApp, "{module_index}", this.SFP_ModuleIndex.ToString());
                    FindAndReplace(myWordApp, "{SFP_SerialNumber}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].SerialNumber);
                    FindAndReplace(myWordApp, "{SFP_PartNumber}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].PartNumber);
                    FindAndReplace(myWordApp, "{Board_Temperature}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].BoardTemp.ToString());
                    FindAndReplace(myWordApp, "{SFP_Temperature}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].Temp.ToString());
                    FindAndReplace(myWordApp, "{VCC_Current}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].VCC_Current.ToString("0.00"));
                    FindAndReplace(myWordApp, "{SFP_Voltage}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].VCC_Voltage.ToString("0.00"));
                    // TxFault true is written as FAULT and false as NO FAULT; RxLos below follows
                    // the same pattern with LOS and NO LOS.
                    if (this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].TxFault)
                    {
                        FindAndReplace(myWordApp, "{TX_Fault}", "FAULT");
                    }
                    else
                    {
                        FindAndReplace(myWordApp, "{TX_Fault}", "NO FAULT");
                    }
                    if (this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].RxLos )
                    {
                        FindAndReplace(myWordApp, "{RX_LOS}", "LOS");
                    }
                    else
                    {
                        FindAndReplace(myWordApp, "{RX_LOS}", "NO LOS");
                    }

                    FindAndReplace(myWordApp, "{Line_Rate}", this.sharedVariables.lineRate[this.SFP_ModuleIndex].ToString());
                    FindAndReplace(myWordApp, "{Clock_Value}", this.sharedVariables.clockOut[this.SFP_ModuleIndex].ToString());

                    // PowerUnit 0 is written as mW; any other value is written as dBm.
                    if(sharedVariables.PowerUnit == 0)
                    {
                        FindAndReplace(myWordApp, "{Power_Unit}", "mW");
                    }
                    else
                    {
                        FindAndReplace(myWordApp, "{Power_Unit}", "dBm");
                    }

                    // some cached values
                    string txPattern = "PRBS7";
                    string rxPattern = "PRBS7";
                    string ctleStr = "OFF";

                    if (this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].BertRX)
                    {
                        FindAndReplace(myWordApp, "{Lock_Status}", "LOCKED");
                    }
                    else
                    {
                        FindAndReplace(myWordApp, "{Lock_Status}", "NOT LOCKED");
                    }
                    // LOS stores the result of SignalPresent_noLOS, so true means a signal is
                    // present and is written as NOT LOST.
                    if (this.sharedVariables.monitorChannelBits_status[this.SFP_ModuleIndex].LOS)
                    {
                        FindAndReplace(myWordApp, "{LOS_Status}", "NOT LOST");
                    }
                    else
                    {
                        FindAndReplace(myWordApp, "{LOS_Status}", "LOST");
                    }

                    FindAndReplace(myWordApp, "{TXPower_Value}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].TX_Power.ToString("0.00"));
                    FindAndReplace(myWordApp, "{RXPower_Value}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].RX_Power.ToString("0.00"));
                    FindAndReplace(myWordApp, "{Ibias_Value}", this.sharedVariables.SFP_module_status[this.SFP_ModuleIndex].TX_Ibias.ToString("0.00"));

                    // Codes 0 to 4 map to PRBS names, 5 to this module's user-defined pattern, 6
                    // and 7 to fixed labels, and any other code to PRBS7.
                    switch (this.sharedVariables.txPattern[this.SFP_ModuleIndex])
                    {
                        case 0:
                            txPattern = "PRBS7";
                            break;
                        case 1:
                            txPattern = "PRBS9";
                            break;

                        case 2:
                            txPattern = "PRBS15";
                            break;

                        case 3:
                            txPattern = "PRBS23";
                            break;

                        case 4:
                            txPattern = "PRBS31";
                            break;

                        case 5:
                            txPattern = this.sharedVariables.userDefinedPattern[this.SFP_ModuleIndex].ToString();
                            break;

                        case 6:
                            txPattern = "8:8 Square";
                            break;

                        case 7:
                            txPattern = "TXOFF";
                            break;

                        default:
                            txPattern = "PRBS7";
                            break;
                    }
                    FindAndReplace(myWordApp, "{TX_Pattern}", txPattern);

                    // Codes 0 to 4 match the TX mapping, 5 is written as Auto-Verification, and
                    // any other code falls back to PRBS7.
                    switch (this.sharedVariables.rxPattern[this.SFP_ModuleIndex])
                    {
                        case 0:
                            rxPattern = "PRBS7";
                            break;
                        case 1:
                            rxPattern = "PRBS9";
                            break;

                        case 2:
                            rxPattern = "PRBS15";
                            break;

                        case 3:
                            rxPattern = "PRBS23";
                            break;

                        case 4:
                            rxPattern = "PRBS31";
                            break;

                        case 5:
                            rxPattern = "Auto-Verification";
                            break;

                        default:
                            rxPattern = "PRBS7";
                            break;
                    }
                    FindAndReplace(myWordApp, "{RX_Pattern}", rxPattern);

                    FindAndReplace(myWordApp, "{TX_Invert}", this.sharedVariables.txInvert[this.SFP_ModuleIndex].ToString());
                    FindAndReplace(myWordApp, "{RX_Invert}", this.sharedVariables.rxInvert[this.SFP_ModuleIndex].ToString());

                    FindAndReplace(myWordApp, "{Amplitude_Voltage}", this.sharedVariables.amplitudeVal[this.SFP_ModuleIndex].ToString());
                    FindAndReplace(myWordApp, "{Pre-emphasis_Value}", this.sharedVariables.preEmphasisVal[this.SFP_ModuleIndex].ToString());
                    FindAndReplace(myWordApp, "{Post-emphasis_Value}", this.sharedVariables.postEmphasisVal[this.SFP_ModuleIndex].ToString());

                    // dfeValue codes 0 to 14 are written as the listed CTLE strings, which step by
                    // about 0.67 (code 3 gives 2.68). Any other code writes OFF.
                    switch (this.sharedVariables.dfeValue[this.SFP_ModuleIndex])
                    {
                        case 0:
                            ctleStr = "0.67";
                            break;
                        case 1:
                            ctleStr = "1.34";
                            break;
                        case 2:
                            ctleStr = "2.01";
                            break;
                        case 3:
                            ctleStr = "2.68";
                            break;
                        case 4:
                            ctleStr = "3.35";
                            break;
                        case 5:
                            ctleStr = "4.02";
                            break;
                        case 6:
                            ctleStr = "4.69";
                            break;
                        case 7:
                            ctleStr = "5.36";
                            break;
                        case 8:
                            ctleStr = "6.03";
                            break;
                        case 9:
                            ctleStr = "6.7";
                            break;
                        case 10:
                            ctleStr = "7.37";
                            break;
                        case 11:
                            ctleStr = "8.04";
                            break;
                        case 12:
                            ctleStr = "8.7";
                            break;
                        case 13:
                            ctleStr = "9.38";
                            break;
                        case 14:
                            ctleStr = "10";
                            break;
                        default:
                            ctleStr = "OFF";
                            break;
                    }
                    FindAndReplace(myWordApp, "{CTLE_Value}", ctleStr);

                    // BER and time come from the last CheckChannelStatus. A NaN value, stored when
                    // RX was not locked, is written as the culture's NaN symbol.
                    FindAndReplace(myWordApp, "{BER_Value}", this.sharedVariables.berValues[this.SFP_ModuleIndex].ToString("0.00e+0"));
                    FindAndReplace(myWordApp, "{BER_Time}",
                        (this.sharedVariables.timeSpentIns[this.SFP_ModuleIndex] / 1000).ToString());

                    // J2 and J9 are whatever bt_GetMeasurements_Click last stored; they are not
                    // recomputed here.
                    FindAndReplace(myWordApp, "{J2_Value}", this.sharedVariables.j2Result[this.SFP_ModuleIndex].ToString("0.000"));
                    FindAndReplace(myWordApp, "{J9_Value}", this.sharedVariables.j9Result[this.SFP_ModuleIndex].ToString("0.000"));

                    // Unlike J2 and J9, the diamond eye size is measured again for the report.
                    this.sharedVariables.wrapper.FastDiamond(this.SFP_ModuleIndex,
                        ref this.sharedVariables.diamondEyeWidth[this.SFP_ModuleIndex],
                        ref this.sharedVariables.diamondEyeHeight[this.SFP_ModuleIndex]);

                    FindAndReplace(myWordApp, "{Eye_Width}", this.sharedVariables.diamondEyeWidth[this.SFP_ModuleIndex].ToString("0.000"));
                    FindAndReplace(myWordApp, "{Eye_Height}", this.sharedVariables.diamondEyeHeight[this.SFP_ModuleIndex].ToString("0.000"));

                    // Images are read from Mod<index>EyeGraph.jpg and Mod<index>BathGraph.jpg
                    // relative to the current directory. If a token is absent, nothing is inserted
                    // for it.
                    ReplaceTextwithImage(myWordApp, myDoc, "{Eye_Graph}", "Mod" + this.SFP_ModuleIndex.ToString() + "EyeGraph.jpg");
                    ReplaceTextwithImage(myWordApp, myDoc, "{Bath_Graph}", "Mod" + this.SFP_ModuleIndex.ToString() + "BathGraph.jpg");

                    // Adds page numbering to each section's primary footer and date, page and time
                    // fields to its primary header. Each range is collapsed to its end first, so
                    // the new content is appended after any existing text instead of replacing it.
                    foreach (Section wordSection in myDoc.Sections)
                    {
                        //Get the footer range and add the footer details.
                        Range footerRange = wordSection.Footers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                        footerRange.Collapse(Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseEnd);
                        Range headerRange = wordSection.Headers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                        headerRange.Collapse(Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseEnd);

                        // Every footer piece is inserted at the same collapsed point, so the order
                        // of these calls decides their final order.
                        footerRange.Fields.Add(footerRange, Microsoft.Office.Interop.Word.WdFieldType.wdFieldNumPages);
                        Microsoft.Office.Interop.Word.Paragraph para21 = footerRange.Paragraphs.Add();
                        para21.Range.Text = " of ";

                        //Center the footer paragraph.
                        footerRange.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;
                        footerRange.Fields.Add(footerRange, Microsoft.Office.Interop.Word.WdFieldType.wdFieldPage);
                        Microsoft.Office.Interop.Word.Paragraph para1 = footerRange.Paragraphs.Add();
                        para1.Range.Text = "Page: ";
                        footerRange.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;

                        //Similarly add the header details.
                        headerRange.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphRight;
                        headerRange.Fields.Add(headerRange, Microsoft.Office.Interop.Word.WdFieldType.wdFieldDate);
                        headerRange.Fields.Add(headerRange, Microsoft.Office.Interop.Word.WdFieldType.wdFieldPage);
                        Microsoft.Office.Interop.Word.Paragraph para2 = headerRange.Paragraphs.Add();
                        para2.Range.Text = "  ";
                        headerRange.Fields.Add(headerRange, Microsoft.Office.Interop.Word.WdFieldType.wdFieldTime);
                    }

                    // Save writes over the copied file. Close and Quit pass Missing for each
                    // optional argument.
                    myDoc.Save();
                    myDoc.Close(ref missing, ref missing, ref missing);
                    myWordApp.Quit(ref missing, ref missing, ref missing);
                }
            }
        }

        // Function to Find and Replace Text in the Word Document

        public void FindAndReplace(Microsoft.Office.Interop.Word.Application app, string TexttoReplace, string NewText)
        {
            // Replaces every occurrence of TexttoReplace with NewText through Word's Find, passing
            // wdReplaceAll as the eleventh positional Execute argument and Missing for the others.
            // Formatting is cleared on both the find and replace sides, so only text is matched
            // and written. A token that does not occur leaves the document unchanged.
            object missing = Missing.Value;
            Microsoft.Office.Interop.Word.Find findObject = app.Selection.Find;
            findObject.ClearFormatting();
            findObject.Text = TexttoReplace;
            findObject.Replacement.ClearFormatting();
            findObject.Replacement.Text = NewText;
            object replaceAll = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;
            findObject.Execute(
                ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing,
                ref replaceAll, ref missing, ref missing,
                ref missing, ref missing);
        }

        // Function to Replace Text with Image in the Word Document

        public void ReplaceTextwithImage(Microsoft.Office.Interop.Word.Application app, Microsoft.Office.Interop.Word.Document doc, string keyword, string imgPath)
        {
            // Searches forward with wrap for the first occurrence of keyword, deletes it with a
            // single empty replacement, and inserts the picture inline at the resulting insertion
            // point. When the keyword is not found, the selection does not contain it and nothing
            // changes.
            Microsoft.Office.Interop.Word.Find findObject = app.ActiveWindow.Selection.Find;
            findObject.ClearFormatting();
            findObject.Replacement.ClearFormatting();
            findObject.Replacement.Text = "";
            findObject.Forward = true;
            findObject.Wrap = Microsoft.Office.Interop.Word.WdFindWrap.wdFindContinue;

            Microsoft.Office.Interop.Word.Selection selection = app.Selection;
            selection.Find.Text = string.Format("{0}", keyword);

            // When a match is found, Execute moves the selection onto it.
            app.Selection.Find.Execute(keyword);
            Range range = app.Selection.Range;

            if (range.Text.Contains(keyword))
            {
                // Selects exactly the last keyword.Length characters of the found range, which is
                // the match itself.
                Range matchedRange = doc.Range(range.End - keyword.Length, range.End);
                matchedRange.Select();
                // Replacing with empty text deletes the token and leaves a collapsed selection
                // where it stood.
                selection.Find.Execute(Replace: Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne);
                selection.Range.Select();

                //add graph picture
                string file_name = System.IO.Path.GetFullPath(string.Format(imgPath, keyword));
                // LinkToFile false with SaveWithDocument true embeds the picture in the saved
                // report.
                selection.InlineShapes.AddPicture(file_name, false, true);
            }
        }

        /// <summary>
        /// Any exception from raising EyeMask_event, such as when no handler is attached, is caught
        /// and discarded.
        /// </summary>
        private void bt_EyeMask_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EyeMask_event();
            }
            catch
            {

            }
        }
    }
    
}
