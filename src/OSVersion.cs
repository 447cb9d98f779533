/*
 * Checks the running OS: Windows 7 reports NT version 6.1, and Windows 10 or later a major version
 * of at least 10; non-NT platforms give false.
 */
using System;

namespace ReportCodBug
{
    public static class OSVersion
    {
        public static bool IsWindows7()
        {
            var os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 1;
        }

        public static bool IsWindows10OrGreater()
        {
            var os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major >= 10;
        }
    }
}
