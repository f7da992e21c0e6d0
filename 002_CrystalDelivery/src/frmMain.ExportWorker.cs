/*
 * Runs the manual export of every report selected in gridView1 on a BackgroundWorker thread,
 * driving each report from rows in a local SQL Server Compact database. For each report it loads
 * the Crystal Reports file, repoints its data connections at stored servers, applies stored
 * parameter values, and writes the result to every configured export directory, with optional
 * upload and local printing. Parameters whose values hold a [d:column] token are exported once per
 * row of an ODBC query, and those holding [batch] once per batch default; file paths and PDF
 * passwords are filled from the same row or default. The exported paths collect in one attachment
 * list that is handed to sendEmail, after which the last-run time and status are written back.
 */
using System;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Globalization;
using CrystalDelivery.CrystalDeliveryService;
using System.Data.Odbc;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Security;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System.ServiceModel;

namespace CrystalDelivery
{
    public partial class frmMain : Form, ICrystalDeliveryProcessCallback
    {
        
        /// <summary>
        /// BackgroundWorker DoWork handler, so its body runs off the UI thread; some status-label
        /// updates and the final status calls are marshalled with Invoke. A single SqlCeConnection
        /// is opened at the start and shared by every query in the method, by RunPrintJobs and by
        /// sendEmail. Reports are handled one after another on this connection, and all exports for
        /// one report finish before its email step.
        /// </summary>
        private void bgwExport_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Declared before the try body so the catch block can mark the report that was being
            // processed as FAILED. It stays -1 only if the failure happens before the first
            // report_id is read. A report_id cell that does not parse as an integer leaves it at 0
            // instead.
            int reportID = -1;
            try
            {
                // Starts as the report's report_allow_export value. Each export directory row then
                // overwrites it with that directory's export_allow_email value before the path
                // goes into the attachment list, so after a directory loop it holds the last
                // directory's flag.
                int allowExport = 0;
                bool getParam = false;
                SqlCeConnection con = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                con.Open();
                int resExport = -1;
                // Each export path is paired with the export_allow_email flag read for its
                // directory. The list is cleared after each report, so one report's files never go
                // with the next report's email.
                List<KeyValuePair<string, int>> attachments = new List<KeyValuePair<string, int>>();

                // Both suppress flags come from the REPORT row. A value of 0 means a report with
                // no rows is still exported (file flag) or emailed (email flag). Any other number
                // blocks that step when the row count is zero. Text that does not parse is stored
                // as 0.
                int allowSuppressFileExport = 0;
                int allowSuppressEmail = 0;

                // Holds the handles of the selected grid rows. With no selection the loop body
                // never runs, and only the connection close and button re-enable below take place.
                int[] rows = gridView1.GetSelectedRows();

                if (rows.Length >= 1)
                {
                    // Walks the selection array from its last element back to its first, so
                    // reports run in the reverse of the order GetSelectedRows returns them.
                    // rowIndex is used again near the end to read report_name for the email
                    // confirmation prompt.
                    for (int rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex--)
                    {
                        int rowHandle = rows[rowIndex];

                        // The report_id cell text is parsed into reportID. When it is not an
                        // integer, TryParse stores 0, and every query below then looks for rows of
                        // report 0.
                        int.TryParse(gridView1.GetRowCellValue(rowHandle, gridView1.Columns["report_id"]).ToString(), out reportID);
                        Logger.Info("======================ABOUT TO EXECUTE (MANUAL EXPORT BUTTON): {0}", reportID);
                        // The report is marked RUNNING before the checkParameters test. A report
                        // rejected by that test gets no SUCCESS or FAILED status from this method.
                        ReportLastStatus(reportID, "RUNNING", "Job is running");

                        // Everything else for this report, from loading the file to the email and
                        // status update, runs only when checkParameters returns true. Otherwise
                        // the loop moves on to the next selected row.
                        if (checkParameters(reportID, "Unable to Export Report", false, true))
                        {
                            ReportDocument report = new ReportDocument();

                            // TOP (1) limits the read to a single REPORT row. When no row exists,
                            // the name, description and source path stay empty, and the three
                            // flags keep the values they held earlier in the run because they are
                            // declared outside the loop.
                            SqlCeCommand sqlReport = new SqlCeCommand("SELECT TOP (1) * FROM REPORT WHERE report_id=@reportID", con);
                            sqlReport.Parameters.AddWithValue("@reportID", reportID);
                            SqlCeDataReader sqlReportReader = sqlReport.ExecuteReader();

                            string reportName = "";
                            string reportDescription = "";
                            string sourceFile = "";

                            while (sqlReportReader.Read())
                            {
                                reportName = sqlReportReader["report_name"].ToString();
                                reportDescription = sqlReportReader["report_description"].ToString();
                                sourceFile = sqlReportReader["report_source_file"].ToString();
                                // A null or non-numeric column makes TryParse store 0 into the
                                // flag. For the suppress flags, that 0 means blank output is not
                                // suppressed.
                                int.TryParse(sqlReportReader["report_allow_export"].ToString(), out allowExport);
                                int.TryParse(sqlReportReader["report_suppress_blank_file"].ToString(), out allowSuppressFileExport);
                                int.TryParse(sqlReportReader["report_suppress_blank_email"].ToString(), out allowSuppressEmail);
                            }

                            // tsslExportStatus is a ToolStrip item rather than a Control. The text
                            // change is therefore marshalled to the UI thread through the strip
                            // that currently owns the item.
                            tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                            {
                                tsslExportStatus.Text = reportName + ": Loading Report";
                            }));
                            // The .rpt file is loaded from the stored path and refreshed before
                            // any connection or parameter is set. Every later step changes this
                            // one ReportDocument in place. It is closed and disposed only after
                            // the email and last-run update.
                            report.Load(sourceFile);
                            report.Refresh();

                            // Each PARAMETER row of the report becomes one entry. The order in
                            // which the rows are read is the order in which parameters are set on
                            // the report in both passes below.
                            SqlCeCommand sqlParameter = new SqlCeCommand("SELECT * FROM PARAMETER WHERE report_id=@reportID", con);
                            sqlParameter.Parameters.AddWithValue("@reportID", reportID);
                            SqlCeDataReader sqlParameterReader = sqlParameter.ExecuteReader();

                            ParameterField paraField = new ParameterField();
                            ParameterDiscreteValue paraValues = new ParameterDiscreteValue();
                            // This single ParameterRangeValue serves every range parameter in the
                            // method. Its StartValue and EndValue are assigned again before each
                            // SetParameterValue call that passes it.
                            ParameterRangeValue paraRange = new ParameterRangeValue();

                            // Both lists receive the same fields from each PARAMETER row. The
                            // setting and export logic further down reads parameterList.
                            List<ParameterData> parameterDataList = new List<ParameterData>();
                            List<Parameters> parameterList = new List<Parameters>();

                            while (sqlParameterReader.Read())
                            {
                                int parameterID = 0;
                                int.TryParse(sqlParameterReader["parameter_id"].ToString(), out parameterID);

                                string paramSource = sqlParameterReader["parameter_source"].ToString();
                                string paramType = sqlParameterReader["parameter_type"].ToString();
                                string paramName = sqlParameterReader["parameter_name"].ToString();
                                string paramValue1 = sqlParameterReader["parameter_value1"].ToString();
                                string paramValue2 = sqlParameterReader["parameter_value2"].ToString();
                                string paramOptional = sqlParameterReader["parameter_optional"].ToString();
                                // parameter_optional is stored as "1" for optional parameters and
                                // is turned into "Yes" or "No" here. Every later optional test
                                // compares against "Yes", so any stored value other than "1"
                                // counts as not optional.
                                string paramOptionalString = paramOptional == "1" ? "Yes" : "No";
                                string paramReportName = sqlParameterReader["parameter_report_name"].ToString();
                                string paramAllowMultiple = sqlParameterReader["parameter_allow_multiple"].ToString();

                                List<string> paramValues = new List<string>();

                                // Only parameters with allow_multiple "1" load a value list from
                                // PARAMETER_VALUE. For the others paramValues stays empty, and
                                // value1 (plus value2 for ranges) carries the value. A multi-value
                                // parameter with no PARAMETER_VALUE rows ends up with an empty
                                // array.
                                if (paramAllowMultiple == "1")
                                {
                                    SqlCeCommand sqlValues = new SqlCeCommand("SELECT parameter_value FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", con);
                                    sqlValues.Parameters.AddWithValue("@reportID", reportID);
                                    sqlValues.Parameters.AddWithValue("@parameterID", parameterID);
                                    SqlCeDataReader sqlValuesReader = sqlValues.ExecuteReader();

                                    // Values are added in the order the reader returns them. That
                                    // order is kept in the array passed to SetParameterValue.
                                    while (sqlValuesReader.Read())
                                    {
                                        paramValues.Add(sqlValuesReader["parameter_value"].ToString());
                                    }
                                }

                                parameterDataList.Add(new ParameterData()
                                {
                                    DFparameterType = paramType,
                                    DFparameterName = paramName,
                                    DFparameterOptional = paramOptionalString,
                                    DFparameterSource = paramSource,
                                    DFparameterValue1 = paramValue1,
                                    DFparameterValue2 = paramValue2,
                                    DFparameterSubreport = paramReportName,
                                    DFparameterMultiple = paramAllowMultiple,
                                    DFparameterValues = paramValues.ToArray()
                                });

                                // Each ToArray call creates a separate array, so the two list
                                // entries built from one PARAMETER row do not share a value array.
                                parameterList.Add(new Parameters()
                                {
                                    DFparameterType = paramType,
                                    DFparameterName = paramName,
                                    DFparameterOptional = paramOptionalString,
                                    DFparameterSource = paramSource,
                                    DFparameterValue1 = paramValue1,
                                    DFparameterValue2 = paramValue2,
                                    DFparameterMultiple = paramAllowMultiple,
                                    DFparameterSubreport = paramReportName,
                                    DFparameterValues = paramValues.ToArray()
                                });
                            }

                            tsslExportStatus.Text = reportName + ": Connecting Datasources";


                            int subreportCount = report.Subreports.Count;
                            // Read once and used as the bound of the main report's connection loop
                            // further down.
                            int connectionCount = report.DataSourceConnections.Count;

                            // Subreport connections are remapped before the main report's. Each
                            // connection is matched to a CONNECTION row by report_id and the
                            // server name saved in the .rpt. The row's server, database and
                            // credentials then replace what the report holds. A connection with no
                            // matching row keeps the settings stored in the report file.
                            foreach (ReportDocument subreport in report.Subreports)
                            {
                                int subconnectionCount = subreport.DataSourceConnections.Count;
                                for (int i = 0; i < subconnectionCount; i++)
                                {
                                    string subconnectionDatabase = subreport.DataSourceConnections[i].DatabaseName;
                                    string subconnectionServer = subreport.DataSourceConnections[i].ServerName;
                                    string subconnectionUser = subreport.DataSourceConnections[i].UserID;
                                    string subconnectionPass = subreport.DataSourceConnections[i].Password;

                                    // The server name is the only key besides report_id. Two
                                    // connections in one report that name the same server
                                    // therefore both receive the same CONNECTION row, even if they
                                    // point at different databases.
                                    SqlCeCommand sqlConnections = new SqlCeCommand("SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer", con);
                                    sqlConnections.Parameters.AddWithValue("@reportID", reportID);
                                    sqlConnections.Parameters.AddWithValue("@connectionServer", subconnectionServer);

                                    SqlCeDataReader sqlConnectionsReader = sqlConnections.ExecuteReader();

                                    while (sqlConnectionsReader.Read())
                                    {
                                        string connectionDatabase = sqlConnectionsReader["connection_db"].ToString();
                                        string connectionServer = sqlConnectionsReader["connection_server"].ToString();
                                        string connectionUser = sqlConnectionsReader["connection_username"].ToString();
                                        string connectionPass = sqlConnectionsReader["connection_password"].ToString();
                                        string connectionIntegrated = sqlConnectionsReader["connection_integratedsecurity"].ToString();

                                        ConnectionInfo reportInfo = new ConnectionInfo();
                                        reportInfo.DatabaseName = connectionDatabase;
                                        reportInfo.ServerName = connectionServer;
                                        reportInfo.UserID = connectionUser;
                                        reportInfo.Password = connectionPass;

                                        // connection_integratedsecurity "1" selects the
                                        // three-argument SetConnection with integrated security
                                        // set to true, so the stored user name and password are
                                        // not passed. Any other value passes them through the
                                        // four-argument overload.
                                        if (connectionIntegrated == "1")
                                        {
                                            subreport.DataSourceConnections[i].SetConnection(connectionServer, connectionDatabase, true);
                                        }
                                        else
                                        {
                                            subreport.DataSourceConnections[i].SetConnection(connectionServer, connectionDatabase, connectionUser, connectionPass);
                                        }

                                    }
                                    // Each subreport connection opens and closes its own
                                    // CONNECTION reader before the next connection is looked up.
                                    sqlConnectionsReader.Close();
                                }
                            }
                            // The main report's own connections use the same lookup. Main report
                            // and subreports share the CONNECTION rows, which are keyed only by
                            // report_id and server.
                            for (int i = 0; i < connectionCount; i++)
                            {
                                string reportConnectionDatabase = report.DataSourceConnections[i].DatabaseName;
                                string reportConnectionServer = report.DataSourceConnections[i].ServerName;
                                string reportConnectionUser = report.DataSourceConnections[i].UserID;
                                string reportConnectionPass = report.DataSourceConnections[i].Password;

                                SqlCeCommand sqlConnections = new SqlCeCommand("SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer", con);
                                sqlConnections.Parameters.AddWithValue("@reportID", reportID);
                                sqlConnections.Parameters.AddWithValue("@connectionServer", reportConnectionServer);

                                SqlCeDataReader sqlConnectionsReader = sqlConnections.ExecuteReader();

                                while (sqlConnectionsReader.Read())
                                {
                                    string connectionDatabase = sqlConnectionsReader["connection_db"].ToString();
                                    string connectionServer = sqlConnectionsReader["connection_server"].ToString();
                                    string connectionUser = sqlConnectionsReader["connection_username"].ToString();
                                    string connectionPass = sqlConnectionsReader["connection_password"].ToString();
                                    string connectionIntegrated = sqlConnectionsReader["connection_integratedsecurity"].ToString();

                                    ConnectionInfo reportInfo = new ConnectionInfo();
                                    reportInfo.DatabaseName = connectionDatabase;
                                    reportInfo.ServerName = connectionServer;
                                    reportInfo.UserID = connectionUser;
                                    reportInfo.Password = connectionPass;

                                    // Same rule as for subreports: "1" means integrated security;
                                    // anything else uses the stored user name and password.
                                    if (connectionIntegrated == "1")
                                    {
                                        report.DataSourceConnections[i].SetConnection(connectionServer, connectionDatabase, true);
                                    }
                                    else
                                    {
                                        report.DataSourceConnections[i].SetConnection(connectionServer, connectionDatabase, connectionUser, connectionPass);
                                    }

                                }
                                sqlConnectionsReader.Close();
                            }

                            tsslExportStatus.Text = reportName + ": Setting Parameters";

                            // Collects every parameter with no [d:...] token in value1 or value2
                            // and no [batch] token in value1. These parameters are set once here.
                            // They are then set again before each per-row and per-batch export
                            // round further down, so those rounds start from the stored values.
                            List<staticParameters> staticParameterData = new List<staticParameters>();
                            foreach (Parameters pa in parameterList)
                            {

                                // Both patterns are non-greedy and case-insensitive, and
                                // Regex.Match returns only the first token in each value. For
                                // example, value1 "[d:OrderNo]" matches. value2 is checked on its
                                // own and later supplies the end of a range.
                                Match matchDynDFrom = Regex.Match(pa.DFparameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                                Match matchDynDTo = Regex.Match(pa.DFparameterValue2, @"\[d:.*?\]", RegexOptions.IgnoreCase);

                                // [batch] is looked for only in value1. For a range parameter,
                                // only the start value can carry a batch token.
                                Match matchDynDBatch = Regex.Match(pa.DFparameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);

                                if (!matchDynDFrom.Success && !matchDynDTo.Success && !matchDynDBatch.Success)
                                {
                                    // An optional parameter with a blank value1 and no
                                    // multi-values gets IsNoValue instead of a value. The test
                                    // does not look at value2, so an optional range with only an
                                    // end value is also left without a value.
                                    if (pa.DFparameterOptional == "Yes" && string.IsNullOrWhiteSpace(pa.DFparameterValue1) && (pa.DFparameterValues == null || pa.DFparameterValues.Length == 0))
                                    {
                                        report.ParameterFields[pa.DFparameterName].CurrentValues.IsNoValue = true;
                                    }
                                    else
                                    {
                                        // Types other than DiscreteValue and RangeValue are not
                                        // set on the report. They are still added to
                                        // staticParameterData, so they do not affect the count
                                        // comparison below.
                                        if (pa.DFparameterType == "DiscreteValue")
                                        {
                                            // A blank parameter_report_name targets the main
                                            // report. Any other value is passed as the subreport
                                            // name, so the parameter is set inside that subreport.
                                            if (string.IsNullOrWhiteSpace(pa.DFparameterSubreport))
                                            {
                                                // A multi-value parameter gets its stored
                                                // PARAMETER_VALUE array as it is. Only single values
                                                // go through timeConvert.findDynamicValue.
                                                if (pa.DFparameterMultiple == "1")
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, pa.DFparameterValues);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, timeConvert.findDynamicValue(pa.DFparameterValue1));
                                                }
                                            }
                                            else
                                            {
                                                if (pa.DFparameterMultiple == "1")
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, pa.DFparameterValues, pa.DFparameterSubreport);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, timeConvert.findDynamicValue(pa.DFparameterValue1), pa.DFparameterSubreport);
                                                }
                                            }
                                        }
                                        else if (pa.DFparameterType == "RangeValue")
                                        {
                                            // Both ends of a static range go through
                                            // timeConvert.findDynamicValue. The multi-value list
                                            // is not consulted for range parameters.
                                            paraRange.StartValue = timeConvert.findDynamicValue(pa.DFparameterValue1);
                                            paraRange.EndValue = timeConvert.findDynamicValue(pa.DFparameterValue2);
                                            if (string.IsNullOrWhiteSpace(pa.DFparameterSubreport))
                                            {
                                                report.SetParameterValue(pa.DFparameterName, paraRange);
                                            }
                                            else
                                            {
                                                report.SetParameterValue(pa.DFparameterName, paraRange, pa.DFparameterSubreport);
                                            }
                                        }

                                    }
                                    // Static parameters are recorded with their original fields,
                                    // including those just given IsNoValue. The later rounds
                                    // rebuild their values from this list.
                                    staticParameterData.Add(new staticParameters()
                                    {
                                        staticParameterType = pa.DFparameterType,
                                        staticParameterName = pa.DFparameterName,
                                        staticParameterOptional = pa.DFparameterOptional,
                                        staticParameterSource = pa.DFparameterSource,
                                        staticParameterValue1 = pa.DFparameterValue1,
                                        staticParameterValue2 = pa.DFparameterValue2,
                                        staticParameterSubreport = pa.DFparameterSubreport,
                                        staticParameterMultiple = pa.DFparameterMultiple,
                                        staticParameterValues = pa.DFparameterValues
                                    });
                                }
                            }
                            //SUPPRESS BLANKS
                            if (staticParameterData.Count == parameterList.Count)
                            {
                                // The single static export runs only when every parameter was
                                // static, meaning staticParameterData and parameterList have the
                                // same count. A report with no parameters gives 0 == 0 and takes
                                // this path. A report with even one [d:...] or [batch] parameter
                                // skips it and exports only in the dynamic or batch sections
                                // below. The row count is taken after all static values are set.
                                int recordCount = report.Rows.Count;

                                // A report with rows always exports. A report with zero rows
                                // exports only when report_suppress_blank_file is 0.
                                if ((recordCount == 0 && allowSuppressFileExport == 0) || (recordCount > 0))
                                {
                                    // Holds the stored path of the export directory row currently
                                    // being read.
                                    string exportFileName = "";

                                    // Each EXPORT_DIRECTORY row of the report is one output. The
                                    // same ReportDocument is exported once per row, using that
                                    // row's path, options, file type and optional file server.
                                    // With no rows nothing is written or attached, but the print
                                    // step after the loop still runs.
                                    SqlCeCommand sqlExportDir = new SqlCeCommand("SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID", con);
                                    sqlExportDir.Parameters.AddWithValue("@reportID", reportID);
                                    SqlCeDataReader sqlExportDirReader = sqlExportDir.ExecuteReader();

                                    while (sqlExportDirReader.Read())
                                    {
                                        string exportDirectoryID = sqlExportDirReader["export_directory_id"].ToString();
                                        exportFileName = sqlExportDirReader["export_directory_path"].ToString();
                                        string exportAllowEmail = sqlExportDirReader["export_allow_email"].ToString();
                                        string fileType = sqlExportDirReader["export_file_type"].ToString();
                                        string fileServerID = sqlExportDirReader["file_server_id"].ToString();

                                        // Replaces the report-level value with this directory's
                                        // export_allow_email flag, or with 0 when the text does
                                        // not parse. The attachment entry added below carries this
                                        // number.
                                        int.TryParse(exportAllowEmail, out allowExport);

                                        // Options are stored as item/value rows. exportType is
                                        // reassigned from every row, so the type of the last
                                        // option row decides the export format. A directory with
                                        // no option rows leaves exportType empty, which falls to
                                        // the default ExportFile call.
                                        SqlCeCommand sqlExportOp = new SqlCeCommand("SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", con);
                                        sqlExportOp.Parameters.AddWithValue("@directoryID", exportDirectoryID);
                                        SqlCeDataReader sqlOptionReader = sqlExportOp.ExecuteReader();

                                        //Exported Variables
                                        string exportType = "";

                                        string PDFpassword = "";
                                        string PDFuserpassword = "";

                                        bool PDFallowPrint = false;
                                        bool PDFallowAssemble = false;
                                        bool PDFallowAnnotation = false;

                                        string CSVdelim = "";
                                        string CSVsep = "";
                                        bool CSVSepTab = false;

                                        string CSVExportMode = "";
                                        string CSVExportReport = "";
                                        string CSVExportGroupName = "";

                                        while (sqlOptionReader.Read())
                                        {
                                            exportType = sqlOptionReader["export_option_type"].ToString();

                                            string optionItem = sqlOptionReader["export_option_item"].ToString();
                                            string optionValue = sqlOptionReader["export_option_value"].ToString();

                                            // Items outside the names listed here are ignored.
                                            // Rows whose type is neither PDF nor CSV add no
                                            // options, though they still change exportType.
                                            if (exportType == "PDF")
                                            {
                                                switch (optionItem)
                                                {
                                                    case "PDFPassword":
                                                        PDFpassword = optionValue;
                                                        break;
                                                    case "PDFUserPassword":
                                                        PDFuserpassword = optionValue;
                                                        break;
                                                    case "PDFAllowPrint":
                                                        // Each permission flag is true only for the exact
                                                        // text "1". Any other value, or no row for the item,
                                                        // leaves it false.
                                                        PDFallowPrint = optionValue == "1" ? true : false;
                                                        break;
                                                    case "PDFAllowAssemble":
                                                        PDFallowAssemble = optionValue == "1" ? true : false;
                                                        break;
                                                    case "PDFAllowAnnotation":
                                                        PDFallowAnnotation = optionValue == "1" ? true : false;
                                                        break;
                                                }


                                            }
                                            else if (exportType == "CSV")
                                            {
                                                switch (optionItem)
                                                {
                                                    // Item names are matched exactly as written,
                                                    // including "CSVDelimeter". A stored row with any
                                                    // other spelling or letter case is ignored.
                                                    case "CSVDelimeter":
                                                        CSVdelim = optionValue;
                                                        break;
                                                    case "CSVSeparator":
                                                        CSVsep = optionValue;
                                                        break;
                                                    // The tab flag is passed to ExportFile alongside
                                                    // CSVsep. CSVsep keeps whatever text was stored,
                                                    // whether or not the tab flag is set.
                                                    case "CSVSeparatorTab":
                                                        CSVSepTab = optionValue == "1" ? true : false;
                                                        break;

                                                    case "CSVExportMode":
                                                        CSVExportMode = optionValue;
                                                        break;
                                                    case "CSVExportReport":
                                                        CSVExportReport = optionValue;
                                                        break;
                                                    case "CSVExportGroup":
                                                        CSVExportGroupName = optionValue;
                                                        break;
                                                }
                                            }

                                        }

                                        // FileInfo is used here only for the extension of the
                                        // stored path, which supplies the file type when none is
                                        // stored. A path with no extension yields an empty type.
                                        FileInfo fi = new FileInfo(exportFileName);
                                        string fiExt = fi.Extension;

                                        string exportTo = "";

                                        exportTo = exportFileName;

                                        // Only a non-empty path is recorded. The attachment gets
                                        // the text returned by timeConvert.findDynamicText, while
                                        // ExportFile below receives exportTo unchanged.
                                        if (exportTo != "")
                                        {
                                            attachments.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(exportTo), allowExport));
                                        }
                                        tsslExportStatus.Text = reportName + ": Exporting File(s)";
                                        // A new ExportMethods instance is created for each
                                        // directory row and used for both the export and the
                                        // optional upload of that row's file.
                                        ExportMethods export = new ExportMethods();
                                        // When no file type is stored, the extension of the target
                                        // path is used, for example "PDF" from "out\\a.pdf".
                                        fileType = string.IsNullOrWhiteSpace(fileType) ? fiExt.TrimStart('.').ToUpperInvariant() : fileType;
                                        string exportedFilePath = "";
                                        // The switch chooses which option set reaches ExportFile:
                                        // PDF passwords and permissions, the CSV delimiter,
                                        // separator and mode fields, or none. fileType, not
                                        // exportType, is the first argument, so the format
                                        // argument and the option set come from different columns.
                                        switch (exportType)
                                        {
                                            // For PDF, the stored owner and user passwords and the
                                            // three permission flags are passed. The CSV arguments
                                            // are null or false.
                                            case "PDF":
                                                exportedFilePath = export.ExportFile(fileType, exportTo, report, PDFpassword, PDFuserpassword, PDFallowPrint, PDFallowAssemble, PDFallowAnnotation, null, null, false, null, null, null);
                                                break;
                                            case "CSV":
                                                exportedFilePath = export.ExportFile(fileType, exportTo, report, null, null, false, false, false, CSVdelim, CSVsep, CSVSepTab, CSVExportMode, CSVExportReport, CSVExportGroupName);
                                                break;
                                            default:
                                                exportedFilePath = export.ExportFile(fileType, exportTo, report, null, null, false, false, false, null, null, false, null, null, null);
                                                break;
                                        }


                                        //UPLOAD TO SERVER
                                        if (!string.IsNullOrEmpty(fileServerID))
                                            export.UploadFile(exportedFilePath, fileServerID);

                                    }

                                    // The status text changes to printing after all directory rows
                                    // are done. This happens even when the report had no export
                                    // directories.
                                    tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                                    {
                                        tsslExportStatus.Text = reportName + ": Sending to Printer(s)";
                                    }));
                                    //EXECUTE LOCALY PRINT JOB
                                    if (printReportOnExportToolStripMenuItem.Checked == true)
                                    {
                                        ExportMethods printJobs = new ExportMethods();
                                        // RunPrintJobs receives the report id, the shared
                                        // connection and the report with its current parameter
                                        // values. It runs once for the static export, and only
                                        // when the menu option is checked.
                                        printJobs.RunPrintJobs(reportID, con, report);

                                    }


                                }
                            }
                            // Second pass over the same parameters, handling the dynamic ones. A
                            // parameter with a [d:...] token in value1 or value2 is exported once
                            // per row of each DATA query. A parameter with [batch] in value1 is
                            // exported once per batch default. Static parameters fail both tests
                            // and do nothing here. A parameter holding both kinds of token goes
                            // through both sections in turn.
                            foreach (Parameters pa in parameterList)
                            {
                                // The same three patterns as in the first pass, recomputed for the
                                // current parameter.
                                Match matchDynDFrom = Regex.Match(pa.DFparameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                                Match matchDynDTo = Regex.Match(pa.DFparameterValue2, @"\[d:.*?\]", RegexOptions.IgnoreCase);

                                Match matchDynDBatch = Regex.Match(pa.DFparameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);
                                if (matchDynDFrom.Success || matchDynDTo.Success)
                                {
                                    // Each DATA row of the report names an ODBC data source, a
                                    // user, a password and a query. The rows are run in turn, and
                                    // every result row of each query drives one export round.
                                    SqlCeCommand sqlDatasource = new SqlCeCommand("SELECT * FROM DATA WHERE report_id=@reportID", con);

                                    sqlDatasource.Parameters.AddWithValue("@reportID", reportID);
                                    SqlCeDataReader sqlDataSourceReader = sqlDatasource.ExecuteReader();

                                    while (sqlDataSourceReader.Read())
                                    {
                                        string reportDataSource = sqlDataSourceReader["data_dsn_datasource"].ToString();
                                        string reportDataUser = sqlDataSourceReader["data_dsn_username"].ToString();
                                        string reportDataPass = sqlDataSourceReader["data_dsn_password"].ToString();
                                        string reportDataQuery = sqlDataSourceReader["data_dsn_query"].ToString();

                                        // The connection string is built from the stored DSN, user
                                        // and password as "dsn=...;UID=...;PWD=...;", with the
                                        // stored text inserted as it is.
                                        var cxn = new OdbcConnection("dsn=" + reportDataSource + ";UID=" + reportDataUser + ";PWD=" + reportDataPass + ";");
                                        cxn.Open();
                                        var cmd = new OdbcCommand(reportDataQuery, cxn);
                                        OdbcDataReader dr = cmd.ExecuteReader();

                                        // Column names of the result set, read once per query. A
                                        // [d-name] token in a path or password is replaced only
                                        // when name is in this list, and List.Contains compares
                                        // the names case-sensitively.
                                        List<string> columns = Enumerable.Range(0, dr.FieldCount)
                                                             .Select(dr.GetName)
                                                             .ToList();

                                        int drRecord = 1;
                                        // Each result row is one export round: static parameters
                                        // are set again, the current parameter gets the row's
                                        // value, and every export directory is written. Files and
                                        // attachments accumulate across all rows, so the single
                                        // email at the end carries every row's files. Only the
                                        // current dynamic parameter receives row data; any other
                                        // dynamic parameter keeps whatever value it last received.
                                        while (dr.Read())
                                        {
                                            // Static values are set again on every row before the
                                            // row value is applied. Unlike the first pass, the
                                            // IsNoValue test here applies only to DiscreteValue
                                            // parameters, so an optional range gets its stored
                                            // start and end.
                                            foreach (staticParameters sp in staticParameterData)
                                            {
                                                if (sp.staticParameterType == "DiscreteValue")
                                                {
                                                    if (sp.staticParameterOptional == "Yes" && string.IsNullOrWhiteSpace(sp.staticParameterValue1) && (sp.staticParameterValues == null || sp.staticParameterValues.Length == 0))
                                                    {
                                                        report.ParameterFields[sp.staticParameterName].CurrentValues.IsNoValue = true;
                                                    }
                                                    else
                                                    {
                                                        if (string.IsNullOrWhiteSpace(sp.staticParameterSubreport))
                                                        {
                                                            if (sp.staticParameterMultiple == "1")
                                                            {
                                                                report.SetParameterValue(sp.staticParameterName, sp.staticParameterValues);
                                                            }
                                                            else
                                                            {
                                                                report.SetParameterValue(sp.staticParameterName, timeConvert.findDynamicValue(sp.staticParameterValue1));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (sp.staticParameterMultiple == "1")
                                                            {
                                                                report.SetParameterValue(sp.staticParameterName, sp.staticParameterValues, sp.staticParameterSubreport);
                                                            }
                                                            else
                                                            {
                                                                report.SetParameterValue(sp.staticParameterName, timeConvert.findDynamicValue(sp.staticParameterValue1), sp.staticParameterSubreport);
                                                            }
                                                        }
                                                    }

                                                }
                                                else if (sp.staticParameterType == "RangeValue")
                                                {
                                                    paraRange.StartValue = timeConvert.findDynamicValue(sp.staticParameterValue1);
                                                    paraRange.EndValue = timeConvert.findDynamicValue(sp.staticParameterValue2);
                                                    if (string.IsNullOrWhiteSpace(sp.staticParameterSubreport))
                                                    {
                                                        report.SetParameterValue(sp.staticParameterName, paraRange);
                                                    }
                                                    else
                                                    {
                                                        report.SetParameterValue(sp.staticParameterName, paraRange, sp.staticParameterSubreport);
                                                    }
                                                }
                                            }

                                            //FROM

                                            string dynDValueFrom = "";
                                            string dynDParaValueFrom = "";

                                            string dynDValueTo = "";
                                            string dynDParaValueTo = "";


                                            // The column name is the token without the leading
                                            // "[d:" and trailing "]". The whole token in value1 is
                                            // replaced by the row's value, and the result goes
                                            // through timeConvert.findDynamicValue. For example,
                                            // value1 "R-[d:Region]" with Region "North" gives
                                            // "R-North".
                                            if (matchDynDFrom.Success)
                                            {
                                                dynDValueFrom = matchDynDFrom.Value.Replace("[d:", "");
                                                dynDValueFrom = dynDValueFrom.Trim(']');
                                                // dr[...] looks up the column by name. A name that
                                                // is not in the result set throws, which ends the
                                                // whole run in the catch block.
                                                dynDParaValueFrom = pa.DFparameterValue1.Replace(matchDynDFrom.Value, dr[dynDValueFrom].ToString());

                                                if (pa.DFparameterType == "DiscreteValue")
                                                {
                                                    if (string.IsNullOrWhiteSpace(pa.DFparameterSubreport))
                                                    {
                                                        // A multi-value parameter ignores the row and gets
                                                        // its stored PARAMETER_VALUE array again. Only
                                                        // single values use the row's text.
                                                        if (pa.DFparameterMultiple == "1")
                                                        {
                                                            report.SetParameterValue(pa.DFparameterName, pa.DFparameterValues);
                                                        }
                                                        else
                                                        {
                                                            report.SetParameterValue(pa.DFparameterName, timeConvert.findDynamicValue(dynDParaValueFrom));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (pa.DFparameterMultiple == "1")
                                                        {
                                                            report.SetParameterValue(pa.DFparameterName, pa.DFparameterValues, pa.DFparameterSubreport);
                                                        }
                                                        else
                                                        {
                                                            report.SetParameterValue(pa.DFparameterName, timeConvert.findDynamicValue(dynDParaValueFrom), pa.DFparameterSubreport);
                                                        }
                                                    }
                                                }
                                                else if (pa.DFparameterType == "RangeValue")
                                                {
                                                    // For a range parameter, only the start is set here.
                                                    // It is applied further down together with the end:
                                                    // the row's end when value2 holds a token too, else
                                                    // the stored value2.
                                                    paraRange.StartValue = timeConvert.findDynamicValue(dynDParaValueFrom);
                                                }


                                            }

                                            if (matchDynDTo.Success || pa.DFparameterType == "RangeValue")
                                            {
                                                // When value2 has no token, matchDynDTo.Value is
                                                // empty, so dynDValueTo is empty. The ternary below
                                                // then uses value2 as stored and never reads dr with
                                                // that empty name.
                                                dynDValueTo = matchDynDTo.Value.Replace("[d:", "");
                                                dynDValueTo = dynDValueTo.Trim(']');
                                                // The token in value2 fills the end of the range,
                                                // and the range is always set at this point. The
                                                // start is the row's value from the From branch
                                                // above, or the stored value1 when only value2 holds
                                                // a token.
                                                dynDParaValueTo = matchDynDTo.Success ? pa.DFparameterValue2.Replace(matchDynDTo.Value, dr[dynDValueTo].ToString()) : pa.DFparameterValue2;
                                                if (!matchDynDFrom.Success)
                                                    paraRange.StartValue = timeConvert.findDynamicValue(pa.DFparameterValue1);

                                                // The end value goes through
                                                // timeConvert.findDynamicValue in the same way as
                                                // the start. For example, value2 "[d:EndDay]" with a
                                                // row value "31" passes "31".
                                                paraRange.EndValue = timeConvert.findDynamicValue(dynDParaValueTo);


                                                if (string.IsNullOrWhiteSpace(pa.DFparameterSubreport))
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, paraRange);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, paraRange, pa.DFparameterSubreport);
                                                }
                                            }

                                            // The row count is read after this row's parameter
                                            // values are set, so blank suppression is decided per
                                            // row. A row whose parameters produce no records
                                            // writes no files when report_suppress_blank_file is
                                            // non-zero.
                                            int recordCount = report.Rows.Count;

                                            if ((recordCount == 0 && allowSuppressFileExport == 0) || (recordCount > 0))
                                            {
                                                string exportFileName = "";

                                                // Export directories are queried again for every
                                                // result row, so each row writes to every configured
                                                // directory.
                                                SqlCeCommand sqlExportDir = new SqlCeCommand("SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID", con);
                                                sqlExportDir.Parameters.AddWithValue("@reportID", reportID);
                                                SqlCeDataReader sqlExportDirReader = sqlExportDir.ExecuteReader();

                                                while (sqlExportDirReader.Read())
                                                {
                                                    string exportDirectoryID = sqlExportDirReader["export_directory_id"].ToString();
                                                    exportFileName = sqlExportDirReader["export_directory_path"].ToString();
                                                    string exportAllowEmail = sqlExportDirReader["export_allow_email"].ToString();
                                                    string fileType = sqlExportDirReader["export_file_type"].ToString();
                                                    string fileServerID = sqlExportDirReader["file_server_id"].ToString();

                                                    int.TryParse(exportAllowEmail, out allowExport);

                                                    SqlCeCommand sqlExportOp = new SqlCeCommand("SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", con);
                                                    sqlExportOp.Parameters.AddWithValue("@directoryID", exportDirectoryID);
                                                    SqlCeDataReader sqlOptionReader = sqlExportOp.ExecuteReader();

                                                    //Exported Variables
                                                    string exportType = "";

                                                    // Password and option variables are re-declared and
                                                    // reloaded from EXPORT_OPTION for every row and
                                                    // directory. A token replaced with one row's value
                                                    // therefore never carries over to the next row.
                                                    string PDFpassword = "";
                                                    string PDFuserpassword = "";

                                                    bool PDFallowPrint = false;
                                                    bool PDFallowAssemble = false;
                                                    bool PDFallowAnnotation = false;

                                                    string CSVdelim = "";
                                                    string CSVsep = "";
                                                    bool CSVSepTab = false;

                                                    string CSVExportMode = "";
                                                    string CSVExportReport = "";
                                                    string CSVExportGroupName = "";

                                                    while (sqlOptionReader.Read())
                                                    {
                                                        exportType = sqlOptionReader["export_option_type"].ToString();

                                                        string optionItem = sqlOptionReader["export_option_item"].ToString();
                                                        string optionValue = sqlOptionReader["export_option_value"].ToString();

                                                        if (exportType == "PDF")
                                                        {
                                                            switch (optionItem)
                                                            {
                                                                case "PDFPassword":
                                                                    PDFpassword = optionValue;
                                                                    break;
                                                                case "PDFUserPassword":
                                                                    PDFuserpassword = optionValue;
                                                                    break;
                                                                case "PDFAllowPrint":
                                                                    PDFallowPrint = optionValue == "1" ? true : false;
                                                                    break;
                                                                case "PDFAllowAssemble":
                                                                    PDFallowAssemble = optionValue == "1" ? true : false;
                                                                    break;
                                                                case "PDFAllowAnnotation":
                                                                    PDFallowAnnotation = optionValue == "1" ? true : false;
                                                                    break;
                                                            }


                                                        }
                                                        else if (exportType == "CSV")
                                                        {
                                                            switch (optionItem)
                                                            {
                                                                case "CSVDelimeter":
                                                                    CSVdelim = optionValue;
                                                                    break;
                                                                case "CSVSeparator":
                                                                    CSVsep = optionValue;
                                                                    break;
                                                                case "CSVSeparatorTab":
                                                                    CSVSepTab = optionValue == "1" ? true : false;
                                                                    break;

                                                                case "CSVExportMode":
                                                                    CSVExportMode = optionValue;
                                                                    break;
                                                                case "CSVExportReport":
                                                                    CSVExportReport = optionValue;
                                                                    break;
                                                                case "CSVExportGroup":
                                                                    CSVExportGroupName = optionValue;
                                                                    break;
                                                            }
                                                        }

                                                    }


                                                    FileInfo fi = new FileInfo(exportFileName);
                                                    string fiExt = fi.Extension;

                                                    string exportTo = "";
                                                    // Row tokens in paths and PDF passwords use a dash,
                                                    // [d-name], unlike the [d:name] form used in
                                                    // parameter values. Matches collects every token, so
                                                    // one path may hold several, such as
                                                    // "out\[d-Region]\[d-Id].pdf".
                                                    MatchCollection pathMatches = Regex.Matches(exportFileName, @"\[d-.*?\]", RegexOptions.IgnoreCase);
                                                    MatchCollection passwordMatches = Regex.Matches(PDFpassword, @"\[d-.*?\]", RegexOptions.IgnoreCase);
                                                    MatchCollection userPasswordMatches = Regex.Matches(PDFuserpassword, @"\[d-.*?\]", RegexOptions.IgnoreCase);

                                                    exportTo = exportFileName;
                                                    // Each token naming a result column is replaced,
                                                    // wherever it occurs, by the row value with \ / : *
                                                    // ? " < > | removed. For example, Region "N/A" turns
                                                    // "out\[d-Region].pdf" into "out\NA.pdf". A token
                                                    // naming no result column stays in the path as
                                                    // literal text.
                                                    foreach (Match match in pathMatches)
                                                    {
                                                        string columnName = "";
                                                        columnName = match.Value.Replace("[d-", "");
                                                        columnName = columnName.Trim(']');
                                                        if (columns.Contains(columnName) == true)
                                                        {
                                                            Regex rgx = new Regex(@"[\\/:*?""<>|]");
                                                            string columnValue = rgx.Replace(dr[columnName].ToString(), "");
                                                            exportTo = exportTo.Replace(match.Value, columnValue);
                                                        }
                                                    }
                                                    // Password tokens receive the raw column value. The
                                                    // character filter used for paths is not applied
                                                    // here.
                                                    foreach (Match match in passwordMatches)
                                                    {
                                                        string columnName = "";
                                                        columnName = match.Value.Replace("[d-", "");
                                                        columnName = columnName.Trim(']');
                                                        if (columns.Contains(columnName) == true)
                                                        {
                                                            PDFpassword = PDFpassword.Replace(match.Value, dr[columnName].ToString());
                                                        }
                                                    }
                                                    foreach (Match match in userPasswordMatches)
                                                    {
                                                        string columnName = "";
                                                        columnName = match.Value.Replace("[d-", "");
                                                        columnName = columnName.Trim(']');
                                                        if (columns.Contains(columnName) == true)
                                                        {
                                                            PDFuserpassword = PDFuserpassword.Replace(match.Value, dr[columnName].ToString());
                                                        }
                                                    }

                                                    // Every row adds its own resolved path to the list,
                                                    // paired with this directory's email flag. Rows that
                                                    // resolve to the same path add the same path more
                                                    // than once.
                                                    if (exportTo != "")
                                                    {
                                                        attachments.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(exportTo), allowExport));
                                                    }
                                                    tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                                                    {
                                                        tsslExportStatus.Text = reportName + ": Exporting File(s)";
                                                    }));
                                                    // As in the static export, one ExportMethods
                                                    // instance handles this directory's export and its
                                                    // optional upload to the file server named by
                                                    // file_server_id.
                                                    ExportMethods export = new ExportMethods();
                                                    fileType = string.IsNullOrWhiteSpace(fileType) ? fiExt.TrimStart('.').ToUpperInvariant() : fileType;
                                                    string exportedFilePath = "";
                                                    switch (exportType)
                                                    {
                                                        case "PDF":
                                                            // The PDF call receives the passwords after token
                                                            // replacement, so each row's file can be protected
                                                            // with values from that row.
                                                            exportedFilePath = export.ExportFile(fileType, exportTo, report, PDFpassword, PDFuserpassword, PDFallowPrint, PDFallowAssemble, PDFallowAnnotation, null, null, false, null, null, null);
                                                            break;
                                                        case "CSV":
                                                            exportedFilePath = export.ExportFile(fileType, exportTo, report, null, null, false, false, false, CSVdelim, CSVsep, CSVSepTab, CSVExportMode, CSVExportReport, CSVExportGroupName);
                                                            break;
                                                        default:
                                                            exportedFilePath = export.ExportFile(fileType, exportTo, report, null, null, false, false, false, null, null, false, null, null, null);
                                                            break;
                                                    }

                                                    //UPLOAD TO SERVER
                                                    if (!string.IsNullOrEmpty(fileServerID))
                                                        export.UploadFile(exportedFilePath, fileServerID);


                                                }

                                                // The printing status is set once per row, after
                                                // that row's directory exports.
                                                tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                                                {
                                                    tsslExportStatus.Text = reportName + ": Sending to Printer";
                                                }));
                                                //EXECUTE LOCALY PRINT JOB
                                                if (printReportOnExportToolStripMenuItem.Checked == true)
                                                {
                                                    ExportMethods printJobs = new ExportMethods();
                                                    // RunPrintJobs runs with the report set to this
                                                    // row's values, only when the menu option is
                                                    // checked.
                                                    printJobs.RunPrintJobs(reportID, con, report);

                                                }
                                            }

                                        }
                                        // The reader and ODBC connection are closed after the last
                                        // row of this DATA query, before the next DATA row opens
                                        // its own connection.
                                        dr.Close();
                                        cxn.Close();
                                    }


                                }

                                //IF BATCH DYNAMIC CONTROL APPLIED

                                if (matchDynDBatch.Success)
                                {
                                    // Batch values are the PARAMETER_DEFAULT rows of the report
                                    // where parameter_default_batch is 'yes'. The filter does not
                                    // use parameter_id, so every such default of the report is
                                    // applied to this parameter.
                                    SqlCeCommand dynBatchCom = new SqlCeCommand("SELECT * FROM PARAMETER_DEFAULT WHERE report_id=@reportID AND parameter_default_batch = 'yes'", con);
                                    dynBatchCom.Parameters.AddWithValue("@reportID", reportID);
                                    SqlCeDataReader dynBatchReader = dynBatchCom.ExecuteReader();

                                    
                                    // Each batch default is one export round, built like the
                                    // per-row rounds above: static parameters first, then this
                                    // parameter with [batch] replaced, then every export
                                    // directory.
                                    while (dynBatchReader.Read())
                                    {
                                        string paraDefaultID = dynBatchReader["parameter_default_id"].ToString();
                                        string paraDefaultVal = dynBatchReader["parameter_default_value"].ToString();

                                        //REPLACE PARAMETER WITH BATCH DEFAULTS IN BATCH
                                        foreach (staticParameters sp in staticParameterData)
                                        {
                                            // Static parameters are set again before each batch
                                            // value, using the same rules as in the per-row
                                            // rounds.
                                            if (sp.staticParameterType == "DiscreteValue")
                                            {
                                                if (sp.staticParameterOptional == "Yes" && string.IsNullOrWhiteSpace(sp.staticParameterValue1) && (sp.staticParameterValues == null || sp.staticParameterValues.Length == 0))
                                                {
                                                    report.ParameterFields[sp.staticParameterName].CurrentValues.IsNoValue = true;
                                                }
                                                else
                                                {
                                                    if (string.IsNullOrWhiteSpace(sp.staticParameterSubreport))
                                                    {
                                                        if (sp.staticParameterMultiple == "1")
                                                        {
                                                            report.SetParameterValue(sp.staticParameterName, sp.staticParameterValues);
                                                        }
                                                        else
                                                        {
                                                            report.SetParameterValue(sp.staticParameterName, timeConvert.findDynamicValue(sp.staticParameterValue1));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (sp.staticParameterMultiple == "1")
                                                        {
                                                            report.SetParameterValue(sp.staticParameterName, sp.staticParameterValues, sp.staticParameterSubreport);
                                                        }
                                                        else
                                                        {
                                                            report.SetParameterValue(sp.staticParameterName, timeConvert.findDynamicValue(sp.staticParameterValue1), sp.staticParameterSubreport);
                                                        }
                                                    }
                                                }

                                            }
                                            else if (sp.staticParameterType == "RangeValue")
                                            {
                                                paraRange.StartValue = timeConvert.findDynamicValue(sp.staticParameterValue1);
                                                paraRange.EndValue = timeConvert.findDynamicValue(sp.staticParameterValue2);
                                                if (string.IsNullOrWhiteSpace(sp.staticParameterSubreport))
                                                {
                                                    report.SetParameterValue(sp.staticParameterName, paraRange);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(sp.staticParameterName, paraRange, sp.staticParameterSubreport);
                                                }
                                            }
                                        }

                                        string dynDParaValueBatch = "";

                                        // Every occurrence of the matched token text in value1 is
                                        // replaced by the default value. Using match.Value keeps
                                        // this working for any letter case the case-insensitive
                                        // match accepted. For example, "[Batch]-01" with default
                                        // "A7" gives "A7-01".
                                        dynDParaValueBatch = pa.DFparameterValue1.Replace(matchDynDBatch.Value, dynBatchReader["parameter_default_value"].ToString());

                                        // Only DiscreteValue parameters receive the batch value
                                        // here. A RangeValue parameter with [batch] is not set in
                                        // this section.
                                        if (pa.DFparameterType == "DiscreteValue")
                                        {
                                            if (string.IsNullOrWhiteSpace(pa.DFparameterSubreport))
                                            {
                                                if (pa.DFparameterMultiple == "1")
                                                {
                                                    // A multi-value parameter gets its stored array
                                                    // again, and the batch value is ignored for it.
                                                    report.SetParameterValue(pa.DFparameterName, pa.DFparameterValues);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, timeConvert.findDynamicValue(dynDParaValueBatch));
                                                }
                                            }
                                            else
                                            {
                                                if (pa.DFparameterMultiple == "1")
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, pa.DFparameterValues, pa.DFparameterSubreport);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(pa.DFparameterName, timeConvert.findDynamicValue(dynDParaValueBatch), pa.DFparameterSubreport);
                                                }
                                            }
                                        }


                                        // Blank suppression is decided again for each batch value,
                                        // using the report as configured for that value.
                                        int recordCount = report.Rows.Count;

                                        if ((recordCount == 0 && allowSuppressFileExport == 0) || (recordCount > 0))
                                        {
                                            string exportFileName = "";

                                            SqlCeCommand sqlExportDir = new SqlCeCommand("SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID", con);
                                            sqlExportDir.Parameters.AddWithValue("@reportID", reportID);
                                            SqlCeDataReader sqlExportDirReader = sqlExportDir.ExecuteReader();

                                            // Every export directory is written again for each
                                            // batch value.
                                            while (sqlExportDirReader.Read())
                                            {
                                                string exportDirectoryID = sqlExportDirReader["export_directory_id"].ToString();
                                                exportFileName = sqlExportDirReader["export_directory_path"].ToString();
                                                string exportAllowEmail = sqlExportDirReader["export_allow_email"].ToString();
                                                string fileType = sqlExportDirReader["export_file_type"].ToString();
                                                string fileServerID = sqlExportDirReader["file_server_id"].ToString();

                                                int.TryParse(exportAllowEmail, out allowExport);

                                                SqlCeCommand sqlExportOp = new SqlCeCommand("SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", con);
                                                sqlExportOp.Parameters.AddWithValue("@directoryID", exportDirectoryID);
                                                SqlCeDataReader sqlOptionReader = sqlExportOp.ExecuteReader();

                                                //Exported Variables
                                                string exportType = "";

                                                string PDFpassword = "";
                                                string PDFuserpassword = "";

                                                bool PDFallowPrint = false;
                                                bool PDFallowAssemble = false;
                                                bool PDFallowAnnotation = false;

                                                string CSVdelim = "";
                                                string CSVsep = "";
                                                bool CSVSepTab = false;

                                                string CSVExportMode = "";
                                                string CSVExportReport = "";
                                                string CSVExportGroupName = "";

                                                // Options are reloaded for each directory and batch
                                                // value, so password tokens start unreplaced every
                                                // time.
                                                while (sqlOptionReader.Read())
                                                {
                                                    exportType = sqlOptionReader["export_option_type"].ToString();

                                                    string optionItem = sqlOptionReader["export_option_item"].ToString();
                                                    string optionValue = sqlOptionReader["export_option_value"].ToString();

                                                    if (exportType == "PDF")
                                                    {
                                                        switch (optionItem)
                                                        {
                                                            case "PDFPassword":
                                                                PDFpassword = optionValue;
                                                                break;
                                                            case "PDFUserPassword":
                                                                PDFuserpassword = optionValue;
                                                                break;
                                                            case "PDFAllowPrint":
                                                                PDFallowPrint = optionValue == "1" ? true : false;
                                                                break;
                                                            case "PDFAllowAssemble":
                                                                PDFallowAssemble = optionValue == "1" ? true : false;
                                                                break;
                                                            case "PDFAllowAnnotation":
                                                                PDFallowAnnotation = optionValue == "1" ? true : false;
                                                                break;
                                                        }


                                                    }
                                                    else if (exportType == "CSV")
                                                    {
                                                        switch (optionItem)
                                                        {
                                                            case "CSVDelimeter":
                                                                CSVdelim = optionValue;
                                                                break;
                                                            case "CSVSeparator":
                                                                CSVsep = optionValue;
                                                                break;
                                                            case "CSVSeparatorTab":
                                                                CSVSepTab = optionValue == "1" ? true : false;
                                                                break;

                                                            case "CSVExportMode":
                                                                CSVExportMode = optionValue;
                                                                break;
                                                            case "CSVExportReport":
                                                                CSVExportReport = optionValue;
                                                                break;
                                                            case "CSVExportGroup":
                                                                CSVExportGroupName = optionValue;
                                                                break;
                                                        }
                                                    }

                                                }


                                                FileInfo fi = new FileInfo(exportFileName);
                                                string fiExt = fi.Extension;

                                                string exportTo = "";

                                                

                                                // In this section, paths and PDF passwords use the
                                                // [batch] token, which is replaced by the current
                                                // default value.
                                                MatchCollection pathMatches = Regex.Matches(exportFileName, @"\[batch\]", RegexOptions.IgnoreCase);
                                                MatchCollection passwordMatches = Regex.Matches(PDFpassword, @"\[batch\]", RegexOptions.IgnoreCase);
                                                MatchCollection userPasswordMatches = Regex.Matches(PDFuserpassword, @"\[batch\]", RegexOptions.IgnoreCase);

                                                exportTo = exportFileName;
                                                // The path copy has \ / : * ? " < > | removed from
                                                // the default value first. For example, default
                                                // "A/B" turns "out\[batch].pdf" into "out\AB.pdf".
                                                foreach (Match match in pathMatches)
                                                {
                                                    Regex rgx = new Regex(@"[\\/:*?""<>|]");
                                                    string batchValue = rgx.Replace(dynBatchReader["parameter_default_value"].ToString(), "");
                                                    exportTo = exportTo.Replace(match.Value, batchValue);
                                                }
                                                // Passwords receive the default value unfiltered.
                                                foreach (Match match in passwordMatches)
                                                {
                                                    PDFpassword = PDFpassword.Replace(match.Value, dynBatchReader["parameter_default_value"].ToString());
                                                }
                                                foreach (Match match in userPasswordMatches)
                                                {
                                                    PDFuserpassword = PDFuserpassword.Replace(match.Value, dynBatchReader["parameter_default_value"].ToString());
                                                }

                                                if (exportTo != "")
                                                {
                                                    // Each batch value adds its own resolved path, so
                                                    // one email later carries the files of all batch
                                                    // values.
                                                    attachments.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(exportTo), allowExport));
                                                }
                                                tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                                                {
                                                    tsslExportStatus.Text = reportName + ": Exporting File(s)";
                                                }));
                                                ExportMethods export = new ExportMethods();
                                                fileType = string.IsNullOrWhiteSpace(fileType) ? fiExt.TrimStart('.').ToUpperInvariant() : fileType;
                                                string exportedFilePath = "";
                                                switch (exportType)
                                                {
                                                    case "PDF":
                                                        // The PDF export uses the passwords with the batch
                                                        // value filled in.
                                                        exportedFilePath = export.ExportFile(fileType, exportTo, report, PDFpassword, PDFuserpassword, PDFallowPrint, PDFallowAssemble, PDFallowAnnotation, null, null, false, null, null, null);
                                                        break;
                                                    case "CSV":
                                                        exportedFilePath = export.ExportFile(fileType, exportTo, report, null, null, false, false, false, CSVdelim, CSVsep, CSVSepTab, CSVExportMode, CSVExportReport, CSVExportGroupName);
                                                        break;
                                                    default:
                                                        exportedFilePath = export.ExportFile(fileType, exportTo, report, null, null, false, false, false, null, null, false, null, null, null);
                                                        break;
                                                }

                                                //UPLOAD TO SERVER
                                                if (!string.IsNullOrEmpty(fileServerID))
                                                    export.UploadFile(exportedFilePath, fileServerID);


                                            }

                                            tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                                            {
                                                tsslExportStatus.Text = reportName + ": Sending to Printer(s)";
                                            }));
                                            //EXECUTE LOCALY PRINT JOB
                                            if (printReportOnExportToolStripMenuItem.Checked == true)
                                            {
                                                ExportMethods printJobs = new ExportMethods();
                                                // Printing, when the menu option is checked, runs
                                                // once per batch value with the report set to that
                                                // value.
                                                printJobs.RunPrintJobs(reportID, con, report);

                                            }
                                        }


                                    }

                                }

                            }
                            //END PARAM LOOP


                            int reportRecordCount = report.Rows.Count;

                            // The email goes out when the report has rows, or when it has none and
                            // report_suppress_blank_email is 0.
                            if ((reportRecordCount == 0 && allowSuppressEmail == 0) || (reportRecordCount > 0))
                            {

                                // This email step uses the row count read just above, taken from
                                // the report as it stands after its last export round. For a
                                // dynamic or batch report, that count reflects the final row's or
                                // default's parameter values, not a total over all rounds.
                                Email email = new Email();

                                // SMTP server and port are read from application settings. An
                                // empty value for either skips the email.
                                string server = GetSetting("SMTP_Server");
                                string port = GetSetting("SMTP_Port");
                                string defUsername = GetSetting("SMTP_Username");
                                string defPassword = GetSetting("SMTP_Password");

                                // Email settings are looked up with the report id as text. Sending
                                // needs a non-null config with a From address and at least one of
                                // To, CC or BCC. When any condition fails, the email is skipped
                                // and the job still ends with SUCCESS.
                                emailValues emailConfig = email.GetEmail(reportID.ToString());

                                if (!string.IsNullOrWhiteSpace(port) && !string.IsNullOrWhiteSpace(server) && emailConfig != null && !string.IsNullOrWhiteSpace(emailConfig.emailFrom))
                                {
                                    if (!string.IsNullOrWhiteSpace(emailConfig.emailTo) || !string.IsNullOrWhiteSpace(emailConfig.emailBCC) || !string.IsNullOrWhiteSpace(emailConfig.emailCC))
                                    {
                                        if (askBeforeEmailSendToolStripMenuItem.Checked == true)
                                        {
                                            // With the confirm option checked, a Yes/No box names
                                            // the report using the grid's report_name cell for
                                            // this selected row. Answering No skips the email, but
                                            // the job is still completed and marked SUCCESS.
                                            if (MessageBox.Show("Send the \"" + gridView1.GetRowCellValue(rows[rowIndex], gridView1.Columns["report_name"]).ToString() + "\" report email?", "Confirm send", MessageBoxButtons.YesNo) == DialogResult.Yes)
                                            {
                                                tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                                                {
                                                    tsslExportStatus.Text = reportName + ": Sending Email";
                                                }));
                                                // sendEmail receives the shared connection, the
                                                // report and the attachment list gathered from every
                                                // export round of this report.
                                                sendEmail(con, reportID, attachments, report);
                                            }
                                        }
                                        else
                                        {
                                            tsslExportStatus.GetCurrentParent().Invoke(new Action(() =>
                                            {
                                                tsslExportStatus.Text = reportName + ": Sending Email";
                                            }));
                                            // Without the confirm option, the email is sent as
                                            // soon as the conditions above hold.
                                            sendEmail(con, reportID, attachments, report);
                                        }
                                    }
                                }
                            }
                            // The list is emptied whether or not an email was sent.
                            attachments.Clear();

                            DateTime now = DateTime.Now;
                            string formattedDate = now.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);

                            //Update Report
                            SqlCeCommand sqlUpdate = new SqlCeCommand("UPDATE REPORT SET report_last_run=@reportLastRun WHERE report_id=@reportID", con);
                            // report_last_run receives a DateTime parameter rather than formatted
                            // text. The grid is updated separately below from a later DateTime.Now
                            // call, so the two times can differ slightly.
                            sqlUpdate.Parameters.AddWithValue("@reportID", reportID);
                            sqlUpdate.Parameters.AddWithValue("@reportLastRun", DateTime.Now);
                            sqlUpdate.ExecuteNonQuery();

                            // The report is closed and disposed only on this success path, after
                            // the email step that uses it.
                            report.Close();
                            report.Dispose();

                            //EXPORT COMPLETE
                            if (this.InvokeRequired)
                            {
                                // On the worker thread InvokeRequired is true, so both status
                                // calls run on the UI thread. The else branch covers a call that
                                // is already on the UI thread.
                                this.Invoke(new Action(() =>
                                {
                                    ReportLastRun(reportID, DateTime.Now.ToString());
                                    ReportLastStatus(reportID, "SUCCESS", "Job is complete");
                                }));
                            }
                            else
                            {
                                ReportLastRun(reportID, DateTime.Now.ToString());
                                ReportLastStatus(reportID, "SUCCESS", "Job is complete");
                            }


                        }


                    }
                }
                // Reached only when every selected report finished without an exception.
                con.Close();
                // tsbExport is re-enabled through Invoke when the method runs off the UI thread.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        tsbExport.Enabled = true;
                    }));
                }



            }
            catch (Exception ex)
            {
                // Any exception ends the whole run, and the remaining selected reports are not
                // processed. The exception message is logged, and the current report is marked
                // FAILED with that message when its id was read.
                Logger.Error("tsbExportThread_Click: {0}", ex.Message.ToString());
                if (reportID != -1)
                    ReportLastStatus(reportID, "FAILED", ex.Message.ToString());
                MessageBox.Show(ex.Message.ToString());
                if (this.InvokeRequired)
                {
                    // The export button is re-enabled on the failure path as well, so another
                    // export can be started.
                    this.Invoke(new Action(() =>
                    {
                        tsbExport.Enabled = true;
                    }));
                }
            }
        }
    }
}
