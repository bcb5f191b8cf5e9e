/*
 * Opens a SQLite linear reference database, reads its single header row into Version, Date and
 * Description, and then answers queries on it: line segments whose indexed bounding boxes overlap
 * a latitude/longitude rectangle, the per-segment field values attached to those lines, and the
 * buffer preset sizes. The constructors open the connection and read the header, so queries can
 * run once an instance exists. Each query builds a command on the shared _connection, reads its
 * rows into plain objects, and disposes the reader and command in a finally block through
 * CleanUpSilently. Close releases the connection, and the finalizer calls it as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Data.SQLite;

namespace AlvaTix.LinearReference
{
    public class Database
    {        
        /// <summary>
        /// Integer flag columns count as true only when they equal 1, so 0 or 2 both read as false.
        /// </summary>
        public const int SQL_TRUE = 1;
        public const string DEFAULT_PATH = @"\SD Card\LinearReference.db3";

        public Database()
        {
            Init(DEFAULT_PATH);
        }

        public Database(string path)
        {
            Init(path);
        }


        ~Database()
        {
            Close();
        }

        public string Version { get; private set; }
        public string Description { get; private set; }
        public string Date { get; private set; }

        /// <summary>
        /// If opening or reading the header fails, the connection is closed before rethrowing, so
        /// the constructor throws and no half-open instance is returned.
        /// </summary>
        protected void Init(string databasePath)
        {
            try
            {
                _connection = new SQLiteConnection();
                _connection.ConnectionString = "Data Source=" + databasePath;
                _connection.Open();
                ReadHeader();
            }
            catch (Exception)
            {
                Close();
                throw;
            }
        }

        /// <summary>
        /// Checks only the default path, not a path that was passed to the constructor.
        /// </summary>
        public static bool Exists()
        {
            return File.Exists(DEFAULT_PATH);
        }

        /// <summary>
        /// Errors from opening the database or reading its header are not caught here and reach the
        /// caller; in that case db is still null, so the finally block skips Close.
        /// </summary>
        public static bool IsValid()
        {
            bool isValid = false;
            Database db = null;
            try
            {
                db = new Database();
                isValid = db.IsCorrectVersion;
            }
            finally
            {
                if (db != null) db.Close();
            }
            return isValid;
        }
        

        /// <summary>
        /// Only the major part before the first dot is compared, after trimming: "1.4" gives true
        /// and "10.0" gives false. An unreadable version column reads as "", which splits to [""]
        /// and gives false.
        /// </summary>
        public bool IsCorrectVersion
        {
            get
            {
                string[] parts = Version.Split('.');
                return parts[0].Trim() == "1";
            }
        }

        /// <summary>
        /// The connection field is cleared even if Close throws, so a second call, such as the
        /// finalizer's after an explicit Close, does nothing.
        /// </summary>
        public void Close()
        {
            if (_connection != null)
            {
                try
                {
                    _connection.Close();
                }
                finally
                {
                    _connection = null;
                }
            }
        }

        /// <summary>
        /// Only the first row is used, and columns are taken by position from select *, so 0, 1 and
        /// 2 must be the version, date and description columns in the table's order. An empty table
        /// throws, which makes Init close the connection.
        /// </summary>
        private void ReadHeader()
        {
            DbCommand cmd = null;
            DbDataReader reader = null;
            try
            {
                cmd = _connection.CreateCommand();
                cmd.CommandText = "select * from databaseHeader";
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    Version = ReadString(0, reader);
                    Date = ReadString(1, reader);
                    Description = ReadString(2, reader);
                }
                else
                {
                    throw new Exception("Linear Reference Database has no header information.");
                }
            }
            finally
            {
                CleanUpSilently(reader);
                CleanUpSilently(cmd);
            }
        }

        /// <summary>
        /// Failures are logged rather than thrown, so cleanup inside a finally block cannot replace
        /// an exception that is already propagating.
        /// </summary>
        protected static void CleanUpSilently(DbCommand cmd)
        {
            if (cmd != null)
            {
                try { cmd.Dispose(); }
                catch (Exception e) { Logger.Log("Could not clean up DbCommand", e); }
            }
        }

        protected static void CleanUpSilently(DbDataReader reader)
        {
            if (reader != null)
            {
                try { reader.Close(); }
                catch (Exception e) { Logger.Log("Could not clean up DbDataReader", e); }
            }
        }

        public List<BufferPresetSize> ReadBufferSizes()
        {
            List<BufferPresetSize> buffers = null;
            DbCommand cmd = null;
            DbDataReader reader = null;
            try
            {
                cmd = CreateBuffersQuery();
                reader = cmd.ExecuteReader();
                buffers = ReadBuffers(reader);
            }
            finally
            {
                CleanUpSilently(reader);
                CleanUpSilently(cmd);
            }
            return buffers;
        }


        /// <summary>
        /// The two corners may be given in any order; they are normalised before the query runs.
        /// </summary>
        public List<Line> QueryRectangle(double lat1, double lon1, double lat2, double lon2)
        {
            List<Line> lines = null;
            DbCommand cmd = null;
            DbDataReader reader = null;
            try
            {
                cmd = CreateRectangleQuery(lat1, lon1, lat2, lon2);
                reader = cmd.ExecuteReader();
                lines = ReadLines(reader);
            }
            finally
            {
                CleanUpSilently(reader);
                CleanUpSilently(cmd);
            }
            return lines;
        }

        /// <summary>
        /// A row matches when its rtree bounding box overlaps the query box, edges included. For
        /// example, corners (-31.9, 115.9) and (-32.0, 115.8) give latmin -32.0, latmax -31.9,
        /// lonmin 115.8 and lonmax 115.9. Because the test is on boxes, a matched line need not
        /// cross the rectangle itself.
        /// </summary>
        protected DbCommand CreateRectangleQuery(double lat1, double lon1, double lat2, double lon2)
        {
            DbCommand cmd = null;
            double latmin = Math.Min(lat1, lat2);
            double latmax = Math.Max(lat1, lat2);
            double lonmin = Math.Min(lon1, lon2);
            double lonmax = Math.Max(lon1, lon2);
            
            cmd = _connection.CreateCommand();
            cmd.CommandText =
                "select lines.segmentId, lines.lat1, lines.lon1, lines.lat2, lines.lon2, lines.startSLK, lines.endSLK from lines, rtreeIndex " +
                "where lines.id = rtreeIndex.id and maxLat >= ? and minLat <= ? and maxLon >= ? and minLon <= ?";

            // Parameters are unnamed, so their order must match the order of the ? placeholders.
            AddQueryParameter(cmd, latmin);
            AddQueryParameter(cmd, latmax);
            AddQueryParameter(cmd, lonmin);
            AddQueryParameter(cmd, lonmax);

            return cmd;
        }


        /// <summary>
        /// Ordinals follow the column order of the select list built in CreateRectangleQuery.
        /// </summary>
        protected static List<Line> ReadLines(DbDataReader reader)
        {
            List<Line> lines = new List<Line>();
            while (reader.Read())
            {
                Line line = new Line();
                line.SegmentId = reader.GetInt64(0);
                line.Lat1 = reader.GetDouble(1);
                line.Lon1 = reader.GetDouble(2);
                line.Lat2 = reader.GetDouble(3);
                line.Lon2 = reader.GetDouble(4);
                line.StartSlk = reader.GetDouble(5);
                line.EndSlk = reader.GetDouble(6);
                lines.Add(line);
            }

            return lines;
        }

        protected static List<BufferPresetSize> ReadBuffers(DbDataReader reader)
        {
            List<BufferPresetSize> buffers = new List<BufferPresetSize>();
            while (reader.Read())
            {
                BufferPresetSize buffer = new BufferPresetSize();
                buffer.Name = ReadString(0, reader);
                buffer.MeterRadius = reader.GetInt32(1);
                buffers.Add(buffer);
            }

            return buffers;
        }

        /// <summary>
        /// The parameter gets no name; its position in the collection is what binds it to a
        /// placeholder.
        /// </summary>
        protected static void AddQueryParameter(DbCommand cmd, object value)
        {
            DbParameter parm = cmd.CreateParameter();
            cmd.Parameters.Add(parm);
            parm.Value = value;
        }

        /// <summary>
        /// Each line runs one fields query plus one value query per field, so N lines and F fields
        /// make N × (1 + F) queries.
        /// </summary>
        public void AttachFields(List<Line> lines)
        {
            foreach (var line in lines)
            {
                line.Fields = QueryField(line.SegmentId);
            }
        }

        /// <summary>
        /// Reads the whole fields table on every call, fills each field's Value from fieldValues
        /// for this segment, then sorts the fields in ascending Priority.
        /// </summary>
        protected List<Field> QueryField(long segmentId)
        {
            List<Field> fields = null;
                        
            DbCommand cmdFields = null;
            DbCommand cmdFieldValues = null;
            DbDataReader readerFields = null;
            DbDataReader readerFieldValues = null;

            try
            {
                cmdFields = CreateFieldQuery();
                readerFields = cmdFields.ExecuteReader();
                fields = ReadFields(readerFields);

                foreach (var field in fields)
                {
                    // The previous field's reader and command are done with; the last ones are
                    // cleaned up below.
                    CleanUpSilently(readerFieldValues);
                    CleanUpSilently(cmdFieldValues);
                    cmdFieldValues = CreateFieldValuesQuery(segmentId, field.Name);
                    readerFieldValues = cmdFieldValues.ExecuteReader();
                    ReadFieldValue(readerFieldValues, field);
                }

                // List.Sort is not stable, so fields with equal Priority can come out in any
                // order.
                fields.Sort(delegate(Field f1, Field f2) { return f1.Priority.CompareTo(f2.Priority); });
            }
            catch (Exception e)
            {
                // Errors are printed and passed on, so the caller never carries on with null, or
                // with fields that have some values unset and are unsorted.
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                CleanUpSilently(cmdFields);
                CleanUpSilently(cmdFieldValues);
                CleanUpSilently(readerFields);
                CleanUpSilently(readerFieldValues);
            }

            return fields;
        }

        /// <summary>
        /// Only the first matching row is used. If no row exists for this segment and name, Value
        /// is left unchanged.
        /// </summary>
        protected void ReadFieldValue(DbDataReader reader, Field field)
        {
            if (reader.Read())
            {
                field.Value = ReadString(0, reader);
            }
        }

        protected DbCommand CreateFieldQuery()
        {
            DbCommand cmd = _connection.CreateCommand();
            cmd.CommandText = "select * from fields";
            return cmd;
        }

        protected DbCommand CreateFieldValuesQuery(long segmentId, string name)
        {
            DbCommand cmd = _connection.CreateCommand();
            cmd.CommandText = "select value from fieldValues where segmentId = ? and name = ?";
            AddQueryParameter(cmd, segmentId);
            AddQueryParameter(cmd, name);
            return cmd;
        }

        protected DbCommand CreateBuffersQuery()
        {
            DbCommand cmd = _connection.CreateCommand();
            cmd.CommandText = "select * from bufferPresetSize";
            return cmd;
        }

        /// <summary>
        /// Columns are read by position from select *, so the fields table must keep name, display,
        /// visible, returned and priority in that order.
        /// </summary>
        protected static List<Field> ReadFields(DbDataReader reader)
        {
            List<Field> fields = new List<Field>();

            while (reader.Read())
            {
                Field field = new Field();
                field.Name = ReadString(0, reader);
                field.Display = ReadString(1, reader);
                field.Visible = reader.GetInt32(2) == SQL_TRUE;
                field.Returned = reader.GetInt32(3) == SQL_TRUE;
                field.Priority = reader.GetInt32(4);
                fields.Add(field);
            }

            return fields;
        }

        /// <summary>
        /// Any read failure, such as a null or non-text column, yields "", so callers never receive
        /// null from this method.
        /// </summary>
        protected static string ReadString(int ordinal, DbDataReader reader)
        {
            string text = "";
            try
            {
                text = reader.GetString(ordinal);
            }
            catch
            {
                text = "";
            }
            return text;
        }


        protected DbConnection _connection;
    }
}
