/*
 * Holds a tree of string values, where each node keeps its parent and its children. A node's path
 * joins the values of its ancestors and itself with commas. Comparison is ordinal on the value
 * alone. Equality with another node looks at the value only, while equality with a string accepts
 * either the value or the full path. Equivalence also walks the children recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlvaTix.DomainObjects.Attributes
{
    public class ListValue : IComparable<string>, IEquatable<ListValue>, IEquatable<string>
    {
        private readonly ListValue _parent;
        private readonly List<ListValue> _innerValues = new List<ListValue>();
        private readonly string _value;

        public ListValue(string value) : this(value, (ListValue)null) { }

        public ListValue(string value, ListValue parent) : this(value, parent, false) { }

        public ListValue(string value, params ListValue[] children) : this(value)
        {
            // Children are appended as given, and their parent links are not changed here, so
            // their paths depend on the parent they were built with.
            children.ToList().ForEach(_innerValues.Add);
        }

        /// <summary>
        /// When selectable is true, the first child is an empty-valued NullListVal whose parent is
        /// this node. NullListVal passes false, so this does not recurse.
        /// </summary>
        protected ListValue(string value, ListValue parent, bool selectable)
        {
            if (selectable) _innerValues.Add(new NullListVal(this));
            _parent = parent;
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
        public List<ListValue> Children
        {
            get { return _innerValues; }
        }

        /// <summary>
        /// A root gives just its value. A child "B" of root "A" gives "A,B", because each ancestor
        /// adds its value plus a comma.
        /// </summary>
        public string GetPath()
        {
            var parent = _parent != null ? _parent.GetInternalPath() : string.Empty;
            return parent + _value;
        }

        private string GetInternalPath()
        {
            var parent = _parent != null ? _parent.GetInternalPath() : string.Empty;
            return parent + _value + ",";
        }

        public int CompareTo(string other)
        {
            return string.CompareOrdinal(Value, other);
        }

        public bool Equals(ListValue other)
        {
            return Value.Equals(other.Value);
        }

        public bool Equals(string other)
        {
            // For the node "B" under "A", both "B" and "A,B" count as equal.
            return Value.Equals(other) || GetPath().Equals(other);
        }

        public override string ToString()
        {
            return Value;
        }

        public bool HasChildren()
        {
            return _innerValues.Any();
        }

        /// <summary>
        /// Each child only needs some equivalent child on the other side, so matching is not
        /// one-to-one. The equal counts limit how far that can drift.
        /// </summary>
        public bool AreEquivalentListEntries(ListValue other)
        {
            return Equals(other) && Children.Count == other.Children.Count &&
                   Children.TrueForAll(x => other.Children.Any(x.AreEquivalentListEntries));
        }
    }

    public class NullListVal : ListValue
    {
        public NullListVal(ListValue parent) : base(string.Empty, parent, false) { }
    }
}
