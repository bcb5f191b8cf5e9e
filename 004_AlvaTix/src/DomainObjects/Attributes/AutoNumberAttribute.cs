/*
 * Produces a number that counts up from one feature to the next and is shown with a text template
 * in front. The previous result is parsed back, the template is stripped and the number is
 * incremented. The private Value setter keeps the number at or above StartingValue, marks the
 * attribute completed, and sets it dirty only when the number changes.
 */
using System;
using System.Windows.Forms;
using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Attributes
{
    public class AutoNumberAttribute : LiteralUpdatableAttribute<int>
    {
        public string Template { private get; set; }
        /// <summary>
        /// StartingValue shares its storage with the base DefaultValue.
        /// </summary>
        public int StartingValue { private get { return DefaultValue; } set { DefaultValue = value; } }
        public string Result { get { return Template + Value; } }

        private int Value
        {
            get { return base.Result; }
            set
            {
                // Clamp: with StartingValue 5, setting 3 stores 5.
                var val = Math.Max(value, StartingValue);
                if (base.Result != val)
                    Dirty = true;
                base.Result = val;
                Completed = true;
            }
        }
        
        public AutoNumberAttribute() : base("AutoNumber")
        {
            Icon = Resources.autoNumberIcon;
            Template = String.Empty;
        }

        public override void SetResultBasedOnPrevious(string result)
        {
            // Example: with Template "T-", the previous result "T-7" gives 8 and Result "T-8".
            // Text that cannot be parsed, or is too large, falls back to StartingValue.
            var newValue = StartingValue;
            try
            {
                newValue = GetResultFrom(result) +1;
            }catch (ArgumentException)
            {
            }catch (FormatException)
            {
            }catch (OverflowException)
            {
            }
            Value = newValue;
        }

        protected override int GetResultFrom(string result)
        {
            var retVal = result;
            if (!string.IsNullOrEmpty(Template))
            {
                // Strips the template from the front only, so digits of the number that also
                // occur in the template stay.
                retVal = result.StartsWith(Template) ? result.Substring(Template.Length) : result;
            }
            return Int32.Parse(retVal);
        }

        protected override bool IsCompletingResult(int result)
        {
            return true;
        }

        public override void SetFirstInstanceValue()
        {
            Value = StartingValue;
            // Dirty is forced true here even if Value already equalled StartingValue, a case in
            // which the setter alone leaves it unchanged.
            Dirty = true;
        }

        public sealed override String[] DisplayData(int index)
        {
            return this.GetDisplayDataForText(index, Result, COMPLETE_IMAGE_INDEX);
        }
    }
}
