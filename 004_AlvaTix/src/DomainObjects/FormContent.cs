/*
 * Adds completion state to form elements and turns it into list display rows. A completed element
 * shows as complete whatever its mandatory flag; an incomplete one shows as mandatory or
 * incomplete. Each status maps to an image index string carried in the row with the title, text
 * and position, and subclasses supply deletion of attached files.
 */
using System;

namespace AlvaTix.DomainObjects
{
    public abstract class FormContent : Element
    {
        const string OPTIONAL_IMAGE_INDEX = "0";
        protected const string COMPLETE_IMAGE_INDEX = "1";
        const string MANDATORY_IMAGE_INDEX = "2";
        const string LOCKED_IMAGE_INDEX = "3";
        /// <summary>
        /// Elements count as complete unless a subclass clears this.
        /// </summary>
        bool _completed = true;

        public abstract void DeleteAncilliaryFiles(string savePath);

        public virtual CompleteStatus CompleteStatus
        {
            get { 
                if (_completed)
                {
                    return CompleteStatus.Complete;
                }
                else if(Mandatory)
                {
                    return CompleteStatus.Mandatory;
                }

                return CompleteStatus.Incomplete; }
        }

        string CompleteStatusIconIndex
        {
            get
            {
                // The base property never yields Locked; that case serves overriding subclasses,
                // and any other value throws.
                switch (CompleteStatus)
                {
                    case CompleteStatus.Complete:
                        return COMPLETE_IMAGE_INDEX;
                    case CompleteStatus.Incomplete:
                        return OPTIONAL_IMAGE_INDEX;
                    case CompleteStatus.Mandatory:
                        return MANDATORY_IMAGE_INDEX;
                    case CompleteStatus.Locked:
                        return LOCKED_IMAGE_INDEX;
                    default:
                        throw new ArgumentException("Don't recognize CompleteStatus " + CompleteStatus);
                }
            }
        }

        protected String[] GetDisplayDataForText(int index, String text)
        {
            return GetDisplayDataForText(index, text, CompleteStatusIconIndex);
        }

        protected String[] GetDisplayDataForText(int index, String text, String iconIndex)
        {
            // Row layout is title, text, icon index, then position as text; e.g. a complete
            // element at index 2 gives {Title, text, "1", "2"}.
            return new[]{Title, text, iconIndex, index.ToString() };
        }

        public bool Mandatory { get; set; }

        public bool Completed
        {
            get { return _completed; }
            set { _completed = value; }
        }

        public bool IsOwnedBySubform()
        {
            return !String.IsNullOrEmpty(SubForm);
        }

        public bool IsMandatoryComplete()
        {
            // True for optional elements and for mandatory ones that are complete.
            return !Mandatory || CompleteStatus == CompleteStatus.Complete;
        }
    }
}
