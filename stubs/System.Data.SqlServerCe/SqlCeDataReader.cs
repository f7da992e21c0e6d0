// Stand-in for SQL Server Compact's SqlCeDataReader: the rows of a SQLite reader. A SQL CE reader
// blocks no writer, while an unfinished SQLite statement (a reader neither read to its end nor
// closed, as GetSetting leaves one) holds a read lock that blocks every write to the file, from
// this process and the other. So all rows are read and the SQLite reader is closed at once.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader : DbDataReader
    {
        private readonly List<object[]> rows = new List<object[]>();
        private readonly string[] names;
        private readonly Type[] types;
        private readonly string[] typeNames;
        private readonly DataTable schemaTable;
        private readonly int recordsAffected;
        private int position = -1;
        private bool closed;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            using (command)
            using (reader)
            {
                schemaTable = reader.GetSchemaTable();
                names = new string[reader.FieldCount];
                types = new Type[reader.FieldCount];
                typeNames = new string[reader.FieldCount];
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = reader.GetName(i);
                    types[i] = reader.GetFieldType(i);
                    typeNames[i] = reader.GetDataTypeName(i);
                    // An INT IDENTITY column (SQLite's INTEGER, see SqlCeCommand) is an int in SQL CE.
                    if (types[i] == typeof(long) && string.Equals(typeNames[i], "INTEGER", StringComparison.OrdinalIgnoreCase))
                    {
                        types[i] = typeof(int);
                    }
                }
                while (reader.Read())
                {
                    var values = new object[names.Length];
                    reader.GetValues(values);
                    for (int i = 0; i < values.Length; i++)
                    {
                        if (types[i] == typeof(int) && values[i] is long value)
                        {
                            values[i] = (int)value;
                        }
                    }
                    rows.Add(values);
                }
                recordsAffected = reader.RecordsAffected;
            }
        }

        private object[] Row
        {
            get
            {
                if (position < 0 || position >= rows.Count)
                {
                    throw new InvalidOperationException("No data exists for the row/column.");
                }
                return rows[position];
            }
        }

        public override object this[int ordinal] => Row[ordinal];
        public override object this[string name] => Row[GetOrdinal(name)];
        public override int Depth => 0;
        public override int FieldCount => names.Length;
        public override bool HasRows => rows.Count > 0;
        public override bool IsClosed => closed;
        public override int RecordsAffected => recordsAffected;

        /// <summary>
        /// Close only sets the flag, and the rows stay readable afterwards. SQL Server Compact's
        /// reader throws InvalidOperationException on a read after Close.
        /// </summary>
        public override void Close()
        {
            closed = true;
        }

        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(Row[ordinal]);
        public override byte GetByte(int ordinal) => Convert.ToByte(Row[ordinal]);
        public override char GetChar(int ordinal) => Convert.ToChar(Row[ordinal]);
        public override string GetDataTypeName(int ordinal) => typeNames[ordinal];
        public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(Row[ordinal]);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(Row[ordinal]);
        public override double GetDouble(int ordinal) => Convert.ToDouble(Row[ordinal]);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override Type GetFieldType(int ordinal) => types[ordinal];
        public override float GetFloat(int ordinal) => Convert.ToSingle(Row[ordinal]);
        public override Guid GetGuid(int ordinal) => Row[ordinal] is Guid guid ? guid : new Guid(Row[ordinal].ToString());
        public override short GetInt16(int ordinal) => Convert.ToInt16(Row[ordinal]);
        public override int GetInt32(int ordinal) => Convert.ToInt32(Row[ordinal]);
        public override long GetInt64(int ordinal) => Convert.ToInt64(Row[ordinal]);
        public override string GetName(int ordinal) => names[ordinal];
        public override DataTable GetSchemaTable() => schemaTable;
        public override string GetString(int ordinal) => Convert.ToString(Row[ordinal]);
        public override object GetValue(int ordinal) => Row[ordinal];
        public override bool IsDBNull(int ordinal) => Row[ordinal] == null || Row[ordinal] is DBNull;
        public override bool NextResult() => false;

        public override bool Read()
        {
            if (position < rows.Count)
            {
                position++;
            }
            return position < rows.Count;
        }

        public override int GetOrdinal(string name)
        {
            int ordinal = Array.IndexOf(names, name);
            if (ordinal < 0)
            {
                ordinal = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            }
            if (ordinal < 0)
            {
                throw new IndexOutOfRangeException(name);
            }
            return ordinal;
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, names.Length);
            Array.Copy(Row, values, count);
            return count;
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var data = (byte[])Row[ordinal];
            if (buffer == null)
            {
                return data.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string data = Convert.ToString(Row[ordinal]);
            if (buffer == null)
            {
                return data.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }
    }
}
