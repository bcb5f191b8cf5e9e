/*
 * Contract for license queries: named keys and the serial number are returned through ref,
 * alongside licensed checks, maintenance expiry and the demo run counter.
 */
using System.Collections;
using System.Collections.Generic;

namespace CsEmbLicenseKeyManager {
    public interface ILicenseKeyManager
    {
        bool GetKey(string keyName, ref string keyValue);
        bool GetSerialNumber(ref string serialNumber);
        bool IsLicensed(string keyName);
        bool IsLicensed(IEnumerable<string> keyNames);
        bool IsMaintainancePeriodExpired(string keyValue);
        int GetDemoRunsLeft(int initialDemoRunQty);
        void SetDemoRunsLeft(int runsLeft);
    }
}
