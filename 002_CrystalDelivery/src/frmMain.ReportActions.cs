/*
 * Manages a report's lifecycle from the main form. Loading a Crystal report file records its
 * database connections and prompted parameters in a local SQL Server Compact database, and
 * deleting a report removes its rows from every related table. Other handlers view and export
 * reports, and email exported files through MailBee using SMTP settings from the CONFIG table. The
 * rest covers the tray icon, form closing (saving grid layout, shutting down NLog and the Quartz
 * scheduler, marking running reports UNKNOWN) and reading single config values. Most handlers
 * catch and log errors instead of passing them to callers.
 */
using MailBee.Mime;
using MailBee.SmtpMail;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDelivery.CrystalDeliveryService;

namespace CrystalDelivery
{
    public partial class frmMain : Form, CrystalDelivery.CrystalDeliveryService.ICrystalDeliveryProcessCallback
    {
        #region Insert Report Connections

        /// <summary>
        /// Loads the report file at the given path and writes one CONNECTION row per distinct
        /// server name, checking the main report and then its subreports, all under the same
        /// report_id. Only the first connection seen for a server is kept: two connections to
        /// server "A" with databases "X" and "Y" give one row with "X". On an exception, rows
        /// already inserted stay and the error is only logged.
        /// </summary>
        public void InsertReportConnections(string report, int report_id)
        {
            try
            {
                // The connection is opened only after the report has loaded and its counts were
                // read, so a file that fails to load never opens it.
                SqlCeConnection con = new SqlCeConnection(Properties.Settings.Default.ConnectionString);

                ReportDocument rpt = new ReportDocument();

                rpt.Load(report);

                int rptCount = rpt.DataSourceConnections.Count;

                // Shared by the main-report and subreport loops, so a subreport connection to a
                // server the main report already recorded is skipped.
                List<string> connectedServers = new List<string>();

                int rptCountSub = rpt.Subreports.Count;
                con.Open();

                for (int iCount = 0; iCount < rptCount; iCount++)
                {
                    var strDatabaseName = rpt.DataSourceConnections[iCount].DatabaseName;
                    var strServerName = rpt.DataSourceConnections[iCount].ServerName;
                    var strUserID = rpt.DataSourceConnections[iCount].UserID;
                    var strPassword = rpt.DataSourceConnections[iCount].Password;
                    // IntegratedSecurity is a bool; Convert.ToInt32 stores true as 1 and false as
                    // 0.
                    int iIntegratedSecurity = Convert.ToInt32(rpt.DataSourceConnections[iCount].IntegratedSecurity);

                    if (!connectedServers.Contains(strServerName))
                    {
                        connectedServers.Add(strServerName);
                        SqlCeCommand sc = new SqlCeCommand("INSERT INTO CONNECTION (report_id, connection_db, connection_server, connection_username, connection_password, connection_integratedsecurity) VALUES (@reportID, @connectionDB, @connectionServer, @connectionUsername, @connectionPassword, @connectionIntegrated)", con);
                        sc.Parameters.AddWithValue("@reportID", report_id);
                        // Missing connection properties are stored as database NULL instead of a
                        // null parameter value.
                        sc.Parameters.AddWithValue("@connectionDB", strDatabaseName != null ? strDatabaseName : (object)DBNull.Value);
                        sc.Parameters.AddWithValue("@connectionServer", strServerName != null ? strServerName : (object)DBNull.Value);
                        sc.Parameters.AddWithValue("@connectionUsername", strUserID != null ? strUserID : (object)DBNull.Value);
                        sc.Parameters.AddWithValue("@connectionPassword", strPassword != null ? strPassword : (object)DBNull.Value);
                        sc.Parameters.AddWithValue("@connectionIntegrated", iIntegratedSecurity);
                        sc.ExecuteNonQuery();
                    }
                }

                // Subreports are scanned the same way and their rows carry the parent report's
                // report_id.
                foreach (ReportDocument subrpt in rpt.Subreports)
                {
                    int subCount = subrpt.DataSourceConnections.Count;

                    for (int iCount = 0; iCount < subCount; iCount++)
                    {
                        var strDatabaseName = subrpt.DataSourceConnections[iCount].DatabaseName;
                        var strServerName = subrpt.DataSourceConnections[iCount].ServerName;
                        var strUserID = subrpt.DataSourceConnections[iCount].UserID;
                        var strPassword = subrpt.DataSourceConnections[iCount].Password;
                        int iIntegratedSecurity = Convert.ToInt32(subrpt.DataSourceConnections[iCount].IntegratedSecurity);

                        if (!connectedServers.Contains(strServerName))
                        {
                            connectedServers.Add(strServerName);
                            SqlCeCommand sc = new SqlCeCommand("INSERT INTO CONNECTION (report_id, connection_db, connection_server, connection_username, connection_password, connection_integratedsecurity) VALUES (@reportID, @connectionDB, @connectionServer, @connectionUsername, @connectionPassword, @connectionIntegrated)", con);
                            sc.Parameters.AddWithValue("@reportID", report_id);
                            sc.Parameters.AddWithValue("@connectionDB", strDatabaseName != null ? strDatabaseName : (object)DBNull.Value);
                            sc.Parameters.AddWithValue("@connectionServer", strServerName != null ? strServerName : (object)DBNull.Value);
                            sc.Parameters.AddWithValue("@connectionUsername", strUserID != null ? strUserID : (object)DBNull.Value);
                            sc.Parameters.AddWithValue("@connectionPassword", strPassword != null ? strPassword : (object)DBNull.Value);
                            sc.Parameters.AddWithValue("@connectionIntegrated", iIntegratedSecurity);
                            sc.ExecuteNonQuery();
                        }

                    }
                }
                // Cleanup runs only on success; on an exception the flow jumps straight to the
                // catch.
                con.Close();
                rpt.Close();
                rpt.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Error("InsertReportConnections: {0}", ex.ToString());

            }
        }

