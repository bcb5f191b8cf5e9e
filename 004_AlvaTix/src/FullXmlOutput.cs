/*
 * Turns a filled-in form into an XML feature file on disk. It either creates a new file or
 * replaces only the changed children of an existing one. Save builds the target path from the
 * job's save path, an "ike\" folder and the form's file name, then branches on whether that file
 * already exists. Each non-SubForm element becomes one child, built by MakeToolXElement, which
 * picks a tool, linear-reference or field shape from the element's runtime type. Tool children are
 * nested from helpers that all end in MakeElement, which reads one keyed measurement and attaches
 * a report name taken from the form's mappings. A newly written file is read back and deleted if
 * its text differs from what was written.
 */
#region Using
using System.IO;
using System.Xml.Linq;
using AlvaTix.DomainObjects;
using AlvaTix.Data;
using Resco.Controls.AdvancedTree;
using System;
using System.Linq;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.LinearReference;
using System.Xml;
using AlvaTix.DomainObjects.Tools;
#endregion

namespace AlvaTix
{
    public class FullXmlOutput
    {
        /// <summary>
        /// Radius written when a linear-reference attribute has no result, so the attribute is
        /// still present with 0 instead of being left out.
        /// </summary>
        private const int EMPTY_OUTPUT_VALUE_INT_TYPE = 0;
        /// <summary>
        /// Stores the user-flag state keyed by the feature file path; both the update and the
        /// new-file paths call it with that path.
        /// </summary>
        private readonly FlaggedIkeFileRepository _flaggedIkeFileRepository = new FlaggedIkeFileRepository();

        /// <summary>
        /// The enum member's text is used two ways: it is concatenated in front of measurement keys
        /// (for example Ground followed by the DistanceElement constant), and it becomes the type
        /// attribute of each point element.
        /// </summary>
        private enum PointType
        {
            Target, Local, Ground, Trunk, CrownLeft, CrownRight, TreeTop, PointA, PointB, PostProcessed
        }

        #region Save
        
        /// <summary>
        /// Updates the ike file.
        /// </summary>
        /// <param name="ikeForm">The ike form.</param>
        /// <param name="ikeFilepath">The ike filepath.</param>
        /// <returns></returns>
        private bool UpdateIkeFile(IkeForm ikeForm, string ikeFilepath)
        {
            // A form that is not dirty causes no read or write at all, and the method still
            // reports success.
            if (ikeForm.IsDirty)
            {
                // The whole existing file is loaded so that single children can be swapped in
                // place while every untouched child is kept exactly as it was.
                var featureXEle = XElement.Load(ikeFilepath);
                _flaggedIkeFileRepository.WriteIsUserFlaggedToXEle(ikeFilepath, ikeForm.IsUserFlagged);
                // SubForm elements are filtered out the same way as in WriteNewIkeFile, so the
                // children that can be matched here are the ones that path wrote.
                var editedElements = ikeForm.Elements.Where(i=> i.GetElementType() != "SubForm").ToList();
                foreach (var element in editedElements)
                {
                    if (element.Dirty)
                    {
                        // The replacement is rebuilt entirely from the current form state by the
                        // same builder used for new files, so an updated child has the same shape
                        // as a freshly written one.
                        var toolElement = MakeToolXElement(ikeForm, element);
                        // Find tool element
                        var foundElement = featureXEle.Elements().FirstOrDefault(item => item.Attribute(FullXmlElements.NameAttribute).Value == element.Title);

                        // Matching is by the element's Title against each child's name attribute,
                        // and only the first match is replaced, so titles act as the lookup key
                        // inside one file.
                        foundElement.ReplaceWith(toolElement);

                    }
                }

                // Written back once, after all dirty elements have been replaced.
                featureXEle.Save(ikeFilepath);
            }
            return true;
        }

