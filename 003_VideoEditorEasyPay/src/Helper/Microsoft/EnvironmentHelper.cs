/*
 * Detects once, at type initialisation, whether the process runs with a package identity by asking
 * kernel32 for the current package full name. IsUWPEnvironment returns that cached result.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VideoEditor.EasyPay.Helper.Microsoft
{
    public static class EnvironmentHelper
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        private readonly static bool isUwpEnvironment = IsRunningAsUwp();

        public static bool IsUWPEnvironment
        {
            get { return isUwpEnvironment; }
        }


        public static bool IsRunningAsUwp()
        {
            if (Environment.OSVersion.Version < new Version(6, 2))
            {
                return false; //Windows 7 不可能是 uwp
            }
            int length = 0;
            StringBuilder sb = new StringBuilder(0);
            // The first call, with a zero length, fills length with the size the name needs; the
            // second call passes a buffer of that size.
            GetCurrentPackageFullName(ref length, sb);

            sb = new StringBuilder(length);
            int result = GetCurrentPackageFullName(ref length, sb);

            // Any result other than 15700 counts as a packaged run.
            return result != 15700L;
        }
    }
}
