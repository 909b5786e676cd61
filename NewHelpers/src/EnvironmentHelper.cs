using System;

namespace NewHelpers
{
    /// <summary>
    /// Tells which operating system the program runs on.
    /// </summary>
    public static class EnvironmentHelper
    {
        private static bool IsWindowsVersion(int major, int minor)
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version >= new Version(major, minor);
        }

        /// <summary>
        /// Any Windows NT; elsewhere the Windows APIs do not exist.
        /// </summary>
        internal static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Windows XP or Server 2003 (NT 5.1 and 5.2).
        /// </summary>
        public static bool IsWindowsXp
        {
            get { return IsWindowsVersion(5, 1) && !IsWindowsVersion(6, 0); }
        }

        /// <summary>
        /// Windows 7 or later (NT 6.1 and up), which has the taskbar progress.
        /// </summary>
        public static bool IsRunningOnWindows7
        {
            get { return IsWindowsVersion(6, 1); }
        }
    }
}
