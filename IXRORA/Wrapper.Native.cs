/*
 * Native half of Wrapper: creates the board instance, binds the board API library and wraps the
 * register, SFP, BER, eye and jitter calls. Every call takes the shared connection lock and is
 * logged through LogAPICalls; the monitor loop's status reads are logged as frequent calls.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.CSharp;

namespace IXRORA
{
    public partial class Wrapper
    {
        /// <summary>
        /// Every extern below binds to this relative path. The runtime loads the library on the
        /// first extern call, which is apiCreateBoard in the constructor.
        /// </summary>
        const string dllPath = "lib\\x64\\IXRORA-API.dll";
        /// <summary>Channel number of the calls that act on every channel.</summary>
        public const int AllChannels = 20;
        /// <summary>
        /// readWrite value for a read, whose result comes back in data. The BERT panel passes 1 to
        /// write.
        /// </summary>
        public const ushort READ_REGISTER = 0;

        /// <summary>
        /// Static, so one switch covers every Wrapper instance.
        /// </summary>
        public static bool IsLoggingAPICalls { get; set; }
        public static string LogAPIFolder;
        public static readonly object LogAPICallsFileMonitor = new object();
        static readonly CSharpCodeProvider typeProvider = new CSharpCodeProvider();

        /// <summary>
        /// Board handle from apiCreateBoard. Every call passes it as its first argument, and being
        /// readonly it keeps a Wrapper tied to one board.
        /// </summary>
        readonly IntPtr classInstance;

        /// <summary>
        /// A missing or unloadable library shows up here as the constructor's exception, before any
        /// connection is tried.
        /// </summary>
        public Wrapper(int boardIndex)
        {
            classInstance = apiCreateBoard(boardIndex);
        }

        /// <summary>
        /// IP is marshalled as a narrow character string, the default for DllImport. The result is
        /// the native call's success flag.
        /// </summary>
        public bool Connect(string IP)
        {
            // Each call is logged before the lock, so under contention a logged call may still be
            // waiting for another thread's call to finish.
            LogAPICalls(MethodBase.GetCurrentMethod(), AllChannels, false, IP);
            // The lock is static and shared, so register, status and scan calls from the monitor
            // loop, the scan worker and the UI thread run one at a time.
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiConnect(classInstance, IP);
            }
        }
        public bool Disconnect()
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), AllChannels, false);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiDisconnect(classInstance);
            }
        }
        /// <summary>
        /// data goes both ways: it carries the value for a write and receives the value for a read.
        /// It is logged as it was before the call, so a read's entry shows the value passed in, not
        /// the one read.
        /// </summary>
        public int AccessBoardRegister(ushort readWrite, ushort channel, ushort address, ref ushort data)
        {
            // The third argument is true for the status and register calls the monitor loop
            // repeats, and false for configuration, connection and scan calls.
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, true, readWrite, channel, address, data);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiAccessBoardRegister(classInstance, readWrite, channel, address, ref data);
            }
        }
        /// <summary>
        /// Returns the temperature directly, with no separate success flag.
        /// </summary>
        public double TempRead(int module)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, true, module);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiTempRead(classInstance, module);
            }
        }
        /// <summary>
        /// current is filled by the native call. The value logged is what the caller passed in.
        /// </summary>
        public bool SFP_GetCurrent_sens(int module, ref double current)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, true, module, current);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSFP_GetCurrent_sens(classInstance, module, ref current);
            }
        }
        /// <summary>
        /// Value is the output. Register, module and SlaveAddress pick what is read, passed through
        /// unchanged.
        /// </summary>
        public bool SFP_GetRegister(UInt16 Register, int module, ref UInt16 Value, UInt16 SlaveAddress)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, true, Register, module, Value, SlaveAddress);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSFP_GetRegister(classInstance, Register, module, ref Value, SlaveAddress);
            }
        }
        /// <summary>
        /// The write counterpart of SFP_GetRegister, with Value passed by value.
        /// </summary>
        public bool SFP_SetRegister(UInt16 Register, int module, UInt16 Value, UInt16 SlaveAddress)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, false, Register, module, Value, SlaveAddress);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSFP_SetRegister(classInstance, Register, module, Value, SlaveAddress);
            }
        }
        /// <summary>
        /// mode and module are passed through unchanged, in the same order as the native function.
        /// </summary>
        public bool SFP_TXDisable(int mode, int module)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, false, mode, module);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSFP_TXDisable(classInstance, mode, module);
            }
        }
        /// <summary>
        /// RS0 and RS1 have separate calls, each setting one rate-select line of the module.
        /// </summary>
        public bool SFP_RS0RateSelect(int mode, int module)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, false, mode, module);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSFP_RS0RateSelect(classInstance, mode, module);
            }
        }
        public bool SFP_RS1RateSelect(int mode, int module)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, false, mode, module);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSFP_RS1RateSelect(classInstance, mode, module);
            }
        }
        /// <summary>
        /// Logged as frequent, like the two status reads below.
        /// </summary>
        public bool PRBSVerfication(int channel)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, true, channel);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPRBSVerfication(classInstance, channel);
            }
        }
        /// <summary>
        /// A loss-of-signal status read for one channel, logged as frequent.
        /// </summary>
        public bool SignalPresent_noLOS(int channel)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, true, channel);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSignalPresent_noLOS(classInstance, channel);
            }
        }
        /// <summary>
        /// A loss-of-sync status read for one channel, logged as frequent.
        /// </summary>
        public bool SyncPresent_noLOSync(int channel)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, true, channel);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSyncPresent_noLOSync(classInstance, channel);
            }
        }
        /// <summary>Fills each channel's error count and counting time in ms.</summary>
        public bool ReadBERRealTime(ulong[] errorCount, uint[] timeSpent)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), AllChannels, true, errorCount, timeSpent);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiReadBERRealTime(classInstance, errorCount, timeSpent);
            }
        }
        /// <summary>
        /// An int switch for the whole board, logged under AllChannels.
        /// </summary>
        public bool DoBERRealTime(int enable)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), AllChannels, false, enable);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiDoBERRealTime(classInstance, enable);
            }
        }
        /// <summary>
        /// Switches real-time BER by module; the next method does the same by channel.
        /// </summary>
        public bool RealTimeBEREnableByQSFP(int module, int enable)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), module, false, module, enable);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiRealTimeBEREnableByQSFP(classInstance, module, enable);
            }
        }
        public bool RealTimeBEREnableByChannel(int channel, int enable)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, false, channel, enable);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiRealTimeBEREnableByChannel(classInstance, channel, enable);
            }
        }
        /// <summary>Clears one channel's counters, or every channel's for channel 20.</summary>
        public bool BERClearErrorCounters(int channel)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, false, channel);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiBERClearErrorCounters(classInstance, channel);
            }
        }
        /// <summary>
        /// numberOfErrors is passed through unchanged; any check of its range happens in the
        /// library.
        /// </summary>
        public bool ErrorInsertion(int channel, int numberOfErrors)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, false, channel, numberOfErrors);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiErrorInsertion(classInstance, channel, numberOfErrors);
            }
        }
        /// <summary>Total jitter at targetBER in ps, or the vertical closure in mV when isVertical.</summary>
        public bool CalculateJitter(int channel, bool isVertical, double targetBER, ref double result)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, false, channel, isVertical, targetBER, result);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiCalculateJitter(classInstance, channel, isVertical, targetBER, ref result);
            }
        }
        /// <summary>
        /// Both results come back through ref arguments, with the usual success flag.
        /// </summary>
        public bool FastDiamond(int channel, ref double eyeWidth, ref double eyeHeight)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, false, channel, eyeWidth, eyeHeight);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiFastDiamond(classInstance, channel, ref eyeWidth, ref eyeHeight);
            }
        }
        /// <summary>Fills 129 x 256 points: phase position, voltage level and BER (0 where no error was seen).</summary>
        public bool ReadEye(int channel, double[] xValues, double[] yValues, double[] berValues)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, false, channel, xValues, yValues, berValues);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiReadEye(classInstance, channel, xValues, yValues, berValues);
            }
        }
        /// <summary>Fills the first 129 entries: phase position and BER at the eye's vertical centre.</summary>
        public bool ReadBathtub(int channel, double[] xValues, double[] berValues)
        {
            LogAPICalls(MethodBase.GetCurrentMethod(), channel, false, channel, xValues, berValues);
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiReadBathtub(classInstance, channel, xValues, berValues);
            }
        }

        /// <summary>
        /// A bool return with no MarshalAs is read as a 4-byte Win32 BOOL, the DllImport default.
        /// </summary>
        [DllImport(dllPath)] static extern IntPtr apiCreateBoard(int boardIndex);
        /// <summary>
        /// A string argument is marshalled as a null-terminated ANSI string, the DllImport default.
        /// </summary>
        [DllImport(dllPath)] static extern bool apiConnect(IntPtr instance, string IP);
        [DllImport(dllPath)] static extern bool apiDisconnect(IntPtr instance);
        /// <summary>
        /// ref passes a pointer, so the native side can both read and replace data.
        /// </summary>
        [DllImport(dllPath)] static extern int apiAccessBoardRegister(IntPtr instance, ushort readWrite, ushort channel, ushort address, ref ushort data);
        [DllImport(dllPath)] static extern double apiTempRead(IntPtr instance, int module);
        [DllImport(dllPath)] static extern bool apiSFP_GetCurrent_sens(IntPtr instance, int module, ref double current);
        [DllImport(dllPath)] static extern bool apiSFP_GetRegister(IntPtr instance, UInt16 Register, int module, ref UInt16 Value, UInt16 SlaveAddress);
        [DllImport(dllPath)] static extern bool apiSFP_SetRegister(IntPtr instance, UInt16 Register, int module, UInt16 Value, UInt16 SlaveAddress);
        [DllImport(dllPath)] static extern bool apiSFP_TXDisable(IntPtr instance, int mode, int module);
        [DllImport(dllPath)] static extern bool apiSFP_RS0RateSelect(IntPtr instance, int mode, int module);
        [DllImport(dllPath)] static extern bool apiSFP_RS1RateSelect(IntPtr instance, int mode, int module);
        [DllImport(dllPath)] static extern bool apiPRBSVerfication(IntPtr instance, int channel);
        [DllImport(dllPath)] static extern bool apiSignalPresent_noLOS(IntPtr instance, int channel);
        [DllImport(dllPath)] static extern bool apiSyncPresent_noLOSync(IntPtr instance, int channel);
        /// <summary>
        /// Arrays of blittable types such as ulong, uint and double are pinned and passed as
        /// pointers to their first element, so the native side fills them in place.
        /// </summary>
        [DllImport(dllPath)] static extern bool apiReadBERRealTime(IntPtr instance, ulong[] errorCount, uint[] timeSpent);
        [DllImport(dllPath)] static extern bool apiDoBERRealTime(IntPtr instance, int enable);
        [DllImport(dllPath)] static extern bool apiRealTimeBEREnableByQSFP(IntPtr instance, int module, int enable);
        [DllImport(dllPath)] static extern bool apiRealTimeBEREnableByChannel(IntPtr instance, int channel, int enable);
        [DllImport(dllPath)] static extern bool apiBERClearErrorCounters(IntPtr instance, int channel);
        [DllImport(dllPath)] static extern bool apiErrorInsertion(IntPtr instance, int channel, int numberOfErrors);
        [DllImport(dllPath)] static extern bool apiCalculateJitter(IntPtr instance, int channel, bool isVertical, double targetBER, ref double result);
        [DllImport(dllPath)] static extern bool apiFastDiamond(IntPtr instance, int channel, ref double eyeWidth, ref double eyeHeight);
        [DllImport(dllPath)] static extern bool apiReadEye(IntPtr instance, int channel, double[] xValues, double[] yValues, double[] berValues);
        [DllImport(dllPath)] static extern bool apiReadBathtub(IntPtr instance, int channel, double[] xValues, double[] berValues);

        /// <summary>
        /// XFP, QSFP, SFP, power and CDR entry points of the same library, bound with the same
        /// defaults as above.
        /// </summary>
        [DllImport(dllPath)] static extern int apiXFP_RXLOSStatus(IntPtr instance);
        [DllImport(dllPath)] static extern int apiXFP_ModulePresent(IntPtr instance);
        [DllImport(dllPath)] static extern bool apiXFP_TXDisable(IntPtr instance, int mode);
        [DllImport(dllPath)] static extern int apiXFP_ModuleSelection(IntPtr instance, int Mode);
        [DllImport(dllPath)] static extern int apiXFP_PowerDown(IntPtr instance, int Mode);
        [DllImport(dllPath)] static extern bool apiXFP_GetVolt_sens(IntPtr instance, int mode, double[] Voltage);
        /// <summary>
        /// The enum goes across as its underlying integer value.
        /// </summary>
        [DllImport(dllPath)] static extern bool apiSetPAM4UserDefinedPattern(IntPtr instance, int channel, string pattern, UserDefinedFileFormat fileFormat);
        [DllImport(dllPath)] static extern bool apiSetVCOFrequencyIn(IntPtr instance, double VCOFrequencyIn);
        /// <summary>
        /// calib carries length bytes starting at register address, read into the array or written
        /// from it.
        /// </summary>
        [DllImport(dllPath)] static extern bool APIQSFP_Block_Read(IntPtr instance, int Module, byte length, byte address, byte[] calib);
        [DllImport(dllPath)] static extern bool APIQSFP_Block_Write(IntPtr instance, int Module, byte length, byte address, byte[] calib);
        [DllImport(dllPath)] static extern bool APIQSFP_Get_RX_Current(IntPtr instance, int Module, ref double Current);
        [DllImport(dllPath)] static extern bool APIQSFP_Get_temperature(IntPtr instance, int Module, ref double Temp);
        [DllImport(dllPath)] static extern bool APIQSFP_Get_TX_Current(IntPtr instance, int Module, ref double Current);
        [DllImport(dllPath)] static extern bool APIQSFP_Get_VCCRX(IntPtr instance, int Module, ref double Data);
        [DllImport(dllPath)] static extern bool APIQSFP_Get_VCCTX(IntPtr instance, int Module, ref double Data);
        [DllImport(dllPath)] static extern bool APIQSFP_GetRegister(IntPtr instance, int Module, UInt16 Register, ref UInt16 Value);
        [DllImport(dllPath)] static extern bool APIQSFP_GetVCC(IntPtr instance, int Module, ref double Data);
        [DllImport(dllPath)] static extern bool APIQSFP_IntL(IntPtr instance, int Module, ref bool status);
        [DllImport(dllPath)] static extern bool APIQSFP_LPMODE(IntPtr instance, int Module, bool asserted);
        [DllImport(dllPath)] static extern bool APIQSFP_MODPRS(IntPtr instance, int Module, ref bool status);
        [DllImport(dllPath)] static extern bool APIQSFP_MODSEL(IntPtr instance, int Module, bool asserted);
        [DllImport(dllPath)] static extern bool APIQSFP_P3V3_Current_Monitor(IntPtr instance, int Module, ref double data);
        [DllImport(dllPath)] static extern bool APIQSFP_RESET(IntPtr instance, int Module, bool asserted);
        [DllImport(dllPath)] static extern bool APIQSFP_SetPower(IntPtr instance, int Module, int Rate);
        [DllImport(dllPath)] static extern bool APIQSFP_SetRegister(IntPtr instance, int Module, UInt16 Register, UInt16 Value);
        [DllImport(dllPath)] static extern bool APISetQsfpI2cControlExternal(IntPtr instance, bool IsExternal);
        [DllImport(dllPath)] static extern bool APISFP_MODPRS(IntPtr instance, int module);
        [DllImport(dllPath)] static extern bool APISFP_TXFAULT(IntPtr instance, int module);
        [DllImport(dllPath)] static extern bool APISFP_RXLOS(IntPtr instance, int module);
        [DllImport(dllPath)] static extern bool APISFP_TXDISABLED(IntPtr instance, int module);
        [DllImport(dllPath)] static extern bool APISFP_RS0HIGH(IntPtr instance, int module);
        [DllImport(dllPath)] static extern bool APISFP_RS1HIGH(IntPtr instance, int module);
        [DllImport(dllPath)] static extern bool APISFP_GET_TEMPERATURE(IntPtr instance, ref double Temperature, int module);
        [DllImport(dllPath)] static extern bool apiPower_EnableNoiseFilteringCapacitor(IntPtr instance, bool IsNoiseEnabled);
        [DllImport(dllPath)] static extern bool apiPower_GetEnabled(IntPtr instance, int qsfpIndex, ref bool IsEnabled);
        [DllImport(dllPath)] static extern bool apiPower_ReadCurrent(IntPtr instance, int qsfpIndex, ref double current);
        /// <summary>
        /// Three supply voltages are returned at once through ref arguments.
        /// </summary>
        [DllImport(dllPath)] static extern bool apiPower_ReadVoltage(IntPtr instance, int qsfpIndex, ref double VCC1, ref double VCCTX, ref double VCCRX);
        [DllImport(dllPath)] static extern bool apiPower_SetEnabled(IntPtr instance, int qsfpIndex, bool IsEnabled);
        /// <summary>
        /// The noise amplitude is passed as a single byte.
        /// </summary>
        [DllImport(dllPath)] static extern bool apiPower_SetNoiseFrequency_Amplitude(IntPtr instance, double gHzNoiseFrequency, byte Amplitude);
        [DllImport(dllPath)] static extern bool apiPower_SetSource(IntPtr instance, bool IsExternal);
        [DllImport(dllPath)] static extern bool apiPower_SetVoltage(IntPtr instance, int qsfpIndex, double voltageLevel);
        /// <summary>
        /// The CDR loop bandwidth is passed as a UInt16; the get call returns it by ref.
        /// </summary>
        [DllImport(dllPath)] static extern bool apiCDR_SetLBW(IntPtr instance, int qsfpIndex, UInt16 bandWidthMax31);
        [DllImport(dllPath)] static extern bool apiCDR_GetLBW(IntPtr instance, int qsfpIndex, ref UInt16 bandWidthMax31);
    }
}
