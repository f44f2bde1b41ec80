/*
 * Runs the configuration panel for one module. SetSharedVariables hands it the shared state and an
 * index. After that, each checkbox click stores TX disable, RS0 or RS1 in the module's
 * configuration and queues the matching msaManager call on a thread-pool thread, and the slider
 * sends voltage changes to the wrapper. UC_updateModule reads the module's control and power
 * registers into the shared arrays and the controls. It runs only while the module's
 * CheckModuleStatusModule flag is set and clears the flag at the end; while the flag is set, the
 * click handlers do nothing. A nested channel configuration control gets the same shared state,
 * which UpdateBertChannels and ResetChannelConfiguration then work on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXRORA.app_code;
using ML;

namespace IXRORA.UC_UserControls
{
    /// <summary>
    /// Interaction logic for UC_ModuleConfiguration.xaml
    /// </summary>
    public partial class UC_ModuleConfiguration : System.Windows.Controls.UserControl
    {
        #region Variables

        /// <summary>
        /// Stays null until SetSharedVariables runs. The click handlers check for this, but
        /// UC_updateModule and UpdateBertChannels use it without a check, so they need
        /// SetSharedVariables first.
        /// </summary>
        private SharedVariables sharedVariables;
        private string title;
        /// <summary>
        /// Indexes every per-module array of the shared state, and UpdateBertChannels also uses it
        /// as the channel index.
        /// </summary>
        private int moduleIndex;
        UC_ModuleConfiguration_ViewModel vm = new UC_ModuleConfiguration_ViewModel();
        #endregion

        #region Constructor

        public UC_ModuleConfiguration()
        {
            InitializeComponent();
            DataContext = vm; 
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Hands the shared state, the module title and the module index to the control
        /// and to its channel configuration.
        /// </summary>
        public void SetSharedVariables(string Title, ref SharedVariables shared_Variables, int Moduleindex)
        {
            sharedVariables = shared_Variables;
            moduleIndex = Moduleindex;
            
            // The nested channel control gets the title "Ch" + 0, which is "Ch0", and the same
            // module index. The ref parameter only forwards the caller's variable; the field above
            // keeps the same reference.
            this.uC_ChannelConfiguration1.SetSharedVariables("Ch" + 0, ref shared_Variables, moduleIndex);
            title = Title;
            Lb_Title.Content = title;
        }

       

        #endregion

        #region Event Handlers

       


        private void cb_TXDisable_Click(object sender, RoutedEventArgs e)
        {   //user clicked TX disable, need to set it in the HW
            if (null == sharedVariables)
                return;
            // With no connection the user gets a board message and nothing is stored, even though
            // the click has already toggled the checkbox.
            if (!sharedVariables.statusConnection)
            {
                sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection);
                return;
            }

            if (sharedVariables.CheckModuleStatusModule[moduleIndex] == true) return;//there is a workerthread running this code

            // IsChecked is a nullable bool, so comparing it with true turns an indeterminate box
            // into false. The worker reads the value back from module_Configuration when it runs,
            // not when it is queued.
            sharedVariables.module_Configuration[moduleIndex].cb_TXDisable = cb_TXDisable.IsChecked == true;
#pragma warning disable 4014
            // The hardware call runs on a thread-pool thread so the UI thread does not wait on the
            // board, and nothing here waits for it to finish.
            System.Threading.ThreadPool.QueueUserWorkItem(param =>
            {
                sharedVariables.msaManager.SFP_TXDISABLE(sharedVariables.module_Configuration[moduleIndex].cb_TXDisable, moduleIndex);
            });
#pragma warning restore 4014
        }

        private void cb_RS0_Click(object sender, RoutedEventArgs e)
        {   //user clicked RS0, need to set it in the HW
            if (null == sharedVariables)
                return;
            if (!sharedVariables.statusConnection)
            {
                sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection);
                return;
            }

            if (sharedVariables.CheckModuleStatusModule[moduleIndex] == true) return;//there is a workerthread running this code

            // Same pattern as TX disable: the checkbox state is stored first, and then SFP_RS0 is
            // queued to send the stored value.
            sharedVariables.module_Configuration[moduleIndex].cb_RS0 = cb_RS0.IsChecked == true;
#pragma warning disable 4014
            System.Threading.ThreadPool.QueueUserWorkItem(param =>
            {
                sharedVariables.msaManager.SFP_RS0(sharedVariables.module_Configuration[moduleIndex].cb_RS0, moduleIndex);
            });
#pragma warning restore 4014
        }

        private void cb_RS1_Click(object sender, RoutedEventArgs e)
        {   //user clicked RS1, need to set it in the HW
            if (null == sharedVariables)
                return;
            if (!sharedVariables.statusConnection)
            {
                sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection);
                return;
            }

            if (sharedVariables.CheckModuleStatusModule[moduleIndex] == true) return;//there is a workerthread running this code

            // Same pattern again: RS1 is stored, and SFP_RS1 is queued with it.
            sharedVariables.module_Configuration[moduleIndex].cb_RS1 = cb_RS1.IsChecked == true;
#pragma warning disable 4014
            System.Threading.ThreadPool.QueueUserWorkItem(param =>
            {
                sharedVariables.msaManager.SFP_RS1(sharedVariables.module_Configuration[moduleIndex].cb_RS1, moduleIndex);
            });
#pragma warning restore 4014
        }
        #endregion

        #region internal methods

        public void UC_updateModule()
        {
            // Runs only when something else has set the module's flag. The register accesses below
            // run on the calling thread, so a call from the UI thread blocks it for each one.
            if (sharedVariables.CheckModuleStatusModule[moduleIndex])
            {
#pragma warning disable 4014
                ushort regAddr, regValue = 0;

                regAddr = (ushort)AddressOffset.IXRORA_TX0_DISABLE_CONTROL_ADDR;
                regValue = 0;
                // The TX disable register is accessed with access kind 1 and a value of 0, and the
                // TXDisable entry is then set to false.
                sharedVariables.wrapper.AccessBoardRegister(1, (ushort)moduleIndex, regAddr, ref regValue);
                sharedVariables.TXDisable[moduleIndex] = false; //we can only send this on QSFP

                regAddr = (ushort)AddressOffset.IXRORA_CTRL_REG0_4_ADDR;
                regValue = 0;
                sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref regValue);
                // Only a reading of exactly 1 counts as set; any other value, including 0, counts
                // as clear.
                sharedVariables.RS0[moduleIndex] = (regValue == 1);

                regAddr = (ushort)AddressOffset.IXRORA_CTRL_REG0_5_ADDR;
                regValue = 0;
                sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref regValue);
                sharedVariables.RS1[moduleIndex] = (regValue == 1);

                regAddr = (ushort)AddressOffset.IXRORA_STATUS_1_CDR_LBW_ADDR;
                regValue = 0;
                sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref regValue);

                // SFP Power
                regAddr = (ushort)AddressOffset.IXRORA_POWER_0_SFP_POWER_CONTROL_ADDR;
                ushort voltage = 0;
                // The raw voltage reading is kept for the slider, which shows it divided by 100,
                // so a reading of 330 shows as 3.30.
                sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref voltage);


                // Invoke runs the delegate on the UI thread and waits for it, because the
                // checkboxes and the slider may only be changed there. Exceptions from setting the
                // controls are swallowed, so the flag is still cleared.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    try
                    {
                        cb_TXDisable.IsChecked = sharedVariables.TXDisable[moduleIndex];
                        cb_RS0.IsChecked = sharedVariables.RS0[moduleIndex];
                        cb_RS1.IsChecked = sharedVariables.RS1[moduleIndex];
                        SFP_Voltage_Slider.Value = voltage / 100f;
                    }
                    catch { }
                    sharedVariables.CheckModuleStatusModule[moduleIndex] = false;
                }));                
#pragma warning restore 4014
            }            
        }

        public void UpdateBertChannels() 
        {
            // The module index is used as the channel index, so each module refreshes one channel.
            int channel = moduleIndex;

            // The BERT settings are redrawn when a hardware refresh or an apply is pending for
            // that channel; neither flag is cleared here.
            if (sharedVariables.updateChannelFromHW[channel] || sharedVariables.ApplyChannelConfiguration[channel] )
                uC_ChannelConfiguration1.uC_BertCleanConf.UpdateAll();
        }

        public void ResetChannelConfiguration()
        {
            try
            {
                // Sets all eight per-module entries to -1. An exception, such as an index past an
                // array's end, is swallowed, and the entries set before the failing one stay at
                // -1.
                sharedVariables.txPattern[moduleIndex] = -1;
                sharedVariables.rxPattern[moduleIndex] = -1;
                sharedVariables.txInvert[moduleIndex] = -1;
                sharedVariables.rxInvert[moduleIndex] = -1;
                sharedVariables.amplitudeValApplied[moduleIndex] = -1;
                sharedVariables.preEmphasisValApplied[moduleIndex] = -1;
                sharedVariables.postEmphasisValApplied[moduleIndex] = -1;
                sharedVariables.dfeValue[moduleIndex] = -1;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        private void SFP_Voltage_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A voltage change reaches the hardware only when the shared state, the wrapper and
            // the connection are all present. Otherwise the slider moves on its own and no message
            // is shown.
            if (sharedVariables != null && sharedVariables.wrapper != null && sharedVariables.statusConnection)
                sharedVariables.wrapper.Power_SetVoltage(moduleIndex, e.NewValue);
        }
    }
}
