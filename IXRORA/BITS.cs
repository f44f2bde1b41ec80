/*
 * Declares the namespace's shared enumerations: monitor and message identifiers, byte-typed module
 * identification codes, board revision choices, one mask per bit of a 32-bit word, and assorted
 * mode selectors. There is no logic here. Members without explicit values take consecutive
 * integers from zero in declaration order, so those values change if members are inserted or
 * reordered.
 */
using System;


namespace IXRORA
{
    /// <summary>
    /// Members number from 0 in listed order, so M_ClockIn is 0, M_ErrorIns is 16 and M_Amplitude,
    /// the last, is 36; code that stores or compares these as integers depends on that order.
    /// </summary>
    public enum MonitorEnum
    {
        M_ClockIn, M_LineRate, M_ClockOut, M_TX_enable, M_RX_enable,
        M_TXpattern, M_CustomPattern, M_TXPattern_length, M_TXinvert, M_OutputLevel, M_RXpattern, M_RXinvert, M_RXPatternLength, M_PatternLock,M_PreEmphasis,M_PostEmphasis,
        M_ErrorIns, M_RXDFEValue, M_BERTimer,M_BERPhase, M_BERVerticalOffset, M_PhaseSkew, M_PMFreq, M_PMAmp, M_PMRJ, M_AMRJ, M_HWTXInvert,M_HWRXInvert,M_CustomPatternMSB, M_InternalLoopBackStatus, M_ReferenceClockoutValue, M_InnerAmplitude,M_PRE_Coding,M_GrayMapping,M_FEC,M_TXMode,M_Amplitude
    }
    public enum MonitorSelection
    {
        MainMonitor, Configuration
    }
    /// <summary>
    /// Byte as the underlying type lets a raw byte be cast directly, and a byte with no named
    /// member still casts, leaving an unnamed value.
    /// </summary>
    public enum Connector : Byte
    {
        Unknown = 0,
        SC,
        FC_Style_1,
        FC_Style_2,
        BNC_TNC,
        FC_coax_headers,
        Fiberjack,
        LC,
        MT_RJ,
        MU,
        SG,
        Optical_Pigtail,
        MPO,
        Reserved,
        /// <summary>
        /// Numbering restarts here: the names above count up from Unknown = 0, so SC is 1 and
        /// Reserved is 0x0D, and the next three follow at 0x21, 0x22 and 0x23.
        /// </summary>
        HSSDC_II = 0x20,
        Copper_pigtail,
        RJ45,
        No_separable_connector,
        Vendor_specific = 0x80
    }
    /// <summary>
    /// Every member is a multiple of 0x10, so only bytes whose low four bits are zero match a name;
    /// 0x42, for example, casts to an unnamed value, not DFB_1310nm.
    /// </summary>
    public enum DeviceTechnology : Byte
    {
        VCSEL_850nm = 0,
        VCSEL_1310nm = 0x10,
        VCSEL_1550nm = 0x20,
        FP_1310nm = 0x30,
        DFB_1310nm = 0x40,
        DFB_1550nm = 0x50,
        EML_1310nm = 0x60,
        EML_1550nm = 0x70,
        Copper_or_others = 0x80,
        DFB_1490nm = 0x90,
        Copper_Cable_Unequalized = 0xA0,
        Copper_Cable_Passive_Equalized = 0xB0,
        Copper_Cable_near_and_far_end_equalizers = 0xC0,
        Copper_Cable_far_end_equalizers = 0XD0,
        Copper_Cables_near_end_equalizer = 0XE0,
        Reserved = 0XF0
    }
    /// <summary>
    /// Values count up from Unspecified = 0, so NRZ is 3 and Reserved is 7.
    /// </summary>
    public enum EncodingValues : Byte
    {
        Unspecified = 0,
        _8B10B,
        _4B5B,
        NRZ,
        SONET_Scrambled,
        _64B66B,
        Manchester,
        Reserved
    }
    
    public enum ML39B_EQLRevision
    {
        noHV, HV,NoEQl
    }
    public enum ML39B_NoEQLRevision
    {
        clean, Jit
    }
    public enum ML39Brv2Revision
    {
        clean, Jit,EQL_NoHV,EQL_HV
    }
    public enum ML4039EVBRev_Revision
    {
        EVBrevA , EVBrevB
    }
    public enum ML09A_Revision
    {
        noHV_jit,HV,Jit,HV_Jit
    }
    public enum ML09A_BoardRevision
    {
        revA, revB
    }
    public enum ML4139_Revision
    {
        OldRev,revC
    }
    public enum ML4319_Revision
    {
        clean, jit ,cleanANDJit
    }

    public enum SerialNumberVersion
    {
        old,New
    }

    


    public enum EyeMode_ML4004
    {
        Pam4, NRZ
    }
    public enum EQLRevision
    {
        revA, revB
    }


