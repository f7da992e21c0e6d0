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

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid().ToString("N"));

        public TestDatabase(bool applySchema = true)
        {
            Directory.CreateDirectory(Folder);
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
                using (var reader = new StreamReader(typeof(TestDatabase).Assembly.GetManifestResourceStream("DbUpdates.xml")))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static UpdateManager Updater()
        {
            var updater = new UpdateManager();
            updater.Configure(new Configuration { ConnectionString = ConnectionString, DbUpdatesLogTableName = "UPDATE_LOG" });
            return updater;
        }

        public object Scalar(string sql)
        {
            using (var connection = new SqlCeConnection(ConnectionString))
            {
                connection.Open();
                return new SqlCeCommand(sql, connection).ExecuteScalar();
            }
        }

        public int Execute(string sql)
        {
            using (var connection = new SqlCeConnection(ConnectionString))
            {
                connection.Open();
                return new SqlCeCommand(sql, connection).ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
