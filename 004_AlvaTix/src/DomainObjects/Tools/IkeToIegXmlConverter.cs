/*
 * Turns one tool's captured-data element into a flat ikeCapturedData element. Convert adds the
 * optional geoid separation, a fixed angle unit and the tool's distance unit, then passes each
 * direct child to GetIegElementsFromTool, which dispatches on the child's local name. Helpers
 * build new elements into a shared list, while Time, Date, StationId and ImageFilename children
 * are carried over, the last after trimming its folder prefix. Output names are formed by
 * prefixing keys with a point's Type attribute ("Local" when absent), the tool type, or the key
 * name given to the constructor. Children with any other name produce nothing.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using AlvaTix.Data;

namespace AlvaTix.DomainObjects.Tools
{
    public class IkeToIegXmlConverter
    {
        /// <summary>
        /// Local names of the tool child elements that GetIegElementsFromTool recognises.
        /// </summary>
        private const string GPSNAME = "Gps";
        const string TIME = "Time";
        const string DATE = "Date";
        const string LASER = "Laser";
        const string IMAGEFILENAME = "ImageFilename";
        const string STATIONID = "StationId";
        const string CARTESIAN = "Cartesian";
        const string COMPASS = "Compass";
        const string MEASUREMENTS = "Measurements";

        /// <summary>
        /// Prefix for the Length copy and its Units companion in SetMeasurements.
        /// </summary>
        private readonly string _toolKeyName;

        public IkeToIegXmlConverter(string toolKeyName)
        {
            _toolKeyName = toolKeyName;
        }

        /// <summary>
        /// Throws if the tool element lacks a Unit or Type attribute. Angle units are always
        /// written as Degrees.
        /// </summary>
        public XElement Convert(XElement toolIkeDataElement)
        {
            var iegData = new XElement("ikeCapturedData");

            // Geoid separation is written only when the tool element carries that attribute.
            if (toolIkeDataElement.Attribute(FullXmlElements.GeoidSeparationAttribute) != null)
                iegData.Add(new XElement(FullXmlElements.IegGeoidSeparation, toolIkeDataElement.Attribute(FullXmlElements.GeoidSeparationAttribute).Value));

            var distanceUnit = toolIkeDataElement.Attribute(FullXmlElements.UnitAttribute).Value;
            var toolType = toolIkeDataElement.Attribute(FullXmlElements.TypeAttribute).Value;

            // Output order is geoid separation, AngleUnits, DistanceUnits, then each child's
            // elements in document order.
            AddIegData(iegData, "Degrees", "AngleUnits");
            AddIegData(iegData, distanceUnit, "DistanceUnits");

            // Only direct children are mapped here; the helpers reach deeper elements.
            foreach (var toolImmediateDescendant in toolIkeDataElement.Elements())
            {
                List<XElement> elements = GetIegElementsFromTool(toolImmediateDescendant.Name.LocalName,
                    toolImmediateDescendant, distanceUnit, toolType);
                foreach (var element in elements)
                {
                    iegData.Add(element);
                }
            }
            return iegData;
        }
        private static void AddIegData(XElement iegData, string value, string key)
        {
            iegData.Add(CreateIegElement(value, key));
        }

        private static XElement CreateIegElement(string value, string key)
        {
            return new XElement(key, value);
        }

        /// <summary>
        /// Concatenates prefix and key, so prefix "Local" and key "Latitude" give the element
        /// LocalLatitude. An empty prefix leaves the key as it is.
        /// </summary>
        private static XElement CreateIegElement(string value, string prefix, string key)
        {
            return CreateIegElement(value, prefix + key);
        }

        /// <summary>
        /// Diameter, height and width are each optional and map to the IegDbh, IegTreeHeight and
        /// IegCrownWidth elements.
        /// </summary>
        void SetTreeAssessmentElements(XElement toolImmediateDescendant, List<XElement> tempList)
        {
            var diameter = toolImmediateDescendant.Element(FullXmlElements.DiameterElement);
            var height = toolImmediateDescendant.Element(FullXmlElements.HeightElement);
            var width = toolImmediateDescendant.Element(FullXmlElements.WidthElement);
            if (diameter != null)
            {
                SetDbh(diameter, tempList);
            }
            if (height != null)
            {
                SetTreeHeight(height, tempList);
            }
            if (width != null)
            {
                SetCrownWidth(width, tempList);
            }
        }

        /// <summary>
        /// Returns an empty list for an unrecognised key.
        /// </summary>
        private List<XElement> GetIegElementsFromTool(string key, XElement toolImmediateDescendant, string distanceUnit,
            string toolType)
        {
            var tempList = new List<XElement>();
            switch (key)
            {
                    #region gps
                case GPSNAME:
                    XElement gps = toolImmediateDescendant;
                    // Fix, Pdop, Quality and Location children are required here; a missing one
                    // throws NullReferenceException when its Value is read.
                    XElement location = gps.Element(FullXmlElements.LocationElement);

                    // The GPS element's own Type attribute, or Local, prefixes the location
                    // values.
                    string locationType = GetLocationType(gps);

                    tempList.Add(new XElement(FullXmlElements.IegGpsFix,
                                              gps.Element(FullXmlElements.FixElement).Value));
                    tempList.Add(new XElement(FullXmlElements.PdopElement,
                                              gps.Element("Pdop").Value));
                    tempList.Add(new XElement(FullXmlElements.IegGpsQuality,
                                              gps.Element("Quality").Value));

                    SetLocation(locationType, tempList, location, distanceUnit);

                    break;
                    #endregion

                case TIME:
                    // The input element is added as it is. Because it already has a parent,
                    // XContainer.Add copies it when the list is added to iegData.
                    tempList.Add(toolImmediateDescendant);
                    break;
                case DATE:
                    tempList.Add(toolImmediateDescendant);
                    break;

                    #region laser
                case LASER:
                    // Top-level laser and compass readings are written without a type prefix,
                    // while point readings inside Measurements get one.
                    SetLaser(GetLocationType(toolImmediateDescendant), tempList, toolImmediateDescendant, distanceUnit,
                             false);
                    break;
                    #endregion

                    #region cartesian
                case CARTESIAN:
                    // Cartesian values are always prefixed with the type plus Raw.
                    SetCartesian(GetLocationType(toolImmediateDescendant), tempList, toolImmediateDescendant,
                                  distanceUnit);
                    break;
                    

                    #endregion

                    #region compass
                case COMPASS:
                    // Unprefixed mode writes separate true and magnetic bearings plus the
                    // declination.
                    SetCompass(GetLocationType(toolImmediateDescendant), tempList, toolImmediateDescendant, false);
                    break;
                    #endregion

                    #region measurements
                case MEASUREMENTS:
                    SetMeasurements(toolImmediateDescendant, distanceUnit, tempList, toolType);
                    break;

                    #endregion
                case STATIONID:
                    tempList.Add(toolImmediateDescendant);
                    break;
                case IMAGEFILENAME:
                    SetImagefilename(toolImmediateDescendant, tempList);
                    break;
            }

            return tempList;
        }

        private void SetImagefilename(XElement element, List<XElement> tempList)
        {
            // Edits the input element in place, so the caller's tree also loses the prefix; for
            // example Images\tree01.jpg becomes tree01.jpg.
            element.Value = element.Value.Replace(@"Images\", string.Empty);
            tempList.Add(element);
        }

        private void SetDbh(XElement element, List<XElement> tempList)
        {
            tempList.Add(new XElement(FullXmlElements.IegDbh, element.Value));
        }

        private void SetTreeHeight(XElement element, List<XElement> tempList)
        {
            tempList.Add(new XElement(FullXmlElements.IegTreeHeight, element.Value));
        }

        private void SetCrownWidth(XElement element, List<XElement> tempList)
        {
            tempList.Add(new XElement(FullXmlElements.IegCrownWidth, element.Value));
        }

        

        

        /// <summary>
        /// Builds elements in a fixed order: each Point's values, the tree assessment values, the
        /// Length copy under the constructor's key with its Units, the tool-type-prefixed lengths,
        /// angles and gradient, and finally the measured height with its reference unit.
        /// </summary>
        private void SetMeasurements(XElement measurement,
            string distanceUnit, List<XElement> tempList, string toolType)
        {
            var pointsInTool = measurement.Elements(FullXmlElements.PointElement);
            foreach (var ele in pointsInTool)
            {
                SetPointValues(ele, tempList, distanceUnit);
            }

            SetTreeAssessmentElements(measurement, tempList);
            // Length is written twice. For example key "Probe", tool type "Tape", Length 12.5 and
            // unit Meters give ProbeDistance 12.5, then ProbeUnits Meters, then later TapeDistance
            // 12.5.
            if (SetIegEle(measurement, _toolKeyName, tempList, "Length", "Distance"))
            {
                AddValueToList(_toolKeyName, tempList, "Units", distanceUnit);
            }
            
            SetIegEle(measurement, toolType, tempList, "Length", "Distance");
            SetIegEle(measurement, toolType, tempList, "HorizontalLength", "HorizontalDistance");
            SetIegEle(measurement, toolType, tempList, "VerticalLength", "VerticalDistance");
            SetIegEle(measurement, toolType, tempList, "Azimuth", "Azimuth");
            SetIegEle(measurement, toolType, tempList, "Elevation", "Elevation");
            SetIegEle(measurement, toolType, tempList, "Gradient", "Gradient");

            // The empty prefix yields MeasuredHeight, and its companion is named HeightRef and
            // holds the distance unit.
            if (SetIegEle(measurement, string.Empty, tempList, "Height", "MeasuredHeight"))
            {
                AddValueToList("Height", tempList, "Ref", distanceUnit);
            }
           
        }

        /// <summary>
        /// Returns whether the source child exists, so callers add a companion element only when a
        /// value was written.
        /// </summary>
        private bool SetIegEle(XElement measurementElement, string toolName,
            List<XElement> tempList, string oldKey,  string newEleKey)
        {
            var measurementEle = measurementElement.Element(oldKey);
            if (measurementEle != null)
            {
                AddValueToList(toolName, tempList, newEleKey, measurementEle.Value);
                return true;
            }
            return false;
        }

        private static void AddValueToList(string toolName, List<XElement> tempList, string newEleKey, string value)
        {
            tempList.Add(CreateIegElement(value, toolName, newEleKey));
        }

        /// <summary>
        /// All four sub-elements are optional and share the point's Type prefix, so two points of
        /// the same type produce elements with the same names.
        /// </summary>
        private void SetPointValues(XElement point, List<XElement> tempList, string distanceUnit)
        {
            string type = GetLocationType(point);

            XElement location = point.Element(FullXmlElements.LocationElement);
            XElement cartesian = point.Element(FullXmlElements.CartesianElement);
            XElement laser = point.Element(FullXmlElements.LaserElement);
            XElement compass = point.Element(FullXmlElements.CompassElement);

            if (location != null)
            {
                SetLocation(type, tempList, location, distanceUnit);
            }
            if (cartesian != null)
            {
                SetCartesian (type, tempList, cartesian, distanceUnit);
            }
            if (laser != null)
            {
                SetLaser(type, tempList, laser, distanceUnit, true);
            }
            if (compass != null)
            {
                SetCompass(type, tempList, compass, true);
            }
        }

        private void SetCompass(string pointType, List<XElement> tempList, XElement compass, bool prefixWithPointType)
        {
            // Prefixed mode reads only the first Bearing, whatever its Type. Pitch and Roll are
            // required in both modes.
            var typePrefix = prefixWithPointType ? pointType : string.Empty;
            if(prefixWithPointType)
            {
                tempList.Add(new XElement(typePrefix + "Bearing", compass.Element("Bearing").Value));
            } else
            {
                foreach(var element in compass.Elements("Bearing"))
                {
                    // Bearings whose Type is neither true nor magnetic are dropped, and one
                    // without a Type attribute throws.
                    switch(element.Attribute(FullXmlElements.TypeAttribute).Value)
                    {
                        case "true":
                            tempList.Add(new XElement("TrueBearing", element.Value));
                            break;
                        case "magnetic":
                            tempList.Add(new XElement("MagneticBearing", element.Value));
                            break;
                    }
                }
                var magneticDeclination = compass.Element("Declination");
                if(magneticDeclination != null)
                {
                    tempList.Add(new XElement("MagneticDeclination", magneticDeclination.Value));
                }
            }
            tempList.Add(new XElement(typePrefix + "Pitch", compass.Element("Pitch").Value));
            tempList.Add(new XElement(typePrefix + "Roll", compass.Element("Roll").Value));
        }

        /// <summary>
        /// Distance is required, and DistanceRef records the tool's distance unit.
        /// </summary>
        private void SetLaser(string pointType, List<XElement> tempList, XElement laser, string distanceUnit, bool prefixWithPointType)
        {
            var typePrefix = prefixWithPointType ? pointType : string.Empty;
            tempList.Add(new XElement(typePrefix + "Distance", laser.Element("Distance").Value));
            tempList.Add(new XElement(typePrefix + "DistanceRef", distanceUnit));
        }

        private void SetCartesian(string pointType, List<XElement> tempList, XElement cartesian, string distanceUnit)
        {
            var typePrefix = pointType + "Raw";
            // Descendants covers every level, so a nested element yields one entry for itself,
            // valued with its children's joined text, and one entry per child. For example type
            // Local and child X of 1.5 give LocalRawX 1.5, followed by LocalRawRef with the unit.
            foreach (var cartesianData in cartesian.Descendants())
            {
                tempList.Add(new XElement(typePrefix + cartesianData.Name)
                                 {
                                     Value = cartesianData.Value
                                 });
            }

            tempList.Add(CreateIegElement(distanceUnit,
                typePrefix + "Ref"));
        }

        private void SetLocation(string pointType, List<XElement> tempList,
            XElement location, string distanceUnit)
        {
            // Latitude, Longitude and Altitude are required; with type Local the names are
            // LocalLatitude, LocalLongitude, LocalAltitude and LocalAltitudeRef.
            AddValueToList(pointType, tempList, "Latitude", location.Element("Latitude").Value);
            AddValueToList(pointType, tempList, "Longitude", location.Element("Longitude").Value);
            AddValueToList(pointType, tempList, "Altitude", location.Element("Altitude").Value);
            AddValueToList(pointType, tempList, "AltitudeRef", distanceUnit);
        }

        private static string GetLocationType(XElement element)
        {
            // Falls back to Local when the element has no Type attribute.
            return element.Attribute(FullXmlElements.TypeAttribute) != null
                       ? element.Attribute(FullXmlElements.TypeAttribute).Value
                       : "Local";
        }
    }
}
