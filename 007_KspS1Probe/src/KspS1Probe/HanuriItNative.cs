/*
 * Loads a native library by path, looks up its GetSignData export, calls it through a delegate
 * with four StringBuilder buffers, and frees the library afterwards. SetDllDirectory is public so
 * callers can choose where the library's own dependencies are found.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace KspS1Probe
{
    internal static class HanuriItNative
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool SetDllDirectory(string pathName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procedureName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr module);

        /// <summary>
        /// The export is called with the Winapi convention and ANSI strings. Each StringBuilder is
        /// marshalled as a writable buffer sized by its capacity, so callers must preallocate room
        /// for output.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Ansi)]
        private delegate int GetSignDataDelegate(
            StringBuilder message1,
            StringBuilder message2,
            StringBuilder orgSignData,
            StringBuilder hanuriSignData);

        /// <summary>
        /// Returns the export's integer result unchanged. A failed load or export lookup throws
        /// Win32Exception carrying the last Win32 error.
        /// </summary>
        public static int GetSignData(
            string libraryPath,
            StringBuilder message1,
            StringBuilder message2,
            StringBuilder orgSignData,
            StringBuilder hanuriSignData)
        {
            IntPtr module = LoadLibrary(libraryPath);
            if (module == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "HanuriIt native library could not be loaded: " + libraryPath);
            }

            try
            {
                IntPtr procAddress = GetProcAddress(module, "GetSignData");
                if (procAddress == IntPtr.Zero)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "HanuriIt GetSignData export was not found: " + libraryPath);
                }

                GetSignDataDelegate getSignData = (GetSignDataDelegate)Marshal.GetDelegateForFunctionPointer(
                    procAddress,
                    typeof(GetSignDataDelegate));
                return getSignData(message1, message2, orgSignData, hanuriSignData);
            }
            finally
            {
                // Every load is matched by a free, so each call loads the library afresh and the
                // delegate is never used after its module is gone.
                FreeLibrary(module);
            }
        }
    }
}
