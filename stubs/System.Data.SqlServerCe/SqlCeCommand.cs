// Stand-in for SQL Server Compact's SqlCeCommand: runs the text on SQLite after translating the few
// SQL CE constructs the programs use (TOP (n), @@IDENTITY, INFORMATION_SCHEMA.TABLES, INT IDENTITY).
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum ResultSetOptions
    {
        None = 0,
        Updatable = 1,
        Scrollable = 2,
        Sensitive = 4,
        Insensitive = 8
    }

    public sealed class SqlCeCommand : DbCommand
    {
        private static readonly Regex Top = new Regex(@"^\s*SELECT\s+TOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex Identity = new Regex(@"\bINT\s+IDENTITY(\s*\(\s*\d+\s*,\s*\d+\s*\))?", RegexOptions.IgnoreCase);
        private static readonly Regex SchemaTables = new Regex(@"\bINFORMATION_SCHEMA\.TABLES\b", RegexOptions.IgnoreCase);

        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlCeConnection Connection { get; set; }

        public new SqlCeParameterCollection Parameters => parameters;

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (SqlCeConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => parameters;

        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// The command text as SQLite reads it.
        /// </summary>
        internal static string Translate(string sql)
        {
            Match top = Top.Match(sql);
            if (top.Success)
            {
                // Only a TOP at the very start of the text becomes a trailing LIMIT, and a final
                // semicolon is dropped first so that LIMIT stays inside the statement: "SELECT TOP
                // (3) Id FROM T;" becomes "SELECT Id FROM T LIMIT 3".
                sql = "SELECT" + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
            }
            sql = Regex.Replace(sql, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = SchemaTables.Replace(sql, "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table')");
            return Identity.Replace(sql, "INTEGER");
        }

        private SqliteCommand CreateInner()
        {
            if (Connection == null || Connection.Inner == null)
            {
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
            }
            var inner = new SqliteCommand(Translate(CommandText ?? ""), Connection.Inner);
            foreach (SqlCeParameter parameter in parameters)
            {
                // Only the name and value reach SQLite. DbType, Size and Direction are dropped,
                // unlike SQL Server Compact, which uses them.
                inner.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value ?? DBNull.Value));
            }
            return inner;
        }

        public override int ExecuteNonQuery()
        {
            using (var inner = CreateInner())
            {
                return inner.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// SQL CE gives COUNT(*) as an int; SQLite gives every integer as a long, so a long that
        /// fits is handed back as an int.
        /// </summary>
        public override object ExecuteScalar()
        {
            using (var inner = CreateInner())
            {
                object value = inner.ExecuteScalar();
                if (value is long number && number >= int.MinValue && number <= int.MaxValue)
                {
                    return (int)number;
                }
                return value;
            }
        }

        public new SqlCeDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            var inner = CreateInner();
            return new SqlCeDataReader(inner, inner.ExecuteReader(behavior));
        }

        /// <summary>
        /// The options are ignored and a read-only, forward-only reader comes back, unlike SQL
        /// Server Compact, which returns an updatable, scrollable SqlCeResultSet.
        /// </summary>
        public SqlCeDataReader ExecuteResultSet(ResultSetOptions options)
        {
            return ExecuteReader();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlCeParameter();
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }
    }
}
