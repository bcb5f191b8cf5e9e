/*
 * Text attribute whose result is a string. Null or empty input counts as no answer, and line
 * breaks are stripped before the value is written.
 */
using System;
using System.Text.RegularExpressions;

namespace AlvaTix.DomainObjects.Attributes
{
    public class TextAttribute : UpdatableAttribute<string>
    {
        private const string DEFAULT_VALUE = "";

        public TextAttribute()
            : base("Text")
        {
            Icon = AlvaTix.Properties.Resources.textIcon;
            DefaultValue = DEFAULT_VALUE;
        }

        protected override string GetResultFrom(string result)
        {
            string returnValue = String.Empty;
            if (!String.IsNullOrEmpty(result))
            {
                returnValue = result;
            }
            return returnValue;
        }

        protected override string EscapeValue(string value)
        {
            // Removes every CR and LF character, so "a\r\nb" becomes "ab".
            return Regex.Replace(value, "[\n\r]", string.Empty);
        }

        protected override bool DoAllowDefaultValueToBeWritten()
        {
            // The empty default is written only while no text has been entered.
            if (String.IsNullOrEmpty(Result))
                return true;
            else
                return false;
        }

        protected override bool IsCompletingResult(string result)
        {
            // Any non-empty text, even a single space, marks the attribute complete.
            return !String.IsNullOrEmpty(result);
        }
    }
}
