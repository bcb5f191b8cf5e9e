/*
 * Line-measuring tool whose two end points come from one of two sources. When a reviewed element
 * loads with Partial status, LoadForReview copies the point A and point B latitude and longitude
 * text from its measurements XML into four fields. GetLatitude and GetLongitude then answer PointA
 * and PointB queries from those fields, and otherwise from the Measurement store, keyed by
 * location name. Local and Target queries always go to the base Tool.
 */
using System.Linq;
using System.Xml.Linq;
using AlvaTix.Data;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.DomainObjects.Tools
{
    /// <summary>
    /// Defines a Tool which measures the line between two points
    /// </summary>
    // ReSharper disable UnusedMember.Global
    public class MissingLineTool : Tool
    {
        /// <summary>
        /// Raw coordinate text from the review XML; these stay null unless LoadForReview ran on a
        /// Partial element, and the getters treat null as the cue to fall back to Measurement.
        /// </summary>
        private string _pointALatitude;
        private string _pointALongitude;
        private string _pointBLatitude;
        private string _pointBLongitude;

        public MissingLineTool()
        {
            this.Icon = Properties.Resources.missingLineIcon;
        }

        public override string GetElementType()
        {
            return "MissingLine";
        }

        public override string GetKeyName()
        {
            return "MissingLine";
        }

        public override void LoadForReview(XElement data)
        {
            base.LoadForReview(data);

            // Only partially completed elements have their point coordinates restored; for any
            // other status the four fields are left untouched.
            if (this.CompleteStatus == CompleteStatus.Partial)
            {
                var measurements = data.Element(FullXmlElements.MeasurementsElement);
                
                this.SetPointABLongLat(measurements, "PointA", out this._pointALongitude, out this._pointALatitude);
                this.SetPointABLongLat(measurements, "PointB", out this._pointBLongitude, out this._pointBLatitude);
            }
        }

        /// <summary>
        /// Picks the first Point element whose Type attribute equals pointType, e.g. "PointA", then
        /// reads its Location's Latitude and Longitude text. A missing measurements element, point,
        /// Type attribute, location or coordinate element throws NullReferenceException.
        /// </summary>
        private void SetPointABLongLat(XElement measurements, string pointType, out string longitudeField, out string latitudeField)
        {
            // ReSharper disable once PossibleNullReferenceException
            var point = (from point1 in measurements.Elements(FullXmlElements.PointElement) where point1.Attribute(FullXmlElements.TypeAttribute).Value == pointType select point1).FirstOrDefault();
            var location = point.Element(FullXmlElements.LocationElement);

            latitudeField = location.Element(FullXmlElements.LatitudeElement).Value;
            longitudeField = location.Element(FullXmlElements.LongitudeElement).Value;
        }

        public override string GetLatitude(LocationType locationType)
        {
            var result = "";

            switch (locationType)
            {
                case LocationType.Local:
                case LocationType.Target:
                    result = base.GetLatitude(locationType);
                    break;
                default:
                    // A non-null point A latitude means the fields were filled from review XML.
                    if (this._pointALatitude != null)
                    {
                        switch (locationType)
                        {
                            case LocationType.PointA:
                                result = this._pointALatitude;
                                break;
                            case LocationType.PointB:
                                result = this._pointBLatitude;
                                break;
                            default:
                                // Reached only for location types other than Local, Target, PointA
                                // and PointB; these are logged and return an empty string.
                                Logger.Log("Unexpected location type");
                                result = "";
                                break;
                        }
                    }
                    else
                    {
                        // The key is the enum name plus the suffix, so LocationType.PointB asks
                        // for "PointBLatitude".
                        result = Measurement.GetMeasurement(locationType + "Latitude");
                    }
                    break;
            }

            return result;
        }

        public override string GetLongitude(LocationType locationType)
        {
            var result = "";

            switch (locationType)
            {
                case LocationType.Local:
                case LocationType.Target:
                    result = base.GetLongitude(locationType);
                    break;
                default:
                    // This branch is chosen by the point B latitude field, not by a longitude
                    // field; LoadForReview sets both points together.
                    if (this._pointBLatitude != null)
                    {
                        switch (locationType)
                        {
                            case LocationType.PointA:
                                result = this._pointALongitude;
                                break;
                            case LocationType.PointB:
                                result = this._pointBLongitude;
                                break;
                            default:
                                Logger.Log("Unexpected location type");
                                result = "";
                                break;
                        }
                    }
                    else
                    {
                        // Same key scheme as latitude, e.g. LocationType.PointA asks for
                        // "PointALongitude".
                        result = Measurement.GetMeasurement(locationType + "Longitude");
                    }
                    break;
            }
            
            return result;
        }
    }
}
