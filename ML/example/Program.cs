/*
 * Example of the ML library: reads the board ID and model number at the given IP, then programs the
 * clock chip for the given clock mode and frequencies, printing each register write and the
 * frequencies reached.
 * Usage: MLExample.exe IP ClockMode FinBERT FoutBERT FinDSO FoutDSO BitRateMbps
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ML;

namespace MLExample
{
    class Program
    {
        static readonly List<KeyValuePair<ushort, ushort>> writes = new List<KeyValuePair<ushort, ushort>>();

        static int Main(string[] args)
        {
            if (args.Length < 7)
            {
                Console.WriteLine("Usage: MLExample.exe IP ClockMode FinBERT FoutBERT FinDSO FoutDSO BitRateMbps");
                return 1;
            }
            int boardId = MultilaneFrameVariables.TDA_Wrapper.ReadBoardID(args[0]);
            if (boardId < 0)
            {
                Console.WriteLine("No board answers at " + args[0]);
                return 2;
            }
            Console.WriteLine("Board ID 0x{0:X}, model {1}", boardId, MultilaneFrameVariables.TDA_Wrapper.ReadModelNumber(args[0]));

            ClockMode mode = (ClockMode)Enum.Parse(typeof(ClockMode), args[1], true);
            double[] f = new double[4];
            for (int i = 0; i < 4; i++)
            {
                f[i] = double.Parse(args[i + 2], CultureInfo.InvariantCulture);
            }
            SI5346Class.CalculateAndWriteOutput(ref f[0], ref f[1], ref f[2], ref f[3], mode, AccessBoardRegister, ushort.Parse(args[6]));
            Console.WriteLine("{0} writes. Reached: Fin_BERT {1}, Fout_BERT {2}, Fin_DSO {3}, Fout_DSO {4}",
                writes.Count, f[0], f[1], f[2], f[3]);
            return 0;
        }

        // Stands for the board: records and prints writes, reads give 0.
        static int AccessBoardRegister(ushort readWrite, ushort channel, ushort address, ref ushort data)
        {
            if (readWrite == 1)
            {
                writes.Add(new KeyValuePair<ushort, ushort>(address, data));
                Console.WriteLine("write channel {0} register {1} = {2}", channel, address, data);
            }
            else
            {
                data = 0;
            }
            return 0;
        }
    }
}
