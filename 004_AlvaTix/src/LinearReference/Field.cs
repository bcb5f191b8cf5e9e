/*
 * Holds a named value with display text, visibility, priority and a returned flag. Equality and
 * hashing look only at Name and Value, so fields can be compared and used as keys by those two.
 */
namespace AlvaTix.LinearReference
{
    public class Field
    {
        #region Properties

        public string Name { get; set; }

        public string Display { get; set; }

        public string Value { get; set; }

        public bool Visible { get; set; }

        public int Priority { get; set; }

        public bool Returned { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Display, Visible, Priority and Returned are ignored. A null or non-Field argument is
        /// never equal. String == compares ordinally and case-sensitively.
        /// </summary>
        public override bool Equals(object obj)
        {
            var result = false;

            var field = obj as Field;
            if (field != null)
            {
                if (field.Name == Name && field.Value == Value)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Uses only Name and Value, matching Equals; a null one counts as 0.
            return (Name == null ? 0 : Name.GetHashCode()) * (Value == null ? 0 : Value.GetHashCode());
        }

        #endregion
    }
}
