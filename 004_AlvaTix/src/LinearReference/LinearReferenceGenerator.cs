/*
 * Parses a latitude and longitude pair, opens a Database, and returns the lines RadiusQuery finds
 * within radius of that point, closing the database afterwards.
 */
namespace AlvaTix.LinearReference
{
    using System;
    using System.Collections.Generic;
    using DomainObjects;

    public class LinearReferenceGenerator
    {
        #region Methods

        /// <summary>
        /// Parse and query errors reach the caller. The finally still closes an opened database,
        /// and a failure while closing is only logged, so it cannot replace the original exception.
        /// double.Parse uses the current culture's number format.
        /// </summary>
        public static List<Line> GenerateLinearReference(string latitude, string longitude, int radius)
        {
            var linearReferenceLines = new List<Line>();
            Database database = null;
            try
            {
                var currLatitude = double.Parse(latitude);
                var currLongitude = double.Parse(longitude);
                database = new Database();
                linearReferenceLines = RadiusQuery.QueryByRadius(database, currLatitude, currLongitude, radius);
            }
            finally
            {
                if (database != null)
                {
                    try
                    {
                        database.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Error during closing database in GenerateLinearReference()", ex);
                    }
                }
            }
            return linearReferenceLines;
        }

        #endregion
    }
}