        #endregion


        #region Insert Report Parameters

        /// <summary>
        /// For each parameter field definition, inserts a PARAMETER row when the field is not
        /// linked and its usage starts with InUse. It then inserts a PARAMETER_DEFAULT row for each
        /// non-blank discrete default value, tied to the new parameter's identity. Errors are
        /// logged with the message only and also shown in a message box.
        /// </summary>
        public void InsertReportParameters(string report, int report_id)
        {
            try
            {
                SqlCeConnection con = new SqlCeConnection(Properties.Settings.Default.ConnectionString);

                
                    ReportDocument rpt = new ReportDocument();

                    rpt.Load(report);

                    ParameterFieldDefinitions crParams = rpt.DataDefinition.ParameterFields;
                    con.Open();

                    foreach (ParameterFieldDefinition fieldDef in crParams)
                    {
                        // Absent maximum, minimum or edit mask values are stored as empty strings,
                        // not NULL.
                        string maxValue = "";
                        string minValue = "";
                        string mask = "";

                        if (fieldDef.MaximumValue != null)
                        {
                            maxValue = fieldDef.MaximumValue.ToString();
                        }
                        if (fieldDef.MinimumValue != null)
                        {
                            minValue = fieldDef.MinimumValue.ToString();
                        }
                        if (fieldDef.EditMask != null)
                        {
                            mask = fieldDef.EditMask.ToString();
                        }

                        // The usage value is a flags enum whose text is a comma-separated list of
                        // names. Spaces are removed and only the first name is compared, so a
                        // value whose first listed name is not InUse is skipped even if InUse
                        // appears later.
                        string inUse = fieldDef.ParameterFieldUsage2.ToString();
                        string[] split = inUse.Replace(" ", string.Empty).Split(',');
                        if (!fieldDef.IsLinked() && split[0] == "InUse")
                        {
                            // The name of the discrete/range kind is stored as parameter_type and
                            // also drives the switch below.
                            string values = fieldDef.DiscreteOrRangeKind.ToString();
                            string valueType = fieldDef.ValueType.ToString();
                            string pName = fieldDef.Name;
                            int pOptional = fieldDef.IsOptionalPrompt ? 1 : 0;
                            string pDefault = fieldDef.HasCurrentValue.ToString();
                            string source = fieldDef.ParameterType.ToString();
                            int multi = fieldDef.EnableAllowMultipleValue ? 1 : 0;
                            string reportName = fieldDef.ReportName;
                            bool isMulti = fieldDef.EnableAllowMultipleValue;
                            int allowEdit = fieldDef.EnableAllowEditingDefaultValue ? 1 : 0;



                            int allowDiscrete = 0;
                            int allowRange = 0;

                            // Maps the kind name to two flags: "DiscreteAndRangeValue" gives 1/1,
                            // "DiscreteValue" gives 1/0, "RangeValue" gives 0/1, and any other
                            // name gives 0/0.
                            switch (values)
                            {
                                case "DiscreteAndRangeValue":
                                    allowDiscrete = 1;
                                    allowRange = 1;
                                    break;
                                case "DiscreteValue":
                                    allowDiscrete = 1;
                                    break;
                                case "RangeValue":
                                    allowRange = 1;
                                    break;
                                default:
                                    allowDiscrete = 0;
                                    allowRange = 0;
                                    break;
                            }

                            // parameter_allow_custom receives the EnableAllowEditingDefaultValue
                            // flag.
                            SqlCeCommand sc = new SqlCeCommand("INSERT INTO PARAMETER (report_id, parameter_source, parameter_type, parameter_value_type, parameter_name, parameter_optional, parameter_allow_multiple, parameter_report_name, parameter_allow_discrete, parameter_allow_range, parameter_allow_custom, parameter_edit_mask, parameter_min_start, parameter_max_end) VALUES (@reportID, @parameterSource, @parameterType, @parameterValueType, @parameterName, @parameterOptional, @parameterMultiple, @parameterReportName, @parameterAllowDiscrete, @parameterAllowRange, @parameterAllowCustom, @parameterEditMask, @parameterMin, @parameterMax)", con);
                            sc.Parameters.AddWithValue("@reportID", report_id);
                            sc.Parameters.AddWithValue("@parameterSource", source);
                            sc.Parameters.AddWithValue("@parameterType", values);
                            sc.Parameters.AddWithValue("@parameterValueType", valueType);
                            sc.Parameters.AddWithValue("@parameterName", pName);
                            sc.Parameters.AddWithValue("@parameterOptional", pOptional);
                            sc.Parameters.AddWithValue("@parameterMultiple", multi);
                            sc.Parameters.AddWithValue("@parameterReportName", reportName);
                            sc.Parameters.AddWithValue("@parameterAllowDiscrete", allowDiscrete);
                            sc.Parameters.AddWithValue("@parameterAllowRange", allowRange);
                            sc.Parameters.AddWithValue("@parameterAllowCustom", allowEdit);
                            sc.Parameters.AddWithValue("@parameterEditMask", mask);
                            sc.Parameters.AddWithValue("@parameterMin", minValue);
                            sc.Parameters.AddWithValue("@parameterMax", maxValue);
                            sc.ExecuteNonQuery();
                            // Reuses the same command on the same connection to read the identity
                            // of the PARAMETER row just inserted. It must run before any other
                            // insert on this connection, because the default-value rows below are
                            // keyed by this ID.
                            sc.CommandText = "SELECT @@IDENTITY";
                            int parameterID = Convert.ToInt32(sc.ExecuteScalar());

                            var defaultValues = fieldDef.DefaultValues;
                            // Only discrete default values are stored; range defaults are passed
                            // over, and discrete values whose text is blank or whitespace are
                            // skipped.
                            foreach (ParameterValue defaultValue in defaultValues)
                            {
                                if (defaultValue.Kind == DiscreteOrRangeKind.DiscreteValue)
                                {
                                    // A Kind of DiscreteValue means the value object is a
                                    // ParameterDiscreteValue, which this cast relies on.
                                    ParameterDiscreteValue paramDiscrete = (ParameterDiscreteValue)defaultValue;
                                    var paraDiscreteValue = paramDiscrete.Value.ToString();
                                    // insert discrete values

                                    if (!string.IsNullOrWhiteSpace(paraDiscreteValue))
                                    {
                                        SqlCeCommand sqlCeCommand = new SqlCeCommand("INSERT INTO PARAMETER_DEFAULT (parameter_id, report_id, parameter_default_value) VALUES (@parameterID, @reportID, @parameterDefaultValue)", con);
                                        sqlCeCommand.Parameters.AddWithValue("@parameterID", parameterID);
                                        sqlCeCommand.Parameters.AddWithValue("@reportID", report_id);
                                        sqlCeCommand.Parameters.AddWithValue("@parameterDefaultValue", paraDiscreteValue);
                                        sqlCeCommand.ExecuteNonQuery();
                                    }

                                }
                            }
                        }
                    }

                    con.Close();
                    rpt.Close();
                    rpt.Dispose();
                }
            
            catch (Exception ex)
            {
                Logger.Error("InsertReportParameters: {0}", ex.Message.ToString());
                MessageBox.Show(ex.ToString());
            }
        }

