/*
 * Detects 64-bit Windows from either kind of process: a 64-bit process answers from its pointer
 * size, while a 32-bit one asks kernel32 whether it runs under WOW64.
 */
using System;
using System.Runtime.InteropServices;

namespace HandleOlderOrbitSupportPackCA
{
    public static class EnvironmentHelper
    {
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string moduleName);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("kernel32.dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Winapi)]
        private static extern bool IsWow64Process(IntPtr hProcess, out bool wow64Process);

        /// <summary>
        /// Returns true for an 8-byte IntPtr, otherwise only when IsWow64Process exists and reports
        /// this process as WOW64; any failed lookup yields false.
        /// </summary>
        public static bool Is64BitOperatingSystem()
        {
            if (IntPtr.Size == 8)
            {
                return true;
            }

            IntPtr moduleHandle = EnvironmentHelper.GetModuleHandle("kernel32");
            if (moduleHandle != IntPtr.Zero)
            {
                // Looking up the export first avoids calling IsWow64Process on a kernel32 that
                // lacks it, which would throw EntryPointNotFoundException.
                IntPtr procAddress = EnvironmentHelper.GetProcAddress(moduleHandle, "IsWow64Process");
                bool wow64Process;
                if (procAddress != IntPtr.Zero && EnvironmentHelper.IsWow64Process(EnvironmentHelper.GetCurrentProcess(), out wow64Process) && wow64Process)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
