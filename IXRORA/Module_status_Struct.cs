/*
 * Two plain status snapshots, one general and one for SFP modules, each holding presence, fault
 * and loss flags, measured values as doubles and alarm and warning flags. The SFP snapshot also
 * carries serial and part number strings.
 */
namespace IXRORA
{
    public struct Module_status
    {
        /// <summary>
        /// Keeping LastModulePresent beside ModulePresent lets a caller compare the two to see a
        /// change in presence; both default to false in a new struct.
        /// </summary>
        public bool ModulePresent, LastModulePresent;
        public bool TxFault;
        public bool RxLos;
        public bool TxDisable;
        public bool RS0;
        public bool RS1;
        public double bertTemp;
        public double VCC1_Current;
        public bool TempHighAlram, TempLowAlram, TempHighWarning, TempLowWarning, VCCHighAlram, VCCLowAlram, VCCHighWarning, VCCLowWarning;
    }
    public struct SFP_Module_status
    {
        public bool ModulePresent, LastModulePresent;
        public bool TxFault;
        public bool RxLos;
        public double BoardTemp;
        public double Temp;
        public double VCC_Voltage;
        public double VCC_Current;
        public double TX_Power;
        public double RX_Power;
        public double TX_Ibias;
        public bool TempHighAlarm, TempLowAlarm, TempHighWarning, TempLowWarning, VCCHighAlarm, VCCLowAlarm, VCCHighWarning, VCCLowWarning;
        public bool TXHighAlarm, TXLowAlarm, TXHighWarning, TXLowWarning, RXHighAlarm, RXLowAlarm, RXHighWarning, RXLowWarning;
        public bool IbiasHighAlarm, IbiasLowAlarm, IbiasHighWarning, IbiasLowWarning;
        /// <summary>
        /// As struct fields these strings default to null until assigned.
        /// </summary>
        public string SerialNumber;
        public string PartNumber;
    }
}
