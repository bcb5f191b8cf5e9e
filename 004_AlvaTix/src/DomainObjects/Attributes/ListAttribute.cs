/*
 * Checks a string result against a tree of list values. A non-empty result is accepted only if
 * some value in List, or at any depth of its Children, reports Equals(result); otherwise an
 * ArgumentException is thrown.
 */
using System;
using System.Collections.Generic;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.DomainObjects.Attributes
{
    public class ListAttribute : LiteralUpdatableAttribute<string>, IListAttribute
    {
        public ListAttribute()
            : base("List")
        {
            Icon = Properties.Resources.listIcon;
            // Starts empty, so until values are added every non-empty result is rejected.
            List = new List<ListValue>();
        }

        public List<ListValue> List { get; set; }

        protected override string GetResultFrom(string result)
        {
            // Empty and null results are both passed through unchanged; any other result must be
            // one of the list's values, or its path.
            if (IsCompletingResult(result) || string.IsNullOrEmpty(result))
            {
                return result;
            }
            else
                throw new ArgumentException("<" + result + "> not contained in value");
        }

        protected override bool IsCompletingResult(string result)
        {
            return !string.IsNullOrEmpty(result) && Holds(List, result);
        }

        private static bool Holds(List<ListValue> values, string result)
        {
            // The search is depth-first in list order, and Exists stops at the first match, so a
            // value's Children are searched only after that value itself fails to match.
            return values.Exists(value => value.Equals(result) || Holds(value.Children, result));
        }
    }
}
