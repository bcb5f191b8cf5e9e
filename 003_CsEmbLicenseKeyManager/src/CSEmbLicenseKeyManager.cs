/*
 * Answers licensing questions by passing key and serial-number lookups to the native wrapper. A
 * key counts as licensed only when its value is exactly "yes". Maintenance expiry compares an end
 * date parsed from a key value with a build date taken from the assembly version. Demo run counts
 * are read from and written to one registry value, and the caller's initial count is used when
 * that value is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace CsEmbLicenseKeyManager
{
    public class CsEmbLicenseKeyManager : ILicenseKeyManager
    {
        public bool GetKey(string keyName, ref string keyValue) {
            return WindowApi.getKey(keyName, ref keyValue);
        }

        public bool GetSerialNumber(ref string serialNumber) {
            return WindowApi.getSerialNumber(ref serialNumber);
        }

        public bool IsLicensed(string keyName) {
            bool ret = false;
            string value = "";
            if (GetKey(keyName, ref value) && value == "yes") {
                ret = true;
            }
            return ret;
        }

        public bool IsLicensed(IEnumerable<string> keyNames) {
            // Any stops at the first licensed key, and an empty sequence gives false.
            return keyNames.Any(IsLicensed);
        }

        public bool IsMaintainancePeriodExpired(string keyValue) {
            DateTime endDate = GetEndDateFromRegKey(keyValue);
            DateTime dtBuild = GetBuildDate();
            // Only an end date strictly before the build date counts as expired, so equal dates
            // are not expired.
            bool ret = endDate.CompareTo(dtBuild) < 0;
            return ret;
        }

        public int GetDemoRunsLeft(int initialDemoRunQty) {
            int demoRunsLeft = initialDemoRunQty;
            // GetValue returns null (the default given) when the key or the value is missing; Mono
            // returns the default for a missing key too.
            var tmp = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\TestValue", "value", null);
            if (tmp != null) {
                // Convert.ToInt32 throws if the stored value cannot be converted.
                demoRunsLeft = Convert.ToInt32(tmp);
            }
            return demoRunsLeft;
        }

        public void SetDemoRunsLeft(int runsLeft) {
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\TestValue", "value", runsLeft);
        }

        DateTime GetBuildDate() {
            DateTime ret;
            string s = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            int build = int.Parse(s.Split('.')[2]);
            ret = new DateTime(2000, 1, 1).AddDays(build);
            return ret;
        }

        DateTime GetEndDateFromRegKey(string keyValue) {
            // The value must start with eight digits in yyyyMMdd order, so a shorter string throws
            // here, and an impossible month or day throws in the DateTime constructor.
            string year = keyValue.Substring(0, 4);
            string month = keyValue.Substring(4, 2);
            string day = keyValue.Substring(6, 2);

            int iYear = int.Parse(year);
            int iMonth = int.Parse(month);
            int iDay = int.Parse(day);

            DateTime ret = new DateTime(iYear, iMonth, iDay);
            return ret;
        }
    }
}
