/*
 * Runs one scheduled Crystal Reports export as a Quartz job and also acts as its job listener,
 * reporting RUNNING, SUCCESS or FAILED to the main form passed in the job's data map. Execute
 * loads the .rpt file and reads its settings, parameters and database logons from a local SQL
 * Server Compact database. It applies them to the report, writes the report to each configured
 * export directory, can upload each file to a file server, and sends print jobs. Parameters whose
 * values hold "[d:...]" or "[batch]" tokens are deferred, and the export is repeated once per ODBC
 * query row or per batch default value, with that value substituted. Exported paths are collected
 * with an email flag, and one email built from the EMAIL and CONFIG tables can carry the flagged
 * files as attachments. The private XExportTo..._RD helpers each write the report to disk in one
 * fixed format.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using MailBee.Mime;
using MailBee.SmtpMail;
using Quartz;

namespace CrystalDelivery {
    /// <summary>
    /// Implements both IJob and IJobListener, so one class performs the export and also receives
    /// Quartz's before, after and vetoed notifications. The listener methods find the form through
    /// the job data map, not through the fields, which only Execute sets.
    /// </summary>
    public class ExportJob : IJob, IJobListener {
        private frmMain frmMain;
        /// <summary>
        /// Set from the job data near the start of Execute and kept in a field so the catch blocks
        /// can put the report name into the error status.
        /// </summary>
        private string reportName;
        /// <summary>
        /// The main form from the "Form" entry of the job data map, assigned near the top of
        /// Execute; both catch blocks use it to show the error, and the general one also records
        /// FAILED through it.
        /// </summary>
        private frmMain form;
        /// <summary>
        /// NLog logger named after this class; every callback logs its progress and errors through
        /// it.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One converter shared by every parameter and path in a run: findDynamicValue resolves
        /// parameter values, and findDynamicText resolves file paths.
        /// </summary>
        private DynamicConvert timeConvert = new DynamicConvert();
        /// <summary>
        /// The log path is the user's roaming application data folder plus "Crystal
        /// Delivery\error.log".
        /// </summary>
        TextWriterTraceListener td = new TextWriterTraceListener(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Crystal Delivery\\error.log");

        // Quartz Job methods
        public string Name => "Crystal Delivery Scheduler";

        // Quartz 3 calls these; each runs the member of the same name below.
        System.Threading.Tasks.Task IJob.Execute(IJobExecutionContext context) { Execute(context); return System.Threading.Tasks.Task.CompletedTask; }
        /// <summary>
        /// The listener callbacks run synchronously and ignore the cancellation token; each returns
        /// an already completed task.
        /// </summary>
        System.Threading.Tasks.Task IJobListener.JobToBeExecuted(IJobExecutionContext context, System.Threading.CancellationToken cancellationToken) { JobToBeExecuted(context); return System.Threading.Tasks.Task.CompletedTask; }
        System.Threading.Tasks.Task IJobListener.JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, System.Threading.CancellationToken cancellationToken) { JobWasExecuted(context, jobException); return System.Threading.Tasks.Task.CompletedTask; }
        System.Threading.Tasks.Task IJobListener.JobExecutionVetoed(IJobExecutionContext context, System.Threading.CancellationToken cancellationToken) { JobExecutionVetoed(context); return System.Threading.Tasks.Task.CompletedTask; }

        /// <summary>
        /// Marks the report RUNNING on the form before Quartz runs the job. Any exception, such as
        /// a missing "Form" entry or a key with no dot, is only logged at Info level and does not
        /// reach Quartz.
        /// </summary>
        public void JobToBeExecuted(IJobExecutionContext context) {
            try {

                Logger.Info("======================ABOUT TO EXECUTE: {0}", context.JobDetail.Key);
                // Quartz formats a job key as group, a dot, then name, so piece [1] is the name: a
                // key shown as "Reports.42" yields "42". This relies on the number coming right
                // after the first dot.
                string[] arrReportIDJob = context.JobDetail.Key.ToString().Split('.');
                int reportIDJob;
                // TryParse sets 0 when the name is not a number, and the status update then
                // targets report id 0.
                int.TryParse(arrReportIDJob[1], out reportIDJob);

                JobDataMap data = context.JobDetail.JobDataMap;
                // The as-cast gives null for anything that is not a frmMain, and the next call
                // then throws into the catch.
                frmMain form = data["Form"] as frmMain;
                form.ReportLastStatus(reportIDJob, "RUNNING", "Job is running");
            }
            catch (Exception ex) {
                Logger.Info("JobToBeExecuted {0}: {1}", context.JobDetail.Key, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Only logs; Execute itself writes the SUCCESS or FAILED status.
        /// </summary>
        public void JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException) {
            Logger.Info("Job was executed for Job ID: {0}", context.JobDetail.Key);
        }

        /// <summary>
        /// Called when a trigger listener vetoes the run. The report is marked FAILED, using the
        /// same key parsing as JobToBeExecuted.
        /// </summary>
        public void JobExecutionVetoed(IJobExecutionContext context) {
            try {
                Logger.Info("Job was vetoed for Job ID: {0}", context.JobDetail.Key);

                string[] arrReportIDJob = context.JobDetail.Key.ToString().Split('.');
                int reportIDJob;
                int.TryParse(arrReportIDJob[1], out reportIDJob);

                JobDataMap data = context.JobDetail.JobDataMap;
                frmMain form = data["Form"] as frmMain;
                form.ReportLastStatus(reportIDJob, "FAILED", "Job has failed");
            }
            catch (Exception ex) {
                Logger.Error("JobExecutionVetoed {0}: {1}", context.JobDetail.Key, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Does the whole run in order: a checkParameters gate, loading and refreshing the report,
        /// reading parameters and logons, the export with static parameters, then the per-row and
        /// batch passes, the email, and the last-run record. The local connection cn stays open
        /// from the first query to the end, and every SqlCe command below shares it. Any exception
        /// ends the run in one of the two catch blocks, and only the general one records FAILED.
        /// </summary>
        public void Execute(IJobExecutionContext context) {
            try {
                Logger.Info("Running Report Job: {0}", context.JobDetail.Key.ToString());

                // Holds export_allow_email of the most recent export directory row; each exported
                // file is paired with the value current when it was added.
                int allowEmail = 0;

                SqlCeConnection cn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                JobDataMap data = context.JobDetail.JobDataMap;

                // The report engine document for this run; it is closed and disposed only on the
                // success path at the end.
                ReportDocument reportDoc = new ReportDocument();

                // These keys must be present in the job's data map; GetInt and GetString read the
                // values stored there.
                int reportID = data.GetInt("jobReportID");
                reportName = data.GetString("jobReportName");
                string reportDescription = data.GetString("jobReportDescription");
                string reportSourceFile = data.GetString("jobReportSourceFile");
                int reportAllowExport = data.GetInt("jobReportAllowExport");
                string reportCronFormat = data.GetString("jobReportCronFormat");

                // form and jobForm both refer to the same object from the data map; the field copy
                // is the one the catch blocks use.
                form = data["Form"] as frmMain;
                frmMain jobForm = data["Form"] as frmMain;
                // Progress text on the form carries the true flag; the flag is false only when the
                // status is cleared at the end.
                form.setExportStatus(reportName + ": Loading Report", true);

                // When checkParameters returns false, nothing else runs: the database is never
                // opened, the status text set above stays, and neither SUCCESS nor FAILED is
                // recorded.
                if (form.checkParameters(reportID, "Unable to Export Report", false, false)) {
                    reportDoc.Load(reportSourceFile);

                    // Opened only after the report file has loaded, so a bad source path fails
                    // before any database work.
                    cn.Open();
                    // TOP (1) keeps at most one row. With no REPORT row, both suppress flags keep
                    // their 0 default, so blank output is not suppressed.
                    string reportQuery = $"SELECT TOP (1) * FROM REPORT WHERE report_id=@reportID";
                    SqlCeCommand cmdReport = new SqlCeCommand(reportQuery, cn);

                    cmdReport.Parameters.AddWithValue("@reportID", reportID);

                    SqlCeDataReader reportReader = cmdReport.ExecuteReader();
                    
                    int suppressBlankFile = 0;
                    int suppressBlankEmail = 0;

                    while (reportReader.Read()) {
                        // Values are read through ToString, so a NULL column becomes "" and, like
                        // any non-number, parses to 0.
                        int.TryParse(reportReader["report_suppress_blank_file"].ToString(), out suppressBlankFile);
                        int.TryParse(reportReader["report_suppress_blank_email"].ToString(), out suppressBlankEmail);
                    }

                    // Refresh is called once here, before any parameter value or database logon
                    // below is applied.
                    reportDoc.Refresh();

                    form.setExportStatus(reportName + ": Setting Parameters", true);

                    // Each PARAMETER row describes one parameter of the report or of a subreport;
                    // rows are used in the order the reader returns them.
                    string parameterQuery = $"SELECT * FROM PARAMETER WHERE report_id=@reportID";
                    SqlCeCommand cmdParameter = new SqlCeCommand(parameterQuery, cn);
                    cmdParameter.Parameters.AddWithValue("@reportID", reportID);

                    SqlCeDataReader paramReader = cmdParameter.ExecuteReader();

                    ParameterField dynamicParameter = new ParameterField();
                    ParameterDiscreteValue dynamicDiscreteValue = new ParameterDiscreteValue();
                    // One range object is reused for every RangeValue parameter in every pass;
                    // each use overwrites StartValue and EndValue before the object is passed to
                    // SetParameterValue.
                    ParameterRangeValue dynamicRangeValue = new ParameterRangeValue();
                    // Both lists receive the same nine fields for each row; all later passes read
                    // dynamicParameters.
                    List<ParameterData> dynamicParameterValues = new List<ParameterData>();
                    List<Parameters> dynamicParameters = new List<Parameters>();

                    while (paramReader.Read()) {

                        int parameterID = 0;
                        int.TryParse(paramReader["parameter_id"].ToString(), out parameterID);

                        // ToString on a NULL column gives "", so every string field below is ""
                        // rather than null when its column is empty.
                        string parameterSource = paramReader["parameter_source"].ToString();
                        string parameterType = paramReader["parameter_type"].ToString();
                        string parameterName = paramReader["parameter_name"].ToString();
                        string parameterValue1 = paramReader["parameter_value1"].ToString();
                        string parameterValue2 = paramReader["parameter_value2"].ToString();
                        string parameterOptional = paramReader["parameter_optional"].ToString();
                        // Only "1" counts as optional; "0", "" or any other text becomes "No".
                        string parameterOptional2 = (parameterOptional == "1") ? "Yes" : "No";
                        string parameterSubreport = paramReader["parameter_report_name"].ToString();

                        // Only "1" enables multiple values; those values then come from
                        // PARAMETER_VALUE instead of parameter_value1.
                        string multipleValues = paramReader["parameter_allow_multiple"].ToString();
                        var arrValues = new List<string>();

                        if (multipleValues == "1") {
                            // Values are gathered in reader order; a parameter flagged as multiple
                            // with no PARAMETER_VALUE rows gets an empty array.
                            string multipleQuery = $"SELECT parameter_value FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID";

                            SqlCeCommand cmdMultipleValue = new SqlCeCommand(multipleQuery, cn);
                            cmdMultipleValue.Parameters.AddWithValue("@reportID", reportID);
                            cmdMultipleValue.Parameters.AddWithValue("@parameterID", parameterID);

                            SqlCeDataReader multipleReader = cmdMultipleValue.ExecuteReader();

                            while (multipleReader.Read()) {
                                arrValues.Add(multipleReader["parameter_value"].ToString());
                            }

                        }

                        // create parameter lists

                        dynamicParameterValues.Add(new ParameterData {
                            DFparameterType = parameterType,
                            DFparameterName = parameterName,
                            DFparameterOptional = parameterOptional2,
                            DFparameterSource = parameterSource,
                            DFparameterValue1 = parameterValue1,
                            DFparameterValue2 = parameterValue2,
                            DFparameterSubreport = parameterSubreport,
                            DFparameterMultiple = multipleValues,
                            DFparameterValues = arrValues.ToArray()
                        });

                        // dynamicParameters gets its own array from a second ToArray call.
                        dynamicParameters.Add(new Parameters {
                            DFparameterType = parameterType,
                            DFparameterName = parameterName,
                            DFparameterOptional = parameterOptional2,
                            DFparameterSource = parameterSource,
                            DFparameterValue1 = parameterValue1,
                            DFparameterValue2 = parameterValue2,
                            DFparameterSubreport = parameterSubreport,
                            DFparameterMultiple = multipleValues,
                            DFparameterValues = arrValues.ToArray()
                        });
                    }

                    form.setExportStatus(reportName + ": Connecting Datasources", true);

                    int subreportCount = reportDoc.Subreports.Count;
                    // Count of the main report's connections, used as the loop bound for the main
                    // report logons below.
                    int mainreportCount = reportDoc.DataSourceConnections.Count;

                    // Logons are set on each subreport first and then on the main report. For each
                    // connection, the server name stored in the .rpt is the lookup key.
                    foreach (ReportDocument subDoc in reportDoc.Subreports) {
                        int subCount = subDoc.DataSourceConnections.Count;

                        for (int sdc = 0; sdc < subCount; sdc++) {
                            string offlineDBName = subDoc.DataSourceConnections[sdc].DatabaseName;
                            string offlineServer = subDoc.DataSourceConnections[sdc].ServerName;
                            string offlineDBUser = subDoc.DataSourceConnections[sdc].UserID;
                            string offlineDBPassword = subDoc.DataSourceConnections[sdc].Password;

                            // The CONNECTION row must carry the same server name the report was
                            // designed with. With no match the reader returns nothing, and that
                            // connection keeps the logon saved in the .rpt; TOP (1) allows at most
                            // one row per server.
                            string connectionQuery = $"SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer";

                            SqlCeCommand cmdConnection = new SqlCeCommand(connectionQuery, cn);
                            cmdConnection.Parameters.AddWithValue("@reportID", reportID);
                            cmdConnection.Parameters.AddWithValue("@connectionServer", offlineServer);

                            SqlCeDataReader connReader = cmdConnection.ExecuteReader();


                            while (connReader.Read()) {
                                string connDB = connReader["connection_db"].ToString();
                                string connServer = connReader["connection_server"].ToString();
                                string connUsername = connReader["connection_username"].ToString();
                                string connPassword = connReader["connection_password"].ToString();
                                string connIntegrated = connReader["connection_integratedsecurity"].ToString();

                                ConnectionInfo connDetails = new ConnectionInfo();

                                connDetails.DatabaseName = connDB;
                                connDetails.ServerName = connServer;
                                connDetails.UserID = connUsername;
                                connDetails.Password = connPassword;
                                // Only "1" selects integrated security; any other value uses the
                                // stored user name and password.
                                if (connIntegrated == "1") {
                                    subDoc.DataSourceConnections[sdc].SetConnection(connServer, connDB, true);
                                }
                                else {
                                    subDoc.DataSourceConnections[sdc].SetConnection(connServer, connDB, connUsername, connPassword);
                                }
                            }

                            // Each reader is closed before the next connection's lookup runs on
                            // the same database connection.
                            connReader.Close();
                        }
                    }

                    // The same lookup and logon rules as for subreports, applied to the main
                    // report's own connections.
                    for (int dc = 0; dc < mainreportCount; dc++) {
                        string offlineDBName = reportDoc.DataSourceConnections[dc].DatabaseName;
                        string offlineServer = reportDoc.DataSourceConnections[dc].ServerName;
                        string offlineDBUser = reportDoc.DataSourceConnections[dc].UserID;
                        string offlineDBPassword = reportDoc.DataSourceConnections[dc].Password;

                        string connectionQuery = $"SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer";

                        SqlCeCommand cmdConnection = new SqlCeCommand(connectionQuery, cn);
                        cmdConnection.Parameters.AddWithValue("@reportID", reportID);
                        cmdConnection.Parameters.AddWithValue("@connectionServer", offlineServer);

                        SqlCeDataReader connReader = cmdConnection.ExecuteReader();

                        while (connReader.Read()) {
                            string connDB = connReader["connection_db"].ToString();
                            string connServer = connReader["connection_server"].ToString();
                            string connUsername = connReader["connection_username"].ToString();
                            string connPassword = connReader["connection_password"].ToString();
                            string connIntegrated = connReader["connection_integratedsecurity"].ToString();

                            ConnectionInfo connDetails = new ConnectionInfo();

                            connDetails.DatabaseName = connDB;
                            connDetails.ServerName = connServer;
                            connDetails.UserID = connUsername;
                            connDetails.Password = connPassword;
                            if (connIntegrated == "1") {
                                reportDoc.DataSourceConnections[dc].SetConnection(connServer, connDB, true);
                            }
                            else {
                                reportDoc.DataSourceConnections[dc].SetConnection(connServer, connDB, connUsername, connPassword);
                            }
                        }

                        connReader.Close();
                    }
             
                    // Collects every resolved export path with the allowEmail value current when
                    // it was exported; the email step attaches only the paths paired with 1.
                    List<KeyValuePair<string, int>> exportNames = new List<KeyValuePair<string, int>>();
                    // Parameters with no token are copied here, and the per-row and batch passes
                    // apply them again before each export.
                    List<staticParameters> staticParameterValues = new List<staticParameters>();

                    // First pass: sets every parameter that has no token and defers the rest. A
                    // parameter is deferred when value1 or value2 holds a "[d:...]" token or
                    // value1 holds "[batch]", matched without regard to case.
                    foreach (Parameters selectedParameter in dynamicParameters) {
                        
                        // The lazy pattern takes only the first token: in "[d:Region]-[d:Year]" it
                        // matches "[d:Region]", and only that token is substituted later.
                        Match m1 = Regex.Match(selectedParameter.DFparameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                        Match m2 = Regex.Match(selectedParameter.DFparameterValue2, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                        Match m3 = Regex.Match(selectedParameter.DFparameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);

                        // Deferred parameters are left unset here and are not copied to
                        // staticParameterValues.
                        if (m1.Success || m2.Success || m3.Success) {

                        }
                        else {
                            // An optional parameter with a blank value1 and no multiple values is
                            // marked as having no value, rather than being given an empty one.
                            if (selectedParameter.DFparameterOptional == "Yes" && string.IsNullOrWhiteSpace(selectedParameter.DFparameterValue1) && (selectedParameter.DFparameterValues == null || selectedParameter.DFparameterValues.Length == 0)) {
                                reportDoc.ParameterFields[selectedParameter.DFparameterName].CurrentValues.IsNoValue = true;
                            }
                            else {
                                if (selectedParameter.DFparameterType == "DiscreteValue") {
                                    if (String.IsNullOrWhiteSpace(selectedParameter.DFparameterSubreport)) {
                                        if (selectedParameter.DFparameterMultiple == "1") {
                                            // A multiple-value parameter passes its array
                                            // unchanged; only single values go through
                                            // findDynamicValue.
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, selectedParameter.DFparameterValues);
                                        }
                                        else {
                                            // A single value is resolved through findDynamicValue
                                            // before it is set.
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, timeConvert.findDynamicValue(selectedParameter.DFparameterValue1));
                                        }
                                    }
                                    else {
                                        // A non-blank parameter_report_name targets that
                                        // subreport's parameter through the three-argument
                                        // overload.
                                        if (selectedParameter.DFparameterMultiple == "1") {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, selectedParameter.DFparameterValues, selectedParameter.DFparameterSubreport);
                                        }
                                        else {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, timeConvert.findDynamicValue(selectedParameter.DFparameterValue1), selectedParameter.DFparameterSubreport);
                                        }
                                    }
                                }
                                else if (selectedParameter.DFparameterType == "RangeValue") {
                                    // The start comes from value1 and the end from value2, each
                                    // resolved separately.
                                    dynamicRangeValue.StartValue = timeConvert.findDynamicValue(selectedParameter.DFparameterValue1);
                                    dynamicRangeValue.EndValue = timeConvert.findDynamicValue(selectedParameter.DFparameterValue2);

                                    if (String.IsNullOrWhiteSpace(selectedParameter.DFparameterSubreport)) {
                                        reportDoc.SetParameterValue(selectedParameter.DFparameterName, dynamicRangeValue);
                                    }
                                    else {
                                        reportDoc.SetParameterValue(selectedParameter.DFparameterName, dynamicRangeValue, selectedParameter.DFparameterSubreport);
                                    }
                                }
                            }
                            // Copied for every parameter that is not deferred. This includes ones
                            // marked as having no value and any type other than DiscreteValue or
                            // RangeValue, which is not set at all.
                            staticParameterValues.Add(new staticParameters {
                                staticParameterType = selectedParameter.DFparameterType,
                                staticParameterName = selectedParameter.DFparameterName,
                                staticParameterOptional = selectedParameter.DFparameterOptional,
                                staticParameterSource = selectedParameter.DFparameterSource,
                                staticParameterValue1 = selectedParameter.DFparameterValue1,
                                staticParameterValue2 = selectedParameter.DFparameterValue2,
                                staticParameterSubreport = selectedParameter.DFparameterSubreport,
                                staticParameterMultiple = selectedParameter.DFparameterMultiple,
                                staticParameterValues = selectedParameter.DFparameterValues
                            });
                        }
                    }

                    // The report's row count under the current parameter values decides whether a
                    // blank file is written.
                    int resultCount = reportDoc.Rows.Count;

                    // Equal counts mean no parameter was deferred, so this plain export runs only
                    // when every parameter is static. For example, three parameters with one
                    // holding "[d:CustomerID]" give 2 against 3: the plain export is skipped, and
                    // the per-row pass below does the exports instead.
                    if (staticParameterValues.Count == dynamicParameters.Count) {

                        // && binds tighter than ||. A file is written when there are rows, or when
                        // there are none and report_suppress_blank_file is 0.
                        if (resultCount == 0 && suppressBlankFile == 0 || resultCount > 0) {

                            string tempFilePath = "";

                            // Each EXPORT_DIRECTORY row of the report is a separate export target
                            // with its own format, options, email flag and file server.
                            string directoryQuery = $"SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID";

                            SqlCeCommand cmdDirectory = new SqlCeCommand(directoryQuery, cn);
                            cmdDirectory.Parameters.AddWithValue("@reportID", reportID);

                            SqlCeDataReader directoryPathReader = cmdDirectory.ExecuteReader();

                            while (directoryPathReader.Read()) {

                                string directoryID = directoryPathReader["export_directory_id"].ToString();
                                tempFilePath = directoryPathReader["export_directory_path"].ToString();
                                string directoryAllowEmail = directoryPathReader["export_allow_email"].ToString();
                                string directoryResposeFormat = directoryPathReader["export_file_type"].ToString();
                                string FTPServer = directoryPathReader["file_server_id"].ToString();
                                // Overwrites the shared allowEmail for this directory. TryParse
                                // gives 0 for NULL or non-numeric text, and the file is then not
                                // attached.
                                int.TryParse(directoryAllowEmail, out allowEmail);

                                // EXPORT_OPTION rows each hold one option as type, item name and
                                // value, linked to the directory through export_directory_id.
                                string exportInfoQuery = $"SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID";

                                SqlCeCommand cmdInfo = new SqlCeCommand(exportInfoQuery, cn);
                                cmdInfo.Parameters.AddWithValue("@directoryID", directoryID);

                                SqlCeDataReader exportInfoReader = cmdInfo.ExecuteReader();

                                string responseType = "";
                                string PDFPassword = "";
                                string PDFUserPassword = "";
                                bool PDFAllowPrint = false;
                                bool PDFAllowAssemble = false;
                                bool PDFAllowAnnotation = false;
                                string CSVDelimeter = "";
                                string CSVSeparator = "";
                                bool CSVSeparatorTab = false;
                                string CSVExportMode = "";
                                string CSVExportReport = "";
                                string CSVExportGroup = "";

                                // responseType ends as the type of the last option row and picks
                                // the export call below. With no option rows it stays "", and the
                                // plain export call is used. Each row's item is read under that
                                // row's own type.
                                while (exportInfoReader.Read()) {
                                    responseType = exportInfoReader["export_option_type"].ToString();
                                    string itemKey = exportInfoReader["export_option_item"].ToString();
                                    string itemValue = exportInfoReader["export_option_value"].ToString();

                                    if (responseType == "PDF") {
                                        switch (itemKey) {
                                            case "PDFPassword":
                                                PDFPassword = itemValue;
                                                break;
                                            case "PDFUserPassword":
                                                PDFUserPassword = itemValue;
                                                break;
                                            case "PDFAllowPrint":
                                                // Only "1" turns a PDF permission on; any other text
                                                // leaves it off.
                                                PDFAllowPrint = (itemValue == "1") ? true : false;
                                                break;
                                            case "PDFAllowAssemble":
                                                PDFAllowAssemble = (itemValue == "1") ? true : false;
                                                break;
                                            case "PDFAllowAnnotation":
                                                PDFAllowAnnotation = (itemValue == "1") ? true : false;
                                                break;
                                        }
                                    }
                                    else if (responseType == "CSV") {
                                        switch (itemKey) {
                                            case "CSVDelimeter":
                                                CSVDelimeter = itemValue;
                                                break;
                                            case "CSVSeparator":
                                                CSVSeparator = itemValue;
                                                break;
                                            case "CSVSeparatorTab":
                                                // Only "1" enables the tab separator.
                                                CSVSeparatorTab = (itemValue == "1") ? true : false;
                                                break;
                                            case "CSVExportMode":
                                                CSVExportMode = itemValue;
                                                break;
                                            case "CSVExportReport":
                                                CSVExportReport = itemValue;
                                                break;
                                            case "CSVExportGroup":
                                                CSVExportGroup = itemValue;
                                                break;
                                        }
                                    }
                                }

                                // FileInfo throws ArgumentException on an empty path, so a
                                // directory row with no path ends the run through the catch.
                                FileInfo fileInfo = new FileInfo(tempFilePath);
                                // Extension includes the dot: "C:\out\sales.pdf" gives ".pdf".
                                string FileExt = fileInfo.Extension;

                                string responseFile = "";

                                responseFile = tempFilePath;

                                if (responseFile != "") {
                                    // The path stored for email goes through findDynamicText,
                                    // while ExportFile below receives responseFile as it stands.
                                    exportNames.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(responseFile), allowEmail));
                                }
                                form.setExportStatus(reportName + ": Exporting File(s)", true);

                                ExportMethods exportReport = new ExportMethods();

                                // A non-blank export_file_type wins; otherwise the extension is
                                // used, so a blank type with "C:\out\sales.pdf" passes ".pdf" to
                                // ExportFile.
                                string responseFormat = (!string.IsNullOrWhiteSpace(directoryResposeFormat)) ? directoryResposeFormat : FileExt;

                                string tempExport = "";

                                // After the report come the owner and user PDF passwords and the
                                // three PDF permissions, then the CSV delimiter, separator, tab
                                // flag, mode, report and group options. The group belonging to the
                                // other format gets null or false.
                                switch (responseType) {
                                    case "PDF":
                                        tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, PDFPassword, PDFUserPassword, PDFAllowPrint, PDFAllowAssemble, PDFAllowAnnotation, null, null, false, null, null, null);
                                        break;
                                    case "CSV":
                                        tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, null, null, false, false, false, CSVDelimeter, CSVSeparator, CSVSeparatorTab, CSVExportMode, CSVExportReport, CSVExportGroup);
                                        break;
                                    default:
                                        tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, null, null, false, false, false, null, null, false, null, null, null);
                                        break;
                                }

                                // file_server_id is read as text, and NULL gives "", which skips
                                // the upload. The uploaded path is the one ExportFile returned.
                                if (!String.IsNullOrEmpty(FTPServer)) {
                                    exportReport.UploadFile(tempExport, FTPServer);
                                }
                            }

                            // Print jobs run once, after all export directories, even when the
                            // report has none.
                            form.setExportStatus(reportName + ": Sending to Printer(s)", true);
                            ExportMethods printReport = new ExportMethods();
                            printReport.RunPrintJobs(reportID, cn, reportDoc);
                        }
                    }

                    // Second pass, once for each deferred parameter holding "[d:...]": each row of
                    // every DATA query for the report produces one full set of exports with that
                    // row's column values substituted. With two such parameters, the whole set of
                    // DATA queries runs once for each.
                    foreach (Parameters selectedParameter in dynamicParameters) {
                        
                        // The same matches as in the first pass, computed again for this
                        // parameter.
                        Match m1 = Regex.Match(selectedParameter.DFparameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                        Match m2 = Regex.Match(selectedParameter.DFparameterValue2, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                        Match m3 = Regex.Match(selectedParameter.DFparameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);

                        if (m1.Success || m2.Success) {

                            // Each DATA row gives an ODBC DSN, user, password and query; the rows
                            // are opened and run in turn.
                            string odbcQuery = $"SELECT * FROM DATA WHERE report_id=@reportID";

                            SqlCeCommand cmdDSN = new SqlCeCommand(odbcQuery, cn);
                            cmdDSN.Parameters.AddWithValue("@reportID", reportID);

                            SqlCeDataReader dsnReader = cmdDSN.ExecuteReader();

                            while (dsnReader.Read()) {
                                string dsnDSN = dsnReader["data_dsn_datasource"].ToString();
                                string dsnUser = dsnReader["data_dsn_username"].ToString();
                                string dsnPassword = dsnReader["data_dsn_password"].ToString();
                                string dsnSQL = dsnReader["data_dsn_query"].ToString();

                                // The connection string is built from the DSN name and
                                // credentials, so a DSN with that name must exist on the machine
                                // running the job.
                                OdbcConnection odbcConn = new OdbcConnection("dsn=" + dsnDSN + ";UID=" + dsnUser + ";PWD=" + dsnPassword + ";");
                                odbcConn.Open();

                                OdbcCommand odbcComm = new OdbcCommand(dsnSQL, odbcConn);
                                OdbcDataReader odbcReader = odbcComm.ExecuteReader();

                                // Column names in query order, used to decide which "[d-...]" path
                                // and password tokens can be filled; Contains compares them
                                // case-sensitively.
                                List<string> fieldNames = Enumerable.Range(0, odbcReader.FieldCount).Select(odbcReader.GetName).ToList();
                                int exportCount = 1;

                                // Each ODBC row is one export round.
                                while (odbcReader.Read()) {

                                    // All static parameters are set again before each round, so
                                    // the document carries their values next to this row's value.
                                    // Other deferred parameters are not set here.
                                    foreach (staticParameters staticParameter in staticParameterValues) {
                                        if (staticParameter.staticParameterType == "DiscreteValue") {
                                            if (staticParameter.staticParameterOptional == "Yes" && string.IsNullOrWhiteSpace(staticParameter.staticParameterValue1) && (staticParameter.staticParameterValues == null || staticParameter.staticParameterValues.Length == 0)) {
                                                reportDoc.ParameterFields[staticParameter.staticParameterName].CurrentValues.IsNoValue = true;
                                            }
                                            else {
                                                if (String.IsNullOrWhiteSpace(staticParameter.staticParameterSubreport)) {
                                                    if (staticParameter.staticParameterMultiple == "1") {
                                                        reportDoc.SetParameterValue(staticParameter.staticParameterName, staticParameter.staticParameterValues);
                                                    }
                                                    else {
                                                        reportDoc.SetParameterValue(staticParameter.staticParameterName, timeConvert.findDynamicValue(staticParameter.staticParameterValue1));
                                                    }
                                                }
                                                else {
                                                    if (staticParameter.staticParameterMultiple == "1") {
                                                        reportDoc.SetParameterValue(staticParameter.staticParameterName, staticParameter.staticParameterValues, staticParameter.staticParameterSubreport);
                                                    }
                                                    else {
                                                        reportDoc.SetParameterValue(staticParameter.staticParameterName, timeConvert.findDynamicValue(staticParameter.staticParameterValue1), staticParameter.staticParameterSubreport);
                                                    }
                                                }
                                            }
                                        }
                                        else if (staticParameter.staticParameterType == "RangeValue") {
                                            dynamicRangeValue.StartValue = timeConvert.findDynamicValue(staticParameter.staticParameterValue1);
                                            dynamicRangeValue.EndValue = timeConvert.findDynamicValue(staticParameter.staticParameterValue2);

                                            if (String.IsNullOrWhiteSpace(staticParameter.staticParameterSubreport)) {
                                                reportDoc.SetParameterValue(staticParameter.staticParameterName, dynamicRangeValue);

                                            }
                                            else {
                                                reportDoc.SetParameterValue(staticParameter.staticParameterName, dynamicRangeValue, staticParameter.staticParameterSubreport);
                                            }
                                        }
                                    }

                                    string matchKey = "";
                                    string formattedParam = "";
                                    string matchKey2 = "";
                                    string formattedParam2 = "";

                                    if (m1.Success) {
                                        // Strips the token down to its column name:
                                        // "[d:CustomerID]" becomes "CustomerID".
                                        matchKey = m1.Value.Replace("[d:", "");
                                        matchKey = matchKey.Trim(']');

                                        // The first token's text is replaced with the row's column
                                        // value: value1 "Cust-[d:CustomerID]" with CustomerID 17
                                        // gives "Cust-17". A name the query does not return makes
                                        // the reader indexer throw, which ends the run.
                                        formattedParam = selectedParameter.DFparameterValue1.Replace(m1.Value, odbcReader[matchKey].ToString());

                                        if (selectedParameter.DFparameterType == "DiscreteValue") {
                                            if (String.IsNullOrWhiteSpace(selectedParameter.DFparameterSubreport)) {
                                                // A multiple-value parameter keeps its stored array,
                                                // so the row value is not used for it.
                                                if (selectedParameter.DFparameterMultiple == "1") {
                                                    reportDoc.SetParameterValue(selectedParameter.DFparameterName, selectedParameter.DFparameterValues);
                                                }
                                                else {
                                                    reportDoc.SetParameterValue(selectedParameter.DFparameterName, timeConvert.findDynamicValue(formattedParam));
                                                }
                                            }
                                            else {
                                                if (selectedParameter.DFparameterMultiple == "1") {
                                                    reportDoc.SetParameterValue(selectedParameter.DFparameterName, selectedParameter.DFparameterValues, selectedParameter.DFparameterSubreport);
                                                }
                                                else {
                                                    reportDoc.SetParameterValue(selectedParameter.DFparameterName, timeConvert.findDynamicValue(formattedParam), selectedParameter.DFparameterSubreport);
                                                }
                                            }
                                        }
                                        else if (selectedParameter.DFparameterType == "RangeValue") {
                                            // For a range, only the start is set here. The range
                                            // is passed to the report in the block below, with the
                                            // row's end when value2 also holds a "[d:" token, else
                                            // the stored value2.
                                            dynamicRangeValue.StartValue = timeConvert.findDynamicValue(formattedParam);
                                        }
                                    }

                                    // Runs for a "[d:...]" token in value2 and for every
                                    // RangeValue parameter. When m2 failed, its Value is "", so
                                    // matchKey2 is "" and the stored value2 becomes the end.
                                    if (m2.Success || selectedParameter.DFparameterType == "RangeValue") {
                                        matchKey2 = m2.Value.Replace("[d:", "");
                                        matchKey2 = matchKey2.Trim(']');

                                        formattedParam2 = m2.Success ? selectedParameter.DFparameterValue2.Replace(m2.Value, odbcReader[matchKey2].ToString()) : selectedParameter.DFparameterValue2;
                                        // Without a token in value1, the start is the stored
                                        // value1.
                                        if (!m1.Success)
                                            dynamicRangeValue.StartValue = timeConvert.findDynamicValue(selectedParameter.DFparameterValue1);

                                        dynamicRangeValue.EndValue = timeConvert.findDynamicValue(formattedParam2);

                                        // A blank subreport name sets the main report's parameter.
                                        if (String.IsNullOrWhiteSpace(selectedParameter.DFparameterSubreport)) {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, dynamicRangeValue);

                                        }
                                        else {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, dynamicRangeValue, selectedParameter.DFparameterSubreport);
                                        }
                                    }

                                    // The row count under this round's parameter values decides
                                    // whether this round writes a blank file.
                                    int resultCount2 = reportDoc.Rows.Count;

                                    // The same export steps as the plain export, plus "[d-...]"
                                    // tokens in the path and the PDF passwords. A path without
                                    // such a token resolves to the same name in every round.
                                    if (resultCount2 == 0 && suppressBlankFile == 0 || resultCount2 > 0) {

                                        string tempFilePath = "";

                                        string directoryQuery = $"SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID";

                                        SqlCeCommand cmdDirectory = new SqlCeCommand(directoryQuery, cn);
                                        cmdDirectory.Parameters.AddWithValue("@reportID", reportID);

                                        SqlCeDataReader directoryPathReader = cmdDirectory.ExecuteReader();

                                        while (directoryPathReader.Read()) {

                                            string directoryID = directoryPathReader["export_directory_id"].ToString();
                                            tempFilePath = directoryPathReader["export_directory_path"].ToString();
                                            string directoryAllowEmail = directoryPathReader["export_allow_email"].ToString();
                                            string directoryResposeFormat = directoryPathReader["export_file_type"].ToString();
                                            string FTPServer = directoryPathReader["file_server_id"].ToString();
                                            int.TryParse(directoryAllowEmail, out allowEmail);

                                            string exportInfoQuery = $"SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID";

                                            SqlCeCommand cmdInfo = new SqlCeCommand(exportInfoQuery, cn);
                                            cmdInfo.Parameters.AddWithValue("@directoryID", directoryID);

                                            SqlCeDataReader exportInfoReader = cmdInfo.ExecuteReader();

                                            string responseType = "";
                                            string PDFPassword = "";
                                            string PDFUserPassword = "";
                                            bool PDFAllowPrint = false;
                                            bool PDFAllowAssemble = false;
                                            bool PDFAllowAnnotation = false;
                                            string CSVDelimeter = "";
                                            string CSVSeparator = "";
                                            bool CSVSeparatorTab = false;
                                            string CSVExportMode = "";
                                            string CSVExportReport = "";
                                            string CSVExportGroup = "";

                                            while (exportInfoReader.Read()) {
                                                responseType = exportInfoReader["export_option_type"].ToString();
                                                string itemKey = exportInfoReader["export_option_item"].ToString();
                                                string itemValue = exportInfoReader["export_option_value"].ToString();

                                                if (responseType == "PDF") {
                                                    switch (itemKey) {
                                                        case "PDFPassword":
                                                            PDFPassword = itemValue;
                                                            break;
                                                        case "PDFUserPassword":
                                                            PDFUserPassword = itemValue;
                                                            break;
                                                        case "PDFAllowPrint":
                                                            PDFAllowPrint = (itemValue == "1") ? true : false;
                                                            break;
                                                        case "PDFAllowAssemble":
                                                            PDFAllowAssemble = (itemValue == "1") ? true : false;
                                                            break;
                                                        case "PDFAllowAnnotation":
                                                            PDFAllowAnnotation = (itemValue == "1") ? true : false;
                                                            break;
                                                    }
                                                }
                                                else if (responseType == "CSV") {
                                                    switch (itemKey) {
                                                        case "CSVDelimeter":
                                                            CSVDelimeter = itemValue;
                                                            break;
                                                        case "CSVSeparator":
                                                            CSVSeparator = itemValue;
                                                            break;
                                                        case "CSVSeparatorTab":
                                                            CSVSeparatorTab = (itemValue == "1") ? true : false;
                                                            break;
                                                        case "CSVExportMode":
                                                            CSVExportMode = itemValue;
                                                            break;
                                                        case "CSVExportReport":
                                                            CSVExportReport = itemValue;
                                                            break;
                                                        case "CSVExportGroup":
                                                            CSVExportGroup = itemValue;
                                                            break;
                                                    }
                                                }
                                            }

                                            FileInfo fileInfo = new FileInfo(tempFilePath);
                                            string FileExt = fileInfo.Extension;

                                            string responseFile = "";

                                            // Path and password tokens use a dash, "[d-Field]",
                                            // unlike the colon of parameter tokens, and every
                                            // match is collected, not only the first.
                                            MatchCollection tempMatches = Regex.Matches(tempFilePath, @"\[d-.*?\]", RegexOptions.IgnoreCase);
                                            MatchCollection passwordMatches = Regex.Matches(PDFPassword, @"\[d-.*?\]", RegexOptions.IgnoreCase);
                                            MatchCollection userPasswordMatches = Regex.Matches(PDFUserPassword, @"\[d-.*?\]", RegexOptions.IgnoreCase);

                                            responseFile = tempFilePath;

                                            foreach (System.Text.RegularExpressions.Match M in tempMatches) {
                                                string myReplacement = "";
                                                myReplacement = M.Value.Replace("[d-", "");
                                                myReplacement = myReplacement.Trim(']');

                                                // A token whose column the query does not return
                                                // stays in the path as written.
                                                if (fieldNames.Contains(myReplacement)) {
                                                    // Removes \ / : * ? " < > | from the column value
                                                    // only: Region "N/E" turns "C:\out\[d-Region].pdf"
                                                    // into "C:\out\NE.pdf".
                                                    Regex regXFileName = new Regex("[\\\\/:*?\"<>|]");
                                                    string newElemVal = regXFileName.Replace(odbcReader[myReplacement].ToString(), "");

                                                    responseFile = responseFile.Replace(M.Value, newElemVal);
                                                }
                                            }

                                            foreach (Match M in passwordMatches) {
                                                string myReplacement = "";
                                                myReplacement = M.Value.Replace("[d-", "");
                                                myReplacement = myReplacement.Trim(']');

                                                if (fieldNames.Contains(myReplacement)) {
                                                    // Password tokens take the column value as it is,
                                                    // with no characters removed.
                                                    PDFPassword = PDFPassword.Replace(M.Value, odbcReader[myReplacement].ToString());
                                                }
                                            }

                                            foreach (Match M in userPasswordMatches) {
                                                string myReplacement = "";
                                                myReplacement = M.Value.Replace("[d-", "");
                                                myReplacement = myReplacement.Trim(']');

                                                if (fieldNames.Contains(myReplacement)) {
                                                    PDFUserPassword = PDFUserPassword.Replace(M.Value, odbcReader[myReplacement].ToString());
                                                }
                                            }

                                            // Each round adds its own entry, so one email can
                                            // carry one file per ODBC row.
                                            if (responseFile != "") {
                                                exportNames.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(responseFile), allowEmail));
                                            }
                                            form.setExportStatus(reportName + ": Exporting File(s)", true);

                                            ExportMethods exportReport = new ExportMethods();

                                            string responseFormat = (!string.IsNullOrWhiteSpace(directoryResposeFormat)) ? directoryResposeFormat : FileExt;

                                            string tempExport = "";

                                            switch (responseType) {
                                                case "PDF":
                                                    tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, PDFPassword, PDFUserPassword, PDFAllowPrint, PDFAllowAssemble, PDFAllowAnnotation, null, null, false, null, null, null);
                                                    break;
                                                case "CSV":
                                                    tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, null, null, false, false, false, CSVDelimeter, CSVSeparator, CSVSeparatorTab, CSVExportMode, CSVExportReport, CSVExportGroup);
                                                    break;
                                                default:
                                                    tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, null, null, false, false, false, null, null, false, null, null, null);
                                                    break;
                                            }

                                            if (!String.IsNullOrEmpty(FTPServer)) {
                                                exportReport.UploadFile(tempExport, FTPServer);
                                            }
                                        }
                                        // Print jobs run once for each round whose row count
                                        // passed the blank-file check.
                                        form.setExportStatus(reportName + ": Sending to Printer(s)", true);
                                        ExportMethods printReport = new ExportMethods();
                                        printReport.RunPrintJobs(reportID, cn, reportDoc);
                                    }
                                }
                                // Closed after every row of this DATA entry has been exported.
                                odbcReader.Close();
                                odbcConn.Close();
                            }
                        }

                        // Batch pass: a parameter with "[batch]" in value1 is exported once for
                        // each PARAMETER_DEFAULT row of the report whose parameter_default_batch
                        // is 'yes', with that row's value in place of the token. This runs apart
                        // from the "[d:...]" pass, so a parameter holding both tokens goes through
                        // both.
                        if (m3.Success) {
                            string sqlQuery = "SELECT * FROM PARAMETER_DEFAULT WHERE report_id=@reportID AND parameter_default_batch = 'yes'";
                            

                            SqlCeCommand cmdSQL = new SqlCeCommand(sqlQuery, cn);
                            cmdSQL.Parameters.AddWithValue("@reportID", reportID);

                            SqlCeDataReader sqlReader = cmdSQL.ExecuteReader();

                            while (sqlReader.Read()) {
                                string parameter_default_id = sqlReader["parameter_default_id"].ToString();
                                string parameter_default_value = sqlReader["parameter_default_value"].ToString();

                                // Static parameters are applied again before each batch value, as
                                // in the per-row pass.
                                foreach (staticParameters staticParameter in staticParameterValues) {
                                    if (staticParameter.staticParameterType == "DiscreteValue") {
                                        if (staticParameter.staticParameterOptional == "Yes" && string.IsNullOrWhiteSpace(staticParameter.staticParameterValue1) && (staticParameter.staticParameterValues == null || staticParameter.staticParameterValues.Length == 0)) {
                                            reportDoc.ParameterFields[staticParameter.staticParameterName].CurrentValues.IsNoValue = true;
                                        }
                                        else {
                                            if (String.IsNullOrWhiteSpace(staticParameter.staticParameterSubreport)) {
                                                if (staticParameter.staticParameterMultiple == "1") {
                                                    reportDoc.SetParameterValue(staticParameter.staticParameterName, staticParameter.staticParameterValues);
                                                }
                                                else {
                                                    reportDoc.SetParameterValue(staticParameter.staticParameterName, timeConvert.findDynamicValue(staticParameter.staticParameterValue1));
                                                }
                                            }
                                            else {
                                                if (staticParameter.staticParameterMultiple == "1") {
                                                    reportDoc.SetParameterValue(staticParameter.staticParameterName, staticParameter.staticParameterValues, staticParameter.staticParameterSubreport);
                                                }
                                                else {
                                                    reportDoc.SetParameterValue(staticParameter.staticParameterName, timeConvert.findDynamicValue(staticParameter.staticParameterValue1), staticParameter.staticParameterSubreport);
                                                }
                                            }
                                        }
                                    }
                                    else if (staticParameter.staticParameterType == "RangeValue") {
                                        dynamicRangeValue.StartValue = timeConvert.findDynamicValue(staticParameter.staticParameterValue1);
                                        dynamicRangeValue.EndValue = timeConvert.findDynamicValue(staticParameter.staticParameterValue2);

                                        if (String.IsNullOrWhiteSpace(staticParameter.staticParameterSubreport)) {
                                            reportDoc.SetParameterValue(staticParameter.staticParameterName, dynamicRangeValue);

                                        }
                                        else {
                                            reportDoc.SetParameterValue(staticParameter.staticParameterName, dynamicRangeValue, staticParameter.staticParameterSubreport);
                                        }
                                    }
                                }

                                string matchBatch = "";
                                string formattedParam = "";

                                matchBatch = m3.Value.Replace("[batch", "");
                                matchBatch = matchBatch.Trim(']');

                                // Replace swaps every occurrence of the exact matched text: value1
                                // "[batch]" with default value "WEST" gives "WEST".
                                formattedParam = selectedParameter.DFparameterValue1.Replace(m3.Value, sqlReader["parameter_default_value"].ToString());

                                // Only DiscreteValue parameters receive the batch value; a
                                // RangeValue parameter with "[batch]" keeps whatever it was last
                                // set to.
                                if (selectedParameter.DFparameterType == "DiscreteValue") {
                                    if (String.IsNullOrWhiteSpace(selectedParameter.DFparameterSubreport)) {
                                        if (selectedParameter.DFparameterMultiple == "1") {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, selectedParameter.DFparameterValues);
                                        }
                                        else {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, timeConvert.findDynamicValue(formattedParam));
                                        }
                                    }
                                    else {
                                        if (selectedParameter.DFparameterMultiple == "1") {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, selectedParameter.DFparameterValues, selectedParameter.DFparameterSubreport);
                                        }
                                        else {
                                            reportDoc.SetParameterValue(selectedParameter.DFparameterName, timeConvert.findDynamicValue(formattedParam), selectedParameter.DFparameterSubreport);
                                        }
                                    }
                                }

                                // The row count for this batch value decides whether a blank file
                                // is written.
                                int resultCount3 = reportDoc.Rows.Count;

                                if (resultCount3 == 0 && suppressBlankFile == 0 || resultCount3 > 0) {
                                    string tempFilePath = "";

                                    string directoryQuery = $"SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID";

                                    SqlCeCommand cmdDirectory = new SqlCeCommand(directoryQuery, cn);
                                    cmdDirectory.Parameters.AddWithValue("@reportID", reportID);

                                    SqlCeDataReader directoryPathReader = cmdDirectory.ExecuteReader();

                                    while (directoryPathReader.Read()) {

                                        string directoryID = directoryPathReader["export_directory_id"].ToString();
                                        tempFilePath = directoryPathReader["export_directory_path"].ToString();
                                        string directoryAllowEmail = directoryPathReader["export_allow_email"].ToString();
                                        string directoryResposeFormat = directoryPathReader["export_file_type"].ToString();
                                        string FTPServer = directoryPathReader["file_server_id"].ToString();
                                        int.TryParse(directoryAllowEmail, out allowEmail);

                                        string exportInfoQuery = $"SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID";

                                        SqlCeCommand cmdInfo = new SqlCeCommand(exportInfoQuery, cn);
                                        cmdInfo.Parameters.AddWithValue("@directoryID", directoryID);

                                        SqlCeDataReader exportInfoReader = cmdInfo.ExecuteReader();

                                        string responseType = "";
                                        string PDFPassword = "";
                                        string PDFUserPassword = "";
                                        bool PDFAllowPrint = false;
                                        bool PDFAllowAssemble = false;
                                        bool PDFAllowAnnotation = false;
                                        string CSVDelimeter = "";
                                        string CSVSeparator = "";
                                        bool CSVSeparatorTab = false;
                                        string CSVExportMode = "";
                                        string CSVExportReport = "";
                                        string CSVExportGroup = "";

                                        while (exportInfoReader.Read()) {
                                            responseType = exportInfoReader["export_option_type"].ToString();
                                            string itemKey = exportInfoReader["export_option_item"].ToString();
                                            string itemValue = exportInfoReader["export_option_value"].ToString();

                                            if (responseType == "PDF") {
                                                switch (itemKey) {
                                                    case "PDFPassword":
                                                        PDFPassword = itemValue;
                                                        break;
                                                    case "PDFUserPassword":
                                                        PDFUserPassword = itemValue;
                                                        break;
                                                    case "PDFAllowPrint":
                                                        PDFAllowPrint = (itemValue == "1") ? true : false;
                                                        break;
                                                    case "PDFAllowAssemble":
                                                        PDFAllowAssemble = (itemValue == "1") ? true : false;
                                                        break;
                                                    case "PDFAllowAnnotation":
                                                        PDFAllowAnnotation = (itemValue == "1") ? true : false;
                                                        break;
                                                }
                                            }
                                            else if (responseType == "CSV") {
                                                switch (itemKey) {
                                                    case "CSVDelimeter":
                                                        CSVDelimeter = itemValue;
                                                        break;
                                                    case "CSVSeparator":
                                                        CSVSeparator = itemValue;
                                                        break;
                                                    case "CSVSeparatorTab":
                                                        CSVSeparatorTab = (itemValue == "1") ? true : false;
                                                        break;
                                                    case "CSVExportMode":
                                                        CSVExportMode = itemValue;
                                                        break;
                                                    case "CSVExportReport":
                                                        CSVExportReport = itemValue;
                                                        break;
                                                    case "CSVExportGroup":
                                                        CSVExportGroup = itemValue;
                                                        break;
                                                }
                                            }
                                        }

                                        FileInfo fileInfo = new FileInfo(tempFilePath);
                                        string FileExt = fileInfo.Extension;

                                        string responseFile = "";

                                        // Here the path and password tokens are the literal
                                        // "[batch]", filled from the same default value.
                                        MatchCollection tempMatches = Regex.Matches(tempFilePath, "\\[batch\\]", RegexOptions.IgnoreCase);
                                        MatchCollection passwordMatches = Regex.Matches(PDFPassword, "\\[batch\\]", RegexOptions.IgnoreCase);
                                        MatchCollection userPasswordMatches = Regex.Matches(PDFUserPassword, "\\[batch\\]", RegexOptions.IgnoreCase);

                                        responseFile = tempFilePath;

                                        foreach (System.Text.RegularExpressions.Match M in tempMatches) {
                                            // The default value has \ / : * ? " < > | removed
                                            // before it goes into the path: "A/B" gives "AB".
                                            Regex regXFileName = new Regex("[\\\\/:*?\"<>|]");
                                            string newElemVal = regXFileName.Replace(sqlReader["parameter_default_value"].ToString(), "");

                                            responseFile = responseFile.Replace(M.Value, newElemVal);
                                        }

                                        foreach (Match M in passwordMatches) {
                                            // Passwords take the default value unchanged.
                                            PDFPassword = PDFPassword.Replace(M.Value, sqlReader["parameter_default_value"].ToString());
                                        }

                                        foreach (Match M in userPasswordMatches) {
                                            PDFUserPassword = PDFUserPassword.Replace(M.Value, sqlReader["parameter_default_value"].ToString());
                                        }

                                        if (responseFile != "") {
                                            exportNames.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(responseFile), allowEmail));
                                        }
                                        form.setExportStatus(reportName + ": Exporting File(s)", true);

                                        ExportMethods exportReport = new ExportMethods();

                                        string responseFormat = (!string.IsNullOrWhiteSpace(directoryResposeFormat)) ? directoryResposeFormat : FileExt;

                                        string tempExport = "";

                                        switch (responseType) {
                                            case "PDF":
                                                tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, PDFPassword, PDFUserPassword, PDFAllowPrint, PDFAllowAssemble, PDFAllowAnnotation, null, null, false, null, null, null);
                                                break;
                                            case "CSV":
                                                tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, null, null, false, false, false, CSVDelimeter, CSVSeparator, CSVSeparatorTab, CSVExportMode, CSVExportReport, CSVExportGroup);
                                                break;
                                            default:
                                                tempExport = exportReport.ExportFile(responseFormat, responseFile, reportDoc, null, null, false, false, false, null, null, false, null, null, null);
                                                break;
                                        }

                                        if (!String.IsNullOrEmpty(FTPServer)) {
                                            exportReport.UploadFile(tempExport, FTPServer);
                                        }

                                    }

                                    // Print jobs run once for each batch value whose row count
                                    // passed the blank-file check.
                                    form.setExportStatus(reportName + ": Sending to Printer(s)", true);
                                    ExportMethods printReport = new ExportMethods();
                                    printReport.RunPrintJobs(reportID, cn, reportDoc);
                                }

                            }
                        }

                    }

                    int resultCount4 = reportDoc.Rows.Count;

                    // The email check uses the row count left by the last parameter values set.
                    // Mail is sent when there are rows, or when there are none and
                    // report_suppress_blank_email is 0.
                    if (resultCount4 == 0 && suppressBlankEmail == 0 || resultCount4 > 0) {
                        #region
                        #region

                        // In LIKE the underscore matches any single character, so this returns
                        // every item that starts with "SMTP" and has at least one more character.
                        // The switch below keeps only the exact keys it knows.
                        string smtpQuery = $"SELECT config_item, config_value FROM CONFIG WHERE config_item LIKE 'SMTP_%'";
                        SqlCeCommand cmdSMTP = new SqlCeCommand(smtpQuery, cn);
                        cmdSMTP.Parameters.AddWithValue("@reportID", reportID);

                        SqlCeDataReader smtpReader = cmdSMTP.ExecuteReader();

                        // Defaults when a key is missing: a blank server, port 0 and no
                        // credentials.
                        string SMTP_Server = "";
                        int SMTP_Port = 0;
                        bool SMTP_SSL = false;
                        bool SMTP_HTML = false;
                        string SMTP_UserName = "";
                        string SMTP_Password = "";

                        while (smtpReader.Read()) {
                            string smtpKey = smtpReader["config_item"].ToString();
                            string smtpValue = smtpReader["config_value"].ToString();

                            // Keys match case-sensitively, so the user name must be stored as
                            // "SMTP_Username".
                            switch (smtpKey) {
                                case "SMTP_Server":
                                    SMTP_Server = smtpValue;
                                    break;
                                case "SMTP_Port":
                                    // A missing or non-numeric port leaves 0.
                                    int.TryParse(smtpValue, out SMTP_Port);
                                    break;
                                case "SMTP_SSL":
                                    SMTP_SSL = (smtpValue == "1") ? true : false;
                                    break;
                                case "SMTP_HTML":
                                    SMTP_HTML = (smtpValue == "1") ? true : false;
                                    break;
                                case "SMTP_Username":
                                    SMTP_UserName = smtpValue;
                                    break;
                                case "SMTP_Password":
                                    SMTP_Password = smtpValue;
                                    break;
                            }
                        }

                        #endregion

                        #region

                        // TOP (1): at most one email per run, taken from the report's EMAIL row.
                        string emailQuery = $"SELECT TOP (1) * FROM EMAIL WHERE report_id=@reportID";
                        SqlCeCommand cmdEmail = new SqlCeCommand(emailQuery, cn);
                        cmdEmail.Parameters.AddWithValue("@reportID", reportID);

                        SqlCeDataReader emailReader = cmdEmail.ExecuteReader();

                        while (emailReader.Read()) {
                            string emailName = emailReader["email_name"].ToString();
                            string emailFrom = emailReader["email_from"].ToString();
                            string emailTo = emailReader["email_to"].ToString();
                            string emailCc = emailReader["email_cc"].ToString();
                            string emailBcc = emailReader["email_bcc"].ToString();
                            string emailSubject = emailReader["email_subject"].ToString();
                            string emailMessage = emailReader["email_message"].ToString();

                            // Mail needs a server and a sender.
                            if (!string.IsNullOrWhiteSpace(SMTP_Port.ToString()) && !string.IsNullOrWhiteSpace(SMTP_Server) && !string.IsNullOrWhiteSpace(emailFrom)) {
                                // At least one of To, Cc or Bcc must be non-blank.
                                if (!string.IsNullOrWhiteSpace(emailTo) || !string.IsNullOrWhiteSpace(emailCc) || !string.IsNullOrWhiteSpace(emailBcc)) {
                                    Smtp mailer = new Smtp();

                                    SMTP_Server = SMTP_Server.Trim();

                                    SmtpServer serv;

                                    // Credentials are used only when both the user name and the
                                    // password are set.
                                    if (string.IsNullOrWhiteSpace(SMTP_UserName) || string.IsNullOrWhiteSpace(SMTP_Password)) {
                                        serv = new SmtpServer(SMTP_Server);
                                    }
                                    else {
                                        serv = new SmtpServer(SMTP_Server, SMTP_UserName, SMTP_Password);
                                    }

                                    // The port is set even when it is 0, and autodetection is
                                    // turned on next.
                                    serv.Port = SMTP_Port;
                                    
                                        // This is a static MailBee setting, so it holds for every
                                        // later send in the process.
                                        MailBee.Global.AutodetectPortAndSslMode = true;

                                    mailer.SmtpServers.Add(serv);

                                    mailer.From.AsString = emailFrom;
                                    
                                    // With a comma in To, the To, Cc and Bcc strings are each
                                    // added whole. Otherwise each is split on ';' with empty
                                    // pieces dropped, so "a;;b" adds two To entries, a and b.
                                    if (emailTo.Contains(',')) {
                                        mailer.To.Add(emailTo);
                                        if (!String.IsNullOrEmpty(emailCc) && !string.IsNullOrWhiteSpace(emailCc)) {
                                            mailer.Cc.Add(emailCc);
                                        }
                                        if (!String.IsNullOrEmpty(emailBcc) && !string.IsNullOrWhiteSpace(emailBcc)) {
                                            mailer.Bcc.Add(emailBcc);
                                        }
                                    }
                                    else {
                                        foreach (string addTo in emailTo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)) {
                                            mailer.To.Add(addTo);
                                        }
                                        foreach (string addCc in emailCc.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)) {
                                            mailer.Cc.Add(addCc);
                                        }
                                        foreach (string addBcc in emailBcc.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)) {
                                            mailer.Bcc.Add(addBcc);

                                        }
                                    }

                                    mailer.Subject = emailSubject;
                                    // The message text is always set as the HTML body.
                                    mailer.BodyHtmlText = emailMessage;

                                    // Brings files referenced by the HTML body into the message
                                    // from their URIs, before attachments are added.
                                    mailer.Message.ImportRelatedFiles(ImportRelatedFilesOptions.ImportFromUris);

                                    // Only paths paired with allowEmail 1 are attached; they can
                                    // come from every export round of this run.
                                    foreach (KeyValuePair<string, int> item in exportNames) {

                                        if (item.Value == 1) {
                                            mailer.AddAttachment(item.Key);
                                        }
                                    }

                                    form.setExportStatus(reportName + ": Sending Email", true);
                                    // Send is synchronous; a failure throws into the catch blocks
                                    // below, so the last-run update and SUCCESS are skipped.
                                    mailer.Send();
                                    mailer.Dispose();
                                    // Cleared once the mail is sent; the list is not used again in
                                    // this run.
                                    exportNames.Clear();
                                }
                            }
                        }

                        #endregion
                        #endregion
                    }

                    string lastRun = DateTime.Now.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);

                    // report_last_run receives DateTime.Now as a parameter value, not as formatted
                    // text.
                    SqlCeCommand cmdUpdateReport = new SqlCeCommand("UPDATE REPORT SET report_last_run=@reportLastRun WHERE report_id=@reportID", cn);
                    cmdUpdateReport.Parameters.AddWithValue("@reportID", reportID);
                    cmdUpdateReport.Parameters.AddWithValue("@reportLastRun", DateTime.Now);

                    cmdUpdateReport.ExecuteNonQuery();

                    // The connection and the report are released here, only when the run reaches
                    // this point.
                    cn.Close();
                    reportDoc.Close();
                    reportDoc.Dispose();

                    // false with empty text clears the status line.
                    form.setExportStatus("", false);

                    string[] arrReportID = context.JobDetail.Key.ToString().Split('.');
                    // The form receives the time as text formatted in the current culture.
                    form.ReportLastRun(reportID, DateTime.Now.ToString());
                    // SUCCESS is set only here, after the exports, printing, email and last-run
                    // update have all finished.
                    form.ReportLastStatus(reportID, "SUCCESS", "Job is complete");
                }
            } catch (WebException myWebException) {
                // Web errors log the message, close any response the exception carries and show
                // Error. They record no FAILED status, so the RUNNING state set by JobToBeExecuted
                // stays.
                Logger.Error("Execute: {0}", myWebException.Message.ToString());
                myWebException.Response?.Close();

                form.setExportStatus(reportName + ": Error", true);
            }
            catch (Exception ex) {
                // Other failures are logged, shown and recorded as FAILED with the exception
                // message, using the report id parsed from the job key as in JobToBeExecuted.
                Logger.Error("Execute: {0}", ex.Message.ToString());
                
                form.setExportStatus(reportName + ": Error", true);

                string[] arrReportID = context.JobDetail.Key.ToString().Split('.');
                int reportIDJob;
                int.TryParse(arrReportID[1], out reportIDJob);
 
                
                form.ReportLastStatus(reportIDJob, "FAILED", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reports whether the file can be opened for exclusive read-write access; a stream that
        /// does open is closed again at once in finally. FileNotFoundException and
        /// DirectoryNotFoundException derive from IOException, so a missing file also counts as
        /// locked. Other errors, such as UnauthorizedAccessException, are not caught and reach the
        /// caller.
        /// </summary>
        protected virtual bool IsFileLocked(FileInfo file) {
            FileStream stream = null;

            try {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException) {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Resolves the path through findDynamicText, writes the report to that disk file as PDF
        /// and returns the resolved path. The helpers below follow the same steps and differ in
        /// ExportFormatType, apart from HTML.
        /// </summary>
        private string XExportToPDF_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.PortableDocFormat;
            // No format options are given, so the engine's defaults for the format apply.
            exportOpts.ExportFormatOptions = null;
            // Exceptions from the engine go to the caller.
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing Crystal Reports format.
        /// </summary>
        private string XExportToRPT_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.CrystalReport;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing character-separated values with default options.
        /// </summary>
        private string XExportToCSV_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.CharacterSeparatedValues;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing Excel format.
        /// </summary>
        private string XExportToXLS_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.Excel;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing Word format.
        /// </summary>
        private string XExportToWord_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.WordForWindows;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing rich text.
        /// </summary>
        private string XExportToRTF_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.RichText;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing XML.
        /// </summary>
        private string XExportToXML_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.Xml;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing plain text.
        /// </summary>
        private string XExportToTXT_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.Text;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// HTML export takes the folder and file name from the format options, so no disk
        /// destination options are set. The path returned is the resolved input, not necessarily the file
        /// the engine writes.
        /// </summary>
        private string XExportToHTML_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            // For "C:\out\r.html" the folder is "C:\out" and the name is "r.html".
            string htmlFilePath = Path.GetDirectoryName(filepath);
            string htmlFileName = Path.GetFileName(filepath);

            ExportOptions exportOpts = new ExportOptions();
            HTMLFormatOptions htmlOpts = new HTMLFormatOptions();

            htmlOpts.HTMLBaseFolderName = htmlFilePath;
            htmlOpts.HTMLFileName = htmlFileName;

            // A single page stream with no navigator links.
            htmlOpts.HTMLEnableSeparatedPages = false;
            htmlOpts.HTMLHasPageNavigator = false;

            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportFormatType = ExportFormatType.HTML40;
            exportOpts.ExportFormatOptions = htmlOpts;

            reportDoc.Export(exportOpts);
            return filepath;
        }

        /// <summary>
        /// Same steps as the PDF helper, writing tab-separated text.
        /// </summary>
        private string XExportToTAB_RD(ReportDocument reportDoc, string filepath) {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;

            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.TabSeperatedText;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);
            return filepath;
        }
    }
}
