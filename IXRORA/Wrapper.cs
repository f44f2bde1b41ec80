/*
 * Exposes device operations for XFP, QSFP and SFP modules, power rails, CDR loop bandwidth, a PAM4
 * user pattern and the VCO input frequency as instance methods. Each method locks
 * ML.MultilaneFrameVariables.ConnectionLockMonitor, forwards its arguments plus the stored
 * classInstance to a matching api or API call, and returns that call's result. Because every
 * wrapper takes the same monitor, calls from different threads run one at a time. The static
 * constructor prepares a dated log folder once. When IsLoggingAPICalls is set, LogAPICalls appends
 * a readable record of a call to a per-channel file in that folder.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.CodeDom;
using Microsoft.CSharp;

namespace IXRORA
{
    public partial class Wrapper
    {
        /// <summary>
        /// Every wrapper below has this shape: the lock is held for the whole underlying call, so a
        /// second thread calling any of these methods waits until the first call returns, and the
        /// return value is handed back unchanged.
        /// </summary>
        public int XFP_RXLOSStatus()
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (apiXFP_RXLOSStatus(classInstance));
            }
        }
        /// <summary>
        /// Returns the int from apiXFP_ModulePresent as is; this layer gives it no interpretation.
        /// </summary>
        public  int XFP_ModulePresent()
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (apiXFP_ModulePresent(classInstance));
            }
        }
        /// <summary>
        /// mode reaches apiXFP_TXDisable unchanged; no range is enforced in this layer.
        /// </summary>
        public  bool XFP_TXDisable(int mode)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (apiXFP_TXDisable(classInstance, mode));
            }
        }
        public int XFP_ModuleSelection(int Mode)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (apiXFP_ModuleSelection(classInstance, Mode));
            }
        }
        public int XFP_PowerDown(int Mode)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (apiXFP_PowerDown(classInstance, Mode));
            }
        }
        /// <summary>
        /// Voltage is a caller-owned array passed by reference, so any values the call stores in it
        /// are seen by the caller in the same array after this returns; its size is not checked
        /// here.
        /// </summary>
        public bool XFP_GetVolt_sens(int mode, double[] Voltage)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (apiXFP_GetVolt_sens(classInstance, mode, Voltage));
            }
        }

        /// <summary>
        /// No validation of channel, pattern or fileFormat happens in this wrapper; all three go
        /// through untouched.
        /// </summary>
        public  bool SetPAM4UserDefinedPattern(int channel, string pattern, UserDefinedFileFormat fileFormat)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSetPAM4UserDefinedPattern(classInstance, channel, pattern, fileFormat);
            }
        }
        public bool SetVCOFrequencyIn(double VCOFrequencyIn)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiSetVCOFrequencyIn(classInstance, VCOFrequencyIn);
            }
        }

        /// <summary>
        /// length is a byte, so one block read asks for at most 255 bytes; calib is the caller's
        /// buffer, and this wrapper neither allocates nor sizes it.
        /// </summary>
        public  bool QSFP_Block_Read(int Module, byte length, byte address, byte[] calib)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_Block_Read(classInstance, Module, length, address, calib));
            }
        }
        /// <summary>
        /// Same limits as the read: address and length are single bytes (0 to 255), and the bytes
        /// to send come from calib as supplied.
        /// </summary>
        public  bool QSFP_Block_Write(int Module, byte length, byte address, byte[] calib)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_Block_Write(classInstance, Module, length, address, calib));
            }
        }
        /// <summary>
        /// Current is passed by ref, so after the call it holds whatever the callee left in it,
        /// which is the caller's original value if the callee does not assign it.
        /// </summary>
        public  bool QSFP_Get_RX_Current(int Module, ref double Current)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_Get_RX_Current(classInstance, Module, ref Current));
            }
        }
        public  bool QSFP_Get_temperature(int Module, ref double Temp)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_Get_temperature(classInstance, Module, ref Temp));
            }
        }
        public  bool QSFP_Get_TX_Current(int Module, ref double Current)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_Get_TX_Current(classInstance, Module, ref Current));
            }
        }
        public  bool QSFP_Get_VCCRX(int Module, ref double Data)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_Get_VCCRX(classInstance, Module, ref Data));
            }
        }
        public  bool QSFP_Get_VCCTX(int Module, ref double Data)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_Get_VCCTX(classInstance, Module, ref Data));
            }
        }
        /// <summary>
        /// Register and Value are UInt16, so both range from 0 to 65535; Value comes back through
        /// the ref argument.
        /// </summary>
        public  bool QSFP_GetRegister(int Module, UInt16 Register, ref UInt16 Value)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_GetRegister(classInstance, Module, Register, ref Value));
            }
        }
        public  bool QSFP_GetVCC(int Module, ref double Data)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_GetVCC(classInstance, Module, ref Data));
            }
        }
        /// <summary>
        /// status is returned through ref, separately from the bool result of the call.
        /// </summary>
        public  bool QSFP_IntL(int Module, ref bool status)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_IntL(classInstance, Module, ref status));
            }
        }
        public bool QSFP_LPMODE(int Module, bool asserted)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_LPMODE(classInstance, Module, asserted));
            }
        }

        public  bool QSFP_MODPRS(int Module, ref bool status)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_MODPRS(classInstance, Module, ref status));
            }
        }
        public  bool QSFP_MODSEL(int Module, bool asserted)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_MODSEL(classInstance, Module, asserted));
            }
        }
        public  bool QSFP_P3V3_Current_Monitor(int Module, ref double data)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_P3V3_Current_Monitor(classInstance, Module, ref data));
            }
        }
        public  bool QSFP_RESET(int Module, bool asserted)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_RESET(classInstance, Module, asserted));
            }
        }
        /// <summary>
        /// Rate is an int handed on as is, with no mapping in this layer.
        /// </summary>
        public  bool QSFP_SetPower(int Module, int Rate)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_SetPower(classInstance, Module, Rate));
            }
        }
        public  bool QSFP_SetRegister(int Module, UInt16 Register, UInt16 Value)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APIQSFP_SetRegister(classInstance, Module, Register, Value));
            }
        }
        public  bool SetQsfpI2cControlExternal(bool IsExternal)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISetQsfpI2cControlExternal(classInstance, IsExternal));
            }
        }
        /// <summary>
        /// Each of the following SFP queries returns only the bool from its call, with no ref
        /// output.
        /// </summary>
        public  bool SFP_MODPRS(int module)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISFP_MODPRS(classInstance, module));
            }
        }
        public  bool SFP_TXFAULT(int module)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISFP_TXFAULT(classInstance, module));
            }
        }
        public  bool SFP_RXLOS(int module)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISFP_RXLOS(classInstance, module));
            }
        }
        public  bool SFP_TXDISABLED(int module)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISFP_TXDISABLED(classInstance, module));
            }
        }
        public  bool SFP_RS0HIGH(int module)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISFP_RS0HIGH(classInstance, module));
            }
        }
        public  bool SFP_RS1HIGH(int module)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISFP_RS1HIGH(classInstance, module));
            }
        }
        /// <summary>
        /// The argument order differs from this method's signature: the underlying call takes the
        /// ref Temperature before module, so this reordering must be kept if either signature
        /// changes.
        /// </summary>
        public  bool SFP_Get_TEMPERATURE(int module, ref double Temperature)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return (APISFP_GET_TEMPERATURE(classInstance, ref Temperature, module));
            }
        }
        public bool Power_EnableNoiseFilteringCapacitor(bool IsNoiseEnabled)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_EnableNoiseFilteringCapacitor(classInstance, IsNoiseEnabled);
            }
        }
        public bool Power_GetEnabled(int qsfpIndex, ref bool IsEnabled)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_GetEnabled(classInstance, qsfpIndex, ref IsEnabled);
            }
        }
        public bool Power_ReadCurrent(int qsfpIndex, ref double current)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_ReadCurrent(classInstance, qsfpIndex, ref current);
            }
        }
        /// <summary>
        /// One call fills three ref values at once, VCC1, VCCTX and VCCRX, for the module at
        /// qsfpIndex.
        /// </summary>
        public bool Power_ReadVoltage(int qsfpIndex, ref double VCC1, ref double VCCTX, ref double VCCRX)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_ReadVoltage(classInstance, qsfpIndex, ref VCC1, ref VCCTX, ref VCCRX);
            }
        }
        public bool Power_SetEnabled(int qsfpIndex, bool IsEnabled)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_SetEnabled(classInstance, qsfpIndex, IsEnabled);
            }
        }
        /// <summary>
        /// Amplitude is a byte, which caps it at 255; the frequency is passed as a double
        /// unchanged.
        /// </summary>
        public bool Power_SetNoiseFrequency_Amplitude(double gHzNoiseFrequency, byte Amplitude)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_SetNoiseFrequency_Amplitude(classInstance, gHzNoiseFrequency, Amplitude);
            }
        }
        public bool Power_SetSource(bool IsExternal)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_SetSource(classInstance, IsExternal);
            }
        }
        /// <summary>
        /// voltageLevel is passed unchanged; no clamping is done here.
        /// </summary>
        public bool Power_SetVoltage(int qsfpIndex, double voltageLevel)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiPower_SetVoltage(classInstance, qsfpIndex, voltageLevel);
            }
        }
        public bool CDR_SetLBW(int qsfpIndex, UInt16 bandWidthMax31)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiCDR_SetLBW(classInstance, qsfpIndex, bandWidthMax31);
            }
        }
        /// <summary>
        /// Set and get use the same UInt16 type, so a value read here can be written back with
        /// CDR_SetLBW without conversion.
        /// </summary>
        public bool CDR_GetLBW(int qsfpIndex, ref UInt16 bandWidthMax31)
        {
            lock (ML.MultilaneFrameVariables.ConnectionLockMonitor)
            {
                return apiCDR_GetLBW(classInstance, qsfpIndex, ref bandWidthMax31);
            }
        }

        /// <summary>
        /// Runs once per process, before Wrapper is first used, so LogAPIFolder is fixed to the
        /// date at that moment: a process that keeps running past midnight keeps writing into the
        /// earlier day's folder.
        /// </summary>
        static Wrapper()
        {
            // The path is relative, so it resolves against the current working directory;
            // "yyyyMMdd" gives an eight-digit folder name nested under LogAPICalls.
            LogAPIFolder = System.IO.Path.Combine("LogAPICalls", DateTime.Now.ToString("yyyyMMdd"));


            if (!Directory.Exists(LogAPIFolder))
            {
                // CreateDirectory also creates the LogAPICalls parent if it is missing; if it
                // throws, the type initializer fails and Wrapper is unusable for the rest of the
                // process.
                System.IO.Directory.CreateDirectory(LogAPIFolder);
            }
        }

        /// <summary>
        /// parameterValues must line up by index with the method's parameters, one value per
        /// parameter; a missing or null value makes the formatting throw, and the catch below turns
        /// that into a fallback record so the call is still logged.
        /// </summary>
        public static void LogAPICalls(MethodBase method, int channel, bool IsCalledFrequently, params object[] parameterValues)
        {
            // When logging is off, the method returns at once without taking the lock or touching
            // the disk.
            if (IsLoggingAPICalls)
            {
                // LogAPICallsFileMonitor makes writers take turns, so two threads never open the
                // same log file at the same time.
                lock (LogAPICallsFileMonitor)
                {
                    // The file name combines the kind of call with the channel: for channel 2, a
                    // frequent call goes to LogAPIFrequentCalls2.log and any other call goes to
                    // LogAPICalls2.log, which keeps high-rate calls out of the main log.
                    string LogAPIFilePath = Path.Combine(LogAPIFolder, IsCalledFrequently ? "LogAPIFrequentCalls"+channel+".log" : "LogAPICalls"+ channel + ".log");
                    // The true argument appends to the file and creates it if needed; an exception
                    // here, such as a file held open elsewhere, is outside the try and reaches the
                    // caller. The using disposes and flushes the writer even after the catch runs.
                    using (StreamWriter sw = new StreamWriter(LogAPIFilePath, true))
                    {
                        // Arrays show only their first five elements, so a value {1,2,3,4,5,6,7}
                        // prints as " [1,2,3,4,5] ", while any other value uses its ToString; a
                        // null element or value throws here and is caught.
                        try
                        {
                            // Each record is the timestamp to hundredths of a second, a tab, then
                            // Name(type name: value, ...). typeProvider renders each parameter
                            // type, and a by-ref parameter gets "*" after its type. The argument
                            // list is built lazily inside string.Join, so any failure happens
                            // within this try.
                            sw.WriteLine(
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ff")
                                    + " \t" +
                                    method.Name + "(" + string.Join(", ",
                                    method.GetParameters().Select(
                                        (p, i) => (typeProvider.GetTypeOutput(new CodeTypeReference(p.ParameterType)) + (p.ParameterType.IsByRef ? "* " : " ") +
                                           p.Name + ": " +
                                           (parameterValues[i] is Array ? // Format arrays differently from Array.ToString
                                                " [" + string.Join(",", (parameterValues[i] as Array).Cast<object>().Take(5).Select(o => o.ToString()) ) + "] " : parameterValues[i].ToString()
                                           )
                                        )

                                    )
                                    ) + ");"
                            );
                        }
                        catch (Exception e)
                        {
                            // The fallback record keeps the timestamp and method name but omits
                            // the arguments, and it appends the exception text directly after the
                            // name with no separator.
                            sw.WriteLine(
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ff")
                                    + " \t" +
                                    method.Name + e.ToString()
                            );
                        }
                    }
                }
            }
        }
    }
}
