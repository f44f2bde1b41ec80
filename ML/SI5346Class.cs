/*
 * Computes divider words for two PLL paths, which the comments call BERT and DSO, and writes them
 * one register at a time through a board access delegate. LoopAndGetDividers searches even output
 * dividers and prescalers until the intermediate frequency lies between 710 and 1420 and its ratio
 * fits a numerator over a denominator below 2^32. addRemainingRegisters splits such words into
 * byte-wide entries of two parallel lists. CalculateAndWriteOutput picks a mode, writes
 * board-specific setup registers, hands two new lists to CalculateOutput and then sends every
 * address/value pair through WriteSilabRegister. MultilaneFrameVariables.Board_Id decides channels
 * and which setup writes happen, and register lists can be saved as two files named from the
 * frequencies and mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;

namespace ML {
    public static partial class SI5346Class {

        #region Private methods
        /// <summary>
        /// Appends register/value pairs to the two lists in lock-step, so index i of registers
        /// always matches index i of data. Each multi-byte word goes out least significant byte
        /// first into consecutive registers; e.g. P = 0x0102030405 puts 0x05 at 520, 0x04 at 521,
        /// 0x03 at 522, 0x02 at 523, 0x01 at 524 and 0 at 525. The constant writes at the end come
        /// after every divider byte.
        /// </summary>
        static private void addRemainingRegisters(ref List<UInt16> registers, ref List<UInt16> data, UInt64 P, UInt64 P2, UInt64 Rreg, UInt64 R1reg, UInt64 R2reg, UInt64 R3reg, UInt64 Mn, UInt64 Nn, UInt64 Md, UInt32 Nd, UInt64 M2n, UInt64 N2n, UInt64 M2d, UInt64 N2d, UInt16 rDiv0, UInt16 rDiv2, SiPLLsToReset PLLsToSoftReset, Si5436Mode Mode) {
            UInt64 temp = 0;
            
            // In the two CDR modes the P and P2 bytes are left out of the lists entirely; every
            // other entry is appended in all modes.
            if (Mode != Si5436Mode.BertDsoCdr && Mode != Si5436Mode.BertDsoCdr_From_RX) {
                /// BERT PLL
                temp = P & 0xFF; registers.push_back(520); data.push_back((UInt16)temp);
                temp = (P >> 8) & 0xFF; registers.push_back(521); data.push_back((UInt16)temp);
                temp = (P >> 16) & 0xFF; registers.push_back(522); data.push_back((UInt16)temp);
                temp = (P >> 24) & 0xFF; registers.push_back(523); data.push_back((UInt16)temp);
                temp = (P >> 32) & 0xFF; registers.push_back(524); data.push_back((UInt16)temp);
                temp = (P >> 40) & 0xFF; registers.push_back(525); data.push_back((UInt16)temp);
                // DSO PLL
                temp = P2 & 0xFF; registers.push_back(540); data.push_back((UInt16)temp);
                temp = (P2 >> 8) & 0xFF; registers.push_back(541); data.push_back((UInt16)temp);
                temp = (P2 >> 16) & 0xFF; registers.push_back(542); data.push_back((UInt16)temp);
                temp = (P2 >> 24) & 0xFF; registers.push_back(543); data.push_back((UInt16)temp);
                temp = (P2 >> 32) & 0xFF; registers.push_back(544); data.push_back((UInt16)temp);
                temp = (P2 >> 40) & 0xFF; registers.push_back(545); data.push_back((UInt16)temp);
            }
            /// Rs
            temp = Rreg & 0xFF; registers.push_back(592); data.push_back((UInt16)temp);
            // Rreg, R2reg and R3reg each go out as 24 bits over three registers, so any higher
            // bits are dropped.
            temp = (Rreg >> 8) & 0xFF; registers.push_back(593); data.push_back((UInt16)temp);
            temp = (Rreg >> 16) & 0xFF; registers.push_back(594); data.push_back((UInt16)temp);
            temp = R2reg & 0xFF; registers.push_back(604); data.push_back((UInt16)temp);
            temp = (R2reg >> 8) & 0xFF; registers.push_back(605); data.push_back((UInt16)temp);
            temp = (R2reg >> 16) & 0xFF; registers.push_back(606); data.push_back((UInt16)temp);
            temp = R3reg & 0xFF; registers.push_back(607); data.push_back((UInt16)temp);
            temp = (R3reg >> 8) & 0xFF; registers.push_back(608); data.push_back((UInt16)temp);
            temp = (R3reg >> 16) & 0xFF; registers.push_back(609); data.push_back((UInt16)temp);
            /// Nn 0x00-05
            temp = Nn & 0xFF; registers.push_back(770); data.push_back((UInt16)temp);
            temp = (Nn >> 8) & 0xFF; registers.push_back(771); data.push_back((UInt16)temp);
            temp = (Nn >> 16) & 0xFF; registers.push_back(772); data.push_back((UInt16)temp);
            temp = (Nn >> 24) & 0xFF; registers.push_back(773); data.push_back((UInt16)temp);
            temp = (Nn >> 32) & 0xFF; registers.push_back(774); data.push_back((UInt16)temp);
            // Only the low 4 bits of the sixth byte are kept, so Nn is written as a 44-bit value
            // and bits above that are lost.
            temp = (Nn >> 40) & 0xF; registers.push_back(775); data.push_back((UInt16)temp);
            /// Nd 0x00-03
            temp = Nd & 0xFF; registers.push_back(776); data.push_back((UInt16)temp);
            temp = (Nd >> 8) & 0xFF; registers.push_back(777); data.push_back((UInt16)temp);
            temp = (Nd >> 16) & 0xFF; registers.push_back(778); data.push_back((UInt16)temp);
            temp = (Nd >> 24) & 0xFF; registers.push_back(779); data.push_back((UInt16)temp);
            /// N2n 0x00-05
            temp = N2n & 0xFF; registers.push_back(781); data.push_back((UInt16)temp);
            temp = (N2n >> 8) & 0xFF; registers.push_back(782); data.push_back((UInt16)temp);
            temp = (N2n >> 16) & 0xFF; registers.push_back(783); data.push_back((UInt16)temp);
            temp = (N2n >> 24) & 0xFF; registers.push_back(784); data.push_back((UInt16)temp);
            temp = (N2n >> 32) & 0xFF; registers.push_back(785); data.push_back((UInt16)temp);
            // As with Nn, the top byte is masked to 4 bits, making N2n a 44-bit value.
            temp = (N2n >> 40) & 0xF; registers.push_back(786); data.push_back((UInt16)temp);
            /// N2d 0x00-03
            temp = N2d & 0xFF; registers.push_back(787); data.push_back((UInt16)temp);
            temp = (N2d >> 8) & 0xFF; registers.push_back(788); data.push_back((UInt16)temp);
            temp = (N2d >> 16) & 0xFF; registers.push_back(789); data.push_back((UInt16)temp);
            temp = (N2d >> 24) & 0xFF; registers.push_back(790); data.push_back((UInt16)temp);
            /// Mn 0x00-06
            temp = Mn & 0xFF; registers.push_back(1045); data.push_back((UInt16)temp);
            temp = (Mn >> 8) & 0xFF; registers.push_back(1046); data.push_back((UInt16)temp);
            temp = (Mn >> 16) & 0xFF; registers.push_back(1047); data.push_back((UInt16)temp);
            temp = (Mn >> 24) & 0xFF; registers.push_back(1048); data.push_back((UInt16)temp);
            temp = (Mn >> 32) & 0xFF; registers.push_back(1049); data.push_back((UInt16)temp);
            temp = (Mn >> 40) & 0xFF; registers.push_back(1050); data.push_back((UInt16)temp);
            temp = (Mn >> 48) & 0xFF; registers.push_back(1051); data.push_back((UInt16)temp);
            /// Md 0x00-03
            temp = Md & 0xFF; registers.push_back(1052); data.push_back((UInt16)temp);
            temp = (Md >> 8) & 0xFF; registers.push_back(1053); data.push_back((UInt16)temp);
            temp = (Md >> 16) & 0xFF; registers.push_back(1054); data.push_back((UInt16)temp);
            temp = (Md >> 24) & 0xFF; registers.push_back(1055); data.push_back((UInt16)temp);
            /// M2n 0x00-06
            temp = M2n & 0xFF; registers.push_back(1301); data.push_back((UInt16)temp);
            temp = (M2n >> 8) & 0xFF; registers.push_back(1302); data.push_back((UInt16)temp);
            temp = (M2n >> 16) & 0xFF; registers.push_back(1303); data.push_back((UInt16)temp);
            temp = (M2n >> 24) & 0xFF; registers.push_back(1304); data.push_back((UInt16)temp);
            temp = (M2n >> 32) & 0xFF; registers.push_back(1305); data.push_back((UInt16)temp);
            temp = (M2n >> 40) & 0xFF; registers.push_back(1306); data.push_back((UInt16)temp);
            temp = (M2n >> 48) & 0xFF; registers.push_back(1307); data.push_back((UInt16)temp);
            /// M2d 0x00-03
            temp = M2d & 0xFF; registers.push_back(1308); data.push_back((UInt16)temp);
            temp = (M2d >> 8) & 0xFF; registers.push_back(1309); data.push_back((UInt16)temp);
            temp = (M2d >> 16) & 0xFF; registers.push_back(1310); data.push_back((UInt16)temp);
            temp = (M2d >> 24) & 0xFF; registers.push_back(1311); data.push_back((UInt16)temp);
            /// Rdividers
            registers.push_back(824); data.push_back(1);
            registers.push_back(1044); data.push_back(1);
            registers.push_back(1300); data.push_back(1);
            /// Synthesizer divider
            registers.push_back(560); data.push_back(15);
            registers.push_back(1056); data.push_back(1);
            registers.push_back(1312); data.push_back(1);
            /// Differential PLL OUT enable
            registers.push_back(28); data.push_back(1);
            /// Output enable OUT0-OUT1
            registers.push_back(2852); data.push_back(219);
            registers.push_back(2853); data.push_back(2);
        }
        
        static private string CachedSettingsFileName(decimal Fin_Bert, decimal Fout_BERT, decimal Fin_DSO, decimal Fout_DSO, Si5436Mode Mode) {
            // The path is relative to the current working directory, and decimal.ToString uses the
            // current culture, so the separator in a value such as 156.25 can differ. E.g. 100,
            // 125, 100, 125 and BertDsoTCXO give
            // .\ClkConfig\Si5346\Bi100Bo125Di100Do125MBertDsoTCXO.
            return @".\ClkConfig\Si5346\" + "Bi" + Fin_Bert.ToString() + "Bo" + Fout_BERT.ToString() + "Di" + Fin_DSO.ToString() + "Do" + Fout_DSO.ToString() + "M"  + Mode.ToString();
        }

        /// <summary>
        /// The folder is created first so the two writes do not hit a missing directory. Registers
        /// are stored under the name plus r and data under the name plus d, so a reader has to load
        /// both and pair them by index.
        /// </summary>
        static private void SaveCachedSettings(string fileName, List<UInt16> registers, List<UInt16> data) {
            if (!Directory.Exists(Path.GetDirectoryName(fileName))) {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            }
            registers.Serialize(fileName + "r");
            data.Serialize(fileName + "d");
        }

        #endregion //Private methods
        
        /// <summary>
        /// Loopback is the only value mapped to BertOnlyOrLoopback; any ClockMode not listed falls
        /// to BertDsoExternalClk.
        /// </summary>
        public static Si5436Mode GetSi5436Mode(ClockMode clockMode) {
            switch (clockMode) {
                case ClockMode.Loopback:
                    return Si5436Mode.BertOnlyOrLoopback;
                case ClockMode.CDR:
                    return Si5436Mode.BertDsoCdr;
                case ClockMode.CDR_From_RX:
                    return Si5436Mode.BertDsoCdr_From_RX;
                case ClockMode.TCXO:
                    return Si5436Mode.BertDsoTCXO;
                default:
                    return Si5436Mode.BertDsoExternalClk;
            }
        }
        
        static public void CalculateAndWriteOutput(ref Double Fin_BERT, ref Double Fout_BERT, ref Double Fin_DSO, ref Double Fout_DSO, ClockMode clockMode, AccessBoardRegisterDelegate AccessBoardRegister, UInt16 bitRateMbps, SiPLLsToReset PLLsToSoftReset = SiPLLsToReset.PLL_B_DSO, UInt16 chanIdx = 0) {
            Si5436Mode Mode = GetSi5436Mode(clockMode);
            List<UInt16> addresses, values;

            // The three listed boards skip these bit-rate writes and the CDR writes after
            // CalculateOutput.
            if (MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Mercury_BB100G && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Apollo_BB100G_CFP && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_4x128G) {
                switch (Mode) {
                    case Si5436Mode.BertOnlyOrLoopback:
                        // In this class the delegate gets 1 before a write and 0 before a read, as
                        // ReadSilabRegister shows; here the bit rate goes to register 259 on
                        // channel 1.
                        AccessBoardRegister(1, 1, 259, ref bitRateMbps);
                        break;
                    case Si5436Mode.BertDsoExternalClk:
                        AccessBoardRegister(1, 1, 259, ref bitRateMbps);
                        break;
                    case Si5436Mode.BertDsoCdr:
                    case Si5436Mode.BertDsoCdr_From_RX:
                        // In the CDR modes Hermes8 takes the bit rate at 265, every other board at
                        // 517, both on channel 0.
                        if (MultilaneFrameVariables.Board_Id == (int)BoardList.Hermes8) {
                            AccessBoardRegister(1, 0, 265, ref bitRateMbps);
                        } else {
                            AccessBoardRegister(1, 0, 517, ref bitRateMbps);
                        }
                        break;
                }
            }
            addresses = new List<UInt16>();
            values = new List<UInt16>();
            UInt16 hwRev = 0;
            // Register 30 on channel 0 is read into hwRev; only the value 50 on a Demultiplexer
            // board sets the flag passed to CalculateOutput.
            AccessBoardRegister(0, 0, 30, ref hwRev);

            // The frequencies go by ref, so the caller's values can come back changed to what was
            // achievable.
            CalculateOutput(ref Fin_BERT, ref Fout_BERT, ref Fin_DSO, ref Fout_DSO, ref addresses, ref values, Mode, hwRev == 50 && MultilaneFrameVariables.Board_Id == (int)BoardList.Demultiplexer, PLLsToSoftReset);

            if (MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Mercury_BB100G && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Apollo_BB100G_CFP && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_4x128G) {
                // GetSi5436Mode maps CDR to BertDsoCdr and CDR_From_RX to BertDsoCdr_From_RX, so
                // this holds exactly for the two CDR clock modes.
                if (Mode == Si5436Mode.BertDsoCdr || clockMode == ClockMode.CDR_From_RX) {
                    // ATHOS_Neo uses the caller's chanIdx (default 0); every other board uses
                    // channel 3.
                    UInt16 channelId = MultilaneFrameVariables.Board_Id == (UInt16)BoardList.ATHOS_Neo ? chanIdx : (ushort)3;
                    AccessBoardRegister(1, channelId, 259, ref bitRateMbps);
                    if (clockMode == ClockMode.CDR_From_RX) {// cdr from rx
                        // Registers 512 and 513 act as index and value. Index 18 is selected, its
                        // value read into clockData, bit 14 (0x4000) set and written back, so the
                        // other bits keep the value read.
                        UInt16 clockData = 2 * 9;
                        AccessBoardRegister(1, 0, 512, ref clockData);
                        AccessBoardRegister(0, 0, 513, ref clockData);
                        clockData |= 0x4000;
                        AccessBoardRegister(1, 0, 513, ref clockData);

                        // Index 0x2D (45) is then selected and given the fixed value 0x8065.
                        clockData = 0x2C + 1;
                        AccessBoardRegister(1, 0, 512, ref clockData);
                        clockData = 0x8065;
                        AccessBoardRegister(1, 0, 513, ref clockData);
                    }
                }
            }

            // Pairs are written in the order CalculateOutput appended them, one WriteSilabRegister
            // call each.
            for (int i = 0; i < addresses.Count(); i++) {
                WriteSilabRegister(addresses[i], values[i], AccessBoardRegister);
            }
        }
        
        #region Read / Write Slab registers
        /// <summary>
        /// Two-step indirect read: the register number is written to 262, then the value is read
        /// from 263, so the address has to be set first. The six listed boards use channel 1, all
        /// others channel 0.
        /// </summary>
        private static ushort ReadSilabRegister(ushort register, AccessBoardRegisterDelegate AccessBoardRegister) {
            UInt16 data = 0;
            if (MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Mercury_BB100G && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Apollo_BB100G_CFP && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_4x128G &&
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_Neo_IL &&
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_4x32G_SF &&
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_16x32G) {
                AccessBoardRegister(1, 0, 262, ref register);
                AccessBoardRegister(0, 0, 263, ref data);
            } else {
                AccessBoardRegister(1, 1, 262, ref register);
                AccessBoardRegister(0, 1, 263, ref data);
            }
            return data;
        }
        
        /// <summary>
        /// Same address-then-data sequence as ReadSilabRegister, with a write to 263. Both methods
        /// list the same six boards, so a board added to one list has to be added to the other.
        /// </summary>
        public static void WriteSilabRegister(ushort register, ushort data, AccessBoardRegisterDelegate AccessBoardRegister) {
            if (MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Mercury_BB100G && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.Apollo_BB100G_CFP && 
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_4x128G &&
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_Neo_IL &&
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_4x32G_SF &&
                MultilaneFrameVariables.Board_Id != (UInt16)BoardList.ATHOS_16x32G) {
                AccessBoardRegister(1, 0, 262, ref register);
                AccessBoardRegister(1, 0, 263, ref data);
            } else {
                AccessBoardRegister(1, 1, 262, ref register);
                AccessBoardRegister(1, 1, 263, ref data);
            }
        }
        #endregion //Read / Write Slab registers



        /// <summary>
        /// For each path, tries even output dividers 2, 4, 6… and the smallest fitting prescaler
        /// until the ratio is representable, then returns all words by ref and overwrites the two
        /// output frequencies with achieved values. E.g. Fin_Bert 100, Fout_BERT 125: R = 6, Mb =
        /// 750, P = 50, Md2 = 2, Mfrac = 375, Rreg = 2, Mn = 375·2^31, Md = 2^31.
        /// </summary>
        static void LoopAndGetDividers(ref decimal Fin_Bert, ref decimal Fout_BERT, ref decimal Fin_DSO, ref decimal Fout_DSO,
            ref UInt64 P, ref UInt64 P2, ref UInt64 Rreg, ref UInt64 R1reg, ref UInt64 R2reg, ref UInt64 R3reg, ref UInt64 Mn, ref UInt64 Nn,
            ref UInt64 Md, ref UInt32 Nd, ref UInt64 M2n, ref UInt64 N2n, ref UInt64 M2d, ref UInt64 N2d, ref UInt16 rDiv0, ref UInt16 rDiv2) {

            #region Si5342 Frequeny Test-Program clone
            // R grows by 2 before every attempt from 0, so each tried R is even; Rreg = R/2 − 1,
            // e.g. R = 6 gives 2.
            UInt32 R = 0;
            P = 1;
            Rreg = 0;
            R1reg = 0;
            R2reg = 0;
            R3reg = 0;
            Mn = 0;
            Nn = 0;
            // Md and M2d are replaced once a solution is found; Nd and N2d keep these values, so
            // Nn/Nd ends near FOSC/Mb.
            Md = 1u << 31; // 2147483648;
            Nd = 5u << 29; // 2684354560;
            M2n = 0;
            N2n = 0;
            M2d = 1u << 31; //2147483648;
            N2d = 5u << 29;

            decimal Nbert = 0;
            decimal N2dso = 0;
            decimal ND = 0;
            UInt64 iNbert = 0;
            UInt64 iN2dso = 0;
            uint R2 = 0;
            P2 = 1;
            decimal M2frac = 0;
            decimal Mfrac = 0;
            decimal Mb = 0;
            decimal Md2 = 0;
            decimal Md2_DSO = 0;
            decimal FOSC = 14.2E3m;
            ulong Computer_Precission_Fix_Multiplyer1 = 1;
            ulong Computer_Precission_Fix_Multiplyer2 = 1;
            bool timingFailed;

            /// BERT
            while (true) {
                timingFailed = false;
                // Reset on every R attempt, so the 12-decimal check below always uses 10^12.
                Computer_Precission_Fix_Multiplyer1 = (ulong) 1E12m;
                P = 1;
                R += 2;
                // Mb must end in 710..1420; with Fout_BERT 125, R = 2 gives 250 and R = 4 gives
                // 500, both rejected, and R = 6 gives 750.
                Mb = R * Fout_BERT;
                Rreg = R / 2u - 1u;
                R1reg = Rreg;
                // Picks the smallest P with P ≥ Fin_Bert/2 that is also ≤ Fin_Bert·1000/8;
                // Fin_Bert 100 gives 50.
                while (Fin_Bert / 2 > P || Fin_Bert * 1E3m / 8 < P) {
                    P++;
                }
                Md2 = Fin_Bert / P;
                Mfrac = Mb / Md2;
                // Decremented so the first pass of the inner loop, which increments first, reuses
                // the same P.
                P--;
                while (true) {
                    P++;
                    Md2 = Fin_Bert / P;
                    Mfrac = Mb / Md2;
                    iNbert = (UInt64)Mfrac;
                    // Any failed bound abandons the current R, not only this P: the outer loop
                    // moves on to R + 2.
                    if (iNbert > ((Mb * 1E3m) / 8) || iNbert + 1 < (Mb / 2) || Md2 < 1 || Mb < 710 || Mb > 1420) {
                        timingFailed = true;
                        break;
                    }
                    if (Mb / Md2 - Mfrac == 0) {
                        Mfrac = Mb / Md2;
                        // Truncates Mfrac to 9 decimals through the UInt64 cast, e.g.
                        // 375.1234567891 becomes 375.123456789.
                        Mfrac *= 1E9m;
                        Mfrac = (UInt64)Mfrac;
                        Mfrac /= 1E9m;
                        UInt16 specialCase = 0;
                        // Nbert = 14200/Mb, e.g. 14200/750 = 18.9333…; it is scaled by Nd after
                        // both searches.
                        Nbert = FOSC / Mb;
                        decimal flooredFrac = (UInt64)Mfrac;
                        // s is the fractional part times 10^12: 0 for 375, 750000000000 for
                        // 468.75; zero selects the integral case.
                        decimal s = (UInt64)(Mfrac * 1E12m) - (UInt64)(flooredFrac * 1E12m);
                        if (s == 0) {
                            specialCase = 1;
                        } else {
                            ulong P1 = 0;
                            ulong P3 = 0;
                            // dec2frac supplies the first numerator, and P1 = Mn/Mfrac, truncated,
                            // serves as the denominator.
                            Mn = (UInt64)dec2frac(Mfrac);
                            P1 = (UInt64)(Mn / Mfrac);
                            ulong P2Exp = (UInt64)1 << 31;
                            byte Expo2 = 0;
                            // Md starts as P1·2^31, and the shift halves the scale until it fits
                            // in 32 bits; P1 = 3 gives 6442450944, too large, then 3·2^30 =
                            // 3221225472. Expo2 stops at 31.
                            Md = P1 * P2Exp;
                            while (Md > 4294967295) {
                                Expo2++;
                                if (Expo2 == 31) break;
                                Md = P1 * (P2Exp >> Expo2);
                            }
                            // Mn gets the same power of two, so Mn/Md keeps the ratio found above.
                            Mn = Mn * (P2Exp >> Expo2);
                            // Fallback search: P3 from 1 to 4999, P1 from P3 to P3 + 4999, taking
                            // the first pair where the integer part plus P3/P1, truncated to 12
                            // decimals, equals Mfrac.
                            if (Md > 4294967295 || Expo2 == 31) {
                                P1 = 0;
                                decimal diff = 0;
                                for (P3 = 1; P3 < 5000; P3++) {
                                    P1 = P3;
                                    for (; P1 < P3 + 5000; P1++) {
                                        diff = (decimal)P3 / P1;
                                        diff = diff + (ulong)Mfrac;
                                        diff = diff * 1E12m;
                                        diff = (UInt64)diff;
                                        diff = diff / 1E12m;
                                        if (diff - Mfrac == 0) break;
                                    }
                                    if (diff - Mfrac == 0) break;
                                }
                                P2Exp = (ulong)1 << 31;
                                Expo2 = 0;
                                Md = P1 * P2Exp;
                                while (Md > 4294967295) {
                                    Expo2++;
                                    Md = P1 * (P2Exp >> Expo2);
                                }
                                // Gives Mn/Md = floor(Mfrac) + P3/P1; for 2.5, P3 = 1 and P1 = 2
                                // give Md = 2^31 after one halving and Mn = 5·2^30.
                                Mn = ((ulong)Mfrac * P1 + P3) * (P2Exp >> Expo2);
                            }
                        }
                        /// Only integer values were used above, so the ideal values can be forced
                        if (specialCase == 1) {
                            // Integral case: Md = 2^31 and Mn = Mfrac·2^31, e.g. 375 gives
                            // 805306368000.
                            Md = (ulong)1 << 31;
                            Mn = (UInt64)Mfrac * Md;
                        }

                        // Recomputes Mb/Md2 without the 9-decimal rounding and truncates it to 12
                        // decimals; if scaling back leaves no fraction the P loop ends, otherwise
                        // the next P is tried.
                        Mfrac = Mb / Md2;
                        Mfrac *= Computer_Precission_Fix_Multiplyer1;
                        Mfrac = (UInt64)Mfrac;
                        Mfrac /= Computer_Precission_Fix_Multiplyer1;
                        if (Mfrac * Computer_Precission_Fix_Multiplyer1 - (UInt64)(Mfrac * Computer_Precission_Fix_Multiplyer1) != 0) {
                            // Mfrac and Mb/Md machten nicht denselben Fehler: nicht benutzen
                        } else
                            break; //break while (TRUE) (P loop)
                    }
                } //while(~0) P Loop
                // The R loop ends only after a P loop left through a successful break.
                if (!timingFailed)
                    break;
            } //while (TRUE) (R1 loop)
            /// DSO
            while (true) {
                // The DSO search repeats the BERT procedure with R2, P2, N2dso, Md2_DSO, M2n and
                // M2d; R2 starts from 0, independent of R.
                timingFailed = false;
                Computer_Precission_Fix_Multiplyer2 = (ulong) 1E12m;
                P2 = 1;
                R2 += 2;
                N2dso = R2 * Fout_DSO;
                R2reg = R2 / 2u - 1u;
                R3reg = R2reg;
                while (Fin_DSO / 2 > P2 || Fin_DSO * 1E3m / 8 < P2) {
                    P2++;
                }
                Md2_DSO = Fin_DSO / P2;
                M2frac = N2dso / Md2_DSO;
                P2--;
                while (true) {
                    P2++;
                    Md2_DSO = Fin_DSO / P2;
                    M2frac = N2dso / Md2_DSO;
                    iN2dso = (UInt64)M2frac;
                    // Same bounds as for BERT: N2dso outside 710..1420, Md2_DSO below 1 or an
                    // out-of-range integer part moves on to R2 + 2.
                    if (iN2dso > ((N2dso * 1E3m) / 8) || iN2dso + 1 < (N2dso / 2) || Md2_DSO < 1 || N2dso < 710 || N2dso > 1420) {
                        timingFailed = true;
                        break;
                    }
                    if (N2dso / Md2_DSO - M2frac == 0) {
                        M2frac = N2dso / Md2_DSO;
                        M2frac *= 1E9m;
                        M2frac = (UInt64)M2frac;
                        M2frac /= 1E9m;
                        ND = FOSC / N2dso;
                        ushort specialCase = 0;
                        decimal flooredTest = (UInt64)M2frac;
                        decimal test2 = (UInt64)(M2frac * 1E12m) - (UInt64)(flooredTest * 1E12m);
                        if (test2 == 0) {
                            specialCase = 1;
                        } else {
                            /// Search Md/M2 and P1 such that these are integral
                            ulong P1 = 0;
                            ulong P3 = 0;
                            M2n = (UInt64)dec2frac(M2frac);
                            P1 = (UInt64)(M2n / M2frac);
                            ulong Exp2 = (ulong) 1 << 31;
                            byte Expo2 = 0;
                            M2d = P1 * Exp2;
                            while (M2d > 4294967295) {
                                Expo2++;
                                if (Expo2 == 31) break;
                                M2d = P1 * (Exp2 >> Expo2);
                            }
                            M2n = M2n * (Exp2 >> Expo2);
                            if (M2d > 4294967295 || Expo2 == 31) {
                                decimal diff = 0;
                                for (P3 = 1; P3 < 5000; P3++) {
                                    P1 = P3;
                                    for (; P1 < P3 + 5000; P1++) {
                                        diff = P3 / (decimal)P1;
                                        diff = diff + (ulong)M2frac;
                                        // The DSO fallback matches at 16 decimals instead of the
                                        // 12 used for BERT.
                                        diff = diff * 1E16m;
                                        diff = (UInt64)diff;
                                        diff = diff / 1E16m;
                                        if (diff - M2frac == 0) break;
                                    }
                                    if (diff - M2frac == 0) break;
                                }
                                Exp2 = (ulong) 1 << 31;
                                Expo2 = 0;
                                M2d = P1 * Exp2;
                                while (M2d > 4294967295) {
                                    Expo2++;
                                    M2d = P1 * (Exp2 >> Expo2);
                                }
                                M2n = ((ulong)M2frac * P1 + P3) * (Exp2 >> Expo2);
                            }
                        }
                        if (specialCase == 1) {
                            M2d = 1u << 31;
                            M2n = (UInt64)M2frac * M2d;
                        }

                        M2frac = N2dso / Md2_DSO;
                        M2frac *= Computer_Precission_Fix_Multiplyer2;
                        M2frac = (UInt64)M2frac;
                        M2frac /= Computer_Precission_Fix_Multiplyer2;
                        if (M2frac * Computer_Precission_Fix_Multiplyer2 - (UInt64)(M2frac * Computer_Precission_Fix_Multiplyer2) != 0) {
                        } else
                            break; ///break while (TRUE) (P loop)
                    } //if timing(dso) ok
                } //while(~0) P Loop
                if (!timingFailed)
                    break;
            } //while (TRUE) (R2 loop)
            // Nn = floor(Nbert·Nd), e.g. 18.9333…·2684354560 = 50823779669.
            Nbert *= Nd;
            Nn = (UInt64)Nbert;
            ND *= N2d;
            N2n = (UInt64)ND;

            /// DSO PLL
            if (M2frac != Fout_DSO) {
                rDiv2 = 2;
            } else {
                rDiv2 = 6;
            }

            /// BERT PLL
            if (Mfrac != Fout_BERT) {
                rDiv0 = 2;
            } else {
                rDiv0 = 6;
            }
            #endregion
            // Achieved output = Md2·Mn/(Md·R); in the example, 2·805306368000/(2^31·6) = 125. The
            // result overwrites the ref input.
            Fout_BERT = Md2 * Mn / (Md * R);
            Fout_DSO = Md2_DSO * M2n / (M2d * R2);
        }

    }
}
