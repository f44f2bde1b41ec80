/*
 * Shows one test channel's settings. SetSharedVariables stores the shared settings and the channel
 * index, then hands both to the embedded uC_BertCleanConf sub-panel from the XAML. Until it is
 * called, the fields keep their defaults (null and 0).
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Threading;
using ML;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using System.Windows.Media.Animation;
using System.Security;
using System.Windows.Interop;

namespace IXRORA.UC_UserControls
{
    /// <summary>
    /// Interaction logic for UC_ChannelConfiguration.xaml
    /// </summary>
    public partial class UC_ChannelConfiguration : UserControl
    {
        SharedVariables sharedVariables;
        private int qSFP_BertChannelIndex;
        private Channel_ConfigurationBits monitorchannelBits;
        private DispatcherOperation dispatcherOperation;
        public UC_ChannelConfiguration()
        {
            InitializeComponent();
        }
        public void SetSharedVariables(string Title, ref SharedVariables shared_Varaibles, int QSFP_BertChannelIndex)
        {
            sharedVariables = shared_Varaibles;
            qSFP_BertChannelIndex = QSFP_BertChannelIndex;

            // Passes the caller's ref argument, not the stored field, so the sub-panel receives
            // the caller's own variable.
            uC_BertCleanConf.Initialize(ref shared_Varaibles, qSFP_BertChannelIndex);
        }

        /// <summary>
        /// Returns the stored channel index unchanged, or 0 before SetSharedVariables.
        /// </summary>
        private int SelectModuleFromIndex()
        {
            return qSFP_BertChannelIndex;
        }
    }
}
