/*
 * Uses the same entry points and signatures as the 64-bit bindings but loads the Win32 library
 * build, for 32-bit processes.
 */
using System.Runtime.InteropServices;

namespace ML
{
    public class ML_WrapperX86
    {
        public const string dllPath = "lib\\Win32\\ML-Shared-API.dll";//lib is the folder

        [DllImport(dllPath, EntryPoint = "ReadBoardID")]
        public static extern int apiReadBoardID(string iP);

        [DllImport(dllPath, EntryPoint = "ReadModelNumber")]
        public static extern int apiReadModelNumber(string iP);
    }
}
