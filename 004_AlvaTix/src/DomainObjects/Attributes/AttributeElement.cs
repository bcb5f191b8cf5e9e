/*
 * Defines the base for form attributes that hold a single result: it keeps an element type name
 * and a same-as-last-time flag, and turns a saved XML value into a result through LoadInResult.
 * The generic layer stores a typed result, marks the element dirty when it is assigned, and
 * recomputes completion from the subclass's rule. The literal layer stores values as given.
 */
using System.Xml.Linq;

namespace AlvaTix.DomainObjects.Attributes
{
    public abstract class AttributeElement : FormContent
    {
        readonly string _elementType;
        public bool SameAsLastTime { get; set; }

        protected AttributeElement(string elementType)
        {
            _elementType = elementType;
            // Attributes start incomplete, overriding the FormContent default of complete.
            Completed = false;
            SameAsLastTime = false;
            Mandatory = false;
        }

        /// <summary>
        /// Non-empty text marks the attribute complete before LoadInResult runs. For
        /// UpdatableAttribute subclasses, LoadInResult recomputes Completed, so their own
        /// completion rule has the final say.
        /// </summary>
        public override void LoadForReview(XElement data)
        {
            var result = data.Value;
            if(!string.IsNullOrEmpty(result))
            {
                Completed = true;
            }
            LoadInResult(result);
        }

        public abstract void SetResultBasedOnPrevious(string result);

        public abstract void LoadInResult(string result);

        public override void DeleteAncilliaryFiles(string savePath)
        { }

        public virtual void SetFirstInstanceValue()
        {
        }

        public override string GetElementType()
        {
            return _elementType;
        }
    }

    public abstract class UpdatableAttribute<T> : AttributeElement
    {
        T _result;

        protected UpdatableAttribute(string elementType) : base(elementType)
        {
        }

        /// <summary>
        /// Setting Result marks the element dirty, then stores the escaped value and recomputes
        /// Completed.
        /// </summary>
        public T Result
        {
	        get { return _result; }
	        set { 
                Dirty = true;
                SetValueState(value); 
            }
        }

        private void SetValueState(T value)
        {
            _result = EscapeValue(value);
            Completed = IsCompletingResult(_result);
        }

        public T DefaultValue { get; set; }

        protected abstract T EscapeValue(T value);

        protected abstract T GetResultFrom(string result);

        protected abstract bool IsCompletingResult(T result);

        protected virtual bool DoAllowDefaultValueToBeWritten()
        {
            return false;
        }

        /// <summary>
        /// A default may be offered only while the attribute is incomplete and the subclass allows
        /// it.
        /// </summary>
        public bool AllowDefaultValue()
        {
            if (Completed)
                return false;

            return DoAllowDefaultValueToBeWritten();
        }

        public override void LoadInResult(string result)
        {
            SetValueState(GetResultFrom(result));
        }

        /// <summary>
        /// Unlike the Result setter, this and SetResultBasedOnPrevious store the value directly,
        /// leaving Dirty and Completed unchanged; SetResultBasedOnPrevious parses the string first.
        /// </summary>
        protected void OverrideResult(T result)
        {
            _result = result;
        }

        public override void SetResultBasedOnPrevious(string result)
        {
            _result = GetResultFrom(result);
        }

        protected virtual string ResultAsString(T result)
        {
            return result.ToString();
        }

        /// <summary>
        /// The result text is shown only when the attribute is complete; otherwise the row carries
        /// an empty string.
        /// </summary>
        public override string[] DisplayData(int index)
        {
            string resultString = string.Empty;
            if (CompleteStatus == CompleteStatus.Complete)
            {
                resultString = ResultAsString(Result);
            }
            return GetDisplayDataForText(index, resultString);
        }
    }

    public abstract class LiteralUpdatableAttribute<T> : UpdatableAttribute<T>
    {
        protected LiteralUpdatableAttribute(string elementType) : base(elementType)
        {
        }

        protected override T EscapeValue(T value)
        {
            return value;
        }
    }
}
