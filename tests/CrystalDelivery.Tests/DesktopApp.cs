using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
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
    /// The grid layout that an earlier start saved (column order and sort) is deleted, so that
    /// each test's grid shows its rows in the database's order.
    /// </summary>
    public sealed class DesktopApp : IDisposable
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Crystal Delivery");
        private static readonly string DatabaseFile = Path.Combine(Folder, "crystaldb.sdf");
        private readonly string backupFile;

        public frmMain Form { get; private set; }

        /// <summary>The texts of the message boxes shown so far; each is answered with MessageBoxAnswer.</summary>
        public readonly List<string> Messages = new List<string>();

        public DialogResult MessageBoxAnswer = DialogResult.Yes;

        /// <summary>Handles each other dialog (a form besides the main window) once, when it opens.</summary>
        public Action<Form> Dialog;

        private readonly HashSet<Form> handledDialogs = new HashSet<Form>();
        private System.Windows.Forms.Timer dialogTimer;

        public DesktopApp()
        {
            Directory.CreateDirectory(Folder);
            if (File.Exists(DatabaseFile))
            {
                backupFile = DatabaseFile + ".test-backup-" + Guid.NewGuid().ToString("N");
                File.Move(DatabaseFile, backupFile);
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\Dalrefen Automation\\Crystal Delivery", false);
            TestDatabase.Updater().ProcessUpdates(TestDatabase.SchemaXml);
        }

        public int Execute(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection(TestDatabase.ConnectionString))
            {
                connection.Open();
                return TestDatabase.Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection(TestDatabase.ConnectionString))
            {
                connection.Open();
                return TestDatabase.Command(connection, sql, values).ExecuteScalar();
            }
        }

        /// <summary>
        /// Constructs frmMain and shows it, which raises Load. A message box on the way would wait
        /// for a click that never comes, so a start that takes a minute ends the test run.
        /// </summary>
        public frmMain Start()
        {
            if (dialogTimer == null)
            {
                dialogTimer = new System.Windows.Forms.Timer { Interval = 100 };
                dialogTimer.Tick += (sender, e) => AnswerDialogs();
                dialogTimer.Start();
            }
            using (new System.Threading.Timer(_ => Environment.FailFast("frmMain did not finish starting (a message box?)"), null, 60000, Timeout.Infinite))
            {
                Form = new frmMain();
                Form.Show();
                Application.DoEvents();
            }
            return Form;
        }

        /// <summary>
        /// Answers the dialogs open now, whichever thread shows them: a message box (Mono's
        /// MessageBoxForm) is recorded and answered, any other form goes to Dialog.
        /// </summary>
        private void AnswerDialogs()
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().ToList())
            {
                if (dialog == Form || dialog.IsDisposed || !dialog.Visible || !handledDialogs.Add(dialog))
                {
                    continue;
                }
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(dialog));
                    dialog.BeginInvoke(new Action(() => dialog.DialogResult = MessageBoxAnswer));
                }
                else if (Dialog != null)
                {
                    // Posted, so that a dialog the handler opens in turn is answered by the next ticks.
                    dialog.BeginInvoke(Dialog, dialog);
                }
            }
        }

        /// <summary>Handles the window's messages until the condition holds (a minute at most).</summary>
        public void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddMinutes(1);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The desktop app did not get there.");
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Closes the main window as Dispose does and starts it again on the same database.</summary>
        public frmMain Restart()
        {
            Stop();
            return Start();
        }

        /// <summary>A private member of frmMain (its designer fields are private).</summary>
        public T Member<T>(string name)
        {
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Dispose()
        {
            dialogTimer?.Dispose();
            Stop();
            File.Delete(DatabaseFile);
            if (backupFile != null)
            {
                File.Move(backupFile, DatabaseFile);
            }
        }

        private void Stop()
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
                Form = null;
            }
        }
    }
}
