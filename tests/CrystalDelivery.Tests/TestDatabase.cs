/*
 * Gives each test its own SQL Server Compact database in a fresh temp folder, with helpers to
 * apply the schema and query it. The |DataDirectory| token in ConnectionString resolves to the
 * folder the constructor sets. Scalar and Execute each open a short-lived connection, build a
 * parameterised command through Command and close it again; Dispose deletes the folder.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using SqlCEHelper.Updates;

namespace CrystalDelivery.Tests
{
    /// <summary>
    /// A new database folder per test: DataDirectory points at it, as the programs set it, and
    /// the schema of DbUpdates.xml is applied through UpdateManager.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public const string ConnectionString = @"Data Source=|DataDirectory|\crystaldb.sdf";

        /// <summary>
        /// A GUID without dashes keeps concurrent and leftover folders apart.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid().ToString("N"));

        public TestDatabase(bool applySchema = true)
        {
            Directory.CreateDirectory(Folder);
            // The setting is AppDomain-wide, so once a later TestDatabase is built, new
            // connections from an earlier one open the newer folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            if (applySchema)
            {
                Updater().ProcessUpdates(SchemaXml);
            }
        }

        public static string SchemaXml
        {
            get
            {
                // Reads the resource named exactly DbUpdates.xml on every access; if it is absent,
                // GetManifestResourceStream returns null and the StreamReader constructor throws.
                using (var reader = new StreamReader(typeof(TestDatabase).Assembly.GetManifestResourceStream("DbUpdates.xml")))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static UpdateManager Updater()
        {
            var updater = new UpdateManager();
            // Every call returns a new manager that records applied updates in UPDATE_LOG.
            updater.Configure(new Configuration { ConnectionString = ConnectionString, DbUpdatesLogTableName = "UPDATE_LOG" });
            return updater;
        }

        public object Scalar(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection(ConnectionString))
            {
                connection.Open();
                return Command(connection, sql, values).ExecuteScalar();
            }
        }

        public int Execute(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection(ConnectionString))
            {
                connection.Open();
                return Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        /// <summary>A command whose values are the parameters @p0, @p1, ...</summary>
        internal static SqlCeCommand Command(SqlCeConnection connection, string sql, object[] values)
        {
            var command = new SqlCeCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        public void Dispose()
        {
            // An IOException, such as a file still held open, leaves the folder behind instead of
            // failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