        #endregion


        #region Delete Report

        public void DeleteReport(int report_id, int rowHandle)
        {
            try
            {
                SqlCeConnection con = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                con.Open();
                SqlCeCommand sc = new SqlCeCommand();
                sc.Connection = con;
                sc.Parameters.AddWithValue("@reportID", report_id);
                sc.CommandText = "DELETE FROM CONNECTION WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM DATA WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM DATA_FIELD WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM PARAMETER_DEFAULT WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM PARAMETER_VALUE WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM PARAMETER WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM EMAIL WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM EXPORT_DIRECTORY WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM EXPORT_OPTION WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM REPORT WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                sc.CommandText = "DELETE FROM PRINTER_JOB WHERE report_id=@reportID";
                sc.ExecuteNonQuery();
                con.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("DeleteReport: {0}", ex.Message.ToString());
            }
        }

        #endregion
        #region Show Settings


        /// <summary>
        /// Opens the settings dialog modally, owned by this form, only for a row index of 0 or
        /// more; a negative index such as -1 does nothing.
        /// </summary>
        private void ShowSettings(int intRowIndex)
        {
            try
            {
                if (intRowIndex >= 0)
                {
                    frmSettings frmSettings = new frmSettings(this);
                    frmSettings.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ShowSettings: {0}", ex.Message.ToString());
            }
        }
        #endregion


        #region tsbView_Click

        private void tsbView_Click(object sender, EventArgs e)
        {
            try
            {
                // Selected rows are processed from last to first. Because the viewer is modal,
                // each report opens only after the previous viewer closes.
                int[] selectedRows = gridView1.GetSelectedRows();
                int rowsCount = selectedRows.Length;
                if (rowsCount >= 1)
                {
                    for (int i = rowsCount - 1; i >= 0; i--)
                    {
                        int rowHandle = selectedRows[i];
                        int _reportID;
                        // A cell that does not parse leaves _reportID at 0. A null cell makes
                        // ToString throw, which ends the loop and is logged.
                        int.TryParse(gridView1.GetRowCellValue(rowHandle, gridView1.Columns["report_id"]).ToString(), out _reportID);
                        // ViewReport takes no report ID, so viewReportID is assigned before
                        // checkParameters and ViewReport run for each row.
                        viewReportID = _reportID;
                        if (checkParameters(_reportID, "Unable to View Report", true, true))
                        {
                            ViewReport();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error("tsbView_Click: {0}", ex.Message.ToString());
            }
        }

        #endregion


        #region Open Report

        public void ViewReport()
        {
            try
            {
                // The viewer is given this form and shown modally, centred over it.
                frmReportViewer frmReport = new frmReportViewer(this);
                frmReport.StartPosition = FormStartPosition.CenterParent;
                frmReport.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Logger.Error("ViewReport: {0}", ex.Message.ToString());
            }
        }

        #endregion


        #region Excel Export

        private void tsbExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Disables the export button before starting the background worker, so it cannot
                // be started again while busy. The button is re-enabled here only if starting the
                // worker throws.
                tsslExportStatus.Visible = true;
                tsslExportStatus.Text = "Exporting...";
                tsbExport.Enabled = false;
                bgwExport.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Logger.Error("tsbExport_Click: {0}", ex.Message.ToString());
                tsbExport.Enabled = true;
            }

        }

        #endregion


        #region Email Export MailBee

        /// <summary>
        /// Reads every SMTP_ config row into local settings, then reads at most one EMAIL row for
        /// the report and sends one message with the flagged export files attached. It expects
        /// dbConnection to be open and leaves it open. Any error outside the attachment loop is
        /// shown in a message box rather than logged.
        /// </summary>
        private void sendEmail(SqlCeConnection dbConnection, int reportID, List<KeyValuePair<string, int>> fileExportList, ReportDocument reportDoc)
        {
            try
            {
                SqlCeCommand sc = new SqlCeCommand("SELECT config_item, config_value FROM CONFIG WHERE config_item LIKE 'SMTP_%'", dbConnection);
                sc.Parameters.AddWithValue("@reportID", reportID);
                SqlCeDataReader dr = sc.ExecuteReader();

                SqlCeCommand sc2 = new SqlCeCommand("SELECT TOP (1) * FROM EMAIL WHERE report_id=@reportID", dbConnection);
                sc2.Parameters.AddWithValue("@reportID", reportID);
                SqlCeDataReader dr2 = sc2.ExecuteReader();

                string server = "";
                int port = 0;
                bool ssl = false;
                bool html = false;
                string username = "";
                string password = "";

                // Config items not matched below are ignored, and a repeated item overwrites the
                // earlier value. SMTP_SSL and SMTP_HTML are true only for exactly "1", and a
                // non-numeric SMTP_Port leaves port at 0.
                while (dr.Read())
                {
                    string configItem = dr["config_item"].ToString();
                    string configValue = dr["config_value"].ToString();

                    if (configItem == "SMTP_Server")
                    {
                        server = configValue;
                    }
                    else if (configItem == "SMTP_Port")
                    {
                        int.TryParse(configValue, out port);
                    }
                    else if (configItem == "SMTP_SSL")
                    {
                        if (configValue == "1")
                        {
                            ssl = true;
                        }
                        else
                        {
                            ssl = false;
                        }
                    }
                    else if (configItem == "SMTP_HTML")
                    {
                        if (configValue == "1")
                        {
                            html = true;
                        }
                        else
                        {
                            html = false;
                        }
                    }
                    else if (configItem == "SMTP_Username")
                    {
                        username = configValue;
                    }
                    else if (configItem == "SMTP_Password")
                    {
                        password = configValue;
                    }
                }

                // TOP (1) limits this loop to one pass. With no EMAIL row for the report, nothing
                // is sent and no error is raised.
                while (dr2.Read())
                {
                    string name = dr2["email_name"].ToString();
                    string from = dr2["email_from"].ToString();
                    string to = dr2["email_to"].ToString();
                    string cc = dr2["email_cc"].ToString();
                    string bcc = dr2["email_bcc"].ToString();
                    string subject = dr2["email_subject"].ToString();
                    string message = dr2["email_message"].ToString();
                    Smtp mailer = new Smtp();

                    // Initialize SMTP server object.

                    server = server.Trim();
                    SmtpServer smtpServer;

                    // Credentials are passed to the server object only when both username and
                    // password are non-blank; otherwise the server is used without them.
                    if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
                    {
                        smtpServer = new SmtpServer(server);
                    }
                    else
                    {
                        smtpServer = new SmtpServer(server, username, password);
                    }
                    smtpServer.Port = port;
                    // This sets a MailBee global flag, so it applies to all later MailBee use in
                    // the process, not just this message.
                    MailBee.Global.AutodetectPortAndSslMode = true;

                    // Add (register) this SMTP server object in the servers list.
                    mailer.SmtpServers.Add(smtpServer);

                    // Specify sender and recipient.
                    mailer.From.AsString = from;

                    // Recipient handling depends only on the To field. If To contains a comma, the
                    // whole To, CC and BCC strings are each added in one call, with CC and BCC
                    // skipped when blank. Otherwise all three are split on semicolons and empty
                    // pieces dropped: "a@x;b@y" becomes two To entries and an empty CC adds
                    // nothing.
                    if (to.Contains(','))
                    {
                        mailer.To.Add(to);
                        if (!String.IsNullOrEmpty(cc) && !String.IsNullOrWhiteSpace(cc))
                        {
                            mailer.Cc.Add(cc);
                        }
                        if (!String.IsNullOrEmpty(bcc) && !String.IsNullOrWhiteSpace(bcc))
                        {
                            mailer.Bcc.Add(bcc);
                        }
                    }
                    else
                    {
                        foreach(string toAdd in to.Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            mailer.To.Add(toAdd);
                        }

                        foreach (string ccAdd in cc.Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            mailer.Cc.Add(ccAdd);
                        }

                        foreach (string bccAdd in bcc.Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            mailer.Bcc.Add(bccAdd);
                        }
                    }

                    mailer.Subject = subject;


                    //BodyHtmlText (HTML body that will be sent in both HTML and text formats. MailBee will auto generate plain-text alternative body if only HTML body is provided.)
                    
                    mailer.BodyHtmlText = message;

                    // Pulls files that the HTML body refers to by URI into the message, so the
                    // body is sent with its related resources.
                    mailer.Message.ImportRelatedFiles(ImportRelatedFilesOptions.ImportFromUris);

                    // Each entry pairs a file path with a flag, and only entries flagged 1 are
                    // attached. If the file is missing, a subfolder named after the report file is
                    // tried: "C:\out\sales.pdf" for report "D:\rpt\Monthly.rpt" becomes
                    // "C:\out\Monthly\sales.pdf". A failed attachment is logged and the remaining
                    // files are still attached.
                    foreach (KeyValuePair<string, int> entry in fileExportList)
                    {
                        if (entry.Value == 1)
                        {
                            string fileEntry = entry.Key;
                            try
                            {
                                if (!File.Exists(entry.Key))
                                {
                                    string dirName = Path.GetDirectoryName(entry.Key);
                                    string fullName = Path.GetFileName(entry.Key);
                                    fileEntry = dirName + "\\" + Path.GetFileNameWithoutExtension(reportDoc.FilePath) + "\\" + fullName;
                                }
                                mailer.AddAttachment(fileEntry);
                            }
                            catch (Exception exMail)
                            {
                                Logger.Error(string.Format("Mail HTML File Error:" + exMail.Message));
                            }
                        }
                    }

                    // Send message.
                    mailer.Send();

                    // Disconnect and dispose objects.
                    mailer.Dispose();
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        #endregion


        #region Crystal Login
        /// <summary>
        /// Gives every table in the collection the same connection info. Each table's log-on info
        /// is read, changed, and passed back through ApplyLogOnInfo so the table uses the new
        /// connection.
        /// </summary>
        private void SetCrystalTablesLogin(ConnectionInfo oConnectInfo, Tables oTables)
        {
            foreach (Table myTable in oTables)
            {
                TableLogOnInfo oTableLogOnInfo = myTable.LogOnInfo;
                oTableLogOnInfo.ConnectionInfo = oConnectInfo;
                myTable.ApplyLogOnInfo(oTableLogOnInfo);
            }
        }
        #endregion


        #region Methods

        private void tsbDeliveryMode_Click(object sender, EventArgs e)
        {
            AutoDeliver();
        }

        /// <summary>
        /// Only swaps the delivery-mode button image: index 0 when checked, index 1 otherwise. The
        /// image list must hold at least two images, or the exception is logged.
        /// </summary>
        private void AutoDeliver()
        {
            try
            {
                if (tsbDeliveryMode.Checked)
                {
                    tsbDeliveryMode.Image = imageList.Images[0];
                }
                else
                {
                    tsbDeliveryMode.Image = imageList.Images[1];
                }
            }
            catch (Exception ex)
            {
                Logger.Error("AutoDeliver: {0}", ex.Message.ToString());
            }
        }


        #endregion

        #region Form Closed
        //---------------------------------------------------
        //          Form Closed
        //---------------------------------------------------

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // NLog is shut down first, then the tray icon is disposed and its icon cleared. The
            // scheduler from a default Quartz factory is then shut down, waiting for running jobs
            // and blocking the UI thread until done, before the grid is disposed and the
            // application exits.
            NLog.LogManager.Shutdown(); // close logger, before quick exit    
            notifyIcon.Dispose();
            notifyIcon.Icon = null;

            IScheduler scheduler = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
            scheduler.Shutdown(true).GetAwaiter().GetResult();
            gridReport.Dispose();
            Application.Exit();
        }

        #endregion



        #region NotifyIcon

        //----------------------------
        //      Notify Icon
        //----------------------------
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Application.Exit closes the open forms normally, so the closing handlers below still
            // run their cleanup.
            notifyIcon.Dispose();
            notifyIcon.Icon = null;
            Application.Exit();
        }
        #endregion

        #region SendToTray
        //---------------------------------------------------
        //         Send To Tray
        //---------------------------------------------------
        private void tsbToTray_Click(object sender, EventArgs e)
        {
            SendToTray();
        }

        private void SendToTray()
        {
            // Hides the form from the taskbar and relies on the tray icon for restoring it.
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            notifyIcon.Visible = true;
        }

        /// <summary>
        /// Restores the window and taskbar entry; the tray icon is left visible.
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
        }

        private void notifyIconExit_Click(object sender, EventArgs e)
        {
            notifyIcon.Dispose();
            notifyIcon.Icon = null;
            // Environment.Exit ends the process at once with exit code 1, without the form closing
            // events. The grid layout save, scheduler shutdown and RUNNING status updates in those
            // handlers therefore do not happen on this path.
            Environment.Exit(1);
        }

        private void notifyIconShow_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
        }
        #endregion


        #region Delete Toolstrip Items

        /// <summary>
        /// A single selected row gets a confirmation naming the report, and several rows get a
        /// general one. For each row, the job is unscheduled and then the report's database rows
        /// are deleted. Because DeleteReport logs instead of throwing, the grid rows are removed
        /// even when a database delete fails.
        /// </summary>
        private void tsbDelete_Click(object sender, EventArgs e)
        {
            try
            {
                int[] selectedRows = gridView1.GetSelectedRows();
                int rowsCount = selectedRows.Length;
                if (rowsCount == 1)
                {
                    if (MessageBox.Show("Are you sure you want to delete the \"" + gridView1.GetRowCellValue(selectedRows[0], gridView1.Columns["report_name"]) + "\" report?", "Confirm delete",
                          MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        for (int i = rowsCount - 1; i >= 0; i--)
                        {
                            int rowHandle = selectedRows[i];
                            int _reportID;
                            int.TryParse(gridView1.GetRowCellValue(rowHandle, gridView1.Columns["report_id"]).ToString(), out _reportID);

                            // When getVersion equals frmMain.version, the job is removed through
                            // the service client; otherwise the trigger is removed by
                            // RemoveTrigger.
                            if (getVersion == frmMain.version)
                            {
                                client.RemoveJob(_reportID);
                            }
                            else
                            {
                                RemoveTrigger(_reportID);
                            }

                            DeleteReport(_reportID, rowHandle);

                        }
                        // Grid rows are removed only after the loop, so the row handles used to
                        // read report IDs stay valid throughout.
                        gridView1.DeleteSelectedRows();

                    }
                }
                else if (rowsCount > 1)
                {
                    if (MessageBox.Show("Are you sure you want to delete all selected reports?", "Confirm delete",
                          MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        for (int i = rowsCount - 1; i >= 0; i--)
                        {
                            int rowHandle = selectedRows[i];
                            int _reportID;
                            int.TryParse(gridView1.GetRowCellValue(rowHandle, gridView1.Columns["report_id"]).ToString(), out _reportID);

                            if (getVersion == frmMain.version)
                            {
                                client.RemoveJob(_reportID);
                            }
                            else
                            {
                                RemoveTrigger(_reportID);
                            }
                            DeleteReport(_reportID, rowHandle);
                        }
                        gridView1.DeleteSelectedRows();
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error("tsbDelete_Click: {0}", ex.ToString());
            }
        }

        //-------------------------------------------------------------
        //      Check if any Reports are still running before close
        //--------------------------------------------------------------

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                //  save the layout to the registry
                // Crystal Delivery Path

                string strPath = "Software\\Dalrefen Automation\\Crystal Delivery";
                // Saves the grid layout under the given registry path before anything is torn
                // down.
                gridView1.SaveLayoutToRegistry(strPath);

                // Both branches run the same sequence: shut down NLog, create and close an
                // InstanceContext wrapping this form with a service proxy, dispose the tray icon,
                // and shut down the Quartz scheduler while waiting for running jobs.
                if (getVersion == "Standard" || getVersion == "Free")
                {

                    NLog.LogManager.Shutdown(); // close logger, before quick exit    
                    InstanceContext instanceContext = new InstanceContext(this);
                    CrystalDeliveryProcessClient myProxy = new CrystalDeliveryProcessClient(instanceContext);
                    instanceContext.Close();

                    notifyIcon.Dispose();
                    notifyIcon.Icon = null;

                    IScheduler scheduler = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
                    scheduler.Shutdown(true).GetAwaiter().GetResult();
                }
                else
                {
                    NLog.LogManager.Shutdown(); // close logger, before quick exit 
                    InstanceContext instanceContext = new InstanceContext(this);
                    CrystalDeliveryProcessClient myProxy = new CrystalDeliveryProcessClient(instanceContext);
                    instanceContext.Close();


                    notifyIcon.Dispose();
                    notifyIcon.Icon = null;

                    IScheduler scheduler = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
                    scheduler.Shutdown(true).GetAwaiter().GetResult();
                }

                string status = gridView1.Columns["Status"].ToString();

                // After the scheduler has shut down, each grid row still showing RUNNING is
                // recorded as UNKNOWN with a note that the application closed mid-run. A null
                // Status or report_id cell throws and ends the loop.
                int rowsCount = gridView1.RowCount;

                for (int i = 0; i < rowsCount; i++)
                {
                    string reportStatus = gridView1.GetRowCellValue(i, "Status").ToString();

                    if (reportStatus == "RUNNING")
                    {
                        int reportID;
                        int.TryParse(gridView1.GetRowCellValue(i, "report_id").ToString(), out reportID);
                        ReportLastStatus(reportID, "UNKNOWN", "Crystal Delivery closed while this report was running.");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("frmMain_FormClosing: {0}", ex.Message.ToString());
            }
        }
        #endregion


        #region Email Settings
        private void mailSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mail settings are edited in a modal dialog owned by this form.
            frmMailSettings frm = new frmMailSettings();
            frm.ShowDialog(this);
        }
        #endregion


        #region Error Log

        private void errorLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The error log opens modeless, so the main form stays usable while it is shown.
            frmErrorLog frm = new frmErrorLog();
            frm.Show();
        }

        private void backupRestoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Backup and restore runs in a modal dialog that is given this form.
            frmBackupRestore frm = new frmBackupRestore(this);
            frm.ShowDialog(this);
        }

        #endregion


        #region Start with Windows

        private void startWithWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }
        #endregion

        #region Get Setting
        /// <summary>
        /// Returns the config_value text of one CONFIG row matching configItem, or null when no row
        /// matches or an error occurs, with errors logged. Callers cannot tell a missing item from
        /// a failure. A stored NULL comes back as an empty string, and with duplicate items TOP(1)
        /// without ORDER BY picks an unspecified row.
        /// </summary>
        public string GetSetting(string configItem)
        {
            try
            {
                SqlCeConnection con = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                con.Open();
                SqlCeCommand sc = new SqlCeCommand("SELECT TOP(1) config_value FROM CONFIG WHERE config_item=@configItem", con);
                sc.Parameters.AddWithValue("@configItem", configItem);
                SqlCeDataReader dr = sc.ExecuteReader();

                while (dr.Read())
                {
                    string value = dr["config_value"].ToString();
                    // The connection is closed before returning the first value found; the reader
                    // is not read further.
                    con.Close();
                    return value;

                }
                con.Close();
                return null;
            }
            catch (Exception ex)
            {
                Logger.Error("GetSetting: {0}", ex.Message.ToString());
                return null;
            }
        }

        #endregion


    }
}
