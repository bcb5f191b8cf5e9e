/*
 * Keeps three user settings, an auto-proceed flag, a job name and a form name, cached in fields
 * and stored as a value named "value" under one subkey each below a fixed HKLM settings path. The
 * constructor reads all three from the registry. Each setter writes to the registry only when the
 * new value differs from the cache, and updates the cache after the write returns.
 */
using System;
using Microsoft.Win32;

namespace AlvaTix.Controllers
{
    public sealed class UserSettings : IUserSettings
    {
        private const string SETTINGS_ROOT_KEY_PATH = @"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\";
        private const string DEFAULT_FORM_NAME = "Target Position";
        private const string DEFAULT_JOB_NAME = "Default";
        private const string AUTOPROCEED_REG_KEY = "AutoProceed";
        private const string JOB_REG_KEY = "Job";
        private const string FORM_REG_KEY = "Form";

        private bool _autoProceed;
        private string _formName = DEFAULT_FORM_NAME;
        private string _jobName = DEFAULT_JOB_NAME;

        public UserSettings()
        {
            // These reads replace the field initializer values; the defaults survive only through
            // the readers' fallbacks when a value is absent.
            _autoProceed = GetRegistryAutoProceedSetting();
            _jobName = GetRegistryJobNameSetting();
            _formName = GetRegistryFormNameSetting();
        }

        public bool AutoProceed
        {
            get { return _autoProceed; }
            // Private, so outside code changes the flag only through ToggleAutoProceed.
            private set { SetRegistryValue(ref _autoProceed, value, AUTOPROCEED_REG_KEY); }
        }

        #region IUserSettings Members

        public string JobName
        {
            get { return _jobName; }
            set { SetRegistryValue(ref _jobName, value, JOB_REG_KEY); }
        }

        public string FormName
        {
            get { return _formName; }
            set { SetRegistryValue(ref _formName, value, FORM_REG_KEY); }
        }

        public void ToggleAutoProceed()
        {
            AutoProceed = !AutoProceed;
        }

        #endregion IUserSettings Members

        private static bool GetRegistryAutoProceedSetting()
        {
            // The writer stores bool.ToString text such as "True"; a missing value reads as false,
            // and text bool.Parse cannot read throws FormatException out of the constructor.
            return GetRegistrySetting(AUTOPROCEED_REG_KEY, v => v != null && bool.Parse(v.ToString()));
        }

        private static string GetRegistryJobNameSetting()
        {
            return GetRegistrySetting(JOB_REG_KEY, v => v != null ? v.ToString() : DEFAULT_JOB_NAME);
        }

        private string GetRegistryFormNameSetting()
        {
            return GetRegistrySetting(FORM_REG_KEY, v => v != null ? v.ToString() : DEFAULT_FORM_NAME);
        }

        private static T GetRegistrySetting<T>(string regKey, Func<object, T> parseFunc)
        {
            // A missing key or value gives null, so each reader falls back to its default.
            var regValue = Registry.GetValue(SETTINGS_ROOT_KEY_PATH + regKey, "value", null);
            return parseFunc(regValue);
        }

        private static void SetRegistryValue(ref bool valueCache, bool value, string regKey)
        {
            // Equal values skip the registry write; because the cache is set only after SetValue
            // returns, a failed write leaves it unchanged.
            if (valueCache == value) return;

            // Written as string text so the reader's bool.Parse can read it back.
            Registry.SetValue(SETTINGS_ROOT_KEY_PATH + regKey, "value", value.ToString(), RegistryValueKind.String);
            valueCache = value;
        }

        private static void SetRegistryValue(ref string valueCache, string value, string regKey)
        {
            if (valueCache == value) return;

            Registry.SetValue(SETTINGS_ROOT_KEY_PATH + regKey, "value", value);
            valueCache = value;
        }
    }
}
