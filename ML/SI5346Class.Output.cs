/*
 * The other half of SI5346Class: the clock chip's register list for the asked frequencies, taken
 * from the cache file of an earlier run or worked out by the divider search, and the fraction
 * helper that search uses.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ML {
    public static partial class SI5346Class {

        static void CalculateOutput(ref Double Fin_BERT, ref Double Fout_BERT, ref Double Fin_DSO, ref Double Fout_DSO, ref List<UInt16> addresses, ref List<UInt16> values, Si5436Mode Mode, bool isDemuxHwRev50, SiPLLsToReset PLLsToSoftReset) {
            decimal finBert = (decimal)Fin_BERT, foutBert = (decimal)Fout_BERT, finDso = (decimal)Fin_DSO, foutDso = (decimal)Fout_DSO;
            string fileName = CachedSettingsFileName(finBert, foutBert, finDso, foutDso, Mode);

            if (File.Exists(fileName + "r") && File.Exists(fileName + "d")) {
                // The cache holds only the registers: the frequencies stay as asked
                addresses = SerializationHelper.DeSerialize<List<UInt16>>(fileName + "r");
                values = SerializationHelper.DeSerialize<List<UInt16>>(fileName + "d");
                return;
            }
            UInt64 P = 0, P2 = 0, Rreg = 0, R1reg = 0, R2reg = 0, R3reg = 0, Mn = 0, Nn = 0, Md = 0, M2n = 0, N2n = 0, M2d = 0, N2d = 0;
            UInt32 Nd = 0;
            UInt16 rDiv0 = 0, rDiv2 = 0;
            LoopAndGetDividers(ref finBert, ref foutBert, ref finDso, ref foutDso, ref P, ref P2, ref Rreg, ref R1reg, ref R2reg, ref R3reg, ref Mn, ref Nn, ref Md, ref Nd, ref M2n, ref N2n, ref M2d, ref N2d, ref rDiv0, ref rDiv2);
            addRemainingRegisters(ref addresses, ref values, P, P2, Rreg, R1reg, R2reg, R3reg, Mn, Nn, Md, Nd, M2n, N2n, M2d, N2d, rDiv0, rDiv2, PLLsToSoftReset, Mode);
            SaveCachedSettings(fileName, addresses, values);
            Fout_BERT = (Double)foutBert;
            Fout_DSO = (Double)foutDso;
        }

        /// <summary> Numerator of the simplest fraction equal to x, from the convergents of its continued fraction. </summary>
        static decimal dec2frac(decimal x) {
            decimal h = 1, hPrev = 0, k = 0, kPrev = 1, a = x, b = 1, t;
            while (b != 0) {
                decimal q = Math.Floor(a / b);
                decimal r = a - q * b;
                if (r < 0) { // a / b rounded up to a whole number
                    q--;
                    r += b;
                }
                t = h; h = q * h + hPrev; hPrev = t;
                t = k; k = q * k + kPrev; kPrev = t;
                a = b;
                b = r;
            }
            return h;
        }
    }
}
