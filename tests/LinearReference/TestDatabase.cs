/*
 * Builds the SQLite linear-reference database that the tests read, at a rooted path under /SD
 * Card. Create writes the header with the given version, three lines each mirrored into an R-tree
 * by its bounding box, the field definitions, each segment's field values and two buffer presets.
 * Remove deletes the file, and the folder only when it is empty. Readings holds the engine
 * readings that give the local and target positions.
 */
using System.Data.SQLite;
using System.IO;

namespace AlvaTix.Tests.LinearReference
{
    /// <summary>
    /// The linear-reference database at \SD Card\LinearReference.db3, where the program reads it.
    /// Around the target (-31.951, 115.861): segment 10 (H005) runs north 9 m east of it, chainage
    /// 2.2 km level with it; segment 20 (H010) runs east 33 m south of it, 7.5 km level with it.
    /// Segment 30 (M001) runs north 19 m east of the local position (-31.95, 115.86), 0.5 km level
    /// with it. Preset buffers: 50 m, then 200 m.
    /// </summary>
    static class TestDatabase
    {
        public const string Folder = "/SD Card", Path = Folder + "/LinearReference.db3";
        public const double TargetLatitude = -31.951, TargetLongitude = 115.861;
        public const string Readings = "GpsStatus=3D Fix+,1.8,0.5\nIegUnits=Meters\nLocalLatitude=-31.95\nLocalLongitude=115.86\n"
            + "LocalAltitude=10\nIegGpsFix=3D Fix\nPdop=1.8\nIegGpsQuality=0.5\nDistance=146\nIegTrueBearing=140\n"
            + "TargetLatitude=-31.951\nTargetLongitude=115.861\nTargetAltitude=11\n";

        public static void Create(string version)
        {
            Directory.CreateDirectory(Folder);
            // Deleting first means a left-over file cannot make the create table statements fail.
            File.Delete(Path);
            using (var connection = new SQLiteConnection("Data Source=" + Path))
            {
                connection.Open();
                Run(connection, "create table databaseHeader (version text, date text, description text)");
                // Only the version varies between calls; a test passes 2.1 to have the database
                // rejected.
                Run(connection, "insert into databaseHeader values (?, ?, ?)", version, "2024-01-01", "test");
                Run(connection, "create table lines (id integer, segmentId integer, lat1 real, lon1 real, lat2 real, lon2 real, startSLK real, endSLK real)");
                // Columns are minLat, maxLat, minLon and maxLon, in the order that Line fills
                // them.
                Run(connection, "create virtual table rtreeIndex using rtree(id, minLat, maxLat, minLon, maxLon)");
                // Runs north along 115.8611, 0.0001° east of the target (about 9 m). The target is
                // 0.0002 of the line's 0.001° from its 2.0 km end, which gives 2.2 km.
                Line(connection, 1, 10, -31.9512, 115.8611, -31.9502, 115.8611, 2.0, 3.0);
                // Runs east 0.0003° south of the target (about 33 m). The target's longitude is
                // 0.0005 of 0.001° along the line from 7.0 km, which gives 7.5 km.
                Line(connection, 2, 20, -31.9513, 115.8605, -31.9513, 115.8615, 7.0, 8.0);
                // Runs north 0.0002° east of the local position (about 19 m). The local latitude
                // lies halfway along the line, which gives 0.5 km.
                Line(connection, 3, 30, -31.9505, 115.8602, -31.9495, 115.8602, 0.0, 1.0);
                Run(connection, "create table fields (name text, display text, visible int, returned int, priority int)");
                // Road is visible and returned with priority 2; Owner is neither, with priority 1.
                Run(connection, "insert into fields values (?, ?, ?, ?, ?)", "Road", "Road name", 1, 1, 2);
                Run(connection, "insert into fields values (?, ?, ?, ?, ?)", "Owner", "Owner", 0, 0, 1);
                Run(connection, "create table fieldValues (segmentId integer, name text, value text)");
                // A flat list of segment, road and owner triples, which Batch splits into rows.
                foreach (var value in new object[] { 10, "H005", "MRWA & PTA", 20, "H010", "MRWA", 30, "M001", "City" }.Batch())
                {
                    Run(connection, "insert into fieldValues values (?, ?, ?)", value[0], "Road", value[1]);
                    Run(connection, "insert into fieldValues values (?, ?, ?)", value[0], "Owner", value[2]);
                }
                Run(connection, "create table bufferPresetSize (name text, radius int)");
                Run(connection, "insert into bufferPresetSize values (?, ?)", "50 m", 50);
                Run(connection, "insert into bufferPresetSize values (?, ?)", "200 m", 200);
            }
        }

        public static void Remove()
        {
            File.Delete(Path);
            // A folder holding other files is left in place.
            if (Directory.Exists(Folder) && Directory.GetFileSystemEntries(Folder).Length == 0)
                Directory.Delete(Folder);
        }

        static object[][] Batch(this object[] values)
        {
            // Integer division drops any incomplete trailing group.
            var rows = new object[values.Length / 3][];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = new[] { values[3 * i], values[3 * i + 1], values[3 * i + 2] };
            return rows;
        }

        static void Line(SQLiteConnection connection, long id, long segment, double lat1, double lon1, double lat2, double lon2, double startSlk, double endSlk)
        {
            Run(connection, "insert into lines values (?, ?, ?, ?, ?, ?, ?, ?)", id, segment, lat1, lon1, lat2, lon2, startSlk, endSlk);
            // Min and Max give a valid box whichever way the line runs.
            Run(connection, "insert into rtreeIndex values (?, ?, ?, ?, ?)", id, System.Math.Min(lat1, lat2), System.Math.Max(lat1, lat2), System.Math.Min(lon1, lon2), System.Math.Max(lon1, lon2));
        }

        static void Run(SQLiteConnection connection, string sql, params object[] values)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (var value in values)
                    command.Parameters.Add(new SQLiteParameter { Value = value });
                command.ExecuteNonQuery();
            }
        }
    }
}