        /// <summary>
        /// Writes the new ike file.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="ikeForm">The ike form.</param>
        /// <param name="ikeFolderPath">The file path.</param>
        private void WriteNewIkeFile(string job, IkeForm ikeForm, string ikeFolderPath)
        {
            // The serial number and save date/time are stamped on the form first, so the file name
            // and attributes produced below are derived after these values are set.
            ikeForm.SerialNumber = Common.GetSerialNumber();
            ikeForm.SetDateTimeAsNow();

            string ikeFilePath = GenerateIkeFileName(ikeForm, ikeFolderPath);

            XElement feature = new XElement(FullXmlElements.FeatureElement);
            feature.SetAttributeValue(FullXmlElements.JobAttribute, job);
            feature.SetAttributeValue(FullXmlElements.FormNameAttribute, ikeForm.Title);
            feature.SetAttributeValue(FullXmlElements.FormHashAttribute, ikeForm.Hash);
            // The null-coalescing matters because SetAttributeValue with a null value removes the
            // attribute; this way a missing KML value still yields an empty attribute.
            feature.SetAttributeValue(FullXmlElements.KmlImageAttribute, ikeForm.KmlImage ?? "");
            feature.SetAttributeValue(FullXmlElements.KmlGeometryAttribute, ikeForm.KmlGeometry ?? "");
            feature.SetAttributeValue(FullXmlElements.IkeOsVersionAttribute, Common.GetIkeOsVersion());
            feature.SetAttributeValue(FullXmlElements.SerialNumberAttribute, Common.GetSerialNumber());
            feature.SetAttributeValue(FullXmlElements.DateAttribute, ikeForm.OriginalSaveDate);
            feature.SetAttributeValue(FullXmlElements.TimeAttribute, ikeForm.OriginalSaveTime);
            // The flag is recorded against the file path before the file itself has been written.
            _flaggedIkeFileRepository.WriteIsUserFlaggedToXEle(ikeFilePath, ikeForm.IsUserFlagged);

            // Children are appended in the form's element order; MakeToolXElement returns null for
            // element types it does not handle, and XElement.Add ignores null.
            var elements = ikeForm.Elements.Where(i => i.GetElementType() != "SubForm").ToList();
            foreach (var element in elements)
            {
                feature.Add(MakeToolXElement(ikeForm, element));
            }

            // Images live in a folder under the job's save path and are created on first use.
            var savePath = Common.GetSavePath(ikeForm, job) + "Images\\";
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            string iconSavePath = savePath + "TargetIcon.png";
            // The icon is copied only if the target is absent, so an existing TargetIcon.png in
            // that folder is never overwritten by a later form.
            if(!File.Exists(iconSavePath))
            {
                File.Copy(ikeForm.IconFile, iconSavePath);
            }
            
            // The folder has to exist before BackupIwfFile copies into it and before the
            // StreamWriter opens the feature file there.
            CreateIkeDirectory(ikeFolderPath);

            BackupIwfFile(ikeForm, ikeFolderPath);

            // The exact string written is kept so the read-back check compares against the same
            // text.
            string featureString = SaveFeatureToIkeFile(feature, ikeFilePath);
            ValidateFeatureHasBeenWrittenCorrectly(ikeFilePath, featureString);
        }

        /// <summary>
        /// Reads the whole file back and compares it to the written string. Any difference deletes
        /// the file and throws, so Save propagates an exception instead of returning false.
        /// </summary>
        private static void ValidateFeatureHasBeenWrittenCorrectly(string ikeFilePath, string featureString)
        {
            string ikeFileText;
            using (StreamReader sr = new StreamReader(ikeFilePath))
            {
                ikeFileText = sr.ReadToEnd();
            }
            if (ikeFileText != featureString)
            {
                // Invalid formed feature written, don't keep in the system
                System.IO.File.Delete(ikeFilePath);
                throw new Exception("Saved feature is invalid");
            }
        }

        /// <summary>
        /// ToString gives the indented XML without a declaration. StreamWriter on a path overwrites
        /// any existing file, and the string is returned for the later comparison.
        /// </summary>
        private static string SaveFeatureToIkeFile(XElement feature, string ikeFilePath)
        {
            string featureString = feature.ToString();
            using (StreamWriter sw = new StreamWriter(ikeFilePath))
            {
                sw.Write(featureString);
            }
            return featureString;
        }

        private static void CreateIkeDirectory(string ikeFolderPath)
        {
            if (!Directory.Exists(ikeFolderPath))
            {
                Directory.CreateDirectory(ikeFolderPath);
            }
        }

