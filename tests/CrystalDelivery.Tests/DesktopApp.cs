using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CrystalDelivery.Tests
{
    /// <summary>
    /// Starts the desktop app's main window the way Program.Main does, on the test's thread.
    /// frmMain_Load points DataDirectory at CommonApplicationData\Crystal Delivery itself, so the
    /// database is prepared there: the machine's own database file is moved aside first and put
    /// back on Dispose. A prepared file keeps Load from its "Database file doesn't exist!" box.
    /// Load takes a named mutex into a static field, as one process holds it for its life; Dispose
    /// releases it so that the next test's Load takes the first-instance path again.
    /// </summary>
    public sealed class DesktopApp : IDisposable
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Crystal Delivery");
        private static readonly string DatabaseFile = Path.Combine(Folder, "crystaldb.sdf");
        private readonly string backupFile;

        public frmMain Form { get; private set; }

        public DesktopApp()
        {
            Directory.CreateDirectory(Folder);
            if (File.Exists(DatabaseFile))
            {
                backupFile = DatabaseFile + ".test-backup-" + Guid.NewGuid().ToString("N");
                File.Move(DatabaseFile, backupFile);
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            TestDatabase.Updater().ProcessUpdates(TestDatabase.SchemaXml);
        }

        public int Execute(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection(TestDatabase.ConnectionString))
            {
                connection.Open();
                var command = new SqlCeCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return command.ExecuteNonQuery();
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection(TestDatabase.ConnectionString))
            {
                connection.Open();
                var command = new SqlCeCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Constructs frmMain and shows it, which raises Load. A message box on the way would wait
        /// for a click that never comes, so a start that takes a minute ends the test run.
        /// </summary>
        public frmMain Start()
        {
            using (new System.Threading.Timer(_ => Environment.FailFast("frmMain did not finish starting (a message box?)"), null, 60000, Timeout.Infinite))
            {
                Form = new frmMain();
                Form.Show();
                Application.DoEvents();
            }
            return Form;
        }

        /// <summary>A private member of frmMain (its designer fields are private).</summary>
        public T Member<T>(string name)
        {
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Dispose()
        {
            if (Form != null)
            {
                var mutexField = typeof(frmMain).GetField("m_Mutex", BindingFlags.NonPublic | BindingFlags.Static);
                var mutex = (Mutex)mutexField.GetValue(null);
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Dispose();
                    mutexField.SetValue(null, null);
                }
                Form.Dispose();
            }
            File.Delete(DatabaseFile);
            if (backupFile != null)
            {
                File.Move(backupFile, DatabaseFile);
            }
        }
    }
}
