/*
 * Drives the desktop main window's jobs end to end. Each test seeds the shared database through
 * ServiceTestHelpers, starts the window through DesktopApp, and presses a toolbar button or menu
 * item. It then checks database rows, grid cells, the recorded message-box texts and Quartz
 * trigger states. The nested Service class hosts the scheduling service for the length of one test
 * and empties its scheduler first, so triggers left by earlier tests don't show up. Dialogs a job
 * opens are answered by the callback set on app.Dialog, which fills fields and presses buttons;
 * private WinForms members are reached through reflection where no public member exists.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using CrystalDeliveryService;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using PdfSharp.Pdf.IO;
using Quartz;
using Xunit;
using static CrystalDelivery.Tests.ServiceTestHelpers;

namespace CrystalDelivery.Tests
{
    /// <summary>
    /// The main window's jobs, each started from its own toolbar button or menu item, with the
    /// scheduling service hosted here at the address of the desktop app's config. Needs a
    /// display: run under xvfb-run.
    /// </summary>
    [Collection("Database")]
    public class DesktopMainJobsTests
    {
        /// <summary>The scheduling service at the desktop app's endpoint, its scheduler emptied.</summary>
        private sealed class Service : IDisposable
        {
            /// <summary>
            /// The host gets its endpoint in the constructor, and it must be opened before the
            /// window is started.
            /// </summary>
            private readonly ServiceHost host = new ServiceHost(typeof(CrystalDeliveryProcess));

            /// <summary>
            /// Tests read trigger states from this scheduler and fire jobs through it, so the
            /// process's scheduling calls are expected to land here.
            /// </summary>
            public readonly IScheduler Scheduler = ServiceTestHelpers.Scheduler();

            public Service()
            {
                // Clear removes every job and trigger left by earlier tests, so State returns None
                // for any report not scheduled in this test. Wait blocks on the asynchronous Clear
                // so the host doesn't open while it is still running.
                Scheduler.Clear().Wait();
                // With SecurityMode.None and this address, the endpoint matches what the desktop
                // client connects to; if either differed, the window would find no service.
                host.AddServiceEndpoint(typeof(ICrystalDeliveryProcess), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:8523/CrystalDeliveryService");
                // Open must follow AddServiceEndpoint; a host opened first rejects new endpoints.
                host.Open();
            }

            /// <summary>Schedules the report as the service does at its start (far in the future), paused or not.</summary>
            public void Schedule(int reportId, int allowExport)
            {
                var process = new CrystalDeliveryProcess();
                // Going through CrystalDeliveryProcess creates the job and its trigger just as the
                // service does. Because the cron expression won't fire during a run, jobs run only
                // when a test fires them with TriggerJob.
                process.ServiceRescheduleScheduleJob(reportId, "", "", SampleReport, allowExport, "0 0 0 1 1 ? 2099");
                // The same flag decides the trigger's state: the deletion test expects Normal
                // after 1, and the checkbox test starts from 0.
                process.ServiceEnableDisableJob(allowExport, reportId);
            }

            /// <summary>
            /// The key follows the service's naming, "trigger_" plus the id in the "Reports" group.
            /// A trigger that was removed, or never created, reads as TriggerState.None. Result
            /// blocks on the asynchronous call.
            /// </summary>
            public TriggerState State(int reportId) => Scheduler.GetTriggerState(new TriggerKey("trigger_" + reportId, "Reports")).Result;

            public void Dispose()
            {
                // Abort drops the host at once instead of waiting for the desktop client's open
                // session to close.
                host.Abort();
                // The callback list is static and outlives the host, so it is emptied here; the
                // keep-alive test counts it starting from zero for each new Service.
                CrystalDeliveryProcess._callbacks.Clear();
            }
        }

        private static void Click(DesktopApp app, string item)
        {
            // app.Member looks up the item on the main window by name. PerformClick raises its
            // Click handlers on this thread, so a modal dialog the handler opens is answered
            // through app.Dialog before the call returns.
            app.Member<ToolStripItem>(item).PerformClick();
        }

        private static T Find<T>(Form dialog, string name) where T : Control
        {
            // The search includes nested controls, and Single throws when the name is missing or
            // appears twice, so a renamed control fails the test right here.
            return (T)dialog.Controls.Find(name, true).Single();
        }

        private static DataGridView Grid(DesktopApp app)
        {
            // In this window the GridControl holds a WinForms DataGridView as its child, and row
            // selection and cell clicks go through that grid.
            return app.Member<GridControl>("gridReport").Controls.OfType<DataGridView>().Single();
        }

        private static void Select(DesktopApp app, params int[] rows)
        {
            DataGridView grid = Grid(app);
            // Clearing first leaves only the given rows selected. Indices refer to grid.Rows, and
            // an index out of range throws.
            grid.ClearSelection();
            foreach (int row in rows)
            {
                grid.Rows[row].Selected = true;
            }
        }

        /// <summary>Types the path into the file dialog (Mono's) and presses its Open button.</summary>
        private static void ChooseFile(Form dialog, string path)
        {
            // The form handed to app.Dialog is the private CommonDialog.DialogForm. Its private
            // owner field is the FileDialog that holds the file name box and the Open button.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // If the nested type or any of these fields isn't found, a null comes back and the
            // next call throws NullReferenceException.
            object fileDialog = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic).GetField("owner", flags).GetValue(dialog);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(fileDialog)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(fileDialog)).PerformClick();
        }

        private static int Count(DesktopApp app, string table, int reportId)
        {
            // A table name can't be a SQL parameter, so it is joined into the text; every caller
            // here passes a literal name. The cast requires COUNT(*) to come back as an Int32.
            return (int)app.Scalar("SELECT COUNT(*) FROM " + table + " WHERE report_id = @p0", reportId);
        }

        [Fact]
        public void ScheduleAddsTheChosenReportWithItsConnectionsAndParameters()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                app.Start();
                // frmImport is left to do its own work; every other dialog, which is the file
                // chooser, is given the sample report's path.
                app.Dialog = dialog =>
                {
                    if (!(dialog is frmImport))
                    {
                        ChooseFile(dialog, SampleReport);
                    }
                };

                // The import finishes on the bgwImport BackgroundWorker, so the test polls until
                // that worker is idle before it reads the rows the import writes.
                Click(app, "tsbSchedule");
                app.WaitFor(() => !app.Member<System.ComponentModel.BackgroundWorker>("bgwImport").IsBusy);

                // The database starts with no reports here, so the imported report is expected to
                // take id 1.
                Assert.Equal(SampleReport, app.Scalar("SELECT report_source_file FROM REPORT WHERE report_id = 1"));
                Assert.Equal(1, Count(app, "CONNECTION", 1));
                // Parameters get ids 1 to 3 in the order Region, Period, Signature; the third
                // comes from the subreport named Notes, as the next assertion shows.
                Assert.Equal("Region,Period,Signature", string.Join(",", Enumerable.Range(1, 3).Select(id => app.Scalar("SELECT parameter_name FROM PARAMETER WHERE parameter_id = @p0", id))));
                Assert.Equal("Notes", app.Scalar("SELECT parameter_report_name FROM PARAMETER WHERE parameter_id = 3"));
                Assert.Equal(2, Count(app, "PARAMETER_DEFAULT", 1));
                var grid = app.Member<GridView>("gridView1");
                Assert.Equal(1, grid.RowCount);
                Assert.Equal("Sales", grid.GetRowCellValue(0, "report_name"));
                Assert.Empty(app.Messages);
                // Importing creates the report's trigger but leaves it paused, so nothing runs
                // until the user enables the report.
                Assert.Equal(TriggerState.Paused, service.State(1));
            }
        }

        [Fact]
        public void SingleAndMultipleCopiesCopyEveryRelatedRowAndAreScheduled()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                int reportId = SalesReport("North");
                // Copies inherit this cron expression, so each copy's trigger is created without
                // ever firing during the test.
                app.Execute("UPDATE REPORT SET report_cron_format = '0 0 0 1 1 ? 2099' WHERE report_id = @p0", reportId);
                // Each related table gets one row, except that there are two export destinations,
                // each with one option. That is why copies are expected to have two EXPORT_ rows
                // each.
                Insert("CONNECTION", ("report_id", reportId), ("connection_server", "sales-db"), ("connection_db", "Sales"), ("connection_username", "u"), ("connection_password", "p"), ("connection_integratedsecurity", 0));
                Insert("PARAMETER_DEFAULT", ("parameter_id", 1), ("report_id", reportId), ("parameter_default_value", "South"), ("parameter_default_batch", "yes"));
                int directoryId = Destination(reportId, "/tmp/sales.pdf", "PDF", allowEmail: 1);
                Option(reportId, directoryId, "PDF", "PDFPassword", "owner");
                Option(reportId, Destination(reportId, "/tmp/sales-copy.pdf", "PDF"), "PDF", "PDFPassword", "other");
                Insert("EMAIL", ("report_id", reportId), ("email_name", "Sales"), ("email_to", "ops@example.com"));
                Insert("PRINTER_JOB", ("printer_id", 1), ("report_id", reportId), ("printer_job_copies", 2), ("printer_job_orientation", "Landscape"), ("printer_job_collate", 1));
                int dataId = Insert("DATA", ("report_id", reportId), ("data_dsn_datasource", "Regions"), ("data_dsn_query", "SELECT Code FROM Regions"));
                Insert("DATA_FIELD", ("data_id", dataId), ("report_id", reportId), ("data_field_name", "Code"));
                app.Start();
                // Both copy commands get the same answer. The count of four reports below comes
                // from the original, one single copy and two from the multiple copy with nudCopies
                // set to 2.
                app.Dialog = dialog =>
                {
                    Find<NumericUpDown>(dialog, "nudCopies").Value = 2;
                    Find<Button>(dialog, "btnCopy").PerformClick();
                };

                Click(app, "singleCopyToolStripMenuItem");
                // After the single copy the grid holds two rows; the multiple copy is run for row
                // 0, the original.
                Select(app, 0);
                Click(app, "multipleCopyToolStripMenuItem");

                Assert.Equal(4, (int)app.Scalar("SELECT COUNT(*) FROM REPORT"));
                foreach (int copy in new[] { 2, 3, 4 })
                {
                    // Every copy starts disabled, with report_allow_export at 0, and its trigger
                    // paused.
                    Assert.Equal(0, app.Scalar("SELECT report_allow_export FROM REPORT WHERE report_id = @p0", copy));
                    foreach (string table in new[] { "CONNECTION", "PARAMETER", "PARAMETER_DEFAULT", "EXPORT_DIRECTORY", "EXPORT_OPTION", "EMAIL", "PRINTER_JOB", "DATA", "DATA_FIELD" })
                    {
                        // EXPORT_DIRECTORY and EXPORT_OPTION must have two rows and every other
                        // table one. The message names the table and copy so a failure points at
                        // the gap.
                        Assert.True(Count(app, table, copy) == (table.StartsWith("EXPORT_") ? 2 : 1), table + " of copy " + copy);
                    }
                    Assert.Equal(TriggerState.Paused, service.State(copy));
                }
                var grid = app.Member<GridView>("gridView1");
                Assert.Equal(4, grid.RowCount);
                // The grid lists reports by ascending id, so the last row, index 3, is the newest
                // copy.
                Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(0, 4).Select(row => Convert.ToInt32(grid.GetRowCellValue(row, "report_id"))));
                Assert.Equal(false, grid.GetRowCellValue(3, "IsEnabled"));
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectedReportsAfterConfirmation()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                // Each report gets one export destination and a running trigger, so the deletion
                // is checked in the database and in the scheduler.
                foreach (int reportId in new[] { SalesReport("North"), SalesReport("South"), SalesReport("East") })
                {
                    Destination(reportId, "/tmp/sales.pdf", "PDF");
                    service.Schedule(reportId, 1);
                }
                app.Start();
                // Rows 0 and 2 are reports 1 and 3.
                Select(app, 0, 2);

                Click(app, "tsbDelete");

                // The confirmation appears exactly once. The deletion still goes ahead, which
                // shows the harness answers the prompt affirmatively.
                Assert.Equal(new[] { "Are you sure you want to delete all selected reports?" }, app.Messages);
                // Scalar reads the first row; with only one report left, that row is report 2.
                Assert.Equal(2, app.Scalar("SELECT report_id FROM REPORT"));
                // Each report had one parameter and one destination, so a count of one shows that
                // the deleted reports' related rows went with them.
                Assert.Equal(1, (int)app.Scalar("SELECT COUNT(*) FROM PARAMETER"));
                Assert.Equal(1, (int)app.Scalar("SELECT COUNT(*) FROM EXPORT_DIRECTORY"));
                var grid = app.Member<GridView>("gridView1");
                Assert.Equal(1, grid.RowCount);
                Assert.Equal(2, Convert.ToInt32(grid.GetRowCellValue(0, "report_id")));
                // The deleted reports' triggers are gone, not paused, while the surviving report
                // keeps running.
                Assert.Equal(TriggerState.None, service.State(1));
                Assert.Equal(TriggerState.Normal, service.State(2));
                Assert.Equal(TriggerState.None, service.State(3));
            }
        }

        [Fact]
        public void TheGridsCheckBoxEnablesAndDisablesTheReportsSchedule()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                int reportId = SalesReport("North");
                // The database flag starts at 0 to match the paused schedule, so the first click
                // has something to switch on.
                app.Execute("UPDATE REPORT SET report_allow_export = 0");
                service.Schedule(reportId, 0);
                app.Start();
                DataGridView grid = Grid(app);
                // The column is found by its bound property rather than its position, so a change
                // in column order doesn't break the test.
                int column = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "IsEnabled").Index;
                Rectangle cell = grid.GetCellDisplayRectangle(column, 0, false);
                // OnCellMouseClick is protected, so it is reached through reflection. The event
                // carries the cell-relative point at the cell's centre, and inside it a
                // MouseEventArgs in grid coordinates, as a real left click would.
                MethodInfo onCellMouseClick = typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
                Action click = () => onCellMouseClick.Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(column, 0, cell.Width / 2, cell.Height / 2, new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0)) });

                // The first click goes from disabled to enabled: the flag becomes 1 and the
                // trigger resumes to Normal.
                click();
                Assert.Equal(1, app.Scalar("SELECT report_allow_export FROM REPORT"));
                Assert.Equal(TriggerState.Normal, service.State(reportId));

                // A second click reverses both the flag and the trigger, which shows the checkbox
                // toggles rather than only switching on.
                click();
                Assert.Equal(0, app.Scalar("SELECT report_allow_export FROM REPORT"));
                Assert.Equal(TriggerState.Paused, service.State(reportId));
            }
        }

        [Fact]
        public void TheKeepAliveRejoinsAServiceStoppedAndStartedAgain()
        {
            using (var app = new DesktopApp())
            {
                using (new Service())
                {
                    // On start the window registers a callback with the service, and the wait ends
                    // once that one registration arrives.
                    app.Start();
                    app.WaitFor(() => CrystalDeliveryProcess._callbacks.Count == 1);
                }
                // Disposing the first Service aborted its host and emptied _callbacks; this one
                // listens at the same address, so the window must register again.
                using (new Service())
                {
                    // The minute's check-in is due at the next tick.
                    typeof(frmMain).GetField("keepAliveTicks", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app.Form, 59);
                    // keepAliveTicks is private to frmMain, hence the reflection. A count back at
                    // 1 shows the window rejoined the new host without being restarted.
                    app.WaitFor(() => CrystalDeliveryProcess._callbacks.Count == 1);
                }
            }
        }

        [Fact]
        public void ViewShowsTheReportWithOrWithoutTheStoredValuesAndRefusesBlankOnes()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                SalesReport("North");
                Insert("CONNECTION", ("report_id", 1), ("connection_server", "sales-db"), ("connection_db", "SalesArchive"), ("connection_username", "viewer"), ("connection_password", "v"), ("connection_integratedsecurity", 0));
                // With ViewParams on, viewing starts out using the stored parameter values; each
                // click on the menu item below flips that.
                app.Execute("UPDATE CONFIG SET config_value = '1' WHERE config_item = 'ViewParams'");
                app.Start();
                var shown = new System.Collections.Generic.List<string>();
                // The handler records the text the viewer rendered, then closes the viewer so the
                // click that opened it can return.
                app.Dialog = dialog =>
                {
                    shown.Add(Find<Control>(dialog, "CRViewerMain").Controls.OfType<TextBox>().Single().Text);
                    dialog.Close();
                };

                // Views run in this order: with stored values, without them, then with them again
                // after blanking the value. The blank run is refused before any viewer opens,
                // which is why only two texts are recorded.
                Click(app, "tsbView");
                Click(app, "useParametersForViewToolStripMenuItem");
                Click(app, "tsbView");
                Click(app, "useParametersForViewToolStripMenuItem");
                app.Execute("UPDATE PARAMETER SET parameter_value1 = ''");
                Click(app, "tsbView");

                Assert.Equal(2, shown.Count);
                Assert.Contains("Region: North", shown[0]);
                // The data source line comes from the stored CONNECTION row, so stored connection
                // values are applied when viewing.
                Assert.Contains("Data source: sales-db/SalesArchive (user viewer)", shown[0]);
                Assert.DoesNotContain("Region: North", shown[1]);
                // Assert.Single also checks that the refusal is the only message shown. Its text
                // lists each missing parameter on its own line after the opening sentence.
                Assert.StartsWith("You must have a value set for these parameter(s): \nRegion\n", Assert.Single(app.Messages));
                // A refused view is recorded as a failed run of the report.
                Assert.Equal("FAILED", app.Scalar("SELECT report_last_status FROM REPORT"));

                // A subreport's multi-value parameter named as one of the main report's.
                string definition = Path.Combine(Path.GetTempPath(), "cd-view-" + Guid.NewGuid().ToString("N") + ".xml");
                // The definition has a Region parameter in the main report and another in the
                // subreport Notes, so the two values must stay apart by report name.
                File.WriteAllText(definition, "<Report><Parameter name=\"Region\" /><Subreport name=\"Notes\"><Parameter name=\"Region\" /></Subreport></Report>");
                app.Execute("UPDATE REPORT SET report_source_file = @p0", definition);
                app.Execute("UPDATE PARAMETER SET parameter_value1 = 'North'");
                // The subreport's parameter has an empty single value but allows multiple values;
                // its value list, inserted next, supplies East.
                int subreportRegion = Insert("PARAMETER", ("report_id", 1), ("parameter_type", "DiscreteValue"), ("parameter_name", "Region"), ("parameter_value1", ""), ("parameter_optional", 0), ("parameter_allow_multiple", 1), ("parameter_report_name", "Notes"));
                Insert("PARAMETER_VALUE", ("report_id", 1), ("parameter_id", subreportRegion), ("parameter_value", "East"));
                Click(app, "tsbView");
                // The view has already run by this point, so the temporary definition can be
                // removed before the check.
                File.Delete(definition);
                // shown[2] is the third view, because the refused one added nothing.
                Assert.Contains("Region: North\r\nSubreport Notes: Region: East", shown[2]);
            }
        }

        [Fact]
        public void ExportWritesEveryDestinationUploadsPrintsAndMailsAfterAsking()
        {
            // The FTP root sits inside the unique temporary folder, so the single recursive delete
            // in finally removes both.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cd-export-" + Guid.NewGuid().ToString("N"))).FullName;
            string ftpRoot = Directory.CreateDirectory(Path.Combine(folder, "ftp")).FullName;
            // pyftpdlib is started with write access (-w), rooted at ftpRoot, with one user and
            // password that match the FILE_SERVER row below.
            int port = ServiceTests.FreePort();
            using (var service = new Service())
            using (var app = new DesktopApp())
            using (var smtp = new LoopbackSmtpServer())
            using (Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d \"" + ftpRoot + "\" -u delivery -P secret") { UseShellExecute = false, RedirectStandardError = true }))
            {
                try
                {
                    // Nothing connects until the FTP server accepts connections on the port.
                    ServiceTests.WaitForPort(port);
                    // The folder name pattern on the server expands [yyyy] to the current year, as
                    // the upload check below expects.
                    int serverId = Insert("FILE_SERVER", ("file_server_name", "Loopback"), ("file_server_protocol", "FTP"), ("file_server_host", "127.0.0.1"), ("file_server_port", port.ToString()), ("file_server_directory", "/"), ("file_server_foldername", "out-[yyyy]"), ("file_server_username", "delivery"), ("file_server_password", "secret"));
                    int reportId = SalesReport("North");
                    // [yyyy] in a file name expands to the four-digit current year; the PDF is
                    // mailed and protected by an owner password and a user password.
                    int pdf = Destination(reportId, Path.Combine(folder, "sales-[yyyy].pdf"), "PDF", allowEmail: 1);
                    Option(reportId, pdf, "PDF", "PDFPassword", "owner");
                    Option(reportId, pdf, "PDF", "PDFUserPassword", "secret");
                    // The CSV destination is also uploaded to the FTP server. Its delimiter and
                    // separator options produce the quoted, semicolon-separated header checked
                    // below.
                    int csv = Destination(reportId, Path.Combine(folder, "sales.csv"), "CSV", allowEmail: 1, fileServerId: serverId);
                    Option(reportId, csv, "CSV", "CSVDelimeter", "'");
                    Option(reportId, csv, "CSV", "CSVSeparator", ";");
                    // No file type: the extension decides.
                    Destination(reportId, Path.Combine(folder, "sales.txt"), "");
                    // HTML40 is checked only by the output beginning with an html tag.
                    Destination(reportId, Path.Combine(folder, "sales.html"), "HTML40");
                    // Only the main report has an EMAIL row; the other reports' destinations may
                    // allow email but have nothing to send.
                    Insert("EMAIL", ("report_id", reportId), ("email_name", "Sales"), ("email_from", "desk@example.com"), ("email_to", "ops@example.com"), ("email_cc", ""), ("email_bcc", ""), ("email_subject", "Sales now"), ("email_message", "<p>Attached.</p>"));
                    // Exported before it (rows run last first): a report that mails nothing, and a blank one that suppresses its file.
                    Destination(SalesReport("North"), Path.Combine(folder, "unmailed.csv"), "CSV", allowEmail: 1);
                    File.WriteAllText(Path.Combine(folder, "blank.xml"), "<Report><Parameter name=\"Region\" /></Report>");
                    int blankReport = SalesReport("North");
                    app.Execute("UPDATE REPORT SET report_source_file = @p0, report_suppress_blank_file = 1 WHERE report_id = @p1", Path.Combine(folder, "blank.xml"), blankReport);
                    Destination(blankReport, Path.Combine(folder, "blank.txt"), "TXT");
                    // The printer is marked unavailable, so printing on export is expected to log
                    // a failure while the export still succeeds.
                    int printerId = Insert("PRINTER", ("printer_name", "Office"), ("printer_available", 0));
                    Insert("PRINTER_JOB", ("printer_id", printerId), ("report_id", reportId), ("printer_job_copies", 1), ("printer_job_orientation", "Portrait"), ("printer_job_collate", 0));
                    // EmailAsk makes the export ask before sending, which is the single message
                    // checked below. The SMTP settings point at the loopback server.
                    foreach (var setting in new[] { ("SMTP_Server", "127.0.0.1"), ("SMTP_Port", smtp.Port.ToString()), ("EmailAsk", "1"), ("PrintOnExport", "1") })
                    {
                        app.Execute("UPDATE CONFIG SET config_value = @p0 WHERE config_item = @p1", setting.Item2, setting.Item1);
                    }
                    app.Start();
                    // The memory target is added to the running NLog configuration;
                    // ReconfigExistingLoggers makes loggers that already exist pick up the new
                    // rule.
                    var log = new NLog.Targets.MemoryTarget("DesktopMainJobsTests");
                    NLog.LogManager.Configuration.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, log);
                    NLog.LogManager.ReconfigExistingLoggers();
                    // All three reports are exported in one run.
                    Select(app, 0, 1, 2);

                    Click(app, "tsbExport");
                    // The export runs in the background with tsbExport disabled, so the button
                    // being enabled again marks the end of the run.
                    app.WaitFor(() => app.Member<ToolStripButton>("tsbExport").Enabled);

                    string pdfFile = Path.Combine(folder, "sales-" + DateTime.Now.Year + ".pdf");
                    // Opening without a password fails, and opening with the user password works,
                    // which shows the PDF password options were applied.
                    Assert.Throws<PdfReaderException>(() => PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import));
                    Assert.Equal(1, PdfReader.Open(pdfFile, "secret", PdfDocumentOpenMode.Import).PageCount);
                    Assert.Equal("'Customer';'Orders';'Total';'Region';'Period'", File.ReadLines(Path.Combine(folder, "sales.csv")).First());
                    // The uploaded file has the same content as the local CSV and sits under the
                    // server folder with its expanded year.
                    Assert.Equal(File.ReadAllText(Path.Combine(folder, "sales.csv")), File.ReadAllText(Path.Combine(ftpRoot, "out-" + DateTime.Now.Year, "sales.csv")));
                    Assert.StartsWith("Sales by region", File.ReadAllText(Path.Combine(folder, "sales.txt")));
                    Assert.StartsWith("<html>", File.ReadAllText(Path.Combine(folder, "sales.html")));
                    Assert.True(File.Exists(Path.Combine(folder, "unmailed.csv")));
                    // The blank report's file isn't written, because it suppresses blank files.
                    Assert.False(File.Exists(Path.Combine(folder, "blank.txt")));
                    Assert.Contains(log.Logs, line => line.Contains("UNABLE TO PRINT TO THIS PRINTER: Office"));
                    Assert.Equal(new[] { "Send the \"Sales\" report email?" }, app.Messages);
                    // The mail is sent asynchronously, so the test waits up to 30 seconds for the
                    // loopback server to receive it.
                    Assert.True(smtp.Message.Wait(TimeSpan.FromSeconds(30)));
                    Assert.Contains("Subject: Sales now", smtp.Message.Result);
                    // Only destinations with allowEmail set for the mailing report are attached.
                    // The PDF and CSV are, while sales.txt (email not allowed) and unmailed.csv
                    // (another report) are not.
                    Assert.Contains("sales-" + DateTime.Now.Year + ".pdf", smtp.Message.Result);
                    Assert.Contains("sales.csv", smtp.Message.Result);
                    Assert.DoesNotContain("sales.txt", smtp.Message.Result);
                    Assert.DoesNotContain("unmailed.csv", smtp.Message.Result);
                    // The run's status and time are written to the REPORT row and shown in grid
                    // row 0.
                    Assert.Equal("SUCCESS", app.Scalar("SELECT report_last_status FROM REPORT WHERE report_id = @p0", reportId));
                    Assert.NotEqual(DBNull.Value, app.Scalar("SELECT report_last_run FROM REPORT WHERE report_id = @p0", reportId));
                    var grid = app.Member<GridView>("gridView1");
                    Assert.Equal("SUCCESS", grid.GetRowCellValue(0, "Status"));
                    Assert.NotEqual(DBNull.Value, grid.GetRowCellValue(0, "report_last_run"));
                }
                finally
                {
                    // The FTP process is killed and the folder deleted even when an assertion
                    // fails, so no server or files outlive the test.
                    ftp.Kill();
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void ExportRunsOnePassPerOdbcRowAndOnePerBatchValue()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cd-export-" + Guid.NewGuid().ToString("N"))).FullName;
            string odbcIni = Path.Combine(folder, "odbc.ini");
            // The DSN uses the SQLite3 ODBC driver with a database file in the temporary folder.
            // The queries select literal values only, so the database needs no tables.
            File.WriteAllText(odbcIni, "[CrystalDeliveryTests]\nDriver=SQLite3\nDatabase=" + Path.Combine(folder, "rows.db") + "\n");
            // ODBCINI points the ODBC driver manager at this file, so the DSN named in the DATA
            // rows resolves to it.
            Environment.SetEnvironmentVariable("ODBCINI", odbcIni);
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                try
                {
                    // [d:Code] in the parameter value is filled from each query row's Code column.
                    // [d-Code] in the file name does the same, giving one file per row.
                    int rowReport = SalesReport("[d:Code]");
                    Insert("DATA", ("report_id", rowReport), ("data_dsn_datasource", "CrystalDeliveryTests"), ("data_dsn_username", ""), ("data_dsn_password", ""), ("data_dsn_query", "SELECT 'North' AS Code UNION ALL SELECT 'South' AS Code"));
                    Destination(rowReport, Path.Combine(folder, "row-[d-Code].csv"), "CSV");
                    // [batch] takes each default value marked for batch in turn, so East and West
                    // each get a pass; Elsewhere isn't marked and gets none.
                    int batchReport = SalesReport("[batch]");
                    foreach (var value in new[] { ("East", "yes"), ("West", "yes"), ("Elsewhere", "") })
                    {
                        Insert("PARAMETER_DEFAULT", ("parameter_id", 2), ("report_id", batchReport), ("parameter_default_value", value.Item1), ("parameter_default_batch", value.Item2));
                    }
                    Destination(batchReport, Path.Combine(folder, "batch-[batch].csv"), "CSV");
                    // A range whose start alone comes from the row, beside a static multi-value parameter.
                    int rangeReport = SalesReport("");
                    // Region becomes multi-valued, its values coming from PARAMETER_VALUE rows
                    // rather than parameter_value1.
                    app.Execute("UPDATE PARAMETER SET parameter_allow_multiple = 1 WHERE report_id = @p0", rangeReport);
                    foreach (string region in new[] { "North", "South" })
                    {
                        Insert("PARAMETER_VALUE", ("report_id", rangeReport), ("parameter_id", app.Scalar("SELECT parameter_id FROM PARAMETER WHERE report_id = @p0", rangeReport)), ("parameter_value", region));
                    }
                    // Period is a range whose start comes from the query row and whose end is
                    // fixed.
                    Insert("PARAMETER", ("report_id", rangeReport), ("parameter_type", "RangeValue"), ("parameter_name", "Period"), ("parameter_value1", "[d:Start]"), ("parameter_value2", "2026-12-31"), ("parameter_optional", 1), ("parameter_allow_multiple", 0), ("parameter_report_name", ""));
                    Insert("DATA", ("report_id", rangeReport), ("data_dsn_datasource", "CrystalDeliveryTests"), ("data_dsn_username", ""), ("data_dsn_password", ""), ("data_dsn_query", "SELECT '2026-01-01' AS Start"));
                    Destination(rangeReport, Path.Combine(folder, "range-[d-Start].csv"), "CSV");
                    app.Start();
                    Select(app, 0, 1, 2);

                    Click(app, "tsbExport");
                    app.WaitFor(() => app.Member<ToolStripButton>("tsbExport").Enabled);

                    // Sorting by name makes the comparison independent of the order the files were
                    // written in.
                    var files = Directory.GetFiles(folder, "*.csv").Select(Path.GetFileName).OrderBy(f => f);
                    Assert.Equal(new[] { "batch-East.csv", "batch-West.csv", "range-2026-01-01.csv", "row-North.csv", "row-South.csv" }, files);
                    // The second line carries the row's Region value, and Period, left without a
                    // value, prints as (no value).
                    Assert.EndsWith(",South,(no value)", File.ReadAllLines(Path.Combine(folder, "row-South.csv"))[1]);
                    Assert.EndsWith(",West,(no value)", File.ReadAllLines(Path.Combine(folder, "batch-West.csv"))[1]);
                    // Multiple values are joined with a comma and space, and a range prints as its
                    // start and end separated by two dots.
                    Assert.EndsWith(",North, South,2026-01-01 .. 2026-12-31", File.ReadAllLines(Path.Combine(folder, "range-2026-01-01.csv"))[1]);
                    Assert.Empty(app.Messages);
                    Assert.Equal("SUCCESS", app.Scalar("SELECT report_last_status FROM REPORT WHERE report_id = @p0", rowReport));
                    Assert.Equal("SUCCESS", app.Scalar("SELECT report_last_status FROM REPORT WHERE report_id = @p0", batchReport));
                }
                finally
                {
                    // Clearing ODBCINI stops later tests in the process from seeing this folder's
                    // DSN.
                    Environment.SetEnvironmentVariable("ODBCINI", null);
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void ScheduledRunsPushTheirStatusAndAFailureWithStopOnFailPausesTheReport()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                int good = SalesReport("North");
                // The good report writes a text file, while the bad one points at a source file
                // that doesn't exist, so its run fails.
                string output = Path.Combine(Path.GetTempPath(), "cd-status-" + Guid.NewGuid().ToString("N") + ".txt");
                Destination(good, output, "TXT");
                int bad = SalesReport("North");
                app.Execute("UPDATE REPORT SET report_source_file = '/nonexistent/report.xml' WHERE report_id = @p0", bad);
                service.Schedule(good, 1);
                service.Schedule(bad, 1);
                // StopOnFail makes a failed scheduled run pause the report's trigger and disable
                // it.
                app.Execute("UPDATE CONFIG SET config_value = '1' WHERE config_item = 'StopOnFail'");
                app.Start();
                var grid = app.Member<GridView>("gridView1");

                // TriggerJob runs each job at once, regardless of its far-off cron schedule.
                service.Scheduler.TriggerJob(new JobKey(good.ToString(), "Reports")).Wait();
                service.Scheduler.TriggerJob(new JobKey(bad.ToString(), "Reports")).Wait();
                // Status reaches the window from the service rather than from a grid reload, so
                // the test polls until both rows show their result.
                app.WaitFor(() => "SUCCESS".Equals(grid.GetRowCellValue(0, "Status")) && "FAILED".Equals(grid.GetRowCellValue(1, "Status")));
                // The pause after the failure happens asynchronously, so it is awaited separately.
                app.WaitFor(() => service.State(bad) == TriggerState.Paused);

                Assert.NotEqual(DBNull.Value, grid.GetRowCellValue(0, "report_last_run"));
                Assert.Equal(true, grid.GetRowCellValue(0, "IsEnabled"));
                // The failed report is disabled in the grid and in the database, while the good
                // one stays enabled and running.
                Assert.Equal(false, grid.GetRowCellValue(1, "IsEnabled"));
                Assert.Equal(0, app.Scalar("SELECT report_allow_export FROM REPORT WHERE report_id = @p0", bad));
                Assert.Equal(1, app.Scalar("SELECT report_allow_export FROM REPORT WHERE report_id = @p0", good));
                Assert.StartsWith("FAILED: ", (string)grid.GetRowCellValue(1, "status_text"));
                Assert.Equal("FAILED", app.Scalar("SELECT report_last_status FROM REPORT WHERE report_id = @p0", bad));
                // The failure text shown in the grid is the same text stored in the database.
                Assert.Equal(grid.GetRowCellValue(1, "status_text"), app.Scalar("SELECT report_last_status_text FROM REPORT WHERE report_id = @p0", bad));
                Assert.Equal(TriggerState.Normal, service.State(good));
                File.Delete(output);
            }
        }

        [Fact]
        public void OptionItemsPersistAndTakeEffectAtTheNextStart()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                app.Start();
                // Each of these options starts off, so one click on each turns it on.
                string[] items = { "sendToTrayOnStartToolStripMenuItem", "useParametersForViewToolStripMenuItem", "askBeforeEmailSendToolStripMenuItem", "printReportOnExportToolStripMenuItem", "turnOffScheduleOnFailToolStripMenuItem", "confirmParametersOnExportToolStripMenuItem" };
                foreach (string item in items)
                {
                    Click(app, item);
                }

                // Values follow the key order: TrayOnStart is stored as "True" and the others as
                // "1".
                Assert.Equal("True,1,1,1,1,1", string.Join(",", new[] { "TrayOnStart", "ViewParams", "EmailAsk", "PrintOnExport", "StopOnFail", "AllowBlankParams" }.Select(key => app.Scalar("SELECT config_value FROM CONFIG WHERE config_item = @p0", key))));
                // Restart returns the new window, and starting in the tray takes effect
                // asynchronously, hence the wait on ShowInTaskbar.
                frmMain form = app.Restart();
                app.WaitFor(() => !form.ShowInTaskbar);
                Assert.All(items, item => Assert.True(app.Member<ToolStripMenuItem>(item).Checked, item));
                Assert.False(form.ShowInTaskbar);
                Assert.True(app.Member<NotifyIcon>("notifyIcon").Visible);

                // Clicking an option again turns it off and stores "0" right away.
                Click(app, "printReportOnExportToolStripMenuItem");
                Assert.Equal("0", app.Scalar("SELECT config_value FROM CONFIG WHERE config_item = 'PrintOnExport'"));
            }
        }

        [Fact]
        public void TrayHidesAndShowsTheWindowAndDeliveryModeSwapsItsImage()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                frmMain form = app.Start();
                var notifyIcon = app.Member<NotifyIcon>("notifyIcon");
                var deliveryMode = app.Member<ToolStripButton>("tsbDeliveryMode");

                // Minimizing needs a window manager, which Xvfb lacks: the window's state is not checked.
                Click(app, "tsbToTray");
                Assert.False(form.ShowInTaskbar);
                Assert.True(notifyIcon.Visible);
                Click(app, "notifyIconShow");
                Assert.True(form.ShowInTaskbar, "show");
                Click(app, "tsbToTray");
                // OnDoubleClick is protected, so it is reached through reflection to stand in for
                // a double click on the tray icon.
                typeof(NotifyIcon).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(notifyIcon, new object[] { EventArgs.Empty });
                Assert.True(form.ShowInTaskbar, "double click");
                // A double click also returns the window to its normal state, not only to the
                // taskbar.
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                Assert.Empty(app.Messages);

                // The button starts checked; each click flips it and sets the image of the new state.
                Image before = deliveryMode.Image;
                deliveryMode.PerformClick();
                Assert.False(deliveryMode.Checked);
                // NotSame checks that a different Image object was assigned, not that the pixels
                // differ.
                Assert.NotSame(before, deliveryMode.Image);
                before = deliveryMode.Image;
                deliveryMode.PerformClick();
                Assert.True(deliveryMode.Checked);
                Assert.NotSame(before, deliveryMode.Image);
            }
        }

        [Fact]
        public void MailSettingsLoadFromAndSaveToConfig()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                // The stored settings become the dialog's initial field values, with "1" and "0"
                // shown as checked and unchecked.
                foreach (var setting in new[] { ("SMTP_Server", "mail.example.com"), ("SMTP_Port", "25"), ("SMTP_SSL", "1"), ("SMTP_HTML", "0"), ("SMTP_Username", "desk"), ("SMTP_Password", "old") })
                {
                    app.Execute("UPDATE CONFIG SET config_value = @p0 WHERE config_item = @p1", setting.Item2, setting.Item1);
                }
                app.Start();
                string loaded = null;
                app.Dialog = dialog =>
                {
                    // The handler first records what the dialog loaded, in the order server, port,
                    // username, password, SSL, HTML, then edits and saves.
                    loaded = string.Join(",", new[] { "txtServer", "txtPort", "txtUsername", "txtPassword" }.Select(name => Find<TextBox>(dialog, name).Text)) + "," + Find<CheckBox>(dialog, "cbSSL").Checked + "," + Find<CheckBox>(dialog, "cbHTML").Checked;
                    Find<TextBox>(dialog, "txtServer").Text = "smtp.example.org";
                    Find<TextBox>(dialog, "txtPort").Text = "587";
                    Find<CheckBox>(dialog, "cbSSL").Checked = false;
                    Find<CheckBox>(dialog, "cbHTML").Checked = true;
                    Find<TextBox>(dialog, "txtPassword").Text = "new";
                    Find<Button>(dialog, "btnSave").PerformClick();
                };

                Click(app, "tsbConfigureEmail");

                Assert.Equal("mail.example.com,25,desk,old,True,False", loaded);
                // Saving stores the checkboxes as "0" and "1"; the username, left alone, keeps its
                // old value.
                Assert.Equal("smtp.example.org,587,0,1,desk,new", string.Join(",", new[] { "SMTP_Server", "SMTP_Port", "SMTP_SSL", "SMTP_HTML", "SMTP_Username", "SMTP_Password" }.Select(key => app.Scalar("SELECT config_value FROM CONFIG WHERE config_item = @p0", key))));

                // Close discards the edits.
                app.Dialog = dialog =>
                {
                    Find<TextBox>(dialog, "txtServer").Text = "discarded.example.org";
                    Find<Button>(dialog, "btnClose").PerformClick();
                };
                Click(app, "tsbConfigureEmail");
                Assert.Equal("smtp.example.org", app.Scalar("SELECT config_value FROM CONFIG WHERE config_item = 'SMTP_Server'"));
            }
        }

        [Fact]
        public void FileServersAreAddedChangedAndRemoved()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                app.Start();
                app.Dialog = dialog =>
                {
                    // btnNew clears the form, so each save inserts a new server instead of
                    // changing the selected one.
                    Action<string, string, string, string> save = (name, protocol, host, port) =>
                    {
                        Find<Button>(dialog, "btnNew").PerformClick();
                        Find<TextBox>(dialog, "txtName").Text = name;
                        Find<ComboBox>(dialog, "cbProtocol").SelectedItem = protocol;
                        Find<TextBox>(dialog, "txtHost").Text = host;
                        Find<TextBox>(dialog, "txtPort").Text = port;
                        Find<TextBox>(dialog, "txtFolderName").Text = "out-[yyyy]";
                        Find<TextBox>(dialog, "txtUsername").Text = "delivery";
                        Find<TextBox>(dialog, "txtPassword").Text = "secret";
                        Find<Button>(dialog, "btnSave").PerformClick();
                    };
                    save("Office FTP", "FTP", "ftp.example.com", "21");
                    save("Office SFTP", "SFTP", "sftp.example.com", "22");
                    save("Old", "FTP", "old.example.com", "21");
                    var servers = Find<ListBox>(dialog, "lbServers");
                    // Selecting a saved server and saving again updates that row; the count of two
                    // after deleting a third shows no row was added.
                    servers.SelectedIndex = 0;
                    Find<TextBox>(dialog, "txtHost").Text = "files.example.com";
                    Find<Button>(dialog, "btnSave").PerformClick();
                    // Index 2 is the third saved server, "Old", and deleting it asks for
                    // confirmation first.
                    servers.SelectedIndex = 2;
                    Find<Button>(dialog, "btnDelete").PerformClick();
                    // Closing the dialog lets the click on tsbFTP return so the stored rows can be
                    // checked.
                    dialog.Close();
                };

                Click(app, "tsbFTP");

                Assert.Equal(new[] { "Are you sure you want to delete the \"Old\" server?" }, app.Messages);
                Assert.Equal(2, (int)app.Scalar("SELECT COUNT(*) FROM FILE_SERVER"));
                Assert.Equal("files.example.com", app.Scalar("SELECT file_server_host FROM FILE_SERVER WHERE file_server_name = 'Office FTP'"));
                // Protocol, port, folder pattern and credentials are stored as typed.
                Assert.Equal("SFTP,22,out-[yyyy],delivery,secret", string.Join(",", new[] { "file_server_protocol", "file_server_port", "file_server_foldername", "file_server_username", "file_server_password" }.Select(column => app.Scalar("SELECT " + column + " FROM FILE_SERVER WHERE file_server_name = 'Office SFTP'"))));
            }
        }

        [Fact]
        public void BackupCopiesTheDatabaseAndRestoreBringsItBack()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                SalesReport("North");
                app.Start();
                string backupFolder = Path.Combine(DesktopApp.Folder, "backups");
                // Files already in the folder are noted, so the single new file can be picked out
                // as the backup this test made.
                string[] before = Directory.Exists(backupFolder) ? Directory.GetFiles(backupFolder) : new string[0];
                string backup = null;
                string restored = null;
                app.Dialog = dialog =>
                {
                    // Backup and restore both run inside this dialog. Restoring opens a file
                    // chooser, which the else branch answers with the backup's path.
                    if (dialog is frmBackupRestore)
                    {
                        Find<Button>(dialog, "btnBackup").PerformClick();
                        backup = Directory.GetFiles(backupFolder).Except(before).Single();
                        // Reports are deleted between the backup and the restore, so the report
                        // found afterwards can only have come from the restored file.
                        app.Execute("DELETE FROM REPORT");
                        Find<Button>(dialog, "btnRestore").PerformClick();
                        restored = Find<Label>(dialog, "lblBackup").Text;
                        dialog.Close();
                    }
                    else
                    {
                        ChooseFile(dialog, backup);
                    }
                };

                try
                {
                    Click(app, "backupRestoreToolStripMenuItem");

                    // The backup's name is crystaldb followed by a dotted date-and-time stamp,
                    // with the .sdf extension.
                    Assert.Matches(@"crystaldb\d{4}\.\d\d\.\d\d\.\d\d\.\d\d\.\d\d\.sdf$", backup);
                    Assert.Equal("File has been restored.", restored);
                    Assert.Equal("Sales", app.Scalar("SELECT report_name FROM REPORT"));
                    Assert.Empty(app.Messages);
                }
                finally
                {
                    // A backup is removed only if one was found, even when an assertion fails.
                    if (backup != null)
                    {
                        File.Delete(backup);
                    }
                }
            }
        }

        [Fact]
        public void RegisterRefusesAWrongKeyWithItsMessage()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                app.Start();
                bool stayedOpen = false;
                app.Dialog = dialog =>
                {
                    Find<TextBox>(dialog, "txtName").Text = "Test User";
                    Find<TextBox>(dialog, "txtKey").Text = "ABCD-EFGH";
                    Find<Button>(dialog, "btnRegister").PerformClick();
                    // A dialog still visible after a wrong key shows that registering failed
                    // without closing it.
                    stayedOpen = dialog.Visible;
                    Find<Button>(dialog, "btnCancel").PerformClick();
                };

                Click(app, "registerToolStripMenuItem");

                Assert.Equal(new[] { "The name and key do not match. Please check both and try again." }, app.Messages);
                Assert.True(stayedOpen);
            }
        }

        [Fact]
        public void HelpShowsTheReportRuntimeVersionAndReportMenuTheErrorLog()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                app.Start();

                Click(app, "crystalReportsVersionToolStripMenuItem");
                Click(app, "errorLogToolStripMenuItem");

                // The expected version is the file version of the Crystal Reports engine assembly,
                // and the message must begin with it.
                string engineVersion = FileVersionInfo.GetVersionInfo(typeof(CrystalDecisions.CrystalReports.Engine.ReportDocument).Assembly.Location).FileVersion;
                Assert.StartsWith("Crystal Reports Version: " + engineVersion, Assert.Single(app.Messages));
                // The error log opens without a modal loop, so after the click it is found among
                // the open forms and closed by the test itself.
                frmErrorLog errorLog = Application.OpenForms.OfType<frmErrorLog>().Single();
                Assert.True(errorLog.Visible);
                Assert.NotEmpty(Find<DataGridView>(errorLog, "dataGridView1").Columns);
                errorLog.Close();
            }
        }

        [Fact]
        public void TheGridsColumnLayoutIsKeptForTheNextStart()
        {
            using (var service = new Service())
            using (var app = new DesktopApp())
            {
                SalesReport("North");
                frmMain form = app.Start();
                DataGridViewColumn name = Grid(app).Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "report_name");
                // Any width other than the current one will do, so that the restored width proves
                // the layout was saved.
                int width = name.Width + 37;
                name.Width = width;
                // The user drags the name column's header onto the first column's header.
                Mouse(Grid(app), "OnMouseDown", name);
                Mouse(Grid(app), "OnMouseClick", Shown(Grid(app))[0]);
                string[] order = Shown(Grid(app)).Select(c => c.Name).ToArray();
                Assert.Equal(name.Name, order[0]);
                // The user closes the window; the rest of the shutdown (FormClosed quits the
                // process's message loop) is kept out of the test run.
                form.FormClosing += (sender, e) => e.Cancel = true;
                form.Close();

                // The new window reads the layout saved when the previous one was closed.
                app.Restart();

                Assert.Equal(width, Grid(app).Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "report_name").Width);
                Assert.Equal(order, Shown(Grid(app)).Select(c => c.Name));
            }
        }

        /// <summary>The grid's visible columns, left to right.</summary>
        private static DataGridViewColumn[] Shown(DataGridView grid)
        {
            // DisplayIndex gives the on-screen order; hidden columns are left out.
            return grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToArray();
        }

        /// <summary>A press or a click (Mono's release) of the left button in the middle of the column's header, as the user's.</summary>
        private static void Mouse(DataGridView grid, string handler, DataGridViewColumn column)
        {
            // Row index -1 selects the column's header cell. Its rectangle is in grid coordinates,
            // as the handlers expect.
            Rectangle header = grid.GetCellDisplayRectangle(column.Index, -1, false);
            // The protected Control handler is invoked directly with a point at the header's
            // centre, so no real pointer or window manager is needed.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, header.X + header.Width / 2, header.Y + header.Height / 2, 0) });
        }
    }
}
