/*
 * Shows live monitoring data for one SFP module slot in a user control. SetSharedVariables binds
 * the control to a shared state object and a module index and builds the bit map for the alarm and
 * warning flags; until it runs, CheckMonitorStatus does nothing. CheckMonitorStatus polls the
 * presence, fault and loss lines, board temperature and supply current. For a present module it
 * also reads diagnostics, identity text and four flag registers, and writes everything into the
 * shared status entry for this index. It then hands RefreshDisplay to the control's dispatcher,
 * which paints labels and indicator ellipses from that entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Microsoft.Win32;
using ML;

namespace IXRORA.UC_UserControls
{
    /// <summary>
    /// Interaction logic for UC_ModuleMonitorSFP.xaml
    /// </summary>
    public partial class UC_ModuleMonitorSFP : UserControl
    {
        /// <summary>
        /// Holds the connection flag, the hardware managers and the per-module status array. It
        /// stays null until SetSharedVariables runs, and while it is null CheckMonitorStatus
        /// returns at once.
        /// </summary>
        private SharedVariables sharedVariables;
        private string title;
        /// <summary>
        /// Slot index, used both to index SFP_module_status and as the module argument of every
        /// hardware read.
        /// </summary>
        private int moduleIndex;
        /// <summary>
        /// Gives each flag its bit inside the register that CheckMonitorStatus reads for it.
        /// </summary>
        private SFP_Module_MonitorBits SFPmoduleBits;
        /// <summary>
        /// Clears the readouts and lights so the control looks neutral before any module is bound.
        /// </summary>
        public UC_ModuleMonitorSFP()
        {
            InitializeComponent();
            RestControles();
        }
        /// <summary>
        /// Binds the control to a slot. Call this before CheckMonitorStatus or RefreshDisplay,
        /// because RefreshDisplay reads sharedVariables without a null check.
        /// </summary>
        public void SetSharedVariables(string Title, ref SharedVariables shared_Variables, int ModuleIndex)
        {
            title = Title;
            sharedVariables = shared_Variables;
            moduleIndex = ModuleIndex;
            SFPmoduleBits = new SFP_Module_MonitorBits();
            InitializeSFPBits();
            Lb_Title.Content = title;
        }
        /// <summary>
        /// The alarm and warning flags of one quantity share a bit number because they come from
        /// different registers. 0x70 and 0x74 hold temperature in bits 7 and 6, VCC in 5 and 4,
        /// bias in 3 and 2, and TX power in 1 and 0. 0x71 and 0x75 hold RX power in bits 7 and 6.
        /// Changing a bit here changes what the matching Check method tests.
        /// </summary>
        private void InitializeSFPBits()
        {
            SFPmoduleBits = new SFP_Module_MonitorBits();
            SFPmoduleBits.TempHighAlarm = BITS.BIT7;
            SFPmoduleBits.TempLowAlarm = BITS.BIT6;
            SFPmoduleBits.TempHighWarning = BITS.BIT7;
            SFPmoduleBits.TempLowWarning = BITS.BIT6;
            SFPmoduleBits.VCCHighAlarm = BITS.BIT5;
            SFPmoduleBits.VCCLowAlarm = BITS.BIT4;
            SFPmoduleBits.VCCHighWarning = BITS.BIT5;
            SFPmoduleBits.VCCLowWarning = BITS.BIT4;
            SFPmoduleBits.TXHighAlarm = BITS.BIT1;
            SFPmoduleBits.TXLowAlarm = BITS.BIT0;
            SFPmoduleBits.TXHighWarning = BITS.BIT1;
            SFPmoduleBits.TXLowWarning = BITS.BIT0;
            SFPmoduleBits.IbiasHighAlarm = BITS.BIT3;
            SFPmoduleBits.IbiasLowAlarm = BITS.BIT2;
            SFPmoduleBits.IbiasHighWarning = BITS.BIT3;
            SFPmoduleBits.IbiasLowWarning = BITS.BIT2;
            SFPmoduleBits.RXHighAlarm = BITS.BIT7;
            SFPmoduleBits.RXLowAlarm = BITS.BIT6;
            SFPmoduleBits.RXHighWarning = BITS.BIT7;
            SFPmoduleBits.RXLowWarning = BITS.BIT6;
        }
        /// <summary>
        /// Sets the readout labels to zero and the identity boxes to empty. It turns every Ellipse
        /// among the control's logical children to the neutral colour, then overrides the presence
        /// light with the false colour.
        /// </summary>
        public void RestControles()
        {
            lb_Temp.Content = "0°C";
            lb_VCC_Voltage.Content = "0 V";
            lb_TXPwr.Content = "0";
            lb_RXPwr.Content = "0";
            tb_QSFPPN.Text = "";
            tb_QSFPSN.Text = "";
            foreach (Ellipse e in Extensions.GetLogicalChildCollection<Ellipse>(this))
            {
                e.Fill = Enumerations.statusNeutral;
            }
            l_ModulePresent.Fill = Enumerations.statusFalse;
        }
        /// <summary>
        /// Polls the hardware for this slot and stores the results in
        /// SFP_module_status[moduleIndex]. With no shared state it returns silently. With no
        /// connection it posts ErrorConnection and returns without touching the status entry or the
        /// display. Presence, TX fault, RX loss, board temperature and current are read on every
        /// call. Module readings and flags are read only while the module reports present, so an
        /// absent module keeps its last stored values.
        /// </summary>
        public void CheckMonitorStatus()
        {
            if (sharedVariables == null) return;
            if (!sharedVariables.statusConnection)
            {
                sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true, false);
                return;
            }
            // Register and Data are reused for each of the four flag register reads below.
            UInt16 Register = 0;
            UInt16 Data = 0;
            sharedVariables.SFP_module_status[moduleIndex].ModulePresent = sharedVariables.msaManager.IsModulePresent(moduleIndex);
            sharedVariables.SFP_module_status[moduleIndex].TxFault = sharedVariables.msaManager.IsTxFault(moduleIndex);
            sharedVariables.SFP_module_status[moduleIndex].RxLos = sharedVariables.msaManager.IsRxLos(moduleIndex);
            sharedVariables.SFP_module_status[moduleIndex].BoardTemp = sharedVariables.wrapper.TempRead(moduleIndex);
            double VCC_Current = 0;
            sharedVariables.wrapper.SFP_GetCurrent_sens(moduleIndex, ref VCC_Current);
            sharedVariables.SFP_module_status[moduleIndex].VCC_Current = VCC_Current;
            if (sharedVariables.SFP_module_status[moduleIndex].ModulePresent)
            {
                // One scratch variable carries each ref reading into its status field before the
                // next read reuses it.
                double Value=0;
                sharedVariables.msaManager.SFP_GetVCC(moduleIndex,ref Value);
                sharedVariables.SFP_module_status[moduleIndex].VCC_Voltage = Value;
                sharedVariables.msaManager.SFP_Get_temperature(moduleIndex, ref Value);
                sharedVariables.SFP_module_status[moduleIndex].Temp = Value;
                // Each identity string is 16 bytes long: the part number spans offsets 40 to 55
                // and the serial number spans 68 to 83.
                sharedVariables.SFP_module_status[moduleIndex].PartNumber = ReadIdentityText(40, 16);
                sharedVariables.SFP_module_status[moduleIndex].SerialNumber = ReadIdentityText(68, 16);
                // When PowerUnit is 0, the raw power readings are stored. Any other value stores
                // 10·log10 of the reading: a raw 0.5 becomes about -3.01 and a raw 2 about 3.01.
                // Math.Log10 gives negative infinity for 0 and NaN for a negative reading.
                if (sharedVariables.PowerUnit == 0)
                {
                    sharedVariables.msaManager.SFP_Get_TX_Power(moduleIndex, ref Value);
                    sharedVariables.SFP_module_status[moduleIndex].TX_Power = Value;
                    sharedVariables.msaManager.SFP_Get_RX_Power(moduleIndex, ref Value);
                    sharedVariables.SFP_module_status[moduleIndex].RX_Power = Value;
                }
                else
                {
                    sharedVariables.msaManager.SFP_Get_TX_Power(moduleIndex, ref Value);
                    sharedVariables.SFP_module_status[moduleIndex].TX_Power = 10*Math.Log10(Value);
                    sharedVariables.msaManager.SFP_Get_RX_Power(moduleIndex, ref Value);
                    sharedVariables.SFP_module_status[moduleIndex].RX_Power = 10*Math.Log10(Value);
                }
                sharedVariables.msaManager.SFP_Get_bias_Curr(moduleIndex, ref Value);
                sharedVariables.SFP_module_status[moduleIndex].TX_Ibias = Value;

                // Register 0x70 on the second address holds the alarm flags for temperature, VCC,
                // TX power and bias.
                Register = 0x70;
                sharedVariables.msaManager.SFP_GetRegister(Register, moduleIndex, ref Data, SFPI2CAddress.SecondAddress);
                sharedVariables.SFP_module_status[moduleIndex].TempHighAlarm = CheckTempHighAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].TempLowAlarm = CheckTempLowAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].VCCHighAlarm = CheckVCCHighAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].VCCLowAlarm = CheckVCCLowAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].TXHighAlarm = CheckPowerTXHighAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].TXLowAlarm = CheckPowerTXLowAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].IbiasHighAlarm = CheckIbiasHighAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].IbiasLowAlarm = CheckIbiasLowAlarm(Data);

                // 0x71 supplies only the RX power alarm pair.
                Register = 0x71;
                sharedVariables.msaManager.SFP_GetRegister(Register, moduleIndex, ref Data, SFPI2CAddress.SecondAddress);
                sharedVariables.SFP_module_status[moduleIndex].RXHighAlarm = CheckPowerRXHighAlarm(Data);
                sharedVariables.SFP_module_status[moduleIndex].RXLowAlarm = CheckPowerRXLowAlarm(Data);

                // 0x74 repeats 0x70's bit layout for warnings, which is why the same bit numbers
                // serve both.
                Register = 0x74;
                sharedVariables.msaManager.SFP_GetRegister(Register, moduleIndex, ref Data, SFPI2CAddress.SecondAddress);
                sharedVariables.SFP_module_status[moduleIndex].TempHighWarning = CheckTempHighWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].TempLowWarning = CheckTempLowWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].VCCHighWarning = CheckVCCHighWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].VCCLowWarning = CheckVCCLowWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].TXHighWarning = CheckPowerTXHighWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].TXLowWarning = CheckPowerTXLowWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].IbiasHighWarning = CheckIbiasHighWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].IbiasLowWarning = CheckIbiasLowWarning(Data);

                // 0x75 repeats 0x71's layout for the RX power warnings.
                Register = 0x75;
                sharedVariables.msaManager.SFP_GetRegister(Register, moduleIndex, ref Data, SFPI2CAddress.SecondAddress);
                sharedVariables.SFP_module_status[moduleIndex].RXHighWarning = CheckPowerRXHighWarning(Data);
                sharedVariables.SFP_module_status[moduleIndex].RXLowWarning = CheckPowerRXLowWarning(Data);
            }
            // Dispatcher.Invoke runs RefreshDisplay on the control's UI thread and blocks until it
            // finishes. This lets the method be called from a worker thread while the controls are
            // still touched only by their own thread.
            this.Dispatcher.Invoke(() => RefreshDisplay());
        }
        /// <summary>
        /// Reads length ASCII bytes of the module's identity (A0h) from start, trimmed (SFF-8472).
        /// </summary>
        private string ReadIdentityText(ushort start, int length)
        {
            UInt16 Data = 0;
            char[] text = new char[length];
            // Reads one register per byte from the first address and casts each 16-bit Data
            // straight to a char.
            for (int i = 0; i < length; i++)
            {
                sharedVariables.msaManager.SFP_GetRegister((ushort)(start + i), moduleIndex, ref Data, SFPI2CAddress.FirstAddress);
                text[i] = (char)Data;
            }
            // Trim removes padding on both ends, so a field made only of spaces becomes an empty
            // string.
            return new string(text).Trim();
        }
        /// <summary>
        /// Paints the control from SFP_module_status[moduleIndex]. For an absent module it first
        /// resets the control. It still updates the presence, fault and loss lights and the board
        /// readings, because those are polled regardless of presence.
        /// </summary>
        public void RefreshDisplay()
        {
            if (!sharedVariables.SFP_module_status[moduleIndex].ModulePresent)
                RestControles();
            // Status
            l_ModulePresent.Fill = (sharedVariables.SFP_module_status[moduleIndex].ModulePresent) ? Enumerations.statusTrue : Enumerations.statusFalse;
            // TX fault and RX loss show the false colour when active and neutral otherwise. The
            // presence light switches between the true and false colours instead.
            l_TxFault.Fill = (sharedVariables.SFP_module_status[moduleIndex].TxFault) ? Enumerations.statusFalse : Enumerations.statusNeutral;
            l_RxLos.Fill = (sharedVariables.SFP_module_status[moduleIndex].RxLos) ? Enumerations.statusFalse : Enumerations.statusNeutral;
            // The int cast truncates board temperature toward zero, so 41.8 shows as 41°C. Current
            // is printed without a format.
            lb_BoardTemp.Content = ((int)sharedVariables.SFP_module_status[moduleIndex].BoardTemp).ToString() + "°C";
            lb_Current.Content = (sharedVariables.SFP_module_status[moduleIndex].VCC_Current).ToString() + " mA";
            // Module readings and the twenty flag lights are refreshed only for a present module.
            // Otherwise the values and neutral lights left by RestControles remain.
            if (sharedVariables.SFP_module_status[moduleIndex].ModulePresent)
            {
                // Module temperature is truncated like the board value; voltage, powers and bias
                // show two decimals.
                lb_Temp.Content = ((int)sharedVariables.SFP_module_status[moduleIndex].Temp).ToString() + "°C";
                lb_VCC_Voltage.Content = (sharedVariables.SFP_module_status[moduleIndex].VCC_Voltage).ToString("0.00") + " V";
                lb_TXPwr.Content = (sharedVariables.SFP_module_status[moduleIndex].TX_Power).ToString("0.00");
                lb_RXPwr.Content = (sharedVariables.SFP_module_status[moduleIndex].RX_Power).ToString("0.00");
                lb_Ibias.Content = (sharedVariables.SFP_module_status[moduleIndex].TX_Ibias).ToString("0.00");
                tb_QSFPSN.Text = sharedVariables.SFP_module_status[moduleIndex].SerialNumber;
                tb_QSFPPN.Text = sharedVariables.SFP_module_status[moduleIndex].PartNumber;

                // Alarm
                l_TempHighAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].TempHighAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_TempLowAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].TempLowAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_TempHighWaring.Fill = (sharedVariables.SFP_module_status[moduleIndex].TempHighWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_TempLowWaring.Fill = (sharedVariables.SFP_module_status[moduleIndex].TempLowWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_VccHighAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].VCCHighAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_VccLowAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].VCCLowAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_VccHighWaring.Fill = (sharedVariables.SFP_module_status[moduleIndex].VCCHighWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_VccLowWaring.Fill = (sharedVariables.SFP_module_status[moduleIndex].VCCLowWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_TXPwrHighAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].TXHighAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_TXPwrLowAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].TXLowAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_TXPwrHighWarning.Fill = (sharedVariables.SFP_module_status[moduleIndex].TXHighWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_TXPwrLowWarning.Fill = (sharedVariables.SFP_module_status[moduleIndex].TXLowWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_RXPwrHighAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].RXHighAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_RXPwrLowAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].RXLowAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_RXPwrHighWarning.Fill = (sharedVariables.SFP_module_status[moduleIndex].RXHighWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_RXPwrLowWarning.Fill = (sharedVariables.SFP_module_status[moduleIndex].RXLowWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_IbiasHighAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].IbiasHighAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_IbiasLowAlarm.Fill = (sharedVariables.SFP_module_status[moduleIndex].IbiasLowAlarm) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_IbiasHighWarning.Fill = (sharedVariables.SFP_module_status[moduleIndex].IbiasHighWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;
                l_IbiasLowWarning.Fill = (sharedVariables.SFP_module_status[moduleIndex].IbiasLowWarning) ? Enumerations.statusQSFPOn : Enumerations.statusQSFPOFF;

            }
        }
        /// <summary>
        /// Each Check method tests one bit of a flag register value through IsBitSet, taking the
        /// bit number from SFPmoduleBits. Data must come from the register that holds that flag.
        /// </summary>
        public bool CheckTempHighAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TempHighAlarm));
        }
        public bool CheckTempLowAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TempLowAlarm));
        }
        /// <summary>
        /// Warning checks test the same bits as the alarm checks; only the register passed in
        /// differs.
        /// </summary>
        public bool CheckTempHighWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TempHighWarning));
        }
        public bool CheckTempLowWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TempLowWarning));
        }
        /// <summary>
        /// TX power flags sit in bits 1 and 0 of 0x70 and 0x74.
        /// </summary>
        private bool CheckPowerTXHighAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TXHighAlarm));
        }
        /// <summary>
        /// RX power flags use bits 7 and 6 of 0x71 and 0x75. Passing 0x70 data here would return
        /// the temperature flags instead.
        /// </summary>
        private bool CheckPowerRXHighAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.RXHighAlarm));
        }
        private bool CheckPowerTXLowAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TXLowAlarm));
        }
        private bool CheckPowerRXLowAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.RXLowAlarm));
        }
        private bool CheckPowerTXHighWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TXHighWarning));
        }
        private bool CheckPowerRXHighWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.RXHighWarning));
        }
        private bool CheckPowerTXLowWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.TXLowWarning));
        }
        private bool CheckPowerRXLowWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.RXLowWarning));
        }
        /// <summary>
        /// VCC flags use bits 5 and 4 of 0x70 and 0x74.
        /// </summary>
        public bool CheckVCCHighAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.VCCHighAlarm));
        }
        public bool CheckVCCLowAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.VCCLowAlarm));
        }
        public bool CheckVCCHighWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.VCCHighWarning));
        }
        public bool CheckVCCLowWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.VCCLowWarning));
        }

        /// <summary>
        /// Bias current flags use bits 3 and 2 of 0x70 and 0x74.
        /// </summary>
        private bool CheckIbiasHighAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.IbiasHighAlarm));
        }
        private bool CheckIbiasLowAlarm(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.IbiasLowAlarm));
        }
        private bool CheckIbiasHighWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.IbiasHighWarning));
        }
        private bool CheckIbiasLowWarning(UInt16 Data)
        {
            return (sharedVariables.msaManager.IsBitSet(Data, SFPmoduleBits.IbiasLowWarning));
        }
    }
}
