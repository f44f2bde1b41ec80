/*
 * The start: creates the one SharedVariables, hands it to every panel, connects to the board by IP
 * and runs the monitor loop that polls the modules and refreshes the panels. The channel monitors'
 * eye, bathtub, mask and BER events are served here. MainWindowModel is loaded at start and saved
 * on close.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRORA.Properties;
using IXRORA.UC_UserControls;

namespace IXRORA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// A relative name, so the model is read from and written to the working folder.
        /// </summary>
        private const string modelFile = "MainWindowModel.xml";
        private SharedVariables sharedVariables;
        private MainWindowModel model;
        private UC_ModuleMonitorSFP[] monitorsSFP;
        private UC_ModuleConfigurationSFP[] configurationsSFP;
        private UC_ModuleConfiguration[] configurations;
        private UC_ChannelMonitor[] channelMonitors;
        /// <summary>
        /// Written on the UI thread and read by the monitor loop on another thread; volatile makes
        /// each pass of the loop see the latest tab.
        /// </summary>
        private volatile MonitorSelection monitorSelection = MonitorSelection.MainMonitor; // visible tab, read by the monitor loop
        /// <summary>
        /// ReadGraph holds this for a whole scan and draw, so two scans never fill the shared
        /// arrays at once. EyeMask only tries to take it.
        /// </summary>
        private readonly object graphLock = new object(); // the eye/bathtub arrays are shared by all channels
        /// <summary>
        /// Lets EyeMask redraw the eye from the arrays without a new scan, but only for the channel
        /// whose eye they hold.
        /// </summary>
        private int eyeChannel = -1; // channel whose eye is in those arrays, -1 after a bathtub

        public MainWindow()
        {
            // Tracers are started before the unhandled-exception handler is attached, and that
            // handler logs through exceptionLog.
            sharedVariables = new SharedVariables();
            sharedVariables.StartTracers();
            AppDomain.CurrentDomain.UnhandledException += (s, e) => sharedVariables.exceptionLog(e);
            InitializeComponent();
            // DeSerialize can return null, for example on a first start with no file, and then
            // defaults are used.
            model = SerializationHelper.DeSerialize<MainWindowModel>(modelFile) ?? new MainWindowModel();
            DataContext = model;
            tb_IP.Text = Settings.Default.IP;
            sharedVariables.BoardMessagesEvent += ShowBoardMessage;

            monitorsSFP = new[] { uc_MonitorSFP0, uc_MonitorSFP1, uc_MonitorSFP2 };
            configurationsSFP = new[] { uc_ConfigurationSFP0, uc_ConfigurationSFP1, uc_ConfigurationSFP2 };
            configurations = new[] { uc_Configuration0, uc_Configuration1, uc_Configuration2 };
            channelMonitors = new[] { uc_ChannelMonitor0, uc_ChannelMonitor1, uc_ChannelMonitor2 };
            // The panels are created by InitializeComponent, so they can only be wired after it.
            // Each module gets the same SharedVariables object.
            for (int m = 0; m < SharedVariables.MAX_MODULES; m++)
            {
                // The lambdas below capture module, a fresh copy on each pass. If they captured m
                // they would all see its final value, one past the last module.
                int module = m;
                monitorsSFP[m].SetSharedVariables("Module " + m, ref sharedVariables, m);
                configurationsSFP[m].SetSharedVariables("Module " + m, ref sharedVariables, m);
                configurations[m].SetSharedVariables("Module " + m, ref sharedVariables, m);
                channelMonitors[m].SetSharedVariables(ref sharedVariables, m);
                // ReadGraph takes its channel from eyeBathtubChannel, not from m.
                channelMonitors[m].GetEye_event += () => ReadGraph(true);
                channelMonitors[m].GetBath_event += () => ReadGraph(false);
                channelMonitors[m].EyeMask_event += () => EyeMask(module);
                // raised from a worker thread
                channelMonitors[m].BERStatus_Changed += () => Dispatcher.BeginInvoke(new Action(channelMonitors[module].ResetControls));
                // Whichever channel raises this event, all three channel monitors are reset on the
                // UI thread.
                channelMonitors[m].BERStatusAllChannels_Changed += () => Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (UC_ChannelMonitor channelMonitor in channelMonitors)
                        channelMonitor.ResetControls();
                }));
            }
        }

        /// <summary>
        /// Message and error flag are read on the raising thread before BeginInvoke, so a message
        /// set before the dispatcher runs can't change what this one shows.
        /// </summary>
        private void ShowBoardMessage(SharedVariables shared_Variables)
        {
            string message = shared_Variables.currentMessage;
            Brush brush = shared_Variables.isError ? Brushes.Red : Brushes.Black;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                tb_Status.Text = message;
                tb_Status.Foreground = brush;
            }));
        }

        /// <summary>
        /// The IP box and the model are read here on the UI thread, because the worker below must
        /// not touch controls. The button stays disabled so a second click can't start a second
        /// connect.
        /// </summary>
        private void bt_Connect_Click(object sender, RoutedEventArgs e)
        {
            string ip = tb_IP.Text.Trim();
            bool useDefaultSettings = model.UseDefaultSettings;
            bt_Connect.IsEnabled = false;
            ThreadPool.QueueUserWorkItem(param =>
            {
                sharedVariables.SetBoardMessages(BoardMessages.Connecting);
                bool connected = false;
                try
                {
                    // ReadBoardID returns -1 when no board answers. The && then skips Connect, and
                    // connected stays false.
                    sharedVariables.boardID = ML.MultilaneFrameVariables.TDA_Wrapper.ReadBoardID(ip);
                    connected = sharedVariables.boardID != -1 && sharedVariables.wrapper.Connect(ip);
                }
                catch (Exception ex)
                {
                    sharedVariables.exceptionLog(ex);
                }
                // Any failure, thrown or returned, ends here: an error message is shown and the
                // Connect button is enabled again for another try.
                if (!connected)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    Dispatcher.Invoke(new Action(() => bt_Connect.IsEnabled = true));
                    return;
                }
                // The IP is stored in settings only after a connect succeeds, so a mistyped
                // address is not kept.
                Settings.Default.IP = ip;
                Settings.Default.Save();
                sharedVariables.statusConnection = true;
                // These per-module flags are served by the monitor loop's panels. Each module is
                // checked, and then either the default settings are pushed to it or its settings
                // are read back from the hardware.
                for (int m = 0; m < SharedVariables.MAX_MODULES; m++)
                {
                    sharedVariables.CheckModuleStatusModule[m] = true;
                    if (useDefaultSettings)
                        sharedVariables.ApplyChannelConfiguration[m] = true;
                    else
                        sharedVariables.updateChannelFromHW[m] = true;
                }
                sharedVariables.SetBoardMessages(BoardMessages.Connected);
                Dispatcher.Invoke(new Action(() => bt_Disconnect.IsEnabled = true));
                // MonitorLoop is started only after the flags above are set, so its first pass
                // already serves them.
                sharedVariables.monitorInitializeAndStart(MonitorLoop);
            });
        }

        /// <summary>
        /// The loop is cancelled and awaited before Disconnect, so no register call of the loop is
        /// still running when the connection closes.
        /// </summary>
        private void bt_Disconnect_Click(object sender, RoutedEventArgs e)
        {
            bt_Disconnect.IsEnabled = false;
            ThreadPool.QueueUserWorkItem(param =>
            {
                sharedVariables.SetBoardMessages(BoardMessages.Disconnecting);
                sharedVariables.monitorAbort();
                try { sharedVariables.monitor.Wait(); } catch (AggregateException) { } // cancelled before it ran
                sharedVariables.wrapper.Disconnect();
                sharedVariables.statusConnection = false;
                // Controls are reset on the UI thread, synchronously, before the Disconnected
                // message is set.
                Dispatcher.Invoke(new Action(() =>
                {
                    for (int m = 0; m < SharedVariables.MAX_MODULES; m++)
                    {
                        monitorsSFP[m].RestControles();
                        channelMonitors[m].ResetControls();
                        configurations[m].ResetChannelConfiguration();
                    }
                    bt_Connect.IsEnabled = true;
                }));
                sharedVariables.SetBoardMessages(BoardMessages.Disconnected);
            });
        }

        /// <summary>
        /// Cancellation is checked once per pass. An abort therefore takes effect only after the
        /// current pass over every module and its sleepingTime have ended.
        /// </summary>
        private void MonitorLoop()
        {
            CancellationToken token = sharedVariables.monitorCancellationTokenSource.Token;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // An exception from any panel ends the whole pass. It is logged and the loop
                    // goes on with the next pass.
                    for (int m = 0; m < SharedVariables.MAX_MODULES; m++)
                    {
                        monitorsSFP[m].CheckMonitorStatus(); // refreshes its own display
                        // Only the panel of the visible tab is refreshed from the hardware.
                        if (monitorSelection == MonitorSelection.MainMonitor)
                            configurationsSFP[m].UC_updateModule();
                        else
                            configurations[m].UC_updateModule();
                        configurations[m].UpdateBertChannels();
                        // Invoke waits for the UI thread, so a busy UI slows the loop rather than
                        // letting refresh calls pile up.
                        Dispatcher.Invoke(new Action(channelMonitors[m].RefreshDispaly)); // reads the channel status itself
                    }
                }
                catch (Exception ex)
                {
                    sharedVariables.exceptionLog(ex);
                }
                Thread.Sleep(sharedVariables.sleepingTime);
            }
        }

        /// <summary>
        /// The channel is read now, on the raising thread, so a later change of eyeBathtubChannel
        /// doesn't alter a scan already queued. A second request waits on graphLock until the first
        /// scan finishes.
        /// </summary>
        private void ReadGraph(bool isEye)
        {
            int channel = sharedVariables.eyeBathtubChannel;
            ThreadPool.QueueUserWorkItem(param =>
            {
                lock (graphLock)
                {
                    bool done = false;
                    try
                    {
                        // Cleared before the arrays are overwritten. If the scan fails, EyeMask
                        // will not redraw their partial contents.
                        eyeChannel = -1;
                        sharedVariables.SetBoardMessages(isEye ? BoardMessages.EyeScan : BoardMessages.BathtubScan);
                        if (isEye)
                            done = sharedVariables.wrapper.ReadEye(channel, sharedVariables.eyeXValues, sharedVariables.eyeYValues, sharedVariables.eyeBERValues);
                        else
                        {
                            // The timer is started with the estimated duration of the bathtub for
                            // the channel's TX pattern and target BER.
                            sharedVariables.StartTimer((uint)sharedVariables.FastBathtubTimeEstimation(sharedVariables.txPattern[channel], sharedVariables.bathtubTargetBERValue));
                            done = sharedVariables.wrapper.ReadBathtub(channel, sharedVariables.eyeXValues, sharedVariables.eyeBERValues);
                        }
                        if (done)
                        {
                            GraphManager graphManager = channelMonitors[channel].graphManager;
                            // ZedGraph controls must be drawn on the UI thread. Invoke also waits,
                            // so the arrays are not refilled while they are being drawn, since
                            // graphLock is still held.
                            Dispatcher.Invoke(isEye ? (Action)graphManager.DrawEye : graphManager.DrawBathtub);
                            eyeChannel = isEye ? channel : -1;
                        }
                    }
                    catch (Exception ex)
                    {
                        done = false;
                        sharedVariables.exceptionLog(ex);
                    }
                    // Cleared whether the scan succeeded or failed.
                    sharedVariables.inBERProgress = false;
                    if (done)
                        sharedVariables.SetBoardMessages(isEye ? BoardMessages.EyeScanDone : BoardMessages.BathtubScanDone);
                    else
                        sharedVariables.SetBoardMessages(isEye ? BoardMessages.UnexpectedError : BoardMessages.BathtubError, "", true);
                }
            });
        }

        /// <summary>
        /// Reloads the mask from the settings, then switches the mask on or off for every channel.
        /// </summary>
        private void EyeMask(int module)
        {
            Settings s = Settings.Default;
            sharedVariables.mask = new Mask { X1 = s.X1, X2 = s.X2, X3 = s.X3, X4 = s.X4, X5 = s.X5, X6 = s.X6,
                Y0 = s.Y0, Y1 = s.Y1, Y2 = s.Y2, Y3 = s.Y3, Y4 = s.Y4, Y5 = s.Y5, Y6 = s.Y6 };
            sharedVariables.onoffMask = !sharedVariables.onoffMask;
            // a scan in progress draws with the new mask itself
            if (Monitor.TryEnter(graphLock))
            {
                try
                {
                    // A redraw is done only when the shared arrays hold this module's eye.
                    // Otherwise the new mask is seen at the module's next eye scan.
                    if (eyeChannel == module)
                        channelMonitors[module].graphManager.DrawEye();
                }
                finally
                {
                    Monitor.Exit(graphLock);
                }
            }
        }

        private void tc_Monitor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assumes the tabs are in the same order as MonitorSelection, as the cast relies on.
            if (e.OriginalSource == sender) // also raised by the lists inside the panels
                monitorSelection = (MonitorSelection)((TabControl)sender).SelectedIndex; // tabs in enum order
        }

        private void cb_PowerUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Read by the panels when they show optical power.
            sharedVariables.PowerUnit = ((ComboBox)sender).SelectedIndex; // 0 = mW, 1 = dBm
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The model is saved first, so it is kept even when the connection is open.
            SerializationHelper.Serialize(model, modelFile);
            if (sharedVariables.statusConnection)
            {
                sharedVariables.monitorAbort();
                sharedVariables.wrapper.Disconnect();
            }
        }
    }
}
