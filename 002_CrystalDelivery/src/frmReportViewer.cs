/*
 * Loads one stored report definition into a Crystal Reports viewer. On form load, the report id
 * chosen on the parent form picks a REPORT row, and the .rpt path from that row is loaded. If the
 * parent's parameter checkbox is ticked, PARAMETER rows (plus PARAMETER_VALUE rows for multi-value
 * ones) are turned into parameter values. Each data source connection of every subreport, then of
 * the main report, is rebound from CONNECTION rows matched by server name. One local SQL Server
 * Compact connection serves all these queries, and the finished document becomes the viewer's
 * source; any exception is logged, shown, and closes the form.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CrystalDelivery
{
    public partial class frmReportViewer : Form
    {
        /// <summary>
        /// Parent form supplying the selected report id and the parameter checkbox; both are read
        /// only in the Load handler, so they must be set before the form is shown.
        /// </summary>
        private frmMain m_Parent;
        /// <summary>
        /// NLog logger named after this class; used here only to record load failures.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only stores the parent; nothing is read from it until the form loads.
        /// </summary>
        public frmReportViewer(frmMain p_Parent)
        {
            InitializeComponent();

            m_Parent = p_Parent;
        }

        /// <summary>
        /// Every step runs inside one try block, so any failure, from the database queries or from
        /// the report engine, goes to the catch below and the viewer is never given a half-built
        /// report.
        /// </summary>
        private void frmReportViewer_Load(object sender, EventArgs e)
        {
            try
            {
                // Converter for stored parameter text; its findDynamicValue result is what gets
                // passed as single discrete values and as range bounds.
                DynamicConvert dc = new DynamicConvert();
                // Db Connection
                SqlCeConnection sqlCeConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                // Open Connection
                sqlCeConnection.Open();

                // Get report id
                int reportID = m_Parent.selectedViewReport;

                // Get report details
                ReportDocument reportDocument = new ReportDocument();

                // Report meta vars
                string reportName = "";
                string reportDescription = "";
                string reportSourceFile = "";
                int reportAllowExport = 0;

                // TOP (1) limits the result to a single row; when no row has this id, the loop
                // below never runs and reportSourceFile is still empty when passed to Load.
                SqlCeCommand sqlCeCommand = new SqlCeCommand("SELECT TOP (1) * FROM REPORT WHERE report_id=@reportID", sqlCeConnection);
                sqlCeCommand.Parameters.AddWithValue("@reportID", reportID);
                SqlCeDataReader sqlCeReportDataReader = sqlCeCommand.ExecuteReader();

                while (sqlCeReportDataReader.Read())
                {
                    // Get Report data
                    reportName = sqlCeReportDataReader["report_name"].ToString();
                    reportDescription = sqlCeReportDataReader["report_description"].ToString();
                    reportSourceFile = sqlCeReportDataReader["report_source_file"].ToString();
                    // TryParse leaves 0 when the column text is not a whole number.
                    int.TryParse(sqlCeReportDataReader["report_allow_export"].ToString(), out reportAllowExport);
                }

                // Load RPT file
                reportDocument.Load(reportSourceFile);

                // Add Parameters if selected
                if (m_Parent.useParametersForView.Checked == true)
                {
                    // Parameter rows are read only when the parent's checkbox is ticked; otherwise
                    // this block is skipped and this form sets no parameter value.
                    SqlCeCommand sqlCeParameterCommand = new SqlCeCommand("SELECT * FROM PARAMETER WHERE report_id=@reportID", sqlCeConnection);
                    sqlCeParameterCommand.Parameters.AddWithValue("@reportID", reportID);
                    SqlCeDataReader sqlCeParameterDataReader = sqlCeParameterCommand.ExecuteReader();

                    // Parameter objects
                    ParameterField parameterField = new ParameterField();
                    ParameterRangeValue parameterRangeValue = new ParameterRangeValue();

                    //Parameter meta vars
                    string parameterId;
                    string parameterSource;
                    string parameterValue1;
                    string parameterValue2;
                    string parameterOptional;
                    string parameterReportName;
                    string parameterType;
                    string parameterName;
                    string parameterValueType;
                    string parameterAllowMultiple;
                    // Each PARAMETER row names one report parameter, and its columns decide
                    // whether that parameter is cleared, set to one value, to a list or to a
                    // range, or skipped.
                    while (sqlCeParameterDataReader.Read())
                    {
                        // Get Parameter Datas
                        parameterId = sqlCeParameterDataReader["parameter_id"].ToString();
                        parameterSource = sqlCeParameterDataReader["parameter_source"].ToString();
                        parameterType = sqlCeParameterDataReader["parameter_type"].ToString();
                        parameterName = sqlCeParameterDataReader["parameter_name"].ToString();
                        parameterValueType = sqlCeParameterDataReader["parameter_value_type"].ToString();
                        parameterValue1 = sqlCeParameterDataReader["parameter_value1"].ToString();
                        parameterValue2 = sqlCeParameterDataReader["parameter_value2"].ToString();
                        // Optional is normalised to "Yes" only for the text "1"; every other
                        // value, including empty, counts as not optional.
                        parameterOptional = sqlCeParameterDataReader["parameter_optional"].ToString() == "1" ? "Yes" : "No";
                        parameterReportName = sqlCeParameterDataReader["parameter_report_name"].ToString();
                        parameterAllowMultiple = sqlCeParameterDataReader["parameter_allow_multiple"].ToString();

                        // Declare List
                        List<string> parameterValueList = new List<string>();

                        // If multi, store values in list
                        if (parameterAllowMultiple == "1")
                        {
                            // Multi-value parameters take their values from PARAMETER_VALUE rows
                            // with the same report and parameter id, in reader order; with no such
                            // rows the list stays empty.
                            SqlCeCommand parameterValueCommand = new SqlCeCommand("SELECT parameter_value FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", sqlCeConnection);
                            parameterValueCommand.Parameters.AddWithValue("@reportID", reportID);
                            parameterValueCommand.Parameters.AddWithValue("@parameterID", parameterId);
                            SqlCeDataReader parameterValueDataReader = parameterValueCommand.ExecuteReader();

                            while (parameterValueDataReader.Read())
                            {
                                // Values are kept as raw text; unlike single values, they are not
                                // passed through findDynamicValue.
                                string tmpValue = parameterValueDataReader["parameter_value"].ToString();
                                // Add value to the list
                                parameterValueList.Add(tmpValue);
                            }
                        }


                        // Create check for values from file with [batch] part
                        Match execDataForValue1 = Regex.Match(parameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                        // Both values are checked for a [d:...] marker. The lazy pattern stops at
                        // the first closing bracket and matching ignores case, so "x [D:abc] y"
                        // matches anywhere in the text.
                        Match execDataForValue2 = Regex.Match(parameterValue2, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                        // [batch] is looked for only in the first value, again ignoring case.
                        Match execBatchToMark = Regex.Match(parameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);

                        // A parameter carrying any of these markers gets no value at all from this
                        // form; only rows with no marker in either value go on to be applied.
                        if (execDataForValue1.Success == false && execDataForValue2.Success == false && execBatchToMark.Success == false)
                        {
                            // Detect if parameter is optional and empty
                            if (parameterOptional == "Yes" && string.IsNullOrWhiteSpace(parameterValue1) && parameterValueList.Count == 0)
                            {
                                // Purge
                                reportDocument.ParameterFields[parameterName].CurrentValues.IsNoValue = true;
                            }
                            else
                            {
                                // Detect Parameter Type
                                if (parameterType == "DiscreteValue")
                                {
                                    // Continue if value is not a batch value
                                    if (parameterValue1 != "[batch]")
                                    {
                                        // Detect if variables or constants
                                        if (parameterSource == "StoreProcedureParameter" && string.IsNullOrWhiteSpace(parameterValue1))
                                        {
                                            // If not assigned to report
                                            if (string.IsNullOrWhiteSpace(parameterReportName))
                                            {
                                                reportDocument.SetParameterValue(parameterName, null);
                                            }
                                            else
                                            {
                                                reportDocument.SetParameterValue(parameterName, null, parameterReportName);
                                            }
                                        }
                                        else
                                        {
                                            // If not assigned to report
                                            if (string.IsNullOrWhiteSpace(parameterReportName))
                                            {
                                                // Within each report-name branch, the multi flag
                                                // picks between the whole list and one converted
                                                // value.
                                                if (parameterAllowMultiple == "1")
                                                {
                                                    // Set Multi-parameter
                                                    string[] paramValues = parameterValueList.ToArray();
                                                    reportDocument.SetParameterValue(parameterName, paramValues);
                                                }
                                                else
                                                {
                                                    // Single discrete values go through findDynamicValue
                                                    // on the first value; the second value plays no part
                                                    // for this type.
                                                    reportDocument.SetParameterValue(parameterName, dc.findDynamicValue(parameterValue1));
                                                }
                                            }
                                            else
                                            {
                                                if (parameterAllowMultiple == "1")
                                                {
                                                    // Set Multi-parameter
                                                    string[] paramValues = parameterValueList.ToArray();
                                                    reportDocument.SetParameterValue(parameterName, paramValues, parameterReportName);
                                                }
                                                else
                                                {
                                                    reportDocument.SetParameterValue(parameterName, dc.findDynamicValue(parameterValue1), parameterReportName);
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (parameterType == "RangeValue")
                                {
                                    // A range takes its start from the first value and its end
                                    // from the second, both converted the same way as a discrete
                                    // value.
                                    parameterRangeValue.StartValue = dc.findDynamicValue(parameterValue1);
                                    parameterRangeValue.EndValue = dc.findDynamicValue(parameterValue2);
                                    // Same routing as discrete values: the main report when the
                                    // report name is blank, the named subreport otherwise. Types
                                    // other than DiscreteValue and RangeValue receive no value.
                                    if (string.IsNullOrWhiteSpace(parameterReportName))
                                    {
                                        reportDocument.SetParameterValue(parameterName, parameterRangeValue);
                                    }
                                    else
                                    {
                                        reportDocument.SetParameterValue(parameterName, parameterRangeValue, parameterReportName);
                                    }
                                }
                            }
                        }
                    }
                }

                // Get Connections
                int subReports = reportDocument.Subreports.Count;
                // The main report's connection count is taken here, and the main-report loop
                // further down walks indexes up to it.
                int reportConnections = reportDocument.DataSourceConnections.Count;

                // Get Connections for Subreports
                foreach (ReportDocument subReport in reportDocument.Subreports)
                {
                    int subReportConnections = subReport.DataSourceConnections.Count;
                    // Loop thorugh each connection that belongs to the subreport
                    for (int subConnection = 0; subConnection < subReportConnections; subConnection++)
                    {
                        // Report default values
                        string conn_db = subReport.DataSourceConnections[subConnection].DatabaseName;
                        // The server name stored in the .rpt is the lookup key. For example, a
                        // connection designed against server SRV1 is rebound from the CONNECTION
                        // row whose connection_server is SRV1.
                        string conn_server = subReport.DataSourceConnections[subConnection].ServerName;
                        string conn_username = subReport.DataSourceConnections[subConnection].UserID;
                        string conn_password = subReport.DataSourceConnections[subConnection].Password;
                        // Retrieve available connections from DB
                        SqlCeCommand sqlCeConnectionCommand = new SqlCeCommand("SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer", sqlCeConnection);
                        sqlCeConnectionCommand.Parameters.AddWithValue("@reportID", reportID);
                        sqlCeConnectionCommand.Parameters.AddWithValue("@connectionServer", conn_server);
                        SqlCeDataReader sqlCeConnectionDataReader = sqlCeConnectionCommand.ExecuteReader();
                        // TOP (1) means at most one row; when none matches, this connection is
                        // left exactly as the .rpt file defines it.
                        while (sqlCeConnectionDataReader.Read())
                        {
                            string dbConnectionDB = sqlCeConnectionDataReader["connection_db"].ToString();
                            string dbConnectionServer = sqlCeConnectionDataReader["connection_server"].ToString();
                            string dbConnectionUsername = sqlCeConnectionDataReader["connection_username"].ToString();
                            string dbConnectionPassword = sqlCeConnectionDataReader["connection_password"].ToString();
                            string dbConnectionTrusted = sqlCeConnectionDataReader["connection_integratedsecurity"].ToString();

                            ConnectionInfo connectionInfo = new ConnectionInfo();
                            connectionInfo.DatabaseName = dbConnectionDB;
                            connectionInfo.ServerName = dbConnectionServer;
                            connectionInfo.UserID = dbConnectionUsername;
                            connectionInfo.Password = dbConnectionPassword;
                            
                            /* Create Connection */
                            if (dbConnectionTrusted == "1")
                            {
                                //trust connection
                                // Assign connection
                                subReport.DataSourceConnections[subConnection].SetConnection(dbConnectionServer, dbConnectionDB, true);
                            }
                            else
                            {
                                //standard connection
                                // Assign connection
                                subReport.DataSourceConnections[subConnection].SetConnection(dbConnectionServer, dbConnectionDB, dbConnectionUsername, dbConnectionPassword);
                            }
                        }
                        // Each lookup's reader is closed before moving on to the next connection.
                        sqlCeConnectionDataReader.Close();
                    }
                }

                // Get Connections for Main Report
                for (int mainConnection = 0; mainConnection < reportConnections; mainConnection++)
                {
                    // Report default values
                    string conn_db = reportDocument.DataSourceConnections[mainConnection].DatabaseName;
                    // Main report connections follow the same rule as subreport ones: server name
                    // as the key, the flag "1" for integrated security, and no matching row leaves
                    // the connection unchanged.
                    string conn_server = reportDocument.DataSourceConnections[mainConnection].ServerName;
                    string conn_username = reportDocument.DataSourceConnections[mainConnection].UserID;
                    string conn_password = reportDocument.DataSourceConnections[mainConnection].Password;
                    // Retrieve available connections from DB
                    SqlCeCommand sqlCeConnectionCommand = new SqlCeCommand("SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer", sqlCeConnection);
                    sqlCeConnectionCommand.Parameters.AddWithValue("@reportID", reportID);
                    sqlCeConnectionCommand.Parameters.AddWithValue("@connectionServer", conn_server);
                    SqlCeDataReader sqlCeConnectionDataReader = sqlCeConnectionCommand.ExecuteReader();

                    while (sqlCeConnectionDataReader.Read())
                    {
                        string dbConnectionDB = sqlCeConnectionDataReader["connection_db"].ToString();
                        string dbConnectionServer = sqlCeConnectionDataReader["connection_server"].ToString();
                        string dbConnectionUsername = sqlCeConnectionDataReader["connection_username"].ToString();
                        string dbConnectionPassword = sqlCeConnectionDataReader["connection_password"].ToString();
                        string dbConnectionTrusted = sqlCeConnectionDataReader["connection_integratedsecurity"].ToString();

                        ConnectionInfo connectionInfo = new ConnectionInfo();
                        connectionInfo.DatabaseName = dbConnectionDB;
                        connectionInfo.ServerName = dbConnectionServer;
                        connectionInfo.UserID = dbConnectionUsername;
                        connectionInfo.Password = dbConnectionPassword;

                        /* Create Connection */
                        if (dbConnectionTrusted == "1")
                        {
                            //trust connection
                            // Assign connection
                            reportDocument.DataSourceConnections[mainConnection].SetConnection(dbConnectionServer, dbConnectionDB, true);
                        }
                        else
                        {
                            //standard connection
                            // Assign connection
                            reportDocument.DataSourceConnections[mainConnection].SetConnection(dbConnectionServer, dbConnectionDB, dbConnectionUsername, dbConnectionPassword);
                        }
                    }
                    sqlCeConnectionDataReader.Close();
                }

                // The document is handed to the viewer only after parameters and connections are
                // set, so the first render already uses them.
                CRViewerMain.ReportSource = reportDocument;

                // Close connection
                sqlCeConnection.Close();
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, is logged through NLog and shown
                // to the user, and the viewer closes since no report could be prepared.
                Logger.Error("frmReportViewer_Load: {0}", ex.ToString());
                MessageBox.Show(ex.ToString());
                this.Close();
            }

        }
    }
}
