using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

namespace NorviTro
{
    /// <summary>
    /// P/Invoke declarations used to detect a 64-bit OS from a process that may be 32-bit.
    /// </summary>
    internal static class Win32Native
    {
        [DllImport("Kernel32.dll")]
        internal static extern System.IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", CharSet=CharSet.Auto)]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        internal static extern IntPtr GetModuleHandle(String moduleName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, String methodName);

        [DllImport("kernel32.dll")]
        internal static extern bool IsWow64Process(IntPtr hSourceProcessHandle, out bool isWow64);

        // Utility method that determines whether a Win32 DLL contains 
        // a method (entry point).
        [SecurityCritical]
        internal static bool DoesWin32MethodExist(String moduleName, String methodName)
        {
            IntPtr hModule = GetModuleHandle(moduleName);

            if (hModule == IntPtr.Zero)
            {
                return false;
            }
            // GetProcAddress takes only ANSI names, hence CharSet.Ansi on its declaration.
            IntPtr procAddress = GetProcAddress(hModule, methodName);

            return procAddress != IntPtr.Zero;
        }

        // Called to determine whether the OS is 64 bit.
        internal static bool Is64BitOperatingSystem
        {
            get
            {
                bool isWow64;

                // A 64-bit process only runs on a 64-bit OS.
                if (IntPtr.Size == 8)
                {
                    return true;
                }
                // Checks that the export exists first, since calling a missing entry point throws
                // EntryPointNotFoundException.
                if (DoesWin32MethodExist("kernel32.dll", "IsWow64Process"))
                {
                    if (IsWow64Process(GetCurrentProcess(), out isWow64))
                    {
                        // True for a 32-bit process under WOW64, that is on a 64-bit OS.
                        return isWow64;
                    }
                }
                // Also returned when the call fails, so any failure counts as a 32-bit OS.
                return false;
            }
        }
    }
}
