/*
 * Base for form tools that keep raw measurement data as a string, parse it lazily into a
 * Measurement, and read location and image details from it. The constructor checks the license for
 * the subclass key and builds a converter for the same key. A tool that is unlicensed and not
 * completed reports Locked. Data arrives either from a new measurement, which first deletes the
 * previous image and mapping XML and then stores the string, or from review XML, which is
 * converted and also caches GPS and target coordinates. PhotoOnlyTool is the concrete tool with
 * key "PhotoOnly".
 */
using System.IO;
using System.Linq;
using System;
using System.Xml.Linq;
using AlvaTix.Data;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.LinearReference;

namespace AlvaTix.DomainObjects.Tools
{
    public abstract class Tool : FormContent
    {
        private string _data;
        private string _localLatitude;
        private string _localLongitude;
        private Measurement _measurement;
        private string _targetLatitude;
        private string _targetLongitude;
        private readonly IkeToIegXmlConverter _ikeToIegXmlConverter;
        
        protected Tool()
        {
            _data = null;
            _measurement = null;
            MeasurementFileName = null;

            Completed = false;
            Mandatory = false;

            // Both steps call the abstract GetKeyName before the subclass constructor body runs,
            // so GetKeyName must not depend on subclass fields.
            CheckIfLicensed();
            _ikeToIegXmlConverter = new IkeToIegXmlConverter(GetKeyName());
        }

        public string MeasurementFileName { get; set; }

        /// <summary>
        /// Defaults to true, so the tool stays unlicensed if the license check never completes.
        /// </summary>
        private bool _unlicensed = true;

        public sealed override CompleteStatus CompleteStatus
        {
            get
            {
                var status = base.CompleteStatus;

                // Locked replaces the base status only while there is no completed data. A
                // completed tool keeps its base status even without a license.
                if (Unlicensed && !Completed)
                {
                    status = AlvaTix.CompleteStatus.Locked;
                }
                return status;
            }
        }

        public bool Unlicensed
        {
            get { return _unlicensed; }
            set { _unlicensed = value; }
        }

        public Measurement Measurement
        {
            // The string is parsed on first access and cached. InternalData's setter clears the
            // cache, so the next read parses the new string.
            get { return _measurement ?? (_measurement = new Measurement(Data)); }
        }
    
        private string InternalData
        {
            get { return _data; }
            set
            {
                _measurement = null;
                _data = value;
            }
        }

        public sealed override string[] DisplayData(int index)
        {
            return GetDisplayDataForText(index, Text);
        }

        public string Data
        {
            get
            {
                return InternalData;
            }
            set
            {
                // Unlike LoadForReview, which writes InternalData directly, this marks the tool
                // Dirty.
                Dirty = true;
                Completed = true;
                InternalData = value;
            }
        }

        void CheckIfLicensed()
        {
            try
            {
                CsEmbLicenseKeyManager.CsEmbLicenseKeyManager licenseManager = new CsEmbLicenseKeyManager.CsEmbLicenseKeyManager();

                Unlicensed = !licenseManager.IsLicensed(GetKeyName());
            }
            catch (DllNotFoundException e)
            {
                // Only logging happens here, which leaves Unlicensed at its default of true.
                Logger.Log("Cannot load licensing dll", e);
            }
        }

        public override void LoadForReview(XElement data)
        {
            // data.Value joins the text of all descendants, so an element with no text anywhere
            // leaves the tool incomplete and its data null.
            if (!string.IsNullOrEmpty(data.Value))
            {
                Completed = true;
                InternalData = _ikeToIegXmlConverter.Convert(data).ToString();
                GetValuesForLinearReference(data);
            }
        }

        private void GetValuesForLinearReference(XElement data)
        {
            if (data.Element(FullXmlElements.GpsElement) != null)
            {
                // This assumes that a GPS element contains Location with Latitude and Longitude
                // children.
                var localElement = data.Element(FullXmlElements.GpsElement).Element(FullXmlElements.LocationElement);
                _localLatitude = localElement.Element(FullXmlElements.LatitudeElement).Value;
                _localLongitude = localElement.Element(FullXmlElements.LongitudeElement).Value;
            }

            var measurements = data.Element(FullXmlElements.MeasurementsElement);
            if (measurements != null)
            {
                // Takes the first Point whose Type attribute is exactly "Target". Every Point here
                // is expected to carry a Type attribute.
                var targetElement = measurements.Elements(FullXmlElements.PointElement).Where(point => point.Attribute(FullXmlElements.TypeAttribute).Value == "Target").FirstOrDefault();
                if (targetElement != null)
                {
                    var target = targetElement.Element(FullXmlElements.LocationElement);
                    _targetLatitude = target.Element(FullXmlElements.LatitudeElement).Value;
                    _targetLongitude = target.Element(FullXmlElements.LongitudeElement).Value;
                }
            }
        }