    public enum ClockOut_Type
    {
        Clock_A, Clock_B
    }
    public enum ClockOut_MonitorSetting
    {
        LPCDR_Ref, TXPLL, CDR
    }
    public enum ClockOut_CDRRate
    {
        Data_Rate_Over_8, Data_Rate_Over_16, Data_Rate_Over_32, Data_Rate_Over_64, Data_Rate_Over_128, Data_Rate_Over_256
    }
    /// <summary>
    /// Values are implicit and follow declaration order across all the grouped lines, so appending
    /// a message keeps existing values while inserting one shifts every later value.
    /// </summary>
    public enum BoardMessages
    {
        Connected, Connecting, Loading, Disconnected, Disconnecting,
        ErrorConnection, UnexpectedError, HwSync,

        ErrorInput, BoardRestting, BoardReset, ErrorInBoardConfig,ConnectionLost,

        ClockInput, BitRateNotApplied,BitRate,

        PatternGenerator, UserPattern, UserPatterNotApplied,
        TXInvert,

        PatternChecker, TryingToLock,
        AmpModulation, PreEmphasis, PostEmphasis, AligningSkew, AlignmentDone, PM, PMError, PMRJ, AM, AMRJ,

        StartBER, BERTest, BERTestDone, BERSuccess, BERFailed, PatternSyncProblem,
        PhaseSkew, RxSignalSkew, CheckerNotSet,

        FullSweepError, FullSweepStart, FullSweepEnd, InsertErrorContinuous, InsertOneBitError, InsertErrorOnce, InsertOneBitErrorOnce,
        BathtubScan ,BathtubScanDone,BathtubError,EyeScan,EyeScanDone,DualDiracError,


        TXOFF,LostConnection,SaveConfiguration,LoadConfiguration

        , InterpolatorStep, HistogramScan, HistogramScanDone, SignalToNoiseRatioScan, SignalToNoiseRatioScanDone, ApplyLineRate,LineRateApplied, SJcalibrationRequired,UserPatterInvalid,InvalidLineRate
    }
    public enum SFPI2CAddress
    {
        FirstAddress = 0xA0, SecondAddress = 0XA2,
    }
    public enum QSFPI2cPage
    {
        LowMemory = 0x0,
        Page1 = 0x1,
        Page2 = 0x2,
        Page3 = 0x3,
        /// <summary>
        /// Named Page80 but holds 0x80, which is 128, not 80.
        /// </summary>
        Page80 = 0x80
    }
    public enum ReadWrite
    {
        Read, Write
    }
    public enum QSFPPowerRate
    {
        _3_15 = 0x0, _3_33 = 0x1, _3_45 = 0x2
    }
    /// <summary>
    /// Codes 0x00 to 0x0E are consecutive and VENDOR_SPECIFIC is 0x80, so bytes from 0x0F to 0x7F
    /// and above 0x80 cast to unnamed values.
    /// </summary>
    public enum Identifier : Byte
    {
        UNKOWN = 0x00, GBIC = 0x01, MODULE_SOLDERED = 0x02, SFP = 0x03, XB1_300 = 0x04, XENPAK = 0x05, XFP = 0x06, XFF = 0x07,
        XFP_E = 0x08,
        XPAK = 0x09,
        X2 = 0x0A,
        DWDM_SFP = 0x0B,
        QSFP = 0x0C,
        QSFP_Plus = 0x0D,
        RESERVED = 0x0E,
        VENDOR_SPECIFIC = 0x80
    }

    public enum EyeVerticalOffset
    {
        left, Right, Centerleft, CenterRight, Center, NotValid
    }

    /// <summary>
    /// Each member is one bit, so masks combine with | and are tested with &amp;; without a Flags
    /// attribute, ToString on a combined value gives its number rather than names.
    /// </summary>
    public enum BITS : uint
    {

        BIT0 = 1,
        BIT1 = 1 << 1,
        BIT2 = 1 << 2,
        BIT3 = 1 << 3,
        BIT4 = 1 << 4,
        BIT5 = 1 << 5,
        BIT6 = 1 << 6,
        BIT7 = 1 << 7,
        BIT8 = 1 << 8,
        BIT9 = 1 << 9,
        BIT10 = 1 << 10,
        BIT11 = 1 << 11,
        BIT12 = 1 << 12,
        BIT13 = 1 << 13,
        BIT14 = 1 << 14,
        BIT15 = 1 << 15,
        BIT16 = 1 << 16,
        BIT17 = 1 << 17,
        BIT18 = 1 << 18,
        BIT19 = 1 << 19,
        BIT20 = 1 << 20,
        BIT21 = 1 << 21,
        BIT22 = 1 << 22,
        BIT23 = 1 << 23,
        BIT24 = 1 << 24,
        BIT25 = 1 << 25,
        BIT26 = 1 << 26,
        BIT27 = 1 << 27,
        BIT28 = 1 << 28,
        BIT29 = 1 << 29,
        BIT30 = 1 << 30,
        /// <summary>
        /// 1u keeps the shift unsigned, because the int expression 1 &lt;&lt; 31 is negative and
        /// cannot be a constant of this uint enum.
        /// </summary>
        BIT31 = 1u << 31
    }

    public enum FECMode
    {
        _802_3bj,KP4
    }

    public enum UserDefinedFileFormat
    {
        Binary,PAM,HEX
    }

    public enum SkewCalibrationMode
    {
        Steps_to_UI, UI_To_Steps
    }
}
