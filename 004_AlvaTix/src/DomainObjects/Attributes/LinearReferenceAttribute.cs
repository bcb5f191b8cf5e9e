using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;
using AlvaTix.LinearReference;
using System.Linq;
using Microsoft.Win32;
using AlvaTix.DomainObjects;
using AlvaTix.DomainObjects.Tools;

namespace AlvaTix.DomainObjects.Attributes
{
    /// <summary>
    /// Form attribute whose choices are the lines found within a buffer radius of the selected
    /// tool's location. When exactly one line is found, it becomes the result automatically.
    /// </summary>
    public class LinearReferenceAttribute : LiteralUpdatableAttribute<Line>
    {
        private const string PRESET_BUFFER_REGISTRY = @"HKEY_LOCAL_MACHINE\Software\Soldebex\Settings\PresetBufferSize";
        private Tool _tool;
        private List<BufferPresetSize> _bufferSizes; // Read from buffer table
        private BufferPresetSize _selectedBuffer; // Selct from this
        private bool _selectedBufferChanged; // Set as soon as user uses the Influenced Radius Control

        public bool ContainsEventHandler(EventHandler handler)
        {
            // Returns false when no handler is attached. Callers can use this to avoid subscribing
            // the same handler twice.
            return RadiusChangedEvent != null && RadiusChangedEvent.GetInvocationList().Contains(handler);
        }

        /// <summary>
        /// Define an event handler
        /// </summary>
        public event EventHandler RadiusChangedEvent;
        /// <summary>
        /// Constructor - Construct and initialize base with name and icon.
        /// </summary>
        public LinearReferenceAttribute()
            : base("LinearReference")
        {
            Icon = AlvaTix.Properties.Resources.linearReferenceIcon;
            // Choices and Result start null, so ResultAsString gives an empty string until
            // RegenerateChoices runs.
            Choices = null;
            Result = null;
            _selectedBufferChanged = false;
        }

        /// <summary>
        /// List of all available Linear Reference Choices for the form attribute
        /// </summary>
        public List<Line> Choices { get; set; }

        /// <summary>
        /// Name of the Tool that has been selected in this attribute. This is used
        /// when pulling and loading pages from the database.
        /// </summary>
        public string ToolName { get; set; }

        /// <summary>
        /// Which type of Lat/Long has been selected in this attribute
        /// </summary>
        public LocationType LocationType { get; set; }

        /// <summary>
        /// The Selected tool
        /// This can be set by navigating to either:
        /// a) Choose Location Tab -> Clicking on item in the list
        /// b) Choose Location Tab -> marking at a location and clicking 'select'
        /// </summary>
        public Tool Tool
        {
            get { return _tool; }
            set { _tool = value; }
        }

        /// <summary>
        /// Convert a string to a LocationType object and set it.
        /// If there is no valid LocationType eg a "" default to Target.
        /// </summary>
        /// <param name="locationType"></param>
        public void SetLocationType(string locationType)
        {
            LocationType type;
            try
            {
                // Parsing ignores case, so "target" and "Target" give the same value. An empty,
                // null or unknown string throws and is handled below.
                type = (LocationType)Enum.Parse(typeof(LocationType), locationType, true);
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to parse location type", ex);
                // Any parse failure sets Target rather than keeping the previous value.
                type = LocationType.Target;
            }
            LocationType = type;
        }

        /// <summary>
        /// All the available buffer sizes. Please note: There must be at least 1 preset buffer size.
        /// If this does not occur there will be a hard error. This is for catch-all protection.
        /// </summary>
        public List<BufferPresetSize> BufferSizes
        {
            get
            {
                // The list is read from the database once and cached for the life of this
                // attribute. Later table changes are not picked up.
                if (_bufferSizes == null)
                {
                    Database database = null;
                    try
                    {
                        database = new Database();
                        _bufferSizes = database.ReadBufferSizes();
                    }
                    catch
                    {
                        // If the read throws, a single 100 metre "Default" entry is used so that
                        // BufferSizes[0] still exists for SelectedBuffer.
                        _bufferSizes = new List<BufferPresetSize>() { 
                            new BufferPresetSize("Default", 100)
                        };
                    }
                    finally
                    {
                        // database is still null if its constructor threw, hence the check before
                        // closing.
                        if (database != null)
                            database.Close();
                    }
                }
                return _bufferSizes;
            }
        }

        public BufferPresetSize SelectedBuffer
        {
            get
            {
                BufferPresetSize size = _selectedBuffer;
                // Until the user picks a buffer in this instance, every read goes back to the
                // registry. A radius saved by another instance is therefore picked up here.
                if (!_selectedBufferChanged)
                {
                    try
                    {
                        size = ReadFromRegistry();
                    }
                    catch
                    {
                        // A missing value, a value of another type and a radius not in BufferSizes
                        // all end up on the first buffer size.
                        size = null;
                    }
                    if (size == null)
                        size = BufferSizes[0]; // Backup to default
                }
                return size;
            }
            set
            {
                // The field and flag are set before the registry write, so the selection holds for
                // this instance even if saving throws.
                _selectedBuffer = value;
                _selectedBufferChanged = true;

                try
                {
                    SaveToRegistry(value);
                }
                finally
                {
                    // This runs in finally, so listeners are told and choices are rebuilt even
                    // when the registry write fails. The exception still propagates afterwards.
                    if (RadiusChangedEvent != null)
                        RadiusChangedEvent(this, null);
                        
                    // RegenerateChoices reads SelectedBuffer, which now returns _selectedBuffer
                    // because the flag is set.
                    RegenerateChoices(); // Note this always regenerates choices.
                }
            }
        }

