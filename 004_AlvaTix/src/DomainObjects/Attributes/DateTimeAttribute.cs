/*
 * A date attribute that writes its result as yyyy-MM-dd and reads it back with DateTime.Parse. An
 * empty or null string reads as the current moment, and every date counts as completing the
 * attribute.
 */
using System;
using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Attributes
{
    public class DateTimeAttribute : LiteralUpdatableAttribute<DateTime>
    {
        public DateTimeAttribute()
            : base("Date")
        {
            DefaultValue = DEFAULT_DATE_TIME;
            Icon = Resources.dateIcon;
        }

        /// <summary>
        /// The getter runs on each read, so the default set in the constructor is the construction
        /// time, while GetResultFrom uses the time of the parse.
        /// </summary>
        DateTime DEFAULT_DATE_TIME
        {
            get { return DateTime.Now; }
        }

        protected override string ResultAsString(DateTime result)
        {
            return result.ToString("yyyy-MM-dd");
        }

        protected override bool IsCompletingResult(DateTime result)
        {
            return true;
        }

        protected override DateTime GetResultFrom(string result)
        {
            return !String.IsNullOrEmpty(result)
                ? DateTime.Parse(result)
                : DEFAULT_DATE_TIME;
        }
    }
}
