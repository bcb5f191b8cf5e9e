/*
 * Holds a form's tool, attribute and subform elements, reports whether the user has entered data
 * or left mandatory items open, and saves the form. Dirtiness combines a private flag, raised when
 * the user flag changes, with each element's Dirty state. TrySaveUpdates saves only when dirty: it
 * writes the form through FullXmlOutput, stamps a complete Label or Comment into the EXIF data of
 * each completed tool's image, and on success removes XML files from the Images folder. The file
 * name joins title, serial number and the original save date and time, which read as
 * DateTime.MinValue until set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using AlvaTix.Data;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.DomainObjects.Tools;
using AlvaTix.Properties;
using CsExifDataAccessor;

namespace AlvaTix.DomainObjects
{
    public class IkeForm : Element, IIkeFormIdentifier
    {
        /// <summary>
        /// Sent as the third entry of every DisplayData row.
        /// </summary>
        private const string ARROW_IMAGE_INDEX = "4";
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check even when nothing has
        /// subscribed.
        /// </summary>
        public event Action<bool> OnIsUserFlagged = delegate { };
        /// <summary>
        /// Holds tools, attributes and subforms in the order they were added. AddElement is the
        /// filtering path, but Elements exposes this list itself, so callers can also add to it
        /// directly.
        /// </summary>
        readonly List<FormContent> _elements = new List<FormContent>();

        bool _isUserFlagged;
        /// <summary>
        /// Set only when IsUserFlagged changes and cleared only by a successful Save. Element edits
        /// are tracked by the elements' own Dirty flags instead.
        /// </summary>
        bool _isDirty;

        public IkeForm()
        {
            Icon = Resources.defaultWorkflowIcon;
            Mappings = new List<Mapping>();
            Label = null;
            Comment = null;
            KmlImage = "";
            KmlGeometry = "";
            Hash = "";
            HashFile = "";
            IconFile = "";
            
            LoadedCompletely = false;
            SerialNumber = string.Empty;
            FeatureCount = 0;
            FeaturePos = 0;

            // Fills OriginalSaveDate and OriginalSaveTime from DateTime.MinValue, so FileName has
            // values before a real save time is set.
            ResetOriginalSaveTime();
        }

        public List<FormContent> Elements
        {
            get { return _elements; }
        }

        public int FeaturePos { get; set; }

        public int FeatureCount { get; set; }

        public string SerialNumber { get; set; }
        
        public List<Mapping> Mappings { get; private set; }

        public TextAttribute Label { get; set; }

        public TextAttribute Comment { get; set; }

        public String KmlImage { get; set; }

        public String KmlGeometry { get; set; }

        public string Hash { get; set; }

        public string HashFile { get; set; }

        public string IconFile { get; set; }

        public bool HasUserData
        {
            get
            {
                // Uses each element's Completed flag, not CompleteStatus, so it can differ from
                // the completion checks below. The user flag alone also counts as user data.
                return _isUserFlagged || Elements.Any(e => e.Completed);
            }
        }

        public bool LoadedCompletely { get; set; }

        public IkeFormLocation Location { get; set; }

        public bool IsDirty { 
            get
            {
                return Elements.Any(e => e.Dirty) || _isDirty;
            }
        }

        /// <summary>
        /// Scans tools and attribute elements in order, and the first one still Mandatory ends the
        /// scan with false, even after complete ones. Otherwise the result is true when any tool,
        /// or any attribute other than an AutoNumberAttribute, is Complete. For example [complete
        /// tool, mandatory attribute] gives false, and a lone complete auto number also gives
        /// false. Subforms are ignored.
        /// </summary>
        public bool UserHasCompletedAnElementAndNoIncompleteMandatories
        {
            get {
                var userHasCompletedAnElement = false;
                foreach (var element in Elements)
                {
                    if (element is Tool)
                    {
                        if (element.CompleteStatus == CompleteStatus.Mandatory)
                        {
                            userHasCompletedAnElement = false;
                            break;
                        }
                        if (element.CompleteStatus == CompleteStatus.Complete)
                        {
                            userHasCompletedAnElement = true;
                        }
                    }
                    else if (element is AttributeElement)
                    {
                        if (element.CompleteStatus == CompleteStatus.Mandatory)
                        {
                            userHasCompletedAnElement = false;
                            break;
                        }
                        if (element.CompleteStatus == CompleteStatus.Complete && !(element is AutoNumberAttribute))
                        {
                            userHasCompletedAnElement = true;
                        }
                    }
                }
                return userHasCompletedAnElement;
            }
        }

        public bool UserHasCompletedAnElement
        {
            get
            {
                // Unlike the property above, this ignores mandatory items. It needs both user data
                // and a complete element that is not an auto number.
                return HasUserData && HasACompletedElement();
            }
        }

        public bool AreAllMandatoryElementsCompleted()
        {
            // Returns true for a form with no elements, since All holds on an empty list.
            return Elements.All(task => task.IsMandatoryComplete());
        }
        
        public void AddElement(FormContent element)
        {
            // Tools and attributes are appended even when one with the same title exists, and a
            // LinearReferenceAttribute also subscribes so any radius change refreshes every line
            // reference. Subforms are added only when no element has their title, and other kinds
            // are dropped without notice.
            if (element is Tool || element is AttributeElement)
            {
                Elements.Add(element);

                if (element is LinearReferenceAttribute)
                {
                    ((LinearReferenceAttribute) element).RadiusChangedEvent += LinearReferenceRadiusChanged;
                }
            }
            else if (element is SubformElement
                && _elements.All(i => i.Title != element.Title))
            {
                _elements.Add(element);
            }
        }

        public override string[] DisplayData(int index)
        {
            return new[] { Title, Text, ARROW_IMAGE_INDEX, index.ToString() };
        }

        public override string GetElementType()
        {
            return "Workflow";
        }

        /// <summary>
        /// A saved feature is loaded into its form by IkeDataRepository.LoadDataIntoForm, element by element.
        /// </summary>
        public override void LoadForReview(XElement data)
        {
        }

        public bool HasElements()
        {
            return Elements.Count != 0;
        }

        private bool Save(string jobName)
        {
            // The &= clears _isDirty only when the write succeeds. A failed write keeps the flag
            // set, so a later TrySaveUpdates tries again.
            var result = new FullXmlOutput().Save(jobName, this);
            _isDirty &= !result;

            if (!result) return false;

            // With neither a complete Label nor a complete Comment there is nothing to stamp into
            // images, so the successful write is the result.
            if ((Label == null || Label.CompleteStatus != CompleteStatus.Complete)
                    && (Comment == null || Comment.CompleteStatus != CompleteStatus.Complete))
            {
                return true;
            }

            var completedTools = Elements
                .Where(e => e is Tool
                    && !(e is LocalPointTool)
                    && e.CompleteStatus == CompleteStatus.Complete);

            foreach (var tool in completedTools)
            {
                var accessor = new CsExifDataAccessor.CsExifDataAccessor();
                // Tools without an image file name are skipped; for the rest, the name is appended
                // to the form's save path to find the image.
                if (string.IsNullOrEmpty((tool as Tool).Measurement.GetMeasurement("ImageFilename"))) continue;

                var imagePath = Common.GetSavePath(this, jobName) + (tool as Tool).Measurement.GetMeasurement("ImageFilename");

                if (accessor.Initialize(imagePath))
                {
                    if (Label != null && Label.CompleteStatus == CompleteStatus.Complete)
                        accessor.setImageDescription(Label.Result);
                    if (Comment != null && Comment.CompleteStatus == CompleteStatus.Complete)
                        accessor.setUserComment(Comment.Result);

                    accessor.saveExifData();
                    accessor.Deinitialize();
                }
                else
                {
                    // An image that cannot be opened makes Save return false, although the XML was
                    // written and _isDirty is already cleared. The remaining images are still
                    // processed.
                    result = false;
                }
            }

            return result;
        }



        private bool HasACompletedElement()
        {
            // Excludes AutoNumberAttribute, which SetAutomaticFields fills from the previous
            // feature.
            return Elements.Any(e => e.CompleteStatus == CompleteStatus.Complete
                && !(e is AutoNumberAttribute));
        }

        private void ResetOriginalSaveTime()
        {
            SetOriginalSaveTime(DateTime.MinValue);
        }

        public void LinearReferenceRadiusChanged(object sender, EventArgs e)
        {
            // Refreshes every line reference, including the one that raised the event.
            foreach (var lineRef in Elements.OfType<LinearReferenceAttribute>())
            {
                lineRef.RadiusChanged();
            }
        }

        public string OriginalSaveTime { get; private set; }

        public string OriginalSaveDate { get; private set; }

        public bool IsUserFlagged
        {
            get
            {
                return _isUserFlagged;
            }
            set
            {
                // Assigning the current value does nothing; only a real change marks the form
                // dirty and raises OnIsUserFlagged.
                if (_isUserFlagged != value)
                {
                    _isDirty = true;
                    _isUserFlagged = value;
                    OnIsUserFlagged(value);
                }
            }
        }

        public void ToggleIsUserFlagged()
        {
            IsUserFlagged = !_isUserFlagged;
        }

        public string FileName()
        {
            // For example Title "Trees" and SerialNumber "7" give "Trees_7_" + date + "_" + time +
            // IkeFileExt, using the stored date and time strings as they were set.
            return Title + "_" + SerialNumber + "_" + OriginalSaveDate + "_"
                        + OriginalSaveTime + Common.IkeFileExt;
        }

        public void SetDateTimeAsNow()
        {
            SetOriginalSaveTime(DateTime.Now);
        }

        private void SetOriginalSaveTime(DateTime curTime)
        {
            SetOriginalSaveTime(curTime.ToString(Common.DateFormat),
                                  curTime.ToString(Common.TimeFormat));
        }

        /// <summary>
        /// Stores the strings as given, with no format check, so FileName uses them verbatim.
        /// </summary>
        public void SetOriginalSaveTime(string dateValue, string timeValue)
        {
            OriginalSaveDate = dateValue;
            OriginalSaveTime = timeValue;
        }

        public void SetAutomaticFields(XElement latestFeature)
        {
            // Any exception, such as a Field without a Name attribute, stops the remaining
            // attributes and is swallowed.
            try
            {
                // Picks auto-number attributes and any attribute marked SameAsLastTime.
                var needingToBeSet = from ikeElement in Elements.OfType<AttributeElement>()
                                     where (ikeElement is AutoNumberAttribute)
                                           || ikeElement.SameAsLastTime
                                     select ikeElement;
                foreach (var attr in needingToBeSet)
                {
                    if (latestFeature == null)
                    {
                        // With no previous feature, each attribute takes its first-instance value.
                        attr.SetFirstInstanceValue();
                        continue;
                    }

                    var result = "";

                    // Takes the value of the first Field whose Name attribute equals the
                    // attribute's title. A missing or empty value leaves the attribute untouched
                    // and not completed.
                    IEnumerable<XElement> fields = latestFeature.Elements(FullXmlElements.FieldElement);
                    IEnumerable<XElement> correctFields =
                        fields.Where(
                            field => field.Attribute(FullXmlElements.NameAttribute).Value == attr.Title);
                    foreach (XElement field in correctFields)
                    {
                        result = field.Value;
                        break;
                    }

                    if (String.IsNullOrEmpty(result))
                        continue;

                    attr.SetResultBasedOnPrevious(result);
                    // Marking it completed makes HasUserData count it.
                    attr.Completed = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes only files with the XML extension directly inside the Images folder under the
        /// save path. A missing folder returns early, and any error ends the loop silently.
        /// </summary>
        private void DeleteXmlFiles(string jobName)
        {
            try
            {
                var imagesPath = Common.GetSavePath(this, jobName) + "Images";
                if (!System.IO.Directory.Exists(imagesPath))
                {
                    return;
                }
                var xmlImageFiles = System.IO.Directory.GetFiles(imagesPath, "*" + Common.XmlFileExt);
                foreach (var xmlImageFile in xmlImageFiles)
                {
                    System.IO.File.Delete(xmlImageFile);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true without writing when nothing is dirty. The Images XML files are removed
        /// only after a successful save and are kept when it fails.
        /// </summary>
        public bool TrySaveUpdates(string jobName)
        {
            var sentOk = true;
            if (IsDirty)
            {
                if (Save(jobName))
                {
                    DeleteXmlFiles(jobName);
                }
                else
                {
                    sentOk = false;
                }
            }
            return sentOk;
        }

        public void DeleteAncilliaryFiles(string jobName)
        {
            var savePath = Common.GetSavePath(this, jobName);
            // Each element deletes its own files under the form's save path.
            Elements.ForEach(e => e.DeleteAncilliaryFiles(savePath));
        }
    }
}