        private BufferPresetSize ReadFromRegistry()
        {
            BufferPresetSize result = null;
            // Registry.GetValue returns null when the key or value is absent.
            object buffSize = Registry.GetValue(PRESET_BUFFER_REGISTRY, "value", null);
            if (buffSize != null)
            {
                foreach (BufferPresetSize size in BufferSizes)
                {
                    // The unboxing cast expects an int (DWORD) value. Any other type throws, and
                    // the SelectedBuffer getter catches that.
                    if (size.MeterRadius == (int)buffSize)
                    {
                        result = size;
                        break;
                    }
                }
            }
            return result;
        }

        private void SaveToRegistry(BufferPresetSize value)
        {
            // Stored as an int so that the cast in ReadFromRegistry matches.
            Registry.SetValue(PRESET_BUFFER_REGISTRY, "value", value.MeterRadius);
        }

        /// <summary>
        /// Return the AS whole Line choice or Summary if more than 1 choice found. 
        /// Line.GetDisplayText also requires a flag to indicate if we are showing partial
        /// results in the chosen summary. Therefore this control does not show partial results.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override string ResultAsString(Line result)
        {
            // With no result and zero or one choice, the summary stays empty. For example, 3
            // choices and no result gives "3 options found".
            string summary = "";
            if (Result != null)
                summary = Result.GetDisplayText(true);
            else if (Choices != null && Choices.Count > 1)
            {
                summary = Choices.Count + " options found";
            }
            return summary;
        }

        /// <summary>
        /// Regenerates the choices from the tool location and the selected buffer radius.
        /// </summary>
        public void RegenerateChoices()
        {
            try
            {
                string[] latLon = GetToolLocation();

                if (CheckLatLon(latLon))
                {
                    BufferPresetSize size = SelectedBuffer;
                    // Exactly one line found becomes the result. Otherwise the segment already
                    // chosen stays chosen if it is found again, else the user must pick.
                    Choices = LinearReference.LinearReferenceGenerator.GenerateLinearReference(latLon[0], latLon[1], size.MeterRadius);
                    if (Choices != null)
                    {
                        if (Choices.Count == 1)
                            Result = Choices[0];
                        else
                            Result = Choices.Find(line => Result != null && line.SegmentId == Result.SegmentId);
                    }
                    else
                        Result = null;
                }
                else
                {
                    Choices = null;
                    Result = null;
                }
            }
            catch (Exception ex)
            {
                // Only Result is cleared here. Choices keeps whatever was last assigned.
                Logger.Log("Could not generate linear reference in RegenerateChoices()", ex);
                Result = null;
                MessageBox.Show("An error occurred. Could not calculate Linear Reference.");
            }
        }

        /// <summary>
        /// Checks a list of Lat Lons for null/empty entries.
        /// </summary>
        private bool CheckLatLon(string[] latLon)
        {
            // Both coordinates must be present. Otherwise choices are cleared rather than
            // generated from partial data.
            return (latLon != null && latLon.Length == 2 && !String.IsNullOrEmpty(latLon[0]) && !String.IsNullOrEmpty(latLon[1]));
        }

        /// <summary>
        /// This method gets the Latitude and Longitude values from the tool
        /// given the selected LocationType
        /// </summary>
        /// <returns></returns>
        private string[] GetToolLocation()
        {
            // Stays null when no tool is selected, which CheckLatLon rejects.
            string[] latLon = null;

            if (Tool != null)
            {
                latLon = new string[] { 
                    Tool.GetLatitude(LocationType), 
                    Tool.GetLongitude(LocationType) 
                };
            }
            return latLon;
        }
        /// <summary>
        /// Will regenerate the choices if the sliderbar value has changed.
        /// </summary>
        public void RadiusChanged()
        {
            // Follows the shared registry radius only while this instance has no explicit
            // selection of its own. Inactive attributes are skipped.
            if (!_selectedBufferChanged && CompleteStatus != CompleteStatus.Inactive)
            {
                RegenerateChoices();
            }
        }

        /// <summary>
        /// Its less clear what the LR attr should do in this situation. i.e. Load previous form
        /// For now we are doing nothing.
        /// </summary>
        /// <param name="result"></param>
        public override void SetResultBasedOnPrevious(string result)
        {
            // DO NOTHING
        }

        /// <summary>
        /// Results do not get loaded in via string.
        /// We simply rely on the fact that we have retained the state of
        /// the Line choice objects and their results.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override Line GetResultFrom(string result)
        {
            // Always null. The result is restored by LoadForReview matching saved fields against
            // the lines, not from a string.
            return null;
        }

        /// <summary>
        /// Control is complete when a choice has been made.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool IsCompletingResult(Line result)
        {
            return result != null;
        }

        public override void LoadInResult(string result)
        {
            // DO NOTHING
        }

        /// <summary>
        /// When loading for review its essential that we know what buffers
        /// were used to generate the choices, and what tool the user selected.
        /// The fields, when parsed within each Line, determines the selected choice.
        /// </summary>
    
        public override void LoadForReview(XElement data)
        {
            base.LoadForReview(data);
            // Choices are rebuilt before matching, because the saved XML holds field values, not
            // the Line objects.
            RegenerateChoices();

            List<XElement> linescollection = new List<XElement>(data.Elements(Data.FullXmlElements.FieldValueElement));
            List<Field> attributes = linescollection.Select(t => new Field
            {
                Name = t.Attribute(Data.FullXmlElements.NameAttribute).Value,
                Value = t.Value
            }).ToList(); 
            if (Choices != null)
            {
                foreach (Line line in Choices)
                {
                    // The first line whose fields equal the saved ones is chosen. If none match,
                    // the attribute stays without a result.
                    if (line.AreFieldsSame(attributes))
                    {
                        OverrideResult(line); Completed = true; // Not marked dirty, but complete: the choice has been made.
                        break;
                    }
                }
            }
        }
    }
}
