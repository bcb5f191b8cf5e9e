/*
 * A yes/no attribute whose result is a nullable bool that stays null until answered. It shows true
 * as Yes, false as No and null as empty text, and it counts as complete only once answered.
 */
using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Attributes
{
    public class BooleanAttribute : LiteralUpdatableAttribute<bool?>
    {
        private const string TRUE_VALUE = "Yes";
        private const string FALSE_VALUE = "No";

        public BooleanAttribute() : base("Boolean")
        {
            Icon = Resources.yesNoIcon;
            DefaultValue = null;
        }

        protected override string ResultAsString(bool? result)
        {
            return result.HasValue ? result == true ? TRUE_VALUE : FALSE_VALUE : "";
        }

        protected override bool IsCompletingResult(bool? result)
        {
            return result != null;
        }

        protected override bool? GetResultFrom(string result)
        {
            // Matching ignores case, so "YES" gives true; any other text gives null.
            if (result.ToLower() == TRUE_VALUE.ToLower())
                return true;
            if (result.ToLower() == FALSE_VALUE.ToLower())
                return false;
            return null;
        }
    }
}
