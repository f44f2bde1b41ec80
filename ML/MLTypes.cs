/*
 * The clock-chip modes, clock sources, PLLs, signal codings and board IDs that the clock
 * programming and the frame variables name, the register-access delegate they call through, and
 * the interface of the instrument panel that hands in the clock-chip mode.
 */
using System;
using System.Windows.Threading;

namespace ML
{
    public enum Si5436Mode
    {
        BertOnlyOrLoopback,
        BertDsoExternalClk,
        BertDsoCdr,
        BertDsoCdr_From_RX,
        BertDsoTCXO
    }

    public enum ClockMode
    {
        Loopback,
        ExternalClk,
        CDR,
        CDR_From_RX,
        TCXO
    }

    public enum SiPLLsToReset
    {
        PLL_B_DSO
    }

    public enum SignalCoding
    {
        NRZ
    }

    /// <summary>
    /// Board IDs, as ReadBoardID returns them.
    /// </summary>
    public enum BoardList
    {
        Mercury_BB100G = 0x1001,
        Apollo_BB100G_CFP = 0x1002,
        ATHOS_4x128G = 0x1003,
        ATHOS_Neo = 0x1004,
        ATHOS_Neo_IL = 0x1005,
        ATHOS_4x32G_SF = 0x1006,
        ATHOS_16x32G = 0x1007,
        Hermes8 = 0x1008,
        Demultiplexer = 0x1009
    }

    /// <summary>
    /// readWrite: 1 writes data to the register, 0 reads the register into data.
    /// </summary>
    public delegate int AccessBoardRegisterDelegate(ushort readWrite, ushort channel, ushort address, ref ushort data);

    public interface UC_Instrument_Connect_Interface
    {
        Dispatcher Dispatcher { get; }
        Si5436Mode Si5436Mode { get; set; }
    }
}
