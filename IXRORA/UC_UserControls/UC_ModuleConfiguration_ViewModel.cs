using System;

namespace IXRORA.UC_UserControls
{
    /// <summary>
    /// ViewModel of the module configuration user controls
    /// (SFP voltage, power state, clock deviation and CDR loop bandwidth)
    /// </summary>
    public class UC_ModuleConfiguration_ViewModel : BaseCloneableBindable
    {
        private double sfpVoltage = 3.30;
        private bool powerEnabled = true;

        /// <summary>
        /// Get/Set the current SFP voltage.
        /// </summary>
        public double SFP_Set_Voltage
        {
            get { return sfpVoltage; }
            set
            {
                sfpVoltage = Math.Round(value, 2); //2 decimals
                OnPropertyChanged("SFP_Set_Voltage");
            }
        }

        public bool IsPowerEnabled
        {
            get { return powerEnabled; }
            set { powerEnabled = value; base.OnPropertyChanged("IsPowerEnabled");}
        }
        public long ClockDeviationPPM { get; set; }

        public ushort CDR_LBW { get; set; }
    }
}
