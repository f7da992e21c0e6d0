// Stand-in for SQL Server Compact's SqlCeConnection: the database is a SQLite file opened through
// Mono.Data.Sqlite. Only what the programs call is here.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private string connectionString = "";

        internal SqliteConnection Inner { get; private set; }

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; }
        }

        /// <summary>
        /// The file named by "Data Source", with |DataDirectory| taken from the AppDomain data the
        /// programs set and backslashes turned into this system's separator.
        /// </summary>
        public override string DataSource
        {
            get
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                object source;
                string path = builder.TryGetValue("Data Source", out source) ? source.ToString() : "";
                string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
                path = path.Replace("|DataDirectory|", dataDirectory.TrimEnd('\\', '/') + "\\");
                return path.Replace('\\', Path.DirectorySeparatorChar);
            }
        }

        public override string Database => DataSource;

        public override string ServerVersion => "SQLite " + SqliteConnection.SQLiteVersion;

        public override ConnectionState State => Inner == null ? ConnectionState.Closed : Inner.State;

        public override void Open()
        {
            if (State == ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is already open.");
            }
            string file = DataSource;
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(folder);
            // Enlist=False: the programs use no ambient transactions, but Mono's net.tcp client
            // leaves one on the calling thread; enlisting in it would hold every connection's
            // writes open and lock the file for the others.
            Inner = new SqliteConnection("Data Source=" + file + ";Version=3;Default Timeout=30;Enlist=False");
            Inner.Open();
        }

        public override void Close()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }
    }
}
