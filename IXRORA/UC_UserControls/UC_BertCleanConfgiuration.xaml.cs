/*
 * One channel's BERT settings inside UC_ChannelConfiguration: TX/RX pattern (0..4 = PRBS7..PRBS31),
 * TX/RX invert, amplitude, pre-/post-emphasis and CTLE (0..14). A change stores the value in
 * SharedVariables and sets ApplyChannelConfiguration; UpdateAll, on the monitor thread, serves that
 * flag and updateChannelFromHW, then refreshes the controls. Register units: amplitude in mV
 * (0..1000), emphasis in steps (0..31), patterns, invert (0/1) and CTLE as their indexes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRORA.UC_UserControls
{
    /// <summary>
    /// Interaction logic for UC_BertCleanConfgiuration.xaml
    /// </summary>
    public partial class UC_BertCleanConfgiuration : UserControl
    {
        private SharedVariables sharedVariables;
        private int channel;
        private bool isRefreshing; // true while UpdateControls sets the controls, so their events don't store back

        public UC_BertCleanConfgiuration()
        {
            InitializeComponent();
            string[] prbs = { "PRBS7", "PRBS9", "PRBS15", "PRBS23", "PRBS31" };
            cb_TXPattern.ItemsSource = prbs;
            cb_RXPattern.ItemsSource = prbs;
            cb_CTLE.ItemsSource = new[] { "0.67", "1.34", "2.01", "2.68", "3.35", "4.02", "4.69", "5.36", "6.03", "6.7", "7.37", "8.04", "8.7", "9.38", "10" };
        }

        public void Initialize(ref SharedVariables shared_Variables, int Channel)
        {
            sharedVariables = shared_Variables;
            channel = Channel;
            UpdateControls();
        }

        /// <summary>
        /// Writes on ApplyChannelConfiguration: amplitude and emphasis only when they differ from
        /// their applied copy; patterns, inverts and CTLE have no applied copy, so each one that is
        /// set (not -1) is written every time. Reads all registers back on updateChannelFromHW.
        /// </summary>
        public void UpdateAll()
        {
            SharedVariables sv = sharedVariables;
            if (null == sv)
                return;
            if (sv.ApplyChannelConfiguration[channel])
            {
                sv.ApplyChannelConfiguration[channel] = false; // cleared first, so a change made meanwhile is served next time
                WriteIfSet(AddressOffset.IXRORA_BERT_TX_PATTERN_ADDR, sv.txPattern[channel]);
                WriteIfSet(AddressOffset.IXRORA_BERT_RX_PATTERN_ADDR, sv.rxPattern[channel]);
                WriteIfSet(AddressOffset.IXRORA_BERT_TX_INVERT_ADDR, sv.txInvert[channel]);
                WriteIfSet(AddressOffset.IXRORA_BERT_RX_INVERT_ADDR, sv.rxInvert[channel]);
                WriteIfSet(AddressOffset.IXRORA_BERT_CTLE_ADDR, sv.dfeValue[channel]);
                WriteIfChanged(AddressOffset.IXRORA_BERT_AMPLITUDE_ADDR, sv.amplitudeVal, sv.amplitudeValApplied);
                WriteIfChanged(AddressOffset.IXRORA_BERT_PRE_EMPHASIS_ADDR, sv.preEmphasisVal, sv.preEmphasisValApplied);
                WriteIfChanged(AddressOffset.IXRORA_BERT_POST_EMPHASIS_ADDR, sv.postEmphasisVal, sv.postEmphasisValApplied);
            }
            if (sv.updateChannelFromHW[channel])
            {
                sv.updateChannelFromHW[channel] = false;
                sv.txPattern[channel] = Read(AddressOffset.IXRORA_BERT_TX_PATTERN_ADDR);
                sv.rxPattern[channel] = Read(AddressOffset.IXRORA_BERT_RX_PATTERN_ADDR);
                sv.txInvert[channel] = Read(AddressOffset.IXRORA_BERT_TX_INVERT_ADDR);
                sv.rxInvert[channel] = Read(AddressOffset.IXRORA_BERT_RX_INVERT_ADDR);
                sv.dfeValue[channel] = Read(AddressOffset.IXRORA_BERT_CTLE_ADDR);
                sv.amplitudeVal[channel] = sv.amplitudeValApplied[channel] = Read(AddressOffset.IXRORA_BERT_AMPLITUDE_ADDR);
                sv.preEmphasisVal[channel] = sv.preEmphasisValApplied[channel] = Read(AddressOffset.IXRORA_BERT_PRE_EMPHASIS_ADDR);
                sv.postEmphasisVal[channel] = sv.postEmphasisValApplied[channel] = Read(AddressOffset.IXRORA_BERT_POST_EMPHASIS_ADDR);
            }
            UpdateControls();
        }

        private void WriteIfSet(AddressOffset address, int value)
        {
            if (value < 0)
                return;
            ushort data = (ushort)value;
            sharedVariables.wrapper.AccessBoardRegister(1, (ushort)channel, (ushort)address, ref data);
        }

        private void WriteIfChanged(AddressOffset address, double[] values, double[] applied)
        {
            if (values[channel] == applied[channel])
                return;
            ushort data = (ushort)Math.Round(values[channel]);
            sharedVariables.wrapper.AccessBoardRegister(1, (ushort)channel, (ushort)address, ref data);
            applied[channel] = values[channel];
        }

        private int Read(AddressOffset address)
        {
            ushort data = 0;
            sharedVariables.wrapper.AccessBoardRegister(Wrapper.READ_REGISTER, (ushort)channel, (ushort)address, ref data);
            return data;
        }

        private void UpdateControls()
        {
            SharedVariables sv = sharedVariables;
            Dispatcher.Invoke(new Action(delegate
            {
                isRefreshing = true;
                try
                {
                    Show(cb_TXPattern, sv.txPattern[channel]);
                    Show(cb_RXPattern, sv.rxPattern[channel]);
                    Show(cb_CTLE, sv.dfeValue[channel]);
                    cb_TXInvert.IsChecked = sv.txInvert[channel] == 1;
                    cb_RXInvert.IsChecked = sv.rxInvert[channel] == 1;
                    sl_Amplitude.Value = sv.amplitudeVal[channel];
                    sl_PreEmphasis.Value = sv.preEmphasisVal[channel];
                    sl_PostEmphasis.Value = sv.postEmphasisVal[channel];
                }
                finally
                {
                    isRefreshing = false;
                }
            }));
        }

        // A value the list does not hold (-1, or e.g. a pattern this panel does not offer) shows no selection.
        private static void Show(ComboBox comboBox, int value)
        {
            comboBox.SelectedIndex = value < comboBox.Items.Count ? value : -1;
        }

        private void Setting_Changed(object sender, RoutedEventArgs e)
        {
            if (null == sharedVariables || isRefreshing)
                return;
            if (sender == cb_TXPattern)
                sharedVariables.txPattern[channel] = cb_TXPattern.SelectedIndex;
            else if (sender == cb_RXPattern)
                sharedVariables.rxPattern[channel] = cb_RXPattern.SelectedIndex;
            else if (sender == cb_TXInvert)
                sharedVariables.txInvert[channel] = cb_TXInvert.IsChecked == true ? 1 : 0;
            else if (sender == cb_RXInvert)
                sharedVariables.rxInvert[channel] = cb_RXInvert.IsChecked == true ? 1 : 0;
            else if (sender == sl_Amplitude)
                sharedVariables.amplitudeVal[channel] = sl_Amplitude.Value;
            else if (sender == sl_PreEmphasis)
                sharedVariables.preEmphasisVal[channel] = sl_PreEmphasis.Value;
            else if (sender == sl_PostEmphasis)
                sharedVariables.postEmphasisVal[channel] = sl_PostEmphasis.Value;
            else if (sender == cb_CTLE)
                sharedVariables.dfeValue[channel] = cb_CTLE.SelectedIndex;
            sharedVariables.ApplyChannelConfiguration[channel] = true;
        }
    }
}
