using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

namespace AlvaTix.DomainObjects
{
    /// <summary>
    /// Holds one record as XML text and exposes each element's text as a named value, parsed on
    /// first use.
    /// </summary>
    public class Measurement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Measurement"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public Measurement(string data)
        {
            _data = data;
        }

        /// <summary>
        /// Returns a measurement value.
        /// </summary>
        /// <param name="source">Measurement source name</param>
        /// <returns></returns>
        public string GetMeasurement(string source)
        {
            var res = "";

            try
            {
                // With null data nothing is parsed and the result stays an empty string.
                if (_measurements == null && _data != null)
                {
                    ReadXml();
                }

                if (_measurements != null)
                {
                    if (source == "Date")
                    {
                        // Parts are joined exactly as stored, with no padding: a Month of "3"
                        // stays "3" rather than "03".
                        res = _measurements["Year"] + "-" + _measurements["Month"] + "-" + _measurements["Day"];
                    }
                    else if (source == "Time")
                    {
                        res = _measurements["Hour"] + ":" + _measurements["Minute"] + ":" + _measurements["Second"];
                    }
                    else if (source == "Blank")
                    {
                        res = "";
                    }
                    else if (source == "ImageFilename")
                    {
                        res = @"Images\" + _measurements["ImageFilename"];
                    }
                    else
                    {
                        res = _measurements[source];
                    }
                }

            }
            catch (KeyNotFoundException)
            {
                // A missing key yields an empty string, even when only one part of a Date or Time
                // is absent.
                res = "";
            }
            catch (Exception)
            {
                Common.ShowMessageBox("Failed to retrieve a value for " + source);
            }
            return res;

        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        private void ReadXml()
        {
            // Prepare the xml text for loading
            var mem = new MemoryStream(Encoding.UTF8.GetBytes(_data));

            // The dictionary is assigned before parsing, so malformed XML leaves the pairs read so
            // far, and later calls use them without parsing again.
            _measurements = new Dictionary<string, string>();

            // Create a reader to read the next node in the xml.  
            // This will read a key/value pair into an array of length 2
            using (var reader = new XmlTextReader(mem))
            {
                // No external DTD or entity is fetched while reading.
                reader.XmlResolver = null;
                var keyValue = new string[2];
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        keyValue[0] = reader.Name;
                    }
                    else if (reader.NodeType == XmlNodeType.Text)
                    {
                        keyValue[1] = reader.Value;

                        // add the data pair to our dictionary of measurements
                        try
                        {
                            // A repeated element name keeps its first value, and text with no
                            // element before it has a null key; both Add failures are dropped on
                            // purpose.
                            _measurements.Add(keyValue[0], keyValue[1]);
                        }
                        catch (Exception)
                        {
                        }
                        // reinitialize the key/value array
                        keyValue = new string[2];
                    }

                }
            }
            mem.Close();
        }

        /// <summary>
        /// Gets the measurements.
        /// </summary>
        /// <value>The measurements.</value>
        public Dictionary<string, string> Measurements
        {
            get
            {
                if (_measurements == null && _data != null)
                {
                    ReadXml();
                }                
                return _measurements;

            }
        }

        // contains the whole measurement as an xml data stream
        private readonly String _data;

        // contains the measurements as a collection
        private Dictionary<string, string> _measurements;
    }
}
