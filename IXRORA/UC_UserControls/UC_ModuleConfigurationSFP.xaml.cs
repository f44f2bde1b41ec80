/*
 * Runs the SFP version of the module configuration panel. SetSharedVariables supplies the shared
 * state, a title and an index. After that, radio buttons choose a power rate and checkboxes set TX
 * disable, RS0 and RS1; each choice is stored in the module's configuration, and the matching
 * msaManager call is queued on a thread-pool thread. UC_updateModule runs only when the view model
 * has power enabled and the module's CheckModuleStatusModule flag is set. It reads the control
 * registers on a worker thread, sends each value back to the module through msaManager, refreshes
 * the controls on the UI thread and then clears the flag. While the flag is set, the checkbox
 * handlers ignore clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXRORA.app_code;
using ML;
namespace IXRORA.UC_UserControls
{
    /// <summary>
    /// Interaction logic for UC_ModuleConfigurationSFP.xaml
    /// </summary>
    public partial class UC_ModuleConfigurationSFP : System.Windows.Controls.UserControl
    {
        #region Variables

        /// <summary>
        /// Stays null until SetSharedVariables runs. The event handlers return early on null, but
        /// UC_updateModule uses it without a check.
        /// </summary>
        private SharedVariables sharedVariables;
        private string title;
        /// <summary>
        /// Indexes every per-module array of the shared state and the module_Configuration entries.
        /// </summary>
        private int moduleIndex;
        /// <summary>
        /// Besides being the data context, its IsPowerEnabled flag, which starts as true, decides
        /// whether UC_updateModule does anything.
        /// </summary>
        UC_ModuleConfiguration_ViewModel vm = new UC_ModuleConfiguration_ViewModel();
        #endregion

        #region Constructor

        public UC_ModuleConfigurationSFP()
        {
            InitializeComponent();
            DataContext = vm;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Hands the shared state, the module title and the module index to the control.
        /// </summary>
        public void SetSharedVariables(string Title, ref SharedVariables shared_Variables, int Moduleindex)
        {
            // Only the reference is stored. Call this before any handler or UC_updateModule is
            // used.
            sharedVariables = shared_Variables;
            moduleIndex = Moduleindex;
            title = Title;
            Lb_Title.Content = title;
        }


        #endregion

        #region Event Handlers

        private void rb_PowerMode(object sender, RoutedEventArgs e)
        {
            if (null == sharedVariables)
                return;
            if (!sharedVariables.statusConnection)
            {
                // With no connection the user gets a board message and no power rate is stored or
                // sent.
                sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection);
                return;
            }
            var rb = sender as RadioButton; // Tag "0, 1 or 2"
            // A sender that is not a RadioButton is ignored. Unlike the checkbox handlers, this
            // handler does not check the module's CheckModuleStatusModule flag.
            if (null == rb)
                return;
            // The Tag must parse as an integer. A non-numeric Tag makes int.Parse throw, and a
            // null Tag throws on ToString. Any number other than 0, 1 or 2 leaves powerRate as it
            // was, and that old rate is still sent below.
            switch (int.Parse(rb.Tag.ToString()))
            {
                case 0: sharedVariables.module_Configuration[moduleIndex].powerRate = QSFPPowerRate._3_15; break;
                case 1: sharedVariables.module_Configuration[moduleIndex].powerRate = QSFPPowerRate._3_33; break;
                case 2: sharedVariables.module_Configuration[moduleIndex].powerRate = QSFPPowerRate._3_45; break;
            }
            //So sharedVariables.powerRate[module.moduleIndex] can be set:
            #pragma warning disable 4014
            System.Threading.ThreadPool.QueueUserWorkItem(param =>
            {
                // The worker reads powerRate when it runs. If another choice is stored before it
                // starts, the newer rate is both reported and sent, once for each queued item.
                sharedVariables.SetBoardMessages("Set power mode " + sharedVariables.module_Configuration[moduleIndex].powerRate + " for module " + title);
                sharedVariables.msaManager.SetPower(moduleIndex, sharedVariables.module_Configuration[moduleIndex].powerRate);
            });
            #pragma warning restore 4014
        }


        private void cb_TXDisable_Click(object sender, RoutedEventArgs e)
        {   //user clicked TX disable, need to set it in the HW
            if (null == sharedVariables)
                return;
            if (!sharedVariables.statusConnection)
            {
                sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection);
                return;
            }

            if (sharedVariables.CheckModuleStatusModule[moduleIndex] == true) return;//there is a workerthread running this code

            // IsChecked is a nullable bool, so an indeterminate box is stored as false. The worker
            // reads the stored value when it runs, not when it is queued.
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

            // Same pattern as TX disable: RS0 is stored first, and then SFP_RS0 is queued to send
            // it.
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

        public void UC_updateModule()
        {
            // Both conditions are checked on the calling thread. The register work runs on a
            // thread-pool thread, so this method returns before any register is read.
            if (vm.IsPowerEnabled && sharedVariables.CheckModuleStatusModule[moduleIndex])
            {
#pragma warning disable 4014
                System.Threading.ThreadPool.QueueUserWorkItem(param =>
                {
                    ushort regAddr, regValue = 0;
                    using (ThreadsFinishedCounters w = new ThreadsFinishedCounters()) //have to be the firts one to put on the stack, so it trigger the event after all trsnasactions are done (the last ont to get out the stack)

                    {
                        regAddr = (ushort)AddressOffset.IXRORA_TX0_DISABLE_CONTROL_ADDR;
                        regValue = 0;
                        sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref regValue);
                        // Only a reading of exactly 1 counts as set. Each value is stored in the
                        // shared arrays and written back to the module through msaManager at once,
                        // before the next register is read.
                        sharedVariables.TXDisable[moduleIndex] = (regValue == 1);
                        sharedVariables.msaManager.SFP_TXDISABLE(sharedVariables.TXDisable[moduleIndex], moduleIndex);

                        regAddr = (ushort)AddressOffset.IXRORA_CTRL_REG0_4_ADDR;
                        regValue = 0;
                        sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref regValue);
                        sharedVariables.RS0[moduleIndex] = (regValue == 1);
                        sharedVariables.msaManager.SFP_RS0(sharedVariables.RS0[moduleIndex], moduleIndex);

                        regAddr = (ushort)AddressOffset.IXRORA_CTRL_REG0_5_ADDR;
                        regValue = 0;
                        sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref regValue);
                        sharedVariables.RS1[moduleIndex] = (regValue == 1);
                        sharedVariables.msaManager.SFP_RS1(sharedVariables.RS1[moduleIndex], moduleIndex);

                        // SFP Power
                        regAddr = (ushort)AddressOffset.IXRORA_POWER_0_SFP_POWER_CONTROL_ADDR;
                        ushort voltage = 0;
                        // The raw voltage reading is kept for the slider, which shows it divided
                        // by 100, so a reading of 330 shows as 3.30.
                        sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)moduleIndex, regAddr, ref voltage);


                        // Invoke blocks this worker until the UI thread has updated the controls.
                        // Exceptions there are swallowed, so the using block still ends normally.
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
                        }));
                    }
                    // The flag is cleared only after the using block has disposed the counter, so
                    // clicks stay ignored until all register accesses and the UI update are done.
                    // An exception from a register access before this point leaves the flag set.
                    sharedVariables.CheckModuleStatusModule[moduleIndex] = false;
                });
#pragma warning restore 4014
            }
        }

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
