/*
 * Numeric attribute holding a double, with NaN standing for "no value": text results are parsed
 * into a double, a NaN result counts as incomplete, and the default value may be written while the
 * result is NaN or zero.
 */
using System;

namespace AlvaTix.DomainObjects.Attributes
{
    /// <summary>
    /// Defines an Attribute which used to accept numeric values
    /// </summary>
    public class NumericAttribute : LiteralUpdatableAttribute<double>
    {
        public NumericAttribute()
            : base("Numeric")
        {
            Icon = Properties.Resources.numericIcon;
            DefaultValue = double.NaN;
        }

        /// <summary>
        /// Null, empty, the literal "NaN", and any text that Double.Parse rejects all give NaN, so
        /// a bad entry reads as incomplete rather than as zero.
        /// </summary>
        protected override double GetResultFrom(string result)
        {
            var number = double.NaN;
            if (!string.IsNullOrEmpty(result) && result != "NaN")
            {
                try
                {
                    number = Double.Parse(result);
                }
                catch
                {
                }
            }
            return number;
        }

        protected override bool DoAllowDefaultValueToBeWritten()
        {
            if (double.IsNaN(Result) || Result == 0)
            {
                return true;
            }
            return false;
        }

        protected override bool IsCompletingResult(double result)
        {
            return !double.IsNaN(result);
        }
    }
}
