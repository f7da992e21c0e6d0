/*
 * Builds test rows and drives single runs of the service's job. Insert writes a parameterized
 * INSERT from column/value pairs and reads back the new identity, and SalesReport, Destination and
 * Option layer REPORT, PARAMETER, EXPORT_DIRECTORY and EXPORT_OPTION rows on top of it. RunReport
 * takes the default Quartz scheduler, schedules a one-off CrystalDeliveryProcess job for a report
 * id, and blocks on a job listener until the job ends or 60 seconds pass. OpenHandles counts this
 * process's descriptors open on a path, OnOwnThread isolates WCF work on a throwaway thread, and
 * LoopbackSmtpServer collects the DATA text of one SMTP session.
 */
using System;
using System.Collections.Specialized;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CrystalDeliveryService;
using Quartz;
using Quartz.Impl;

namespace CrystalDelivery.Tests
{
    /// <summary>What the service tests share: rows for the test database and runs of the service's job.</summary>
    internal static class ServiceTestHelpers
    {
        /// <summary>
        /// The path is resolved against the test binaries' base directory, so the sample definition
        /// has to sit in a Reports folder next to them.
        /// </summary>
        public static string SampleReport => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Sales.xml");

        /// <summary>Inserts a row with the given column values and returns its identity.</summary>
        public static int Insert(string table, params (string Column, object Value)[] columns)
        {
            using (var connection = new SqlCeConnection(TestDatabase.ConnectionString))
            {
                connection.Open();
                // Table and column names go into the SQL text as given. Values are bound as
                // parameters named after their columns; for example, report_id is bound as
                // @report_id.
                var command = new SqlCeCommand("INSERT INTO " + table + " (" + string.Join(", ", Array.ConvertAll(columns, c => c.Column)) + ") VALUES (" + string.Join(", ", Array.ConvertAll(columns, c => "@" + c.Column)) + ")", connection);
                foreach (var column in columns)
                {
                    command.Parameters.AddWithValue("@" + column.Column, column.Value);
                }
                command.ExecuteNonQuery();
                // The same command and connection run SELECT @@IDENTITY, which gives the identity
                // made on this connection by the insert just run. Clearing the parameters first
                // leaves the second statement with nothing bound.
                command.CommandText = "SELECT @@IDENTITY";
                command.Parameters.Clear();
                // ExecuteScalar returns the identity as a numeric object, so it is converted to
                // int.
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>A report of the sample definition whose Region parameter gets the value given.</summary>
        public static int SalesReport(string region)
        {
            // report_allow_export is 1. The single Region parameter is a discrete string value,
            // and callers pass either a literal such as North or a placeholder such as [d:Code] or
            // [batch].
            int reportId = Insert("REPORT", ("report_name", "Sales"), ("report_source_file", SampleReport), ("report_allow_export", 1), ("report_suppress_blank_file", 0), ("report_suppress_blank_email", 0));
            Insert("PARAMETER", ("report_id", reportId), ("parameter_source", "ReportParameter"), ("parameter_type", "DiscreteValue"), ("parameter_value_type", "StringField"), ("parameter_name", "Region"), ("parameter_value1", region), ("parameter_value2", ""), ("parameter_optional", 0), ("parameter_allow_multiple", 0), ("parameter_report_name", ""));
            return reportId;
        }

        /// <summary>
        /// A null fileServerId is stored as DBNull, so the destination has no file server. Email is
        /// off unless allowEmail is passed as 1.
        /// </summary>
        public static int Destination(int reportId, string path, string fileType, int allowEmail = 0, object fileServerId = null)
        {
            return Insert("EXPORT_DIRECTORY", ("report_id", reportId), ("export_directory_path", path), ("export_allow_email", allowEmail), ("export_file_type", fileType), ("file_server_id", fileServerId ?? DBNull.Value));
        }

        /// <summary>
        /// Ties the option to both the report and one destination row. type names the format, as in
        /// PDF with the item PDFPassword.
        /// </summary>
        public static void Option(int reportId, int directoryId, string type, string item, string value)
        {
            Insert("EXPORT_OPTION", ("report_id", reportId), ("export_directory_id", directoryId), ("export_option_type", type), ("export_option_item", item), ("export_option_value", value));
        }

        /// <summary>How many open files of the test process are the file at the path.</summary>
        public static int OpenHandles(string path)
        {
            // find lists the /proc/<pid>/fd links whose target equals the path, one line per
            // match. This needs Linux procfs and the exact path the file was opened by.
            using (Process find = Process.Start(new ProcessStartInfo("/usr/bin/find", "/proc/" + Process.GetCurrentProcess().Id + "/fd -lname \"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Counting the non-empty lines gives the number of matches, and no output gives 0.
                return find.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
        }

        /// <summary>
        /// Runs the action on a thread of its own. Mono's WCF leaves an ambient transaction on the
        /// thread that opens a service host or a client channel, and SQLite connections opened later
        /// on that thread would enlist in it and never commit.
        /// </summary>
        public static void OnOwnThread(Action action)
        {
            Exception failure = null;
            // Each call uses a fresh thread, so any ambient state the action leaves behind goes
            // away with that thread.
            var thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // The exception is kept rather than let out, because an unhandled exception on
                    // a plain thread ends the whole process instead of failing one test.
                    failure = ex;
                }
            });
            thread.Start();
            // Join makes the call synchronous and makes the thread's write to failure visible
            // here.
            thread.Join();
            if (failure != null)
            {
                // The original exception is rethrown with its original stack trace, so an
                // assertion that fails inside the action shows up as itself.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>The scheduler the service builds and looks up ("QuartzScheduler"), started.</summary>
        public static IScheduler Scheduler()
        {
            // An empty property collection gives the factory's default settings. Result and Wait
            // make Quartz's task-based calls block.
            IScheduler scheduler = new StdSchedulerFactory(new NameValueCollection()).GetScheduler().Result;
            scheduler.Start().Wait();
            return scheduler;
        }

        /// <summary>Runs the service's job for the report once, now, and waits until it is done.</summary>
        public static void RunReport(int reportId)
        {
            IScheduler scheduler = Scheduler();
            // A new GUID name keeps repeated runs of the same report from clashing on the job key.
            // The report id and an empty cron format travel as job data.
            IJobDetail job = JobBuilder.Create<CrystalDeliveryProcess>().WithIdentity(Guid.NewGuid().ToString(), "ServiceTests").UsingJobData("jobReportID", reportId).UsingJobData("jobReportCronFormat", "").Build();
            var listener = new JobDoneListener();
            // The listener matches this job's key only, so other jobs on the shared scheduler do
            // not release the wait.
            scheduler.ListenerManager.AddJobListener(listener, Quartz.Impl.Matchers.KeyMatcher<JobKey>.KeyEquals(job.Key));
            try
            {
                // A StartNow trigger with no repeat fires the job once, immediately.
                scheduler.ScheduleJob(job, TriggerBuilder.Create().StartNow().Build()).Wait();
                // A job that throws still ends the wait, because JobWasExecuted is called either
                // way. If no signal comes within 60 seconds, the wait becomes a TimeoutException.
                if (!listener.Done.Wait(TimeSpan.FromSeconds(60)))
                {
                    throw new TimeoutException("The report job did not finish.");
                }
            }
            finally
            {
                // The listener is removed whatever the outcome, so the shared scheduler does not
                // keep this run's listener afterwards.
                scheduler.ListenerManager.RemoveJobListener(listener.Name);
            }
        }

        private sealed class JobDoneListener : IJobListener
        {
            /// <summary>
            /// Set once when the job ends and never reset, since each run builds its own listener.
            /// </summary>
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            public string Name => "ServiceTests";

            public Task JobToBeExecuted(IJobExecutionContext context, CancellationToken cancellationToken = default) => Task.CompletedTask;

            public Task JobExecutionVetoed(IJobExecutionContext context, CancellationToken cancellationToken = default) => Task.CompletedTask;

            public Task JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, CancellationToken cancellationToken = default)
            {
                // jobException is not looked at, so success and failure both release the waiter.
                Done.Set();
                return Task.CompletedTask;
            }
        }
    }

    /// <summary>An SMTP server on loopback that takes one message and gives its text.</summary>
    internal sealed class LoopbackSmtpServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port, which Port reads back after Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public LoopbackSmtpServer()
        {
            listener.Start();
            // The receive loop starts on the thread pool at construction, while the listener is
            // already accepting. Message completes when that one session ends.
            Message = Task.Run(() => Receive());
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public Task<string> Message { get; }

        private string Receive()
        {
            // Only one client is accepted. A later connection is never served.
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // AutoFlush sends each reply at once, and the CRLF line endings match SMTP's line
                // format.
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                var message = new StringBuilder();
                // The greeting goes first, because an SMTP client waits for a 220 before sending
                // any command.
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are matched by prefix, ignoring case. Anything other than DATA or
                    // QUIT, such as EHLO, MAIL FROM or RCPT TO, gets a plain 250.
                    string command = line.ToUpperInvariant();
                    if (command.StartsWith("DATA"))
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        // Lines are gathered until the lone dot that ends the data. A dot-stuffed
                        // line is kept as sent, with its extra leading dot.
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            message.AppendLine(line);
                        }
                        writer.WriteLine("250 Queued");
                    }
                    else if (command.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 Bye");
                        // Leaving the loop closes the connection and completes Message with the
                        // text gathered. A client that hangs up without QUIT ends the loop too,
                        // through the null read.
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 OK");
                    }
                }
                return message.ToString();
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes a still-pending AcceptTcpClient throw, which faults
            // Message if no client ever connected.
            listener.Stop();
        }
    }
}