        /// <summary>
        /// The path is built by plain concatenation, so ikeFolderPath must end with a separator;
        /// for example "...\ike\" plus the form's hash file name. The copy happens only once per
        /// folder.
        /// </summary>
        private static void BackupIwfFile(IkeForm ikeForm, string ikeFolderPath)
        {
            string iwfFilePathInIkeDirectory = ikeFolderPath + Path.GetFileName(ikeForm.HashFile);
            if (!File.Exists(iwfFilePathInIkeDirectory))
            {
                File.Copy(ikeForm.HashFile, iwfFilePathInIkeDirectory);
            }
        }

        /// <summary>
        /// Reads the feature to the end through a schema-validating reader. Any validation or load
        /// error is shown in a message box and then swallowed, so the caller is not told about it.
        /// </summary>
        private static void ValidateFeatureAgainstOutputSchema(XElement feature)
        {
            XmlReader reader = null;
            try
            {
                // Reading every node is what drives validation; the empty loop body is
                // intentional.
                reader = XmlReader.Create(feature.CreateReader(), IkeFileXmlSettings.CreateXmlReaderSettings("\\Program Files\\gardeNo\\FullXmlOutputSchema.xsd"));
                while (reader.Read()) ;
            }
            catch (Exception ex)
            {
                Common.ShowMessageBox(ex.Message);
            }
            finally
            {
                // The reader is closed whether validation succeeded or threw.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Chooses the output shape from the element's runtime type. Tools are checked first;
        /// LinearReferenceAttribute is tested before the general AttributeElement branch, so it
        /// gets its own element shape. Any other type leaves the result null.
        /// </summary>
        private XElement MakeToolXElement(IkeForm ikeForm, Element element)
        {
            XElement returnXml = null;
            if (element is Tool)
            {
                Tool tool = element as Tool;
                returnXml = new XElement(FullXmlElements.ToolElement);
                returnXml.SetAttributeValue(FullXmlElements.TypeAttribute, tool.GetElementType());
                returnXml.SetAttributeValue(FullXmlElements.NameAttribute, tool.Title);

                // Values under the newer keys are preferred. An empty result, which
                // GetAttributeValue returns when a key is absent, makes the code fall back to the
                // older keys below.
                var toolUnit = GetAttributeValue(tool, FullXmlElements.IegUnits);
                var toolGeoidSep = GetAttributeValue(tool, FullXmlElements.IegGeoidSeparation);
                //Should the unit identities not exist, fall back on the old tags
                if (string.IsNullOrEmpty(toolGeoidSep))
                {
                    toolGeoidSep = GetAttributeValue(tool, FullXmlElements.GeoidSeparationAttribute);
                }
                if (string.IsNullOrEmpty(toolUnit))
                {
                    toolUnit = GetAttributeValue(tool, FullXmlElements.UnitAttribute);
                }

                returnXml.SetAttributeValue(FullXmlElements.UnitAttribute, toolUnit);
                // The projection is written as a fixed WGS84 value rather than read from the tool.
                returnXml.SetAttributeValue(FullXmlElements.ProjectionAttribute, "WGS84");
                returnXml.SetAttributeValue(FullXmlElements.GeoidSeparationAttribute, toolGeoidSep);

                var date = Date(tool, ikeForm);
                returnXml.Add(date);

                var time = Time(tool, ikeForm);
                returnXml.Add(time);


                // Local point tools carry GPS, a station id and measurements, but no image. Every
                // other tool gets an image filename; photo-only tools stop there. Tree-diameter
                // and missing-line tools skip the tool-level laser and compass because their
                // per-point elements carry those readings.
                if (tool is LocalPointTool)
                {
                    var gps = Gps(tool, ikeForm);
                    returnXml.Add(gps);

                    XElement stationId = MakeElement(tool, FullXmlElements.StationIdElement, FullXmlElements.StationIdElement, ikeForm);
                    returnXml.Add(stationId);

                    var measurements = Measurements(tool, ikeForm);
                    returnXml.Add(measurements);

                }
                else
                {
                    XElement imageFilename = MakeElement(tool, FullXmlElements.ImageFilenameElement, FullXmlElements.ImageFilenameElement, ikeForm);
                    returnXml.Add(imageFilename);


                    if (!(tool is PhotoOnlyTool))
                    {
                        XElement gps = Gps(tool, ikeForm);
                        returnXml.Add(gps);

                        if (!(tool is TreeDiameterTool) && !(tool is MissingLineTool))
                        {
                            XElement laser = Laser(tool, ikeForm);
                            returnXml.Add(laser);

                            XElement compass = Compass(tool, ikeForm);
                            returnXml.Add(compass);
                        }

                        XElement measurements = Measurements(tool, ikeForm);
                        returnXml.Add(measurements);
                    }
                }
                
            }
            else if (element is LinearReferenceAttribute)
            {
                returnXml = LinearReferenceField((LinearReferenceAttribute)element, ikeForm);
            }
            else if (element is AttributeElement)
            {
                string resultString = "";

                // Fields that are not complete are written with empty text, whatever result they
                // hold.
                if((element as AttributeElement).CompleteStatus == CompleteStatus.Complete)
                {
                    if (element is AudioAttribute)
                    {
                        resultString = (element as AudioAttribute).Result;
                    }
                    else if (element is BooleanAttribute)
                    {
                        // The nullable Boolean result is written as the words Yes or No.
                        if ((element as BooleanAttribute).Result.Value)
                        {
                            resultString = "Yes";
                        }
                        else if (!(element as BooleanAttribute).Result.Value)
                        {
                            resultString = "No";
                        }
                        else
                        {
                            resultString = "";
                        }
                    }
                    else if (element is AutoNumberAttribute)
                    {
                        resultString = (element as AutoNumberAttribute).Result;
                    }
                    else if (element is ListAttribute)
                    {
                        resultString = (element as ListAttribute).Result;
                    }
                    else if (element is NumericAttribute)
                    {
                        resultString = (element as NumericAttribute).Result.ToString();
                    }
                    else if (element is TextAttribute)
                    {
                        resultString = (element as TextAttribute).Result;
                    }
                    else if (element is DateTimeAttribute)
                    {
                        // Only the date part is written, in year-month-day form; the time of day
                        // is dropped.
                        resultString = ((DateTimeAttribute) element).Result.ToString("yyyy-MM-dd");
                    }
                }
                else
                {
                    resultString = "";
                }
                

                returnXml = new XElement(FullXmlElements.FieldElement);
                returnXml.SetAttributeValue(FullXmlElements.TypeAttribute, element.GetElementType());
                returnXml.SetAttributeValue(FullXmlElements.NameAttribute, element.Title);
                // The report-name lookup for fields uses the key held in ResultElement.
                AddReportName(element, returnXml, FullXmlElements.ResultElement, ikeForm); ;
                // SetValue replaces the element's content with the text, so the field's value is
                // its inner text, not an attribute.
                returnXml.SetValue(resultString);
            }
            return returnXml;
        }

        /// <summary>
        /// Returns the measurement for the key when the key is present; otherwise it returns the
        /// empty string, which triggers the old-tag fallbacks in MakeToolXElement.
        /// </summary>
        private string GetAttributeValue(Tool tool, string keyName)
        {
            var returnVal = string.Empty;
            if (tool.Measurement.Measurements == null || tool.Measurement.Measurements.ContainsKey(keyName))
            {
                returnVal = tool.Measurement.GetMeasurement(keyName);
            }

            return returnVal;
        }

        /// <summary>
        /// Whether the target file exists decides between a partial update and a full write. In the
        /// shown code both paths end in true, so failures show up as exceptions rather than as a
        /// false result.
        /// </summary>
        public bool Save(string job, IkeForm ikeForm)
        {
            bool outputSuccessful = true;
            // The feature file sits in an "ike\" subfolder of the job's save path, named by the
            // form.
            string ikeFolderPath = Common.GetSavePath(ikeForm, job) + "ike\\";
            string ikeFilePath = GenerateIkeFileName(ikeForm, ikeFolderPath);

            if(File.Exists(ikeFilePath))
            {
                outputSuccessful = UpdateIkeFile(ikeForm, ikeFilePath);
            }
            else
            {
                WriteNewIkeFile(job, ikeForm, ikeFolderPath);
            }

            return outputSuccessful;
        }

        private string GenerateIkeFileName(IkeForm ikeForm, string ikePath)
        {
            return ikePath + ikeForm.FileName();
        }

        /// <summary>
        /// The report-name attribute is added only when a mapping exists, so unmapped elements
        /// carry no empty attribute.
        /// </summary>
        private void AddReportName(Element element, XElement field, string key, IkeForm ikeForm)
        {
            string reportName = FindReportName(element, key, ikeForm);
            if (reportName == "")
            {
                return;
            }

            field.SetAttributeValue(FullXmlElements.ReportNameAttribute, reportName);
        }

        /// <summary>
        /// Year, month and day are each read using their own element name as the measurement key.
        /// </summary>
        private XElement Date(Tool tool, IkeForm ikeForm)
        {
            XElement date = new XElement(FullXmlElements.DateElement);

            AddReportName(tool, date, FullXmlElements.DateElement, ikeForm);

            XElement year = MakeElement(tool, FullXmlElements.YearElement, FullXmlElements.YearElement, ikeForm);
            date.Add(year);

            XElement month = MakeElement(tool, FullXmlElements.MonthElement, FullXmlElements.MonthElement, ikeForm);
            date.Add(month);

            XElement day = MakeElement(tool, FullXmlElements.DayElement, FullXmlElements.DayElement, ikeForm);
            date.Add(day);


            return date;
        }

        private XElement Time(Tool tool, IkeForm ikeForm)
        {
            XElement time = new XElement(FullXmlElements.TimeElement);

            AddReportName(tool, time, FullXmlElements.TimeElement, ikeForm);

            XElement hour = MakeElement(tool, FullXmlElements.HourElement, FullXmlElements.HourElement, ikeForm);
            time.Add(hour);

            XElement minute = MakeElement(tool, FullXmlElements.MinuteElement, FullXmlElements.MinuteElement, ikeForm);
            time.Add(minute);

            XElement second = MakeElement(tool, FullXmlElements.SecondElement, FullXmlElements.SecondElement, ikeForm);
            time.Add(second);

            return time;
        }

        /// <summary>
        /// The location uses the Local point prefix. Fix and quality are read from the newer keys
        /// but written under the plain element names.
        /// </summary>
        private XElement Gps(Tool tool, IkeForm ikeForm)
        {
            XElement gps = new XElement(FullXmlElements.GpsElement);

            gps.Add(Location(tool, PointType.Local, ikeForm));

            XElement fix = MakeElement(tool, FullXmlElements.IegGpsFix, FullXmlElements.FixElement, ikeForm);
            gps.Add(fix);

            XElement pdop = MakeElement(tool, FullXmlElements.PdopElement, FullXmlElements.PdopElement, ikeForm);
            gps.Add(pdop);

            XElement quality = MakeElement(tool, FullXmlElements.IegGpsQuality, FullXmlElements.QualityElement, ikeForm);
            gps.Add(quality);

            return gps;
        }

        private XElement Laser(Tool tool, IkeForm ikeForm)
        {
            XElement laser = new XElement(FullXmlElements.LaserElement);

            XElement distance = MakeElement(tool, FullXmlElements.DistanceElement, FullXmlElements.DistanceElement, ikeForm);
            laser.Add(distance);

            return laser;
        }

        /// <summary>
        /// The per-point overload prefixes the key with the point type, so Ground and Trunk read
        /// separate distances into elements with the same name.
        /// </summary>
        private XElement Laser(Tool tool, PointType pointType, IkeForm ikeForm)
        {
            XElement laser = new XElement(FullXmlElements.LaserElement);

            XElement distance = MakeElement(tool, pointType + FullXmlElements.DistanceElement, FullXmlElements.DistanceElement, ikeForm);
            laser.Add(distance);

            return laser;
        }

        /// <summary>
        /// Two bearing elements share one name and are told apart only by their type attribute,
        /// true or magnetic.
        /// </summary>
        private XElement Compass(Tool tool, IkeForm ikeForm)
        {
            XElement compass = new XElement(FullXmlElements.CompassElement);

            XElement trueBearing = MakeElement(tool, FullXmlElements.IegTrueBearing, FullXmlElements.BearingElement, ikeForm);
            trueBearing.SetAttributeValue(FullXmlElements.TypeAttribute, "true");
            compass.Add(trueBearing);

            XElement magneticBearing = MakeElement(tool, FullXmlElements.IegMagneticBearing, FullXmlElements.BearingElement, ikeForm);
            magneticBearing.SetAttributeValue(FullXmlElements.TypeAttribute, "magnetic");
            compass.Add(magneticBearing);

            XElement magneticDeclination = MakeElement(tool, FullXmlElements.IegMagneticDeclination, FullXmlElements.DeclinationElement, ikeForm);
            compass.Add(magneticDeclination);

            XElement pitch = MakeElement(tool, FullXmlElements.PitchElement, FullXmlElements.PitchElement, ikeForm);
            compass.Add(pitch);

            XElement roll = MakeElement(tool, FullXmlElements.RollElement, FullXmlElements.RollElement, ikeForm);
            compass.Add(roll);

            return compass;
        }

        /// <summary>
        /// Per-point compass readings carry only a true bearing, pitch and roll, each under a key
        /// prefixed with the point type.
        /// </summary>
        private XElement Compass(Tool tool, PointType pointType, IkeForm ikeForm)
        {
            XElement compass = new XElement(FullXmlElements.CompassElement);

            XElement trueBearing = MakeElement(tool, pointType + FullXmlElements.BearingElement, FullXmlElements.BearingElement, ikeForm);
            trueBearing.SetAttributeValue(FullXmlElements.TypeAttribute, "true");
            compass.Add(trueBearing);

            XElement pitch = MakeElement(tool, pointType + FullXmlElements.PitchElement, FullXmlElements.PitchElement, ikeForm);
            compass.Add(pitch);

            XElement roll = MakeElement(tool, pointType + FullXmlElements.RollElement, FullXmlElements.RollElement, ikeForm);
            compass.Add(roll);

            return compass;
        }

        /// <summary>
        /// Latitude, longitude and altitude keys are all prefixed with the point type, so one tool
        /// can hold several locations.
        /// </summary>
        private XElement Location(Tool tool, PointType pointType, IkeForm ikeForm)
        {
            XElement location = new XElement(FullXmlElements.LocationElement);

            XElement latitude = MakeElement(tool, pointType + FullXmlElements.LatitudeElement, FullXmlElements.LatitudeElement, ikeForm);
            location.Add(latitude);

            XElement longitude = MakeElement(tool, pointType + FullXmlElements.LongitudeElement, FullXmlElements.LongitudeElement, ikeForm);
            location.Add(longitude);

            XElement altitude = MakeElement(tool, pointType + FullXmlElements.AltitudeElement, FullXmlElements.AltitudeElement, ikeForm);
            location.Add(altitude);

            return location;
        }

        /// <summary>
        /// Tree-diameter tools appear in both the first list and the later branch, so they get a
        /// Target point followed by height, width, diameter and five more points. Missing-line
        /// tools get no Target point, only lengths, angles and points A and B.
        /// </summary>
        private XElement Measurements(Tool tool, IkeForm ikeForm)
        {
            XElement measurements = new XElement(FullXmlElements.MeasurementsElement);

            if (tool is TargetPositionTool || tool is TrueSize3DTool || tool is TrueSizePlsTool || tool is TrueSizePolesTool || tool is SpanHeightTool || tool is ThreeShotHeightTool || tool is TreeDiameterTool)
            {
                XElement point = Point(tool, PointType.Target, ikeForm);
                measurements.Add(point);
            }
            else if (tool is LocalPointTool)
            {
                XElement point = Point(tool, PointType.PostProcessed, ikeForm);
                measurements.Add(point);
            }

            if (tool is SpanHeightTool || tool is ThreeShotHeightTool)
            {
                // Span and three-shot height tools write their measured height after the Target
                // point.
                XElement heights = MakeElement(tool, FullXmlElements.IegMeasuredHeight, FullXmlElements.HeightElement, ikeForm);
                measurements.Add(heights);
            }

            if (tool is TreeDiameterTool)
            {
                XElement treeHeight = MakeElement(tool, FullXmlElements.IegTreeHeight, FullXmlElements.HeightElement, ikeForm);
                measurements.Add(treeHeight);

                XElement crownWidth = MakeElement(tool, FullXmlElements.IegCrownWidth, FullXmlElements.WidthElement, ikeForm);
                measurements.Add(crownWidth);

                XElement diameter = MakeElement(tool, FullXmlElements.IegDbh, FullXmlElements.DiameterElement, ikeForm);
                measurements.Add(diameter);

                XElement ground = Point(tool, PointType.Ground, ikeForm);
                measurements.Add(ground);

                XElement trunk = Point(tool, PointType.Trunk, ikeForm);
                measurements.Add(trunk);

                XElement crownLeft = Point(tool, PointType.CrownLeft, ikeForm);
                measurements.Add(crownLeft);

                XElement crownRight = Point(tool, PointType.CrownRight, ikeForm);
                measurements.Add(crownRight);

                XElement treeTop = Point(tool, PointType.TreeTop, ikeForm);
                measurements.Add(treeTop);
            }
            else if (tool is MissingLineTool)
            {
                XElement distance = MakeElement(tool, FullXmlElements.IegMlDistance, FullXmlElements.LengthElement, ikeForm);
                measurements.Add(distance);

                XElement horizontal = MakeElement(tool, FullXmlElements.IegMlHorizontalLength, FullXmlElements.HorizontalLengthElement, ikeForm);
                measurements.Add(horizontal);

                XElement vertical = MakeElement(tool, FullXmlElements.IegMlVerticalLength, FullXmlElements.VerticalLengthElement, ikeForm);
                measurements.Add(vertical);

                XElement azimuth = MakeElement(tool, FullXmlElements.IegMlAzimuth, FullXmlElements.AzimuthElement, ikeForm);
                measurements.Add(azimuth);

                XElement angle = MakeElement(tool, FullXmlElements.IegMlElevation, FullXmlElements.ElevationElement, ikeForm);
                measurements.Add(angle);

                XElement gradient = MakeElement(tool, FullXmlElements.IegMlGradient, FullXmlElements.GradientElement, ikeForm);
                measurements.Add(gradient);

                XElement pointA = Point(tool, PointType.PointA, ikeForm);
                measurements.Add(pointA);

                XElement pointB = Point(tool, PointType.PointB, ikeForm);
                measurements.Add(pointB);
            }

            return measurements;
        }

        /// <summary>
        /// Content depends on tool and point type. For tree-diameter tools, Ground and Trunk get
        /// laser plus compass, Target gets a location, and the crown and top points get compass
        /// only. Missing-line points get all four parts. Every other tool gets a location only.
        /// </summary>
        private XElement Point(Tool tool, PointType pointType, IkeForm ikeForm)
        {
            XElement point = new XElement(FullXmlElements.PointElement);
            point.SetAttributeValue(FullXmlElements.TypeAttribute, pointType.ToString());

            if (tool is TreeDiameterTool)
            {
                if (pointType == PointType.Ground || pointType == PointType.Trunk)
                {
                    XElement laser = Laser(tool, pointType, ikeForm);
                    point.Add(laser);

                    XElement compass = Compass(tool, pointType, ikeForm);
                    point.Add(compass);
                }
                else if (pointType == PointType.Target)
                {
                    XElement location = Location(tool, pointType, ikeForm);
                    point.Add(location);
                }
                else
                {
                    XElement compass = Compass(tool, pointType, ikeForm);
                    point.Add(compass);
                }
            }
            else if (tool is MissingLineTool)
            {
                XElement location = Location(tool, pointType, ikeForm);
                point.Add(location);

                XElement laser = Laser(tool, pointType, ikeForm);
                point.Add(laser);

                XElement compass = Compass(tool, pointType, ikeForm);
                point.Add(compass);

                XElement cartesian = Cartesian(tool, pointType, ikeForm);
                point.Add(cartesian);
            }
            else
            {
                XElement location = Location(tool, pointType, ikeForm);
                point.Add(location);
            }

            return point;
        }

        /// <summary>
        /// Raw X, Y and Z values are read under keys prefixed with the point type, for example
        /// PointA followed by the raw X constant.
        /// </summary>
        private XElement Cartesian(Tool tool, PointType pointType, IkeForm ikeForm)
        {
            XElement cartesian = new XElement(FullXmlElements.CartesianElement);

            XElement x = MakeElement(tool, pointType + FullXmlElements.IegRawX, FullXmlElements.XElement, ikeForm);
            cartesian.Add(x);

            XElement y = MakeElement(tool, pointType + FullXmlElements.IegRawY, FullXmlElements.YElement, ikeForm);
            cartesian.Add(y);

            XElement z = MakeElement(tool, pointType + FullXmlElements.IegRawZ, FullXmlElements.ZElement, ikeForm);
            cartesian.Add(z);

            return cartesian;
        }

        /// <summary>
        /// Scans the mappings in order and takes the name of the first one whose Task is this
        /// element (compared with ==) and whose Key equals the given key. It returns an empty
        /// string when none matches, which AddReportName treats as no report name.
        /// </summary>
        private string FindReportName(Element element, string key, IkeForm ikeForm)
        {
            string resultName = "";
            for (int i = 0; i < ikeForm.Mappings.Count; i++)
            {
                if (ikeForm.Mappings[i].Task == element && ikeForm.Mappings[i].Key == key)
                {
                    resultName = ikeForm.Mappings[i].Name;
                    break;
                }
            }
            return resultName;
        }

        /// <summary>
        /// The element is always created. A value is set only when the key exists, so a missing
        /// measurement gives an empty element and the output structure stays the same. The report
        /// name is looked up with the full, possibly prefixed, key.
        /// </summary>
        private XElement MakeElement(Tool tool, string key, string elementName, IkeForm ikeForm)
        {
            XElement element = new XElement(elementName);

            AddReportName(tool, element, key, ikeForm);

            if (tool.Measurement.Measurements != null && tool.Measurement.Measurements.ContainsKey(key))
            {
                element.SetValue(tool.Measurement.GetMeasurement(key));
            }

            return element;
        }

        private XElement LinearReferenceField(LinearReferenceAttribute element, IkeForm ikeForm)
        {
            XElement slrEle = new XElement(FullXmlElements.LinearReferenceFieldElement);
            slrEle.SetAttributeValue(FullXmlElements.TypeAttribute, element.GetElementType());
            slrEle.SetAttributeValue(FullXmlElements.NameAttribute, element.Title);
            slrEle.SetAttributeValue(FullXmlElements.AssociatedToolAttribute, element.Tool.Title);
            slrEle.SetAttributeValue(FullXmlElements.PositionTypeAttribute, element.LocationType);
            // With no result, the radius falls back to 0 instead of reading through a null Result.
            var radius = (element.Result != null) ? element.Result.Radius : EMPTY_OUTPUT_VALUE_INT_TYPE;
            slrEle.SetAttributeValue(FullXmlElements.RadiusAttribute, radius);

            XElement resultEle = new XElement(FullXmlElements.SlkElement);
            AddReportName(element, resultEle, "Result", ikeForm);

            // Field values and the result text are written only for complete attributes; otherwise
            // the result element is left empty.
            if (element.CompleteStatus == CompleteStatus.Complete)
            {
                resultEle.Value = element.Result.GetLinearReferenceResult();

                for (int i = 0; i < element.Result.Fields.Count; i++)
                {
                    Field field = element.Result.Fields[i];

                    XElement slkFieldEle = new XElement(FullXmlElements.FieldValueElement);
                    // A null field value leaves the element empty instead of being assigned.
                    if (field.Value != null)
                    {
                        slkFieldEle.Value = field.Value;
                    }
                    slkFieldEle.SetAttributeValue(FullXmlElements.NameAttribute, field.Name);
                    // Returned fields get a report name made of the attribute title and field
                    // name, for example title A and field B give "A.B".
                    if (field.Returned == true)
                    {
                        slkFieldEle.SetAttributeValue(FullXmlElements.ReportNameAttribute, element.Title + "." + field.Name);
                    }

                    slrEle.Add(slkFieldEle);
                }
            }
            // The result element is appended after all field values, so it is always the last
            // child.
            slrEle.Add(resultEle);
            return slrEle;
        }

        #endregion
    }
}
