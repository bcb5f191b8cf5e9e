/*
 * Checks the licence manager that ships with the program. Key, licence and serial number lookups
 * are all refused and leave their `ref` arguments untouched. Maintenance expiry is judged against
 * a build date taken from the assembly's automatic build number. Demo run counts are stored in the
 * registry.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace AlvaTix.Tests.LicenseKeyManager
{
    public class LicenseKeyManagerTests
    {
        readonly CsEmbLicenseKeyManager.ILicenseKeyManager _manager = new CsEmbLicenseKeyManager.CsEmbLicenseKeyManager();

        /// <summary>
        /// The automatic build number counts days from the first day of 2000, so Build 0 gives that
        /// day. A year above 2000 needs Build of at least 366, because 2000 has 366 days.
        /// </summary>
        static DateTime BuildDate() {
            var version = typeof(CsEmbLicenseKeyManager.CsEmbLicenseKeyManager).Assembly.GetName().Version;
            return new DateTime(2000, 1, 1).AddDays(version.Build);
        }

        [Fact]
        public void TheLicenceStoreRefusesEveryKey() {
            // A refused lookup must leave the `ref` argument as it was, which is why both are
            // seeded with marker strings.
            string value = "unchanged";
            Assert.False(_manager.GetKey("ThreeShotHeight", ref value));
            Assert.Equal("unchanged", value);
            Assert.False(_manager.IsLicensed("ThreeShotHeight"));
            Assert.False(_manager.IsLicensed(new[] { "CustomForms", "SpanHeight" }));
            string serial = "none";
            Assert.False(_manager.GetSerialNumber(ref serial));
            Assert.Equal("none", serial);
        }

        [Fact]
        public void MaintenancePeriodExpiresOnlyBeforeTheBuildDate() {
            DateTime build = BuildDate();
            Assert.True(build.Year > 2000, "the assembly carries an automatic build number");
            // The expiry value is a yyyyMMdd date: one day before the build date counts as
            // expired, and the build date itself does not.
            Assert.True(_manager.IsMaintainancePeriodExpired(build.AddDays(-1).ToString("yyyyMMdd")));
            Assert.False(_manager.IsMaintainancePeriodExpired(build.ToString("yyyyMMdd")));
            // Text after the eight-digit date is accepted, while a six-character value throws, so
            // at least a full eight-digit date is required.
            Assert.False(_manager.IsMaintainancePeriodExpired(build.AddDays(1).ToString("yyyyMMdd") + "-extra"));
            Assert.Throws<ArgumentOutOfRangeException>(() => _manager.IsMaintainancePeriodExpired("202412"));
        }

        [Fact]
        public void DemoRunsAreKeptInTheRegistry() {
            // The key is deleted without throwing if it is absent. The first read then returns the
            // initial count of 30, and the final delete leaves no state for other tests.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Soldebex\Settings\TestValue", false);
            Assert.Equal(30, _manager.GetDemoRunsLeft(30));
            _manager.SetDemoRunsLeft(7);
            Assert.Equal(7, _manager.GetDemoRunsLeft(30));
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Soldebex\Settings\TestValue", false);
        }
    }
}