        public virtual string GetLatitude(LocationType locationType)
        {
            string result;
            // Cached review values are used whenever a local latitude was read, even for Target
            // requests, where _targetLatitude stays null if no target point existed. Otherwise the
            // measurement key is built from the enum name; for example, Target gives
            // "TargetLatitude".
            if (_localLatitude != null)
            {
                switch (locationType)
                {
                    case LocationType.Local:
                        result = _localLatitude;
                        break;
                    case LocationType.Target:
                        result = _targetLatitude;
                        break;
                    default:
                        Logger.Log("Unexpected location type");
                        result = "";
                        break;
                }
            }
            else
                result = Measurement.GetMeasurement(locationType + "Latitude");

            return result;
        }

        public virtual string GetLongitude(LocationType locationType)
        {
            var result = "";
            // This makes the same choice as GetLatitude, keyed on _localLongitude. For example,
            // Local with nothing cached reads "LocalLongitude" from Measurement.
            if (_localLongitude != null)
            {
                switch (locationType)
                {
                    case LocationType.Local:
                        result = _localLongitude;
                        break;
                    case LocationType.Target:
                        result = _targetLongitude;
                        break;
                    default:
                        Logger.Log("Unexpected location type");
                        result = "";
                        break;
                }
            }
            else
                result = Measurement.GetMeasurement(locationType + "Longitude");

            return result;
        }

        public override void DeleteAncilliaryFiles(string savePath)
        {
            // Any exception while locating or deleting files is swallowed, so a failed cleanup
            // does not stop MeasurementComplete from storing new data.
            try
            {
                // HasData goes through CompleteStatus, so an unlicensed tool without completed
                // data reports Locked and skips deletion.
                if (HasData)
                {
                    string imageFilename = GetImageFilename(savePath);

                    DeleteNativeImage(imageFilename);
                    DeleteImageMappingXml(imageFilename);
                }
            }
            catch (Exception)
            {
            }
        }

        private bool HasData
        {
            get { return CompleteStatus == AlvaTix.CompleteStatus.Complete; }
        }

        private static void DeleteImageMappingXml(string imageFilename)
        {
            // The mapping XML uses the image path with its extension replaced by
            // Common.XmlFileExt.
            string xmlFilename = Path.ChangeExtension(imageFilename, Common.XmlFileExt);
            if (File.Exists(xmlFilename))
            {
                File.Delete(xmlFilename);
            }
        }

        private static void DeleteNativeImage(string imageFilename)
        {
            if (File.Exists(imageFilename))
            {
                File.Delete(imageFilename);
            }
        }

        private string GetImageFilename(string savePath)
        {
            // The parts are joined by plain concatenation, so savePath must already end with a
            // separator. For example, "jobs/" plus "a.jpg" gives "jobs/a.jpg".
            return savePath + Measurement.GetMeasurement("ImageFilename");
        }

        public void MeasurementComplete(string data, IkeForm currentForm, string jobName)
        {
            // Old files are deleted before Data changes, because the image name comes from the
            // current Measurement, which Data's setter discards.
            DeleteAncilliaryFiles(Common.GetSavePath(currentForm, jobName));

            this.Data = data;
        }

        /// <summary>
        /// Supplies the key for both the license check and the converter.
        /// </summary>
        public abstract string GetKeyName();
    }

    public class PhotoOnlyTool : Tool
    {
        public PhotoOnlyTool()
        {
            Icon = Properties.Resources.photoOnlyIcon;
        }

        public override string GetElementType()
        {
            return "PhotoOnly";
        }

        public override string GetKeyName()
        { 
            // The license key is the same string as the element type.
            return "PhotoOnly";
        }
    }
}
