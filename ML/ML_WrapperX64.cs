/*
 * Declares bindings to ReadBoardID and ReadModelNumber in the 64-bit native library; each passes
 * one string and returns an int.
 */
using System.Runtime.InteropServices;

namespace ML
{
    public class ML_WrapperX64
    {
        public const string dllPath = "lib\\x64\\ML-Shared-API.dll";//lib is the folder

        [DllImport(dllPath, EntryPoint = "ReadBoardID")]
        public static extern int apiReadBoardID(string iP);

        [DllImport(dllPath, EntryPoint = "ReadModelNumber")]

        public static extern int apiReadModelNumber(string iP);
    }
}
