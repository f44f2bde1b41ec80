/*
 * Board register addresses, each read or written per channel with Wrapper.AccessBoardRegister.
 */
namespace IXRORA
{
    /// <summary>
    /// The ushort base type lets each member be cast straight to the ushort address argument of
    /// AccessBoardRegister.
    /// </summary>
    public enum AddressOffset : ushort
    {
        IXRORA_TX0_DISABLE_CONTROL_ADDR = 0x0010,
        IXRORA_CTRL_REG0_4_ADDR = 0x0014,
        IXRORA_CTRL_REG0_5_ADDR = 0x0015,
        IXRORA_STATUS_1_CDR_LBW_ADDR = 0x0021,
        IXRORA_POWER_0_SFP_POWER_CONTROL_ADDR = 0x0030,
        /// <summary>
        /// 0x0100 to 0x0107 hold one channel's BERT settings, which the BERT panel writes and reads
        /// back; the lower addresses are control, status and power registers.
        /// </summary>
        IXRORA_BERT_TX_PATTERN_ADDR = 0x0100,
        IXRORA_BERT_RX_PATTERN_ADDR = 0x0101,
        IXRORA_BERT_TX_INVERT_ADDR = 0x0102,
        IXRORA_BERT_RX_INVERT_ADDR = 0x0103,
        IXRORA_BERT_AMPLITUDE_ADDR = 0x0104,
        IXRORA_BERT_PRE_EMPHASIS_ADDR = 0x0105,
        IXRORA_BERT_POST_EMPHASIS_ADDR = 0x0106,
        IXRORA_BERT_CTLE_ADDR = 0x0107
    }
}
