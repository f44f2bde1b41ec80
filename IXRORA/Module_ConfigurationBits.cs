/*
 * Plain structs for module and channel configuration and monitoring. The structs of BITS fields
 * hold one mask per flag, and the _status structs hold the matching bool or int values, so a
 * register value ANDed with a mask field gives the bool for the same-named status field.
 * Monitor_ChannelBits_status also carries BertTX, BertRX, LOS and LOSync, which have no mask in
 * Monitor_ChannelBits.
 */
namespace IXRORA
{
    public struct Module_Configuration_status
    {
        public QSFPPowerRate powerRate;
        public bool cb_TXDisable, cb_RS0, cb_RS1;
    }

    public struct Channel_ConfigurationBits_status
    {
        public bool TxDis;
        public bool TxSqDis;
        public bool TxCDR;
        public bool TxAdaptEq;
        public bool RxOutDis;
        public bool RxSqDis;
        public bool RxCDR;
        public int TX_Input_Equalization;
        public int RX_Output_Emphasis;
    }

    public struct Channel_ConfigurationBits
    {
        public BITS TxDis, TxSqDis, TxCDR, TxAdaptEq, RxOutDis, RxSqDis, RxCDR;
        /// <summary>
        /// These are typed as BITS like the flags above, while Channel_ConfigurationBits_status
        /// holds the corresponding values as ints.
        /// </summary>
        public BITS TXInputEqu_StartingBits ,RXOutputEmp_StartingBits ;
    }

    public struct Monitor_ChannelBits
    {
        public BITS TXHighAlarm, TXLowAlarm, TXHighWarning, TXLowWarning, RXHighAlarm, RXLowAlarm, RXHighWarning, RXLowWarning;
        public BITS TXLOS, RXLOS, TXLOL, RXLOL;
    }
    public struct Monitor_ChannelBits_status
    {
        public bool TxHighAlarm, TxLowAlarm, TxHighWarning, TxLowWarning, RxHighAlarm, RxLowAlarm, RxHighWarning, RxLowWarning, TXLOS, RXLOS, TXLOL, RXLOL,BertTX,BertRX,LOS,LOSync;
    }
    public struct Module_MonitorBits
    {
        /// <summary>
        /// These fields are spelled Alram, whereas SFP_Module_MonitorBits uses Alarm, so code
        /// pairing the two must match each spelling exactly.
        /// </summary>
        public BITS TempHighAlram, TempLowAlram, TempHighWarning, TempLowWarning, VCCHighAlram, VCCLowAlram, VCCHighWarning, VCCLowWarning;
    }
    public struct SFP_Monitor_ChannelBits
    {
        public BITS TXLOS, RXLOS, TXLOL, RXLOL;
    }
    public struct SFP_Module_MonitorBits
    {
        public BITS TempHighAlarm, TempLowAlarm, TempHighWarning, TempLowWarning, VCCHighAlarm, VCCLowAlarm, VCCHighWarning, VCCLowWarning ,
            TXHighAlarm, TXLowAlarm, TXHighWarning, TXLowWarning, RXHighAlarm, RXLowAlarm, RXHighWarning, RXLowWarning,
            IbiasHighAlarm,IbiasLowAlarm,IbiasHighWarning,IbiasLowWarning;
    }
}
