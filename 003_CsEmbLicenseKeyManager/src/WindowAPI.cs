/*
 * Bridges two native entry points in the wrapper DLL, each of which fills a StringBuilder buffer
 * allocated by the caller. The public methods copy the buffer into the ref string only when the
 * native call returns true, so on failure the caller's value stays unchanged.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace CsEmbLicenseKeyManager
{
    class WindowApi
    {
        #region Native Code P/Invoke
        public const string licenseKeyManagerWrapperDllName = "CppEmbLicenseKeyManagerWrapper.dll";

        /// <summary>
        /// With no CharSet given, strings marshal as ANSI, and bool marshals as a four-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("CppEmbLicenseKeyManagerWrapper.dll", EntryPoint = "getKey", ExactSpelling = false, SetLastError = true)]
        private static extern bool getKeyWrapper(string keyName, StringBuilder keyValue);

        [DllImport("CppEmbLicenseKeyManagerWrapper.dll", EntryPoint = "getSerialNumber", ExactSpelling = false, SetLastError = true)]
        private static extern bool getSerialNumberWrapper(StringBuilder serialNumber);

        #endregion

        static public bool getKey(string keyName, ref string keyValue) {
            // The 256-character capacity is the buffer size the native side writes into.
            StringBuilder stringBuilder = new StringBuilder(256);
            var ret = getKeyWrapper(keyName, stringBuilder);
            if (ret)
                keyValue = stringBuilder.ToString();
            return ret;
        }

        static public bool getSerialNumber(ref string serialNumber) {
            StringBuilder stringBuilder = new StringBuilder(256);
            var ret = getSerialNumberWrapper(stringBuilder);
            if (ret)
                serialNumber = stringBuilder.ToString();
            return ret;
        }
    }
}
