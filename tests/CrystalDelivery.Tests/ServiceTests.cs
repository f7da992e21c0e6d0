/*
 * Exercises the scheduling service end to end against a fresh test database in each test. Rows are
 * seeded through ServiceTestHelpers, the CrystalDeliveryProcess job runs once through RunReport or
 * is triggered through a WCF host, and the results are checked on disk, in an SMTP message, on a
 * local FTP server and in the REPORT table. Several tests start outside processes (find, python3
 * for MIME parsing, pyftpdlib) and use Linux paths. FreePort and WaitForPort support the network
 * tests, and StatusCallback turns the service's status callbacks into a queue the WCF test reads.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using CrystalDeliveryService;
using PdfSharp.Pdf.IO;
using Quartz;
using Xunit;
using static CrystalDelivery.Tests.ServiceTestHelpers;

namespace CrystalDelivery.Tests
{
    /// <summary>The scheduling service: its scheduled run of a report and its WCF operations.</summary>
    [Collection("Database")]
    public class ServiceTests
    {
        [Fact]
        public void RunExportsEveryDestinationAndRecordsTheLastRun()
        {
            using (var db = new TestDatabase())
            {
                int reportId = SalesReport("North");
                // Adds a second, optional range parameter. The assertions below expect Start of
                // Month:-1 and End of Month:-1 to resolve to the first and last day of the
                // previous month.
                Insert("PARAMETER", ("report_id", reportId), ("parameter_type", "RangeValue"), ("parameter_name", "Period"), ("parameter_value1", "Start of Month:-1"), ("parameter_value2", "End of Month:-1"), ("parameter_optional", 1), ("parameter_allow_multiple", 0), ("parameter_report_name", ""));
                int pdf = Destination(reportId, Path.Combine(db.Folder, "sales.pdf"), "PDF");
                Option(reportId, pdf, "PDF", "PDFPassword", "owner");
                // Two passwords are set, and the assertions below expect the file to open only
                // when given the user password.
                Option(reportId, pdf, "PDF", "PDFUserPassword", "secret");
                // No file type: the extension decides.
                int csv = Destination(reportId, Path.Combine(db.Folder, "sales-[yyyy].csv"), "");
                // These options make ' the quote character and ; the field separator, as the
                // expected header line below shows.
                Option(reportId, csv, "CSV", "CSVDelimeter", "'");
                Option(reportId, csv, "CSV", "CSVSeparator", ";");
                Destination(reportId, Path.Combine(db.Folder, "sales.html"), "HTML40");

                RunReport(reportId);

                string pdfFile = Path.Combine(db.Folder, "sales.pdf");
                // Opening without a password has to fail, which shows the export is encrypted.
                // With the user password it opens and has one page.
                Assert.Throws<PdfReaderException>(() => PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import));
                Assert.Equal(1, PdfReader.Open(pdfFile, "secret", PdfDocumentOpenMode.Import).PageCount);
                // [yyyy] in the destination path is expected to become the current year's four
                // digits.
                string[] lines = File.ReadAllLines(Path.Combine(db.Folder, "sales-" + DateTime.Now.Year + ".csv"));
                Assert.Equal("'Customer';'Orders';'Total';'Region';'Period'", lines[0]);
                DateTime lastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                // Worked case: for a run in mid-March, lastMonth is 1 February, and the range ends
                // on the last day of February. Both dates are written yyyy-MM-dd and joined by "
                // .. ".
                Assert.Equal("'Alpha';'3';'120.50';'North';'" + lastMonth.ToString("yyyy-MM-dd") + " .. " + lastMonth.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + "'", lines[1]);
                Assert.Contains("<pre>Sales by region", File.ReadAllText(Path.Combine(db.Folder, "sales.html")));
                // A value in report_last_run shows the successful run was recorded.
                Assert.NotEqual(DBNull.Value, db.Scalar("SELECT report_last_run FROM REPORT WHERE report_id = @p0", reportId));

                // A run that fails, its report file gone, keeps no database connection open.
                db.Execute("UPDATE REPORT SET report_source_file = @p0 WHERE report_id = @p1", Path.Combine(db.Folder, "gone.xml"), reportId);
                // This run fails on the missing file, but RunReport still returns, because the
                // listener is released on failure too.
                RunReport(reportId);
                Assert.Equal(0, OpenHandles(Path.Combine(db.Folder, "crystaldb.sdf")));
            }
        }

        [Fact]
        public void RunMailsTheFilesOfDestinationsThatAllowEmail()
        {
            using (var db = new TestDatabase())
            using (var smtp = new LoopbackSmtpServer())
            {
                int reportId = SalesReport("North");
                // Only this destination allows email, so mailed.csv is the one attachment expected
                // and kept.txt must not appear in the message.
                Destination(reportId, Path.Combine(db.Folder, "mailed.csv"), "CSV", allowEmail: 1);
                Destination(reportId, Path.Combine(db.Folder, "kept.txt"), "TXT", allowEmail: 0);
                // The EMAIL row supplies the subject and recipient. Its HTML message is expected
                // both as the HTML body and as tag-free plain text.
                Insert("EMAIL", ("report_id", reportId), ("email_name", "Sales"), ("email_from", "service@example.com"), ("email_to", "ops@example.com"), ("email_cc", ""), ("email_bcc", ""), ("email_subject", "Sales report"), ("email_message", "<p>Attached.</p>"));
                db.Execute("UPDATE CONFIG SET config_value = @p0 WHERE config_item = @p1", "127.0.0.1", "SMTP_Server");
                // The SMTP server and port are read from CONFIG, and here they point at the
                // loopback server's random port.
                db.Execute("UPDATE CONFIG SET config_value = @p0 WHERE config_item = @p1", smtp.Port.ToString(), "SMTP_Port");

                RunReport(reportId);

                // Waits up to 30 seconds for the SMTP session to end. The result is the raw DATA
                // text the client sent.
                Assert.True(smtp.Message.Wait(TimeSpan.FromSeconds(30)));
                string message = smtp.Message.Result;
                Assert.Contains("Subject: Sales report", message);
                Assert.Contains("ops@example.com", message);
                Assert.Contains("mailed.csv", message);
                Assert.DoesNotContain("kept.txt", message);
                // A MIME parser finds the HTML body, its plain-text alternative and the attachment.
                using (Process parser = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-c \"import sys, email.policy; m = email.message_from_string(sys.stdin.read(), policy=email.policy.default); print('|'.join([m.get_body(('html',)).get_content().strip(), m.get_body(('plain',)).get_content().strip()] + [a.get_filename() for a in m.iter_attachments()]))\"") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }))
                {
                    // The message goes in on stdin, which is closed so the script's read()
                    // returns. The script prints the HTML body, the plain body and the attachment
                    // names, joined by |.
                    parser.StandardInput.Write(message);
                    parser.StandardInput.Close();
                    Assert.Equal("<p>Attached.</p>|Attached.|mailed.csv", parser.StandardOutput.ReadToEnd().Trim());
                }
            }
        }

        [Fact]
        public void RowPassExportsOneFilePerOdbcRowAndBatchPassOnePerBatchValue()
        {
            using (var db = new TestDatabase())
            {
                string odbcIni = Path.Combine(db.Folder, "odbc.ini");
                // Defines the DSN CrystalDeliveryTests on a SQLite file in the test folder. Every
                // query below selects literals, so the file needs no tables.
                File.WriteAllText(odbcIni, "[CrystalDeliveryTests]\nDriver=SQLite3\nDatabase=" + Path.Combine(db.Folder, "rows.db") + "\n");
                // ODBCINI affects the whole process, so it is cleared in the finally below even if
                // a run throws.
                Environment.SetEnvironmentVariable("ODBCINI", odbcIni);

                // [d:Code] takes the Code column from each data-source row. The query returns
                // North and South, so two runs are expected.
                int rowReport = SalesReport("[d:Code]");
                Insert("DATA", ("report_id", rowReport), ("data_dsn_datasource", "CrystalDeliveryTests"), ("data_dsn_username", ""), ("data_dsn_password", ""), ("data_dsn_query", "SELECT 'North' AS Code UNION ALL SELECT 'South' AS Code"));
                // [d-Code] in the path is filled from the same row, which gives row-North.csv and
                // row-South.csv.
                Destination(rowReport, Path.Combine(db.Folder, "row-[d-Code].csv"), "CSV");

                // A range with a placeholder at one end only takes the other end as stored.
                var rangeReports = new[] { (SalesReport("North"), "[d:Since]", "2024-01-31", "range-start.csv"), (SalesReport("North"), "2024-01-01", "[d:Until]", "range-end.csv") };
                // Each tuple holds a report id, the range start, the range end and the output file
                // name.
                foreach (var range in rangeReports)
                {
                    Insert("PARAMETER", ("report_id", range.Item1), ("parameter_type", "RangeValue"), ("parameter_name", "Period"), ("parameter_value1", range.Item2), ("parameter_value2", range.Item3), ("parameter_optional", 1), ("parameter_allow_multiple", 0), ("parameter_report_name", ""));
                    // The query's single row supplies both Since and Until. Whichever end is a
                    // placeholder therefore resolves to the value the other report stores
                    // literally, so both files should end with the same period.
                    Insert("DATA", ("report_id", range.Item1), ("data_dsn_datasource", "CrystalDeliveryTests"), ("data_dsn_username", ""), ("data_dsn_password", ""), ("data_dsn_query", "SELECT '2024-01-01' AS Since, '2024-01-31' AS Until"));
                    Destination(range.Item1, Path.Combine(db.Folder, range.Item4), "CSV");
                }

                int batchReport = SalesReport("[batch]");
                // SalesReport inserts exactly one PARAMETER row, so this lookup returns the Region
                // parameter's id.
                int parameterId = Convert.ToInt32(db.Scalar("SELECT parameter_id FROM PARAMETER WHERE report_id = @p0", batchReport));
                // East and West are flagged as batch values. Elsewhere, with an empty flag, is
                // expected to get no file of its own, as the file list below shows.
                foreach (var value in new[] { ("East", "yes"), ("West", "yes"), ("Elsewhere", "") })
                {
                    Insert("PARAMETER_DEFAULT", ("parameter_id", parameterId), ("report_id", batchReport), ("parameter_default_value", value.Item1), ("parameter_default_batch", value.Item2));
                }
                // [batch] in the path takes each batch value, which gives batch-East.csv and
                // batch-West.csv.
                Destination(batchReport, Path.Combine(db.Folder, "batch-[batch].csv"), "CSV");

                try
                {
                    RunReport(rowReport);
                    RunReport(batchReport);
                    foreach (var range in rangeReports)
                    {
                        RunReport(range.Item1);
                    }
                }
                finally
                {
                    Environment.SetEnvironmentVariable("ODBCINI", null);
                }

                // The runs leave no connection to the data source open.
                Assert.Equal(0, OpenHandles(Path.Combine(db.Folder, "rows.db")));
                // The names are sorted so the check does not depend on directory order. Exactly
                // six files means nothing was exported for Elsewhere and no placeholder was left
                // unresolved.
                var files = Directory.GetFiles(db.Folder, "*.csv").Select(Path.GetFileName).OrderBy(f => f);
                Assert.Equal(new[] { "batch-East.csv", "batch-West.csv", "range-end.csv", "range-start.csv", "row-North.csv", "row-South.csv" }, files);
                foreach (var range in rangeReports)
                {
                    Assert.EndsWith(",North,2024-01-01 .. 2024-01-31", File.ReadAllLines(Path.Combine(db.Folder, range.Item4))[1]);
                }
                // The row and batch reports set no Period parameter, so their rows end with (no
                // value). Checking the second file of each pass shows the placeholder took the
                // later value.
                Assert.EndsWith(",South,(no value)", File.ReadAllLines(Path.Combine(db.Folder, "row-South.csv"))[1]);
                Assert.EndsWith(",West,(no value)", File.ReadAllLines(Path.Combine(db.Folder, "batch-West.csv"))[1]);
            }
        }

        [Fact]
        public void ClientSchedulesEnablesAndRemovesAJobAndHearsItsRun()
        {
            using (var db = new TestDatabase())
            {
                int reportId = SalesReport("North");
                Destination(reportId, Path.Combine(db.Folder, "sales.txt"), "TXT");
                // The test holds the shared scheduler itself, so it can read trigger states and
                // fire the job directly.
                IScheduler scheduler = Scheduler();
                // The service is expected to name the job after the report id and the trigger
                // trigger_<id>, both in the Reports group.
                var triggerKey = new TriggerKey("trigger_" + reportId, "Reports");
                // Each client gets its own queue, so statuses heard by the second client cannot be
                // mistaken for the first client's.
                var statuses = new BlockingCollection<string>();
                var laterStatuses = new BlockingCollection<string>();
                string address = "net.tcp://localhost:" + FreePort() + "/CrystalDeliveryService";
                // The host and both clients live inside OnOwnThread. The database reads after it
                // therefore run on a thread that never opened WCF objects.
                OnOwnThread(() =>
                {
                    var host = new ServiceHost(typeof(CrystalDeliveryProcess));
                    host.AddServiceEndpoint(typeof(ICrystalDeliveryProcess), new NetTcpBinding(SecurityMode.None), address);
                    host.Open();
                    // Each duplex factory carries its own callback object. Two are prepared up
                    // front, one for each client that connects in turn.
                    var factory = new DuplexChannelFactory<ICrystalDeliveryProcess>(new InstanceContext(new StatusCallback(statuses)), new NetTcpBinding(SecurityMode.None), address);
                    var laterFactory = new DuplexChannelFactory<ICrystalDeliveryProcess>(new InstanceContext(new StatusCallback(laterStatuses)), new NetTcpBinding(SecurityMode.None), address);
                    // Fires the job now and expects RUNNING and then SUCCESS for this report on
                    // the given queue, each within 60 seconds.
                    Action<BlockingCollection<string>> hearsARun = heard =>
                    {
                        scheduler.TriggerJob(new JobKey(reportId.ToString(), "Reports")).Wait();
                        foreach (string next in new[] { reportId + " RUNNING", reportId + " SUCCESS" })
                        {
                            string status;
                            Assert.True(heard.TryTake(out status, TimeSpan.FromSeconds(60)), "no " + next);
                            Assert.Equal(next, status);
                        }
                    };
                    try
                    {
                        ICrystalDeliveryProcess client = factory.CreateChannel();
                        // OpenContract is the first call on each client, and the run statuses are
                        // then expected on that client's queue.
                        client.OpenContract();

                        // The cron expression names a far-future year, so the trigger cannot fire
                        // by itself during the test. A freshly scheduled job is expected to be
                        // Paused until it is enabled.
                        Assert.Equal("SCHEDULED!", client.ServiceRescheduleScheduleJob(reportId, "Sales", "", SampleReport, 1, "0 0 0 1 1 ? 2099"));
                        Assert.Equal(TriggerState.Paused, scheduler.GetTriggerState(triggerKey).Result);
                        // Passing 1 is expected to resume the trigger, moving it from Paused to
                        // Normal.
                        client.ServiceEnableDisableJob(1, reportId);
                        Assert.Equal(TriggerState.Normal, scheduler.GetTriggerState(triggerKey).Result);
                        hearsARun(statuses);

                        // The client goes away: its slot is freed and the next client checks in.
                        factory.Abort();
                        // _callbacks is the service's static callback collection. Waiting up to 30
                        // seconds for it to empty shows the aborted client's entry was dropped.
                        Assert.True(SpinWait.SpinUntil(() => CrystalDeliveryProcess._callbacks.Count == 0, TimeSpan.FromSeconds(30)), "the gone client's callback is kept");
                        client = laterFactory.CreateChannel();
                        client.OpenContract();
                        hearsARun(laterStatuses);

                        // RemoveJob is expected to delete the job itself, not just its trigger, so
                        // CheckExists turns false.
                        client.RemoveJob(reportId);
                        Assert.False(scheduler.CheckExists(new JobKey(reportId.ToString(), "Reports")).Result);
                    }
                    finally
                    {
                        // Aborting every channel and the host and clearing the static callbacks
                        // leaves nothing behind for later tests, even after a failed assertion.
                        factory.Abort();
                        laterFactory.Abort();
                        host.Abort();
                        CrystalDeliveryProcess._callbacks.Clear();
                    }
                });
                // These checks run on the test thread after the WCF thread has finished, and they
                // see the output and the last run of the triggered job.
                Assert.True(File.Exists(Path.Combine(db.Folder, "sales.txt")));
                Assert.NotEqual(DBNull.Value, db.Scalar("SELECT report_last_run FROM REPORT WHERE report_id = @p0", reportId));
            }
        }

        [Fact]
        public void UploadsTheExportToTheDestinationsFtpServer()
        {
            using (var db = new TestDatabase())
            {
                string ftpRoot = Directory.CreateDirectory(Path.Combine(db.Folder, "ftp")).FullName;
                int port = FreePort();
                // pyftpdlib serves ftpRoot on loopback, with write access for the user delivery
                // and password secret.
                using (Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d \"" + ftpRoot + "\" -u delivery -P secret") { UseShellExecute = false, RedirectStandardError = true }))
                {
                    try
                    {
                        // Waits until the port accepts connections before the service is pointed
                        // at it.
                        WaitForPort(port);
                        // [yyyy] in file_server_foldername is expected to become a per-year folder
                        // under the FTP root, such as out- followed by the current year.
                        int serverId = Insert("FILE_SERVER", ("file_server_name", "Loopback"), ("file_server_protocol", "FTP"), ("file_server_host", "127.0.0.1"), ("file_server_port", port.ToString()), ("file_server_directory", "/"), ("file_server_foldername", "out-[yyyy]"), ("file_server_logontype", "Normal"), ("file_server_username", "delivery"), ("file_server_password", "secret"));
                        int reportId = SalesReport("North");
                        Destination(reportId, Path.Combine(db.Folder, "sales.csv"), "CSV", fileServerId: serverId);

                        RunReport(reportId);

                        // The uploaded copy has to have the same text as the local export.
                        Assert.Equal(File.ReadAllText(Path.Combine(db.Folder, "sales.csv")), File.ReadAllText(Path.Combine(ftpRoot, "out-" + DateTime.Now.Year, "sales.csv")));
                    }
                    finally
                    {
                        // Killed in the finally block so the server process does not outlive a
                        // failing test.
                        ftp.Kill();
                    }
                }
            }
        }

        internal static int FreePort()
        {
            // Binding to port 0 lets the OS pick a port. The listener is stopped at once so the
            // caller can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static void WaitForPort(int port)
        {
            // Makes up to 100 attempts, 100 ms apart, so it gives up after about 10 seconds.
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    // A successful connection is closed straight away. Only a failure to connect
                    // is retried.
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("The FTP server did not start.");
        }

        /// <summary>
        /// With no synchronization context and multiple concurrency, callbacks run on WCF's own
        /// threads and can arrive while the test thread is blocked in TryTake.
        /// </summary>
        [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
        private sealed class StatusCallback : ICrystalDeliveryProcessCallback
        {
            private readonly BlockingCollection<string> statuses;

            public StatusCallback(BlockingCollection<string> statuses)
            {
                this.statuses = statuses;
            }

            public void TaskProgress(int percentDone)
            {
            }

            public void OpenContractCallback(string data)
            {
            }

            public void ReportLastRun(int reportID, string datetime)
            {
            }

            public void ReportLastStatus(int reportID, string status, string message)
            {
                // Only ReportLastStatus is recorded, as the id and status joined by a space, for
                // example 5 RUNNING. The other callbacks are ignored.
                statuses.Add(reportID + " " + status);
            }
        }
    }
}
