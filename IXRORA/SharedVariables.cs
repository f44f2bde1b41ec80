/*
 * Gathers the program's state into public fields that other code reads and writes directly, with
 * each channel's values kept in arrays of length MAX_CHANNELS. The constructor builds the wrapper
 * first and then an MSAManager on that same instance. SetBoardMessages stores the message text and
 * its two flags before it raises BoardMessagesEvent, so handlers read everything from the instance
 * they receive. The monitor methods run a caller-supplied loop on a long-running task tied to one
 * shared cancellation source. StartTracers must run before either exceptionLog overload, because
 * it rotates the log folder and creates the listener they write to.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;
using System.Security.Policy;

namespace IXRORA
{
    /// <summary>
    /// Every per-channel array below is indexed by channel number, 0 to MAX_CHANNELS - 1. No member
    /// checks that range, so an index outside it throws IndexOutOfRangeException.
    /// </summary>
    public class SharedVariables
    {
        #region Define constants

        /// <summary>
        /// Sets the length of every per-channel array in the class. The StatusMask, AlarmMask and
        /// WarnMask initializers spell out exactly three rows, and C# requires that count to match
        /// the declared dimension. Changing this value without editing those literals therefore
        /// stops the file compiling.
        /// </summary>
        public const int MAX_CHANNELS = 3;
        public const int MAX_MODULES = 3;

        #endregion

        #region Register SetBoardMessages Action

        /// <summary>
        /// Handlers receive the whole instance rather than the text, and read currentMessage,
        /// isError and isDefaultMessage from it.
        /// </summary>
        public event Action<SharedVariables> BoardMessagesEvent;
        /// <summary>
        /// Looks up the base text by the enum's integer value and appends additionalMessage to it.
        /// Example: a value whose integer is 3 gives messages[3] followed by the extra text, or
        /// messages[3] alone when additionalMessage is empty. If the integer is not a valid index
        /// into Enumerations.messages, the lookup throws before any field changes.
        /// </summary>
        public void SetBoardMessages(BoardMessages boardMessage, string additionalMessage = "", bool isError = false, bool isDefaultMessage = false)
        {
            currentMessage = Enumerations.messages[(int)boardMessage] + additionalMessage;
            this.isError = isError;
            this.isDefaultMessage = isDefaultMessage;
            // The event is raised synchronously on the caller's thread, after all three fields are
            // set, so a handler never sees new text paired with old flags. With no subscribers the
            // fields are still updated and simply wait to be read.
            if (BoardMessagesEvent != null)
                BoardMessagesEvent(this);
        }
        /// <summary>
        /// Does the same as the overload above, but takes finished text and does no table lookup.
        /// </summary>
        public void SetBoardMessages(string Message, bool isError = false, bool isDefaultMessage = false)
        {
            currentMessage = Message;
            this.isError = isError;
            this.isDefaultMessage = isDefaultMessage;
            if (BoardMessagesEvent != null)
                BoardMessagesEvent(this);
        }
        #endregion

        #region SharedVariables definition
        /// <summary>
        /// Replaced by a new source on every call to monitorInitializeAndStart. It is null until
        /// the first call, so calling monitorAbort before then throws NullReferenceException.
        /// </summary>
        public CancellationTokenSource monitorCancellationTokenSource;
        /// <summary>
        /// Holds only the most recently started monitor task. A restart overwrites it without
        /// waiting for the previous task to finish.
        /// </summary>
        public Task monitor;
        public int sleepingTime = 500;

        public bool activeThread1 = true;

        public bool applyBERTest = true;

        public bool softwareRunning = true;
        public bool[] updateChannelFromHW = new bool[MAX_CHANNELS]; // Flags to update GUI from HW
        public bool[] AutomaticApply = new bool[MAX_CHANNELS];  // Flag to Automatically update Configuration Status
        public bool[] ApplyChannelConfiguration = new bool[MAX_CHANNELS];  // Flag to Automatically update Configuration Status
        public bool[] CheckModuleStatusModule = new bool[MAX_CHANNELS];  // Flag to Automatically update Configuration Status
        public bool[] CheckQSFPStatusChannel = new bool[MAX_CHANNELS];
        public bool[] MainMonitorBER_Status = new bool[MAX_CHANNELS];
        public ulong[] MainMonitorBER_ErrorCount = Enumerable.Repeat(0UL,MAX_CHANNELS).ToArray();
        /// <summary>
        /// A single value shared by all channels, unlike the per-channel MainMonitorBER arrays just
        /// above it.
        /// </summary>
        public uint MainMonitorBER_timeSpentIns = 0u;
        public string IP = "127.0.0.1";

        public Wrapper wrapper;
        public MSAManager msaManager;

        /// <summary>
        /// Every channel starts on the LowMemory page. MemPage, further down, is a separate array
        /// that starts the same way, so changing one does not change the other.
        /// </summary>
        public QSFPI2cPage[] CurrentPage = Enumerable.Repeat(QSFPI2cPage.LowMemory, MAX_CHANNELS).ToArray();
        public List<ushort> si5346Address;
        public List<ushort> si5346data;


        /// <summary>
        /// Transmit status starts true for every channel, while rxStatus starts false.
        /// </summary>
        public bool[] txStatus = Enumerable.Repeat(true, MAX_CHANNELS).ToArray();
        public bool[] rxStatus = new bool[MAX_CHANNELS];
        public bool statusConnection, UpdateLineRateDisplay, ApplyLineRate;

        public int[] tempStatus = Enumerable.Repeat(0, MAX_CHANNELS).ToArray();
        public string oldMessage = "";
        public string currentMessage = "";
        /// <summary>
        /// Starts at 10 and is overwritten by each call to StartTimer.
        /// </summary>
        public uint targetTime = 10;
        public TraceSource ts;
        public TextWriterTraceListener tr;
        public bool isError, isDefaultMessage, inBERProgress;
        /// <summary>
        /// The initializer applies only to boardID. currentTime starts at the default value 0 and
        /// is set back to 0 by StartTimer.
        /// </summary>
        public int currentTime, boardID = 0x103B;
        /// <summary>
        /// This is the array that LineRate and SelectLineRate read. Every channel starts at 10.0.
        /// </summary>
        public double[] lineRate = Enumerable.Repeat(10.0, MAX_CHANNELS).ToArray(); // Use double to support decimal values
        public double[] TotalBits = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double boardSN = 0;
        public double[] clockOut = Enumerable.Repeat(156.25, MAX_CHANNELS).ToArray(); // Use double to support decimal values
        public ClockOut_CDRChannels CDRChannel;
        public ClockOut_Type CDRSetting;
        public ClockOut_MonitorSetting MonitorSetting;
        public ClockOut_CDRRate CDRate;
        public SerialNumberVersion serialNumber;

        public bool[] TXDisable = new bool[MAX_CHANNELS];
        public bool[] RS0 = new bool[MAX_CHANNELS];
        public bool[] RS1 = new bool[MAX_CHANNELS];
        /// <summary>
        /// Both pattern arrays start at -1 rather than 0 for every channel, so they differ from any
        /// zero value written later.
        /// </summary>
        public int[] txPattern = Enumerable.Repeat(-1, MAX_CHANNELS).ToArray();
        public int[] rxPattern = Enumerable.Repeat(-1, MAX_CHANNELS).ToArray();
        public int[] txInvert = Enumerable.Repeat(0, MAX_CHANNELS).ToArray();
        public int[] rxInvert = Enumerable.Repeat(0, MAX_CHANNELS).ToArray();
        public ulong[] userDefinedPattern = Enumerable.Repeat((ulong)0, MAX_CHANNELS).ToArray();

        /// <summary>
        /// Holds ten slots per channel: 30 entries when MAX_CHANNELS is 3, all starting at 0.0.
        /// </summary>
        public double[] calibrationVal = new double[10 * MAX_CHANNELS];
        public double[] amplitudeVal = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] PhaseSkew = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public bool[] IsEyeDetermined = new bool[MAX_CHANNELS];
        /// <summary>
        /// Starts at -1.0 while amplitudeVal starts at 0.0, so the requested and applied values
        /// differ for every channel at start-up. The pre-emphasis and post-emphasis pairs below
        /// start the same way.
        /// </summary>
        public double[] amplitudeValApplied = Enumerable.Repeat(-1.0, MAX_CHANNELS).ToArray();
        public int[] dfeValue = Enumerable.Repeat(-1, MAX_CHANNELS).ToArray();

        public double[] preEmphasisVal = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] preEmphasisValApplied = Enumerable.Repeat(-1.0, MAX_CHANNELS).ToArray();

        public double[] postEmphasisVal = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] postEmphasisValApplied = Enumerable.Repeat(-1.0, MAX_CHANNELS).ToArray();

        // FPGA doesn't allow this feature too.
        public bool[] errorInsertionContinuous = new bool[MAX_CHANNELS];
        /// <summary>
        /// Starts at -1 per channel, like the pattern arrays above.
        /// </summary>
        public int[] errorInsertionRate = Enumerable.Repeat(-1, MAX_CHANNELS).ToArray();


        // FPGA doesn't allow this feature but it can be simulated
        public ulong[] TXoff_OFFsignal = Enumerable.Repeat((ulong)0, MAX_CHANNELS).ToArray();
        /// <summary>
        /// These saved values, together with TXoff_TXStatus, are all zero or false at start.
        /// </summary>
        public int[] TXoff_oldPRBSPattern = Enumerable.Repeat(0, MAX_CHANNELS).ToArray();
        public ulong[] TXoff_oldUserDefinedPattern = Enumerable.Repeat((ulong)0, MAX_CHANNELS).ToArray();
        public ulong[] TXoff_oldUserDefinedPatternMSB = Enumerable.Repeat((ulong)0, MAX_CHANNELS).ToArray();
        public bool[] TXoff_TXStatus = new bool[MAX_CHANNELS];

        public bool AllTXOff_TXStatus = false;
        public bool TextBoxStatus;

        public ulong FullSweepStepTime = 1000;
        /// <summary>
        /// StopSweepPoint and SweepPointGap both start at 127, while StartSweepPoint, declared
        /// further down, starts at 0.
        /// </summary>
        public int StopSweepPoint = 127, SweepPointGap = 127;

        public double[] berValues = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public bool[] berChIsActive = Enumerable.Repeat(true, MAX_CHANNELS).ToArray();
        public bool[] SNRatioActive = new bool[MAX_CHANNELS];
        public double[] SNRatioValues = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public int berCurrentCount = 10;
        public uint berPacketCount = 10;
        public int berRepeatCount = 1;
        public ulong[] berErrorCount = Enumerable.Repeat((ulong)0, MAX_CHANNELS).ToArray();
        public uint[] timeSpentByChannel = Enumerable.Repeat(0u, MAX_CHANNELS).ToArray();
        public uint[] timeSpentIns = Enumerable.Repeat(0u, MAX_CHANNELS).ToArray();
        public ulong[] numBitsTX = Enumerable.Repeat((ulong)0, MAX_CHANNELS).ToArray();
        public ulong[] numBitsRX = Enumerable.Repeat((ulong)0, MAX_CHANNELS).ToArray();
        public double[] berRates = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray(); // Use double to support decimal values
        /// <summary>
        /// Computed once at construction as 10 to the power -10, which is 1e-10.
        /// </summary>
        public double berTarget = Math.Pow(10, -10); // Use double to support decimal values
        public ulong berBitCount = 10;
        /// <summary>
        /// Starts as a zero-length TimeSpan.
        /// </summary>
        public TimeSpan berTargetTime = new TimeSpan(0);

        public bool isInstantBER, updateBERDone;
        public bool berInstantIsRunning = false, berRepeatCountIsEnabled;
        public int berCurrentRepeatCount = 0;

        public bool berRealTimeIsRunning = false;
        public bool berRealTimeClearGraph = false;
        public int berRealTimeType = 0;
        public double phaseStep = 0.7751937; // Use double to support decimal values
        public bool bathtubIsDualDirac = true, VerticalbathtubIsDualDirac = true;
        public uint lastTimeSpent;

        public int[] SNRatioCount = Enumerable.Repeat(0, MAX_CHANNELS).ToArray();

        public bool testAllChannels;//Test all channe but only one for graph
        public bool isBathtub, isHistogram, isSNRatio;//Graph Type Flag//
        public bool updateEyeBathtubDone, updateHistogramDone, updateVerticalBathtubDone;//Check for all tests are done //
        /// <summary>
        /// Every graph-running flag in this list starts false.
        /// </summary>
        public bool bathtubIsRunning = false, VerticalbathtubIsRunning = false, HistogramIsRunning = false, SignalToNoiseRatioIsRunning = false,
            eyeBERIsRunning = false, eyeBathtubIsRunning = false, eyeContourIsRunning = false;//Specified graph test flags    

        public bool updateDoEyeBathtubButton, updateDoEyeBERButton;//update button after new measurement is done //
        public int eyeBathtubChannel, HistogramChannel; //10us channel to measurement //
        public double eyeMaskX1, eyeMaskX2, eyeMaskX3, eyeMaskX4, eyeMaskX5, eyeMaskX6;
        public double eyeMaskY0, eyeMaskY1, eyeMaskY2, eyeMaskY3, eyeMaskY4, eyeMaskY5, eyeMaskY6;
        public int VerticalBathtubHorizontalOffset = 127, VerticalBathtubHorizontalOffsetinPS = 127;
        public int bathtubTargetBERValue = -9, VerticalbathtubTargetBERValue = -9;
        /// <summary>
        /// Math.Pow(10, 4) gives 10000 for both fields. The separate integer fields
        /// bathtubTargetBERValue and VerticalbathtubTargetBERValue hold -9, and nothing in this
        /// class links the two.
        /// </summary>
        public double bathtubTargetBER = Math.Pow(10, 4), VerticalbathtubTargetBER = Math.Pow(10, 4);
        public bool[] isVerticalBathtub = new bool[MAX_CHANNELS];
        public bool[] isNormalBathtub = new bool[MAX_CHANNELS]; //Actual graph type

        public byte[] phaseOffset = Enumerable.Repeat((byte)0x40, MAX_CHANNELS).ToArray();
        public byte[] amplitudeOffset = Enumerable.Repeat((byte)0x7F, MAX_CHANNELS).ToArray();
        public double[] RJ = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] DJ = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] DeepEyeWidth = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] DeepEyeHeight = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] SpecifiedJitterResult = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] TJResult = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] j2Result = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] j9Result = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public byte[] jitterBERTarget1 = Enumerable.Repeat((byte)12, MAX_CHANNELS).ToArray();
        public double[] jitterBERTarget2 = Enumerable.Repeat(1.0, MAX_CHANNELS).ToArray();
        public byte[] jitterBERTarget3 = Enumerable.Repeat((byte)12, MAX_CHANNELS).ToArray();

        public int bathtubTimeEstimated = 30; //Time estimation variable for the bathtub 
        public int HistogramTimeEstimated = 30; //Time estimation variable for the Histogram

        //Eye graph parameters        
        public int eyeTimeEstimated = 7;//Time estimation variable for eye graph
        public int eyeAccumulated = 1;//accumulated times of measurement
        /// <summary>
        /// Each of these buffers holds 33024 entries and is a single array for all channels, not
        /// one array per channel.
        /// </summary>
        public double[] eyeXValues = new double[33024];//x values of the measurment
        public double[] eyeYValues = new double[33024];//y values of the measurment
        public double[] eyeBERValues = new double[33024];//BER values of the measurment
        public double[] eyeValuesAcqumulated = new double[33024];//accumulated data
        public double[] ShiftingToZeroValue = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] xEyeMin = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        /// <summary>
        /// Each channel's axis limits start at 0 to 40 horizontally and 0 to 255 vertically.
        /// </summary>
        public double[] xEyeMax = Enumerable.Repeat(40.0, MAX_CHANNELS).ToArray();
        public double[] yEyeMin = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] yEyeMax = Enumerable.Repeat(255.0, MAX_CHANNELS).ToArray();
        public double[] eyeBERTarget = Enumerable.Repeat(-4.0, MAX_CHANNELS).ToArray();
        public double[] eyeWidthStart = Enumerable.Repeat(2.0, MAX_CHANNELS).ToArray();
        public double[] eyeWidthEnd = Enumerable.Repeat(2.0, MAX_CHANNELS).ToArray();
        public double[] eyeHeightStart = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] eyeHeightEnd = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] diamondEyeWidth = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] diamondEyeHeight = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();

        public int[] eyeMaskFailingPoints = Enumerable.Repeat(0, MAX_CHANNELS).ToArray();
        /// <summary>
        /// The three mask objects are created once, at construction, and the fields are never
        /// replaced inside this class.
        /// </summary>
        public XMask xmask = new XMask();
        public YMask ymask = new YMask();
        public Mask mask = new Mask();

        public bool updateGraphLayoutSelection;
        public bool onoffMask ;
        public bool initGraph;
        /// <summary>
        /// The field has the same name as its type. C# resolves the name to the field where a value
        /// is expected and to the type where a type is expected.
        /// </summary>
        public graphLayout graphLayout;

        public bool refrechGraph = false, isFullSweep = false;
        public int StartSweepPoint = 0;
        public bool MaskLoading;//special case for mask loading message//
        public int PowerUnit;//change mW to dB in rx power meter
        public bool TXRXPattern;

        /// <summary>
        /// Only the array is allocated here; none of its MAX_CHANNELS elements is assigned in this
        /// class.
        /// </summary>
        public Module_status[] module_status = new Module_status[MAX_CHANNELS];


        //////////////////////// REVA  ////////////////////////////
        public FileStream fMultiByte;
        /// <summary>
        /// These readers and writers, and the FileStream fields beside them, are left null here.
        /// Nothing in this class opens or closes them.
        /// </summary>
        public StreamWriter sMultiByte;
        public StreamReader sr;

        public FileStream fGrid;
        public StreamWriter sGrid;
        public StreamReader sp;
        public FileStream fPage00;
        public StreamWriter sPage00;
        public int[] OldREVAserialNumber = new int[23];
        public byte port;

        public int DataGridIndex;
        public ushort DataGridRegister;

        /// <summary>
        /// As with module_status, only the arrays are allocated here; their elements are not
        /// assigned in this class.
        /// </summary>
        public Channel_ConfigurationBits_status[] channelConfigurationBits_status = new Channel_ConfigurationBits_status[MAX_CHANNELS];
        public Module_Configuration_status[] module_Configuration = new Module_Configuration_status[MAX_CHANNELS];
        public SFP_Module_status[] SFP_module_status = new SFP_Module_status[MAX_CHANNELS];
        public Monitor_ChannelBits_status[] monitorChannelBits_status = new Monitor_ChannelBits_status[MAX_CHANNELS];

        //////////////////////// REVA  ////////////////////////////



        //////////////////////// QSFP  ////////////////////////////
        public ushort QSFP_tempRegister = 0;
        public bool QSFP_tempstatus = false;
        int[] display = Enumerable.Repeat(0, MAX_CHANNELS).ToArray();
        public int QSFP_intval = 0;
        public int QSFP_selectedPage = 0;
        public string str = "";

        public byte SlaveAddress = 0xA0;
        public bool[] SWInterrupt = new bool[MAX_CHANNELS];
        public bool[] HWInterrupt = new bool[MAX_CHANNELS];
        private bool[] readmonitor = new bool[MAX_CHANNELS];
        public bool[] QSFP_threadIsSleep = new bool[MAX_CHANNELS];
        /// <summary>
        /// Holds ten bytes per channel, all starting at zero.
        /// </summary>
        public byte[,] FlagHistory = new byte[MAX_CHANNELS, 10];
        /// <summary>
        /// Has three identical rows, one per channel, so the row index is the channel and each
        /// channel's row can be changed without affecting the others. Each row is 11 bytes long.
        /// </summary>
        public byte[,] StatusMask = new byte[MAX_CHANNELS, 11]{{ 0xff, 0xff, 0xff, 0x00, 0x00, 0x00, 0x00, 0x0,
                                0x00, 0x00, 0x00 },{ 0xff, 0xff, 0xff,
                                0x00, 0x00, 0x00, 0x00, 0x0, 0x00, 0x00, 0x00 },{ 0xff, 0xff, 0xff, 0x00, 0x00, 0x00, 0x00, 0x0,
                                0x00, 0x00, 0x00 }};
        /// <summary>
        /// Uses the same layout as StatusMask: one 11-byte row per channel, each row identical at
        /// start.
        /// </summary>
        public byte[,] AlarmMask = new byte[MAX_CHANNELS, 11]{{ 0x00, 0x00, 0x00, 0xcf, 0xcf, 0xff, 0xcc, 0xcc,
                                0xcc, 0xcc, 0x00 },{ 0x00, 0x00, 0x00,
                                0xcf, 0xcf, 0xff, 0xcc, 0xcc, 0xcc, 0xcc, 0x00 },{ 0x00, 0x00, 0x00, 0xcf, 0xcf, 0xff, 0xcc, 0xcc,
                                0xcc, 0xcc, 0x00 }};

        /// <summary>
        /// Again uses one 11-byte row per channel, identical at start, with the same shape as
        /// AlarmMask so the two can be walked with the same index.
        /// </summary>
        public byte[,] WarnMask = new byte[MAX_CHANNELS, 11]{{ 0x00, 0x00, 0x00, 0x3f, 0x3f, 0xff, 0x33, 0x33,
                                0x33, 0x33, 0x00 },{ 0x00, 0x00, 0x00,
                                0x3f, 0x3f, 0xff, 0x33, 0x33, 0x33, 0x33, 0x00 },{ 0x00, 0x00, 0x00, 0x3f, 0x3f, 0xff, 0x33, 0x33,
                                0x33, 0x33, 0x00 }};
        /// <summary>
        /// Holds ten bytes per channel, all zero. That is one byte shorter per row than the three
        /// masks above, so an index of 10 is valid there but not here.
        /// </summary>
        public byte[,] MonitorMask = new byte[MAX_CHANNELS, 10];

        public QSFPI2cPage[] MemPage = Enumerable.Repeat(QSFPI2cPage.LowMemory, MAX_CHANNELS).ToArray();

        public bool[] AOCUpdateWithMonitor = new bool[MAX_CHANNELS];

        public string QSFP_tempReading = "";
        public string QSFP_tempReading_1 = "";

        public bool QSFP_Monitor_status;
        public bool[] QSFP_Monitor_ModulePresent = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_gb_RateSelect = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_gb_ByRateRange = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_gb_ByApplicationTable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_RateSelect = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_RatebyApplication = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx4LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx3LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx2LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx1LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx4LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx3LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx2LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx1LOSLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx4FaultLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx3FaultLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx2FaultLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx1FaultLED = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODTempHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODTempLowhAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODTempHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODTempLowWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODVccHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODVccLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODVccHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_MODVccLowWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx1PowerHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx1PowerLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx1PowerHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx1PowerLowWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx2PowerHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx2PowerLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx2PowerHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx2PowerLowWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx3PowerHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx3PowerLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx3PowerHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx3PowerLowWarnin = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx4PowerHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx4PowerLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx4PowerHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Rx4PowerLowWarnin = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx1BiasHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx1BiasLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx1BiasHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx1BiasLowWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx2BiasHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx2BiasLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx2BiasHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx2BiasLowWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx3BiasHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx3BiasLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx3BiasHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx3BiasLowWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx4BiasHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx4BiasLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx4BiasHighWarning = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_l_Tx4BiasLowWarning = new bool[MAX_CHANNELS];

        /// <summary>
        /// Each measured value starts at 0.0 per channel until something writes it.
        /// </summary>
        public double[] QSFP_Monitor_tb_Rx1PowerMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_Rx2PowerMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_Rx3PowerMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_Rx4PowerMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_Tx1BiasMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_Tx2BiasMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_Tx3BiasMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_Tx4BiasMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_ModTempMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_tb_ModVccMeas = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();

        public double[] QSFP_Monitor_Temperature = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_GetVCC = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_GetVCCTX = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_GetVCCRX = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();
        public double[] QSFP_Monitor_CurrentSens = Enumerable.Repeat(0.0, MAX_CHANNELS).ToArray();

        public bool[] QSFP_Monitor_i_RxSquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_RxOutputDIsable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_TxSquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_TxSquelch = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_UpperMemory02 = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_UpperMemory01 = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_TxOutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_TxFault = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_TxSqulechOMA = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_TxSqulechPave = new bool[MAX_CHANNELS];
        public bool[] QSFP_Monitor_i_TxLOS = new bool[MAX_CHANNELS];

        /// <summary>
        /// These identification strings start as empty strings rather than null, so reading one
        /// before any module data arrives does not throw on string members.
        /// </summary>
        public string[] QSFP_Ident_tb_VendorName = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_VendorOUI = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_VendorPartNumber = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_VendorRevision = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_WavelengthCenter = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_WavelengthTolerance = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_MaxTemperature = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_StoredCheckSum128_129 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_CalculatedCheckSum128_190 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_VendorSerialNumber = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_VendorDataCode = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_VendorMisc224_255 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_StoredCheckSum192_222 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_CalculatedCheckSum192_222 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_VendorLOTCode = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_MOduleID = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_Connector = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_BitRate = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_ExtendedRateSelect = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_SingleModeFiber = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tTb_OM3MultiModeFiber = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_OM2MultiModeFiber = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_OM1MultiModeFibe = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_Copper = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_DeviceTechnology = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_ClEICode = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_POwerClass = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_DataEncoding = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_SONET = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_10GEthernet = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_1GEthernet = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_LInkLengthFiberChannel = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_TechnologyFiberCHannel = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_MediumFiberChannel = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_SpeedFiberChannel = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_InfiniBandTechnology = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Ident_tb_InfiniBandSpeed = Enumerable.Repeat("", MAX_CHANNELS).ToArray();

        public bool[] QSFP_Inter_rb_Tx4MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx3MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx2MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx1MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx4MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx3MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx2MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx1MaskLOS = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx4MaskFault = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx3MaskFault = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx2MaskFault = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx1MaskFault = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODTempHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODTempLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODTempHighWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODTempLowWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODVccHighAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODVccLowAlarm = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODVccHighWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_MODVccLowWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx1HighPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx1LowPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx1HighPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx1LowPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx2HighPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx2LowPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx2HighPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx2LowPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx3HighPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx3LowPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx3HighPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx3LowPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx4HighPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx4LowPowerAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx4HighPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Rx4LowPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx1HighBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx1LowBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx1HighBiasWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx1LowBiasWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx2HighBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx2LowBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx2HighPowerWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx2LowBiasWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx3HighBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx3LowBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx3HighBiasWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx3LowBiasWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx4HighBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx4LowBiasAlarmMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx4HighBiasWarningMask = new bool[MAX_CHANNELS];
        public bool[] QSFP_Inter_rb_Tx4LowBiasWarningMask = new bool[MAX_CHANNELS];

        public bool[] QSFP_Control_rb_Rx4SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Rx3SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Rx2SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Rx1SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx4SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx3SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx2SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx1SquelchDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Rx4OutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Rx3OutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Rx2OutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Rx1OutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx4OutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx3OutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx2OutputDisable = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_Tx1OutputDisable = new bool[MAX_CHANNELS];

        /// <summary>
        /// These control strings also start empty rather than null for every channel.
        /// </summary>
        public string[] QSFP_Control_cb_Rx4RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_cb_Rx3RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_cb_Rx2RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_cb_Rx1RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_cb_Tx4RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_cb_Tx3RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_cb_Tx2RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_cb_Tx1RateRange = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Rx4ApplicationTableSelect = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Rx3ApplicationTableSelect = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Rx2ApplicationTableSelect = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Rx1ApplicationTableSelect = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Tx41ApplicationTableSelectxtBox6 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Tx3ApplicationTableSelectxtBox6 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Tx2ApplicationTableSelectxtBox6 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_Control_tb_Tx1ApplicationTableSelectxtBox6 = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public bool[] QSFP_Control_rb_LimitedPower = new bool[MAX_CHANNELS];
        public bool[] QSFP_Control_rb_FullPower = new bool[MAX_CHANNELS];

        public string[] QSFP_HFRD310Settings_tb_TempAlarmHigh = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_HFRD310Settings_tb_TempAlarmLow = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_HFRD310Settings_tb_TempWarnHigh = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_HFRD310Settings_tb_TemWarnLow = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_HFRD310Settings_tb_SupplyVoltageAlarmHigh = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_HFRD310Settings_tb_SupplyVoltageAlarmLow = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_HFRD310Settings_tb_SupplyVoltageWarnHigh = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_HFRD310Settings_tb_SupplyVoltageWarnLow = Enumerable.Repeat("", MAX_CHANNELS).ToArray();

        public string[] QSFP_ReadWrite_tb_SingleByteHexadecimal = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_ReadWrite_tb_SingleByteMEmoryContentbinary = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_ReadWrite_tb_SingleByteASCII = Enumerable.Repeat("", MAX_CHANNELS).ToArray();
        public string[] QSFP_ReadWrite_tb_ByteAddressDecimal = Enumerable.Repeat("", MAX_CHANNELS).ToArray();

        /// <summary>
        /// One buffer of 512 + 128 = 640 bytes is shared by all channels, not kept per channel.
        /// </summary>
        public byte[] QSFP_ReadBuff = new byte[512 + 128];
        //////////////////////// QSFP  ////////////////////////////

        public DataSet ds_defaultSettings = new DataSet();
        /// <summary>
        /// The table is created empty and named DefaultSettings. It is not added to
        /// ds_defaultSettings here, and dr_defaultSettings stays null until a row is assigned to
        /// it.
        /// </summary>
        public DataTable dt_defaultSettings = new DataTable("DefaultSettings");
        public DataRow dr_defaultSettings;
        #endregion

        #region SharedVariables Methods
        /// <summary>
        /// The wrapper is created first because the MSAManager constructor takes it. After
        /// construction, msaManager and the wrapper field refer to the same Wrapper object.
        /// </summary>
        public SharedVariables()
        {
            wrapper = new Wrapper(0);
            msaManager = new MSAManager(wrapper);
        }

        /// <summary>
        /// Returns lineRate[Index] directly, with no range check. SelectLineRate returns the same
        /// element for the same argument, so the two methods are interchangeable.
        /// </summary>
        public double LineRate(int Index)
        {
            return lineRate[Index];
        }

        public double SelectLineRate(int channel)
        {
            return lineRate[channel];
        }

        /// <summary>
        /// Resets the progress counter, marks a BER run as in progress and stores the target time.
        /// Nothing in this class advances currentTime or clears inBERProgress, so the caller owns
        /// those steps. Example: StartTimer(60) leaves currentTime at 0, inBERProgress true and
        /// targetTime 60.
        /// </summary>
        public void StartTimer(uint estimatedTimeInS)
        {
            currentTime = 0;
            inBERProgress = true;
            targetTime = estimatedTimeInS;
        }

        /// <summary>
        /// Builds a fresh CancellationTokenSource and a Task that runs p, marked LongRunning as a
        /// hint to use its own thread rather than a pool thread. The token given to the Task
        /// constructor only cancels the task if it is signalled before p starts. p takes no token,
        /// so once it is running it stops only by returning or by checking
        /// monitorCancellationTokenSource itself.
        /// </summary>
        internal void monitorInitializeAndStart(Action p)
        {
            monitorCancellationTokenSource = new CancellationTokenSource();
            monitor = new Task(() =>
            {
                p();
            }, monitorCancellationTokenSource.Token, TaskCreationOptions.LongRunning); // The task is created, but not yet scheduled for execution.
            // Without this call p never runs. A Task can be started only once, which is why each
            // restart builds a new Task instead of starting the old one again.
            monitor.Start();
        }


        internal void monitorAbort()
        {
            // Only signals the token; it neither waits for the task to end nor disposes the
            // source. A p that never checks the token keeps running after this call.
            monitorCancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Signals the current source, then overwrites both fields with a new source and a new
        /// task. The old task is not awaited, so its loop and the new one can run at the same time
        /// until the old one notices its cancellation.
        /// </summary>
        internal void monitorAbortAndRestart(Action p)
        {
            monitorAbort();
            monitorInitializeAndStart(p);
        }

        /// <summary>
        /// Picks a value by BERLevel first and then by Pattern 0 to 4. Any BERLevel of -7 or higher
        /// returns 4 whatever the pattern. Levels -8, -9 and -10 each have their own row, and
        /// anything below -10 uses the last row. Examples: (2, -9) gives 50, (4, -12) gives 25000,
        /// (9, -5) gives 4.
        /// </summary>
        public int FastBathtubTimeEstimation(int Pattern, int BERLevel)
        {
            if (BERLevel >= -7) return 4;

            else if (BERLevel == -8)
            {
                if (Pattern == 0) return 4;
                else if (Pattern == 1) return 6;
                else if (Pattern == 2) return 7;
                else if (Pattern == 3) return 8;
                else if (Pattern == 4) return 9;
            }
            else if (BERLevel == -9)
            {
                if (Pattern == 0) return 30;
                else if (Pattern == 1) return 30;
                else if (Pattern == 2) return 50;
                else if (Pattern == 3) return 74;
                else if (Pattern == 4) return 74;
            }
            else if (BERLevel == -10)
            {
                // Within this row the values do not rise steadily with Pattern: Pattern 3 gives
                // 480, which is less than Pattern 2's 600.
                if (Pattern == 0) return 120;
                else if (Pattern == 1) return 360;
                else if (Pattern == 2) return 600;
                else if (Pattern == 3) return 480;
                else if (Pattern == 4) return 780;
            }
            else
            {
                if (Pattern == 0) return 600;
                else if (Pattern == 1) return 1000;
                else if (Pattern == 2) return 1500;
                else if (Pattern == 3) return 2000;
                else if (Pattern == 4) return 25000;
            }
            // Reached only when BERLevel is -8 or lower and Pattern is outside 0 to 4. For
            // example, (7, -10) returns 1.
            return 1;
        }

        /// <summary>
        /// Rotates the log folder and then opens today's log file. log_DayCounter rises by one when
        /// the folder is missing or today's file does not yet exist, so it counts days on which
        /// this method ran, not calendar days. Example: with log_daysTodeleteFiles set to 7 and a
        /// counter of 6, the first call on a new day raises it to 7. That deletes the folder with
        /// all its files, resets the counter to 1 and starts a fresh folder.
        /// </summary>
        public void StartTracers()
        {
            if (!Directory.Exists(Environment.CurrentDirectory + "/Exception log"))
            {
                // The setting is read as an object and turned into a number via ToString and
                // int.Parse. A value that does not parse as an integer throws FormatException, and
                // Save persists the new count at once.
                IXRORA.Properties.Settings.Default["log_DayCounter"] = (int.Parse(IXRORA.Properties.Settings.Default["log_DayCounter"].ToString()) + 1);
                IXRORA.Properties.Settings.Default.Save();
            }
            else if (!File.Exists(Environment.CurrentDirectory + "\\Exception log\\Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt"))
            {
                IXRORA.Properties.Settings.Default["log_DayCounter"] = (int.Parse(IXRORA.Properties.Settings.Default["log_DayCounter"].ToString()) + 1);
                IXRORA.Properties.Settings.Default.Save();

            }

            // Deletion requires the folder to exist. When the first branch ran because the folder
            // was missing, its increment can therefore never cause a deletion in the same call.
            if ((int.Parse(IXRORA.Properties.Settings.Default["log_DayCounter"].ToString())) >= int.Parse(IXRORA.Properties.Settings.Default["log_daysTodeleteFiles"].ToString()) && Directory.Exists(Environment.CurrentDirectory + "/Exception log"))
            {
                Directory.Delete(Environment.CurrentDirectory + "/Exception log", true);
                IXRORA.Properties.Settings.Default["log_DayCounter"] = 1;
                IXRORA.Properties.Settings.Default.Save();
            }

            // Creates the folder after a deletion above or on a first run, so the listener below
            // has somewhere to write.
            if (!Directory.Exists(Environment.CurrentDirectory + "/Exception log"))
            {
                Directory.CreateDirectory(Environment.CurrentDirectory + "/Exception log");
            }

            ts = new TraceSource("Exception log file");
            // A TextWriterTraceListener built from a file name appends, so several starts on one
            // day share one file. The name is fixed at this moment, so a session running past
            // midnight keeps writing to the earlier day's file.
            tr = new TextWriterTraceListener((Environment.CurrentDirectory + "\\Exception log\\Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt"));

            // This line is written straight to the listener, so the switch level set below does
            // not filter it.
            tr.WriteLine("___________________________" + DateTime.Now.ToString() + "_____________________________");
            ts.Switch = new SourceSwitch("mySwitch", "my switch");
            // With the level set to Error, only Error and Critical events sent through ts reach
            // the listener.
            ts.Switch.Level = SourceLevels.Error;
            // Clearing removes the default listener that a TraceSource starts with, so ts writes
            // only to the log file.
            ts.Listeners.Clear();
            ts.Listeners.Add(tr);
            Trace.AutoFlush = true;
            // Writes one Error-level event with fixed text on every start. It appears just after
            // the separator line.
            ts.TraceEvent(TraceEventType.Error, 0, "error message");
        }

        /// <summary>
        /// Requires StartTracers to have run first; before that tr is null and this call throws
        /// NullReferenceException. ex.ToString() includes the exception type, message, stack trace
        /// and any inner exceptions. The Flush puts the entry on disk at once.
        /// </summary>
        public void exceptionLog(Exception ex)
        {

            tr.WriteLine(DateTime.Now.ToString() + " > " + ex.ToString());
            tr.WriteLine("-------------------------------------------------------");
            tr.Flush();
        }

        /// <summary>
        /// ExceptionObject is typed as object and need not be an Exception, so only ToString is
        /// used. When ex.IsTerminating is true the process ends once the handlers return, and the
        /// Flush keeps this entry from being lost. Like the other overload, it requires
        /// StartTracers to have created tr.
        /// </summary>
        public void exceptionLog(UnhandledExceptionEventArgs ex)
        {

            tr.WriteLine("Unhandled Exception:");
            tr.WriteLine(DateTime.Now.ToString() + " > " + ex.ExceptionObject.ToString());
            tr.WriteLine("-------------------------------------------------------");
            tr.Flush();
        }
        #endregion
    }
}
