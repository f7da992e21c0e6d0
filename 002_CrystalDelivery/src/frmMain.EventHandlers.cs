/*
 * Event handlers and helpers for the main form: finishing a background export, building the table
 * of parameter rows an export runs over, launching the updater and Windows tools, keeping the
 * service client connected, and pausing or resuming scheduled report triggers. A grid checkbox
 * change drives the scheduling path. It first writes the new flag to the REPORT table, then pauses
 * or resumes the trigger, either through the service client or through a local Quartz scheduler,
 * depending on getVersion. A double-click on a grid row stores the clicked report's id and enabled
 * flag in the form fields activeReportID and activeReport before ShowSettings is called. Setting
 * toggles persist through SetSetting as "1" or "0".
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using NCrontab;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using CrystalDecisions.Shared;

using System.ServiceProcess;

using CrystalDelivery;
using ZaldaRix;

using MailBee;
using MailBee.Mime;
using MailBee.SmtpMail;
using MailBee.ImapMail;

using Renci.SshNet;
using Renci.SshNet.Sftp;
using FluentFTP;

using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

using NLog;
using SqlKata;
using SqlKata.Execution;
using DevExpress.XtraGrid.Views.BandedGrid;
using CrystalDelivery.CrystalDeliveryService;
using System.Windows.Forms.VisualStyles;

namespace CrystalDelivery
{
    public partial class frmMain : Form, ICrystalDeliveryProcessCallback
    {

        /// <summary>
        /// Runs when the export worker ends. All three outcomes re-enable tsbExport so a new export
        /// can start. Errors and cancellation are reported in a message box. A normal finish clears
        /// and hides the status label instead.
        /// </summary>
        private void bgwExport_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {

            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                tsbExport.Enabled = true;
            }
            else if (e.Cancelled)
            {
                MessageBox.Show("Cancelled");
                tsbExport.Enabled = true;
            }
            else
            {
                tsslExportStatus.Text = "Finished...";
                tsslExportStatus.Text = "";
                tsslExportStatus.Visible = false;
                tsbExport.Enabled = true;     
            }
        }


        /// <summary>
        /// Returns one column per parameter and one row per export run. The case is chosen from
        /// markers in DFparameterValue1. With no "[d:...]" and no "[batch]" marker, the result is a
        /// single row of the given values. With any "[d:...]" marker, there is one row per row of
        /// the report's ODBC query results. With only "[batch]" markers, there is one row per
        /// stored batch default. Example: A="2020" and B="[d:CustID]" with a query returning 3 rows
        /// gives 3 rows; A is "2020" in each, and B takes each row's CustID.
        /// </summary>
        public DataTable CreateDynamicList(List<Parameters> listParameters, int reportID)
        {
            DataTable oDataTable = new DataTable("DynamicTable");

            // Declare DataColumn variable.
            DataColumn column;

            List<Parameters> listParametersDynamic = new List<Parameters>();
            List<Parameters> listParametersBatch = new List<Parameters>();

            // Declare DataTable variables.
            DataTable tableData = new DataTable();
            DataTable tableBatch = new DataTable();
            List<string> listParamNames = new List<string>();

            // Non-greedy, so "[d:X] and [d:Y]" matches "[d:X]" first rather than the whole span.
            // This check is case-sensitive, while the per-parameter checks further down use
            // IgnoreCase.
            Regex RegExParam = new Regex(@"\[d:.*?\]");
            Regex RegExBatch = new Regex(@"\[batch\]");

            // Regex.IsMatch throws on a null input, so every parameter needs a non-null
            // DFparameterValue1 before any case is chosen.
            List<Parameters> isDynamicQuery = listParameters.Where(p => RegExParam.IsMatch(p.DFparameterValue1)).ToList();
            List<Parameters> isBatchExport = listParameters.Where(p => RegExBatch.IsMatch(p.DFparameterValue1)).ToList();

            List<string> myParamNames = new List<string>();

            Dictionary<string, string> staticParameterValues = new Dictionary<string, string>();
            Dictionary<string, string> dynamicParameterValues = new Dictionary<string, string>();

            Dictionary<string, string> batchParameterValues = new Dictionary<string, string>();

            // Single-row case: each parameter's own value goes straight into the row.
            if (isDynamicQuery.Count == 0 && isBatchExport.Count == 0)
            {
                //NO DYNAMIC QUERY - RETURN PARAMS PER NORMAL...
                foreach (Parameters param in listParameters)
                {

                    column = new DataColumn();

                    // A DFparameterMultiple of exactly "1" gives an object[] column that takes the
                    // DFparameterValues list. Any other value, including null, gives a string
                    // column that takes DFparameterValue1.
                    if (param.DFparameterMultiple == "1")
                    {
                        column.DataType = typeof(object[]);
                    }
                    else
                    {
                        column.DataType = typeof(System.String);
                    }

                    // Column names come from DFparameterName. A second parameter with the same
                    // name makes Columns.Add throw DuplicateNameException.
                    column.ColumnName = param.DFparameterName;
                    column.AutoIncrement = false;
                    column.ReadOnly = false;
                    column.Unique = false;
                    // Add the Column to the DataTable.
                    oDataTable.Columns.Add(column);
                    // myParamNames keeps the column order. The fill loops below walk it to put
                    // each value in its column.
                    myParamNames.Add(param.DFparameterName);
                }

                DataRow addRow = oDataTable.NewRow();
                // Matches each column name back to its parameter. With unique names, each cell is
                // set exactly once.
                foreach (string propName in myParamNames)
                {
                    foreach (Parameters param in listParameters)
                    {
                        if (propName == param.DFparameterName)
                        {
                            if (param.DFparameterMultiple == "1")
                            {
                                addRow[propName] = param.DFparameterValues;
                            }
                            else
                            {
                                addRow[propName] = param.DFparameterValue1;
                            }
                        }
                    }
                }
                oDataTable.Rows.Add(addRow);

            }
            // This condition is true whenever any "[d:" marker exists, whether or not "[batch]" is
            // also present. In this branch a "[batch]" value holds no "[d:" marker, so it is
            // stored as a static literal.
            if (isDynamicQuery.Count > 0 && isBatchExport.Count == 0 || (isDynamicQuery.Count > 0 && isBatchExport.Count > 0))
            {

                //THERE IS A DYNAMIC QUERY...
                //GET PARAMS IN LIST, GET DATASOURCE DETAILS
                //COLLECT DATA...
                //FILL COLUMN, NAME AND TYPE...
                //FILL VALUES FROM DATA, USING NAMES...

                using (var connection = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                {
                    // Every DATA row for the report names a DSN, credentials and a query. Fill
                    // appends each query's results into the same tableData, so several DATA rows
                    // give one combined set of source rows.
                    connection.Open();
                    SqlCeCommand cmd =
                        new SqlCeCommand(@"SELECT * FROM DATA WHERE report_id=@reportID", connection);
                    cmd.Parameters.AddWithValue("@reportID", reportID);

                    SqlCeDataReader rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        string dsn_datasource = rdr["data_dsn_datasource"].ToString();
                        string dsn_username = rdr["data_dsn_username"].ToString();
                        string dsn_password = rdr["data_dsn_password"].ToString();
                        string dsn_query = rdr["data_dsn_query"].ToString();


                        // The ODBC connection string is built as
                        // "dsn=<name>;UID=<user>;PWD=<password>;" from the stored DATA columns.
                        var cn = new OdbcConnection("dsn=" + dsn_datasource + ";UID=" + dsn_username + ";PWD=" + dsn_password + ";");
                        cn.Open();
                        OdbcDataAdapter eda = new OdbcDataAdapter(dsn_query, cn);
                        // If the report has no DATA rows, tableData stays empty. The result then
                        // has columns but no rows.
                        eda.Fill(tableData);
                        cn.Close();
                    }
                }

                foreach (Parameters param in listParameters)
                {

                    column = new DataColumn();

                    if (param.DFparameterMultiple == "1")
                    {
                        column.DataType = typeof(object[]);
                    }
                    else
                    {
                        column.DataType = typeof(System.String);
                    }

                    column.ColumnName = param.DFparameterName;
                    column.AutoIncrement = false;
                    column.ReadOnly = false;
                    column.Unique = false;
                    // Add the Column to the DataTable.
                    oDataTable.Columns.Add(column);
                    myParamNames.Add(param.DFparameterName);

                    Match m = Regex.Match(param.DFparameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);

                    if (!m.Success)
                    {
                        //THIS IS A NON DYNAMIC STATIC PARAMETER, REPLACE AND RETURN...
                        staticParameterValues.Add(param.DFparameterName, param.DFparameterValue1);
                    }
                    else
                    {
                        //THIS PARAM WILL BE REPLACED FOR EACH ROW IN DSN...
                        dynamicParameterValues.Add(param.DFparameterName, param.DFparameterValue1);
                    }
                }

                // Builds one output row per source row. Static parameters repeat the same value,
                // and dynamic ones read the named source column.
                foreach (DataRow row in tableData.Rows)
                {
                    DataRow newRow = oDataTable.NewRow();

                    foreach (string propName in myParamNames)
                    {
                        if (staticParameterValues.ContainsKey(propName))
                        {
                            string staticParamValue = staticParameterValues[propName];
                            newRow[propName] = staticParamValue;

                        }
                        else
                        {
                            string columnName = "";

                            // Extracts the source column name. "[d:CustID]" loses "[d:" to become
                            // "CustID]", then Trim(']') gives "CustID". The Replace here is
                            // case-sensitive.
                            columnName = dynamicParameterValues[propName].Replace(@"[d:", "");
                            columnName = columnName.Trim(']');
                            // The DataRow indexer throws ArgumentException when the query result
                            // has no column of that name.
                            newRow[propName] = row[columnName];
                        }
                    }
                    oDataTable.Rows.Add(newRow);
                }
            }

            // Batch-only case. The values come from PARAMETER_DEFAULT rows for this report whose
            // parameter_default_batch is 'yes'.
            if (isDynamicQuery.Count == 0 && isBatchExport.Count > 0)
            {
                //THIS IS A BATCH EXPORT, NO DYNAMIC PARAMETERS...
                using (var connection = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                {
                    connection.Open();
                    SqlCeCommand cmd =
                        new SqlCeCommand(@"SELECT * FROM PARAMETER_DEFAULT WHERE report_id=@reportID AND parameter_default_batch = 'yes'", connection);
                    cmd.Parameters.AddWithValue("@reportID", reportID);

                    var adapter = new SqlCeDataAdapter(cmd);
                    adapter.Fill(tableBatch);
                    connection.Close();

                    // Same column building as the other cases. Parameters whose value contains
                    // "[batch]" (any case) are filled per batch row, and the rest are copied
                    // unchanged.
                    foreach (Parameters param in listParameters)
                    {

                        column = new DataColumn();

                        if (param.DFparameterMultiple == "1")
                        {
                            column.DataType = typeof(object[]);
                        }
                        else
                        {
                            column.DataType = typeof(System.String);
                        }

                        column.ColumnName = param.DFparameterName;
                        column.AutoIncrement = false;
                        column.ReadOnly = false;
                        column.Unique = false;
                        // Add the Column to the DataTable.
                        oDataTable.Columns.Add(column);
                        myParamNames.Add(param.DFparameterName);

                        Match m = Regex.Match(param.DFparameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);

                        if (!m.Success)
                        {
                            //THIS IS A NON DYNAMIC STATIC PARAMETER, REPLACE AND RETURN...
                            staticParameterValues.Add(param.DFparameterName, param.DFparameterValue1);
                        }
                        else
                        {
                            //THIS PARAM WILL BE REPLACED FOR EACH BATCH ROW...
                            batchParameterValues.Add(param.DFparameterName, param.DFparameterValue1);
                        }
                    }

                    // One output row per batch default. Example: defaults "East" and "West" give
                    // two rows, and static parameters repeat in both.
                    foreach (DataRow row in tableBatch.Rows)
                    {
                        DataRow newRow = oDataTable.NewRow();

                        foreach (string propName in myParamNames)
                        {
                            if (staticParameterValues.ContainsKey(propName))
                            {
                                string staticParamValue = staticParameterValues[propName];
                                newRow[propName] = staticParamValue;
                            }
                            else
                            {
                                // Every batch parameter in a row takes the same
                                // parameter_default_value. With two batch parameters, both get
                                // "East" in the first row.
                                newRow[propName] = row["parameter_default_value"];
                            }
                        }
                        oDataTable.Rows.Add(newRow);
                    }

                }


            }
            // In the dynamic and batch cases, an empty source gives a table with columns but no
            // rows.
            return oDataTable;
        }


        /// <summary>
        /// Opens the file upload settings as a modal dialog owned by this form.
        /// </summary>
        private void fileUploaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmFileUpload frmFileUpload = new frmFileUpload();
            frmFileUpload.ShowDialog(this);
        }

        /// <summary>
        /// Starts the updater with "/checknow". The edition in getVersion decides whether a license
        /// id is added. "Free" sends none. "Standard" and the edition equal to version each read
        /// "Serial" from their own registry key under HKLM.
        /// </summary>
        private void mnuCheckForUpdates_Click(object sender, EventArgs e)
        {
            try
            {
                if (getVersion == "Free")
                {
                    Process updaterProcess = Process.Start(updaterModulePath, "/checknow");
                    // Close only releases this process handle. The updater keeps running on its
                    // own.
                    updaterProcess.Close();
                }
                if (getVersion == "Standard")
                {
                    Microsoft.Win32.RegistryKey cdRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Dalrefen Automation, LLC.\Crystal Delivery Standard");
                    // A missing key means no updater is started and no message is shown. A missing
                    // "Serial" value makes ToString throw, and the catch then shows the error.
                    if (cdRegKey != null)
                    {
                        string regKey = cdRegKey.GetValue("Serial").ToString();

                        Process updaterProcess = Process.Start(updaterModulePath, "/checknow -licenseid " + regKey);
                        updaterProcess.Close();
                    }
                }
                if (getVersion == version)
                {
                    Microsoft.Win32.RegistryKey cdRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Dalrefen Automation, LLC.\Crystal Delivery Pro");
                    if (cdRegKey != null)
                    {
                        string regKey = cdRegKey.GetValue("Serial").ToString();

                        Process updaterProcess = Process.Start(updaterModulePath, "/checknow -licenseid " + regKey);
                        updaterProcess.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the updater's configuration mode. A missing updater file is reported through the
        /// message box.
        /// </summary>
        private void configureUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process updaterProcess = Process.Start(updaterModulePath, "/configure");
                updaterProcess.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void gridView1_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Counts ticks spent in a usable state. It drives the check-in every 60th such tick and is
        /// not reset after a reconnect.
        /// </summary>
        private int keepAliveTicks;

        /// <summary>
        /// Only a faulted or aborted channel is replaced. Abort is used because Close on a faulted WCF channel
        /// throws. Exceptions are swallowed, so a failed reconnect is simply retried on the next
        /// tick. Every 60th tick an open client checks in again: the service closes a session idle
        /// for ten minutes, and under Mono the client is not told (it stays Opened, as it does when
        /// the service is stopped). A check-in that fails, or has no answer within ten seconds (under
        /// Mono the first call to a stopped service waits out the send timeout), aborts the client
        /// for the next tick.
        /// </summary>
        private void KeepAliveTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Only Faulted and Closed are rebuilt. Every other state, including Opening, falls
                // to the periodic check-in.
                switch (client.State)
                {
                    case CommunicationState.Faulted:
                    case CommunicationState.Closed:
                        client.Abort();
                        // The replacement is built with the same context and opened at once. If
                        // opening throws, the empty catch leaves it as it is, and the next tick
                        // checks its State again.
                        client = new CrystalDeliveryProcessClient(context);
                        client.OpenContract();
                        Logger.Debug("CLIENT: RECONNECTING KEEP ALIVE");
                        break;
                    default:
                        // Off the UI thread, so a call that gets no answer cannot freeze the window.
                        if (++keepAliveTicks % 60 == 0)
                        {
                            Task checkIn = Task.Run(() => client.OpenContract());
                            // Whichever of the check-in or the 10-second delay ends first, the
                            // continuation tests the check-in. Anything short of RanToCompletion,
                            // whether still running, faulted or cancelled, aborts the client so
                            // the next tick rebuilds it.
                            Task.WhenAny(checkIn, Task.Delay(10000)).ContinueWith(first => { if (checkIn.Status != TaskStatus.RanToCompletion) client.Abort(); });
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // No actions are taken if an exception occurs here
            }
        }


        /// <summary>
        /// Pauses (active 0) or resumes (active 1) the trigger named "trigger_&lt;report_id&gt;" in
        /// group "Reports". For example, report 12 uses "trigger_12". Other active values change
        /// nothing. Failures are only logged.
        /// </summary>
        public void EnableDisableJob(int active, int report_id)
        {
            try
            {
                Logger.Debug("****************************CALLED  active {0}  {1}", active, report_id);
                IScheduler sched = SchedulerRepository.Instance.Lookup("DefaultQuartzScheduler");

                NameValueCollection properties = new NameValueCollection();
                properties["quartz.jobStore.misfireThreshold"] = "5000";
                properties["quartz.scheduler.makeSchedulerThreadDaemon"] = "true";

                // The scheduler from the factory is configured with a 5000 ms misfire threshold
                // and a daemon scheduler thread. It replaces the one found by the Lookup above.
                StdSchedulerFactory schedF = new StdSchedulerFactory(properties);
                sched = schedF.GetScheduler().GetAwaiter().GetResult();

                sched.ListenerManager.AddJobListener(new ExportJob(), GroupMatcher<JobKey>.AnyGroup());


                JobKey job = new JobKey(report_id.ToString(), "Reports");

                sched.ListenerManager.AddJobListener(new ExportJob(), GroupMatcher<JobKey>.AnyGroup());

                TriggerKey triggerKey = new TriggerKey("trigger_" + report_id.ToString(), "Reports");

                Logger.Debug("****************************CALLED  Job Key {0}", triggerKey);

                if (active == 0)
                {
                    sched.PauseTrigger(triggerKey);
                    Logger.Debug("PAUSED Job Trigger {0}", triggerKey);
                }
                else if (active == 1)
                {
                    sched.ResumeTrigger(triggerKey);
                    Logger.Debug("RESUMED Job Trigger {0}", triggerKey);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("EnableDisableJob: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reacts only to the enabled checkbox column. PostEditor commits the edited value to the
        /// grid before the row's report_id is read.
        /// </summary>
        private void gridView1_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e.Column.Name == "gridColIsEnabled")
            {
                gridView1.PostEditor();
                string report_id = gridView1.GetRowCellValue(e.RowHandle, gridView1.Columns[@"report_id"]).ToString();
                // The checkbox value maps to "1" when its text is "True" and to "0" otherwise. If
                // parsing fails, TryParse leaves 0, so a bad report_id is sent on as report 0.
                string active = e.Value.ToString() == "True" ? "1" : "0";

                int.TryParse(report_id, out int repID);
                int.TryParse(active, out int toggle);

                DataTable dataSource = (DataTable)gridReport.DataSource;

                // The database flag is written before the trigger changes. A failing service call
                // therefore still leaves report_allow_export updated.
                using (var connection = new SqlCeConnection(global::CrystalDelivery.Properties.Settings.Default.ConnectionString))
                {
                    string updateDBQuery = "UPDATE REPORT SET report_allow_export = @allowExport WHERE report_id = @reportID";
                    SqlCeCommand cmd = new SqlCeCommand(updateDBQuery, connection);
                    cmd.Parameters.AddWithValue("@allowExport", active);
                    cmd.Parameters.AddWithValue("@reportID", report_id);

                    connection.Open();
                    cmd.ExecuteNonQuery();
                    connection.Close();
                }

                //Change Job from Pause to Resume
                //Change Job from Resume to Pause

                if (getVersion == version)
                {
                    client.ServiceEnableDisableJob(toggle, repID);
                    gridView1.PostEditor();
                }
                else
                {
                    EnableDisableJob(toggle, repID);
                    gridView1.PostEditor();
                }
            }
        }

        /// <summary>
        /// Hit-tests the mouse position so that only clicks on a row or a row cell open settings.
        /// Clicks on headers or empty space do nothing.
        /// </summary>
        private void ShowReportSettings(object sender, EventArgs e)
        {
            DXMouseEventArgs ea = e as DXMouseEventArgs;
            GridView view = sender as GridView;
            GridHitInfo info = view.CalcHitInfo(ea.Location);
            if (info.InRow || info.InRowCell)
            {
                // activeReportID and activeReport are form fields. They are set here so the
                // settings that ShowSettings opens belong to the clicked row.
                int.TryParse(view.GetRowCellValue(info.RowHandle, view.Columns[@"report_id"]).ToString(), out activeReportID);

                // The cast throws if IsEnabled holds DBNull. That exception, like a non-mouse
                // event that leaves ea null, is caught and logged by the double-click handler.
                if ((bool)view.GetRowCellValue(info.RowHandle, view.Columns[@"IsEnabled"]) == true)
                {
                    activeReport = 1;
                }
                else
                {
                    activeReport = 0;
                }
    
                Logger.Info("ShowSettings(activeReportID) was executed next");

                ShowSettings(activeReportID);
            }
        }

        /// <summary>
        /// Moves the work to the UI thread when called from another thread, because grid
        /// hit-testing and the settings form need it. Errors are logged, not shown.
        /// </summary>
        private void gridView1_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        ShowReportSettings(sender, e);
                    }));
                }
                else
                {
                    ShowReportSettings(sender, e);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("gridView1_DoubleClick: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reloads the grid, then writes "HELLO" into report_description of every data row. Row
        /// handles 0 to DataRowCount-1 address the data rows in display order.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            PopulateNewDataGrid();
            for (int i = 0; i < gridView1.DataRowCount; i++)
            {
                gridView1.SetRowCellValue(i, @"report_description", @"HELLO");

            }
        }

        /// <summary>
        /// Gets the default scheduler from a plain StdSchedulerFactory and attaches an ExportJob
        /// listener for jobs in any group.
        /// </summary>
        private void button1_Click_2(object sender, EventArgs e)
        {
            IScheduler sched = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();

            sched.ListenerManager.AddJobListener(new ExportJob(), GroupMatcher<JobKey>.AnyGroup());
        }

        private void repositoryItemCheckEdit1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void repositoryItemCheckEdit1_QueryValueByCheckState(object sender, DevExpress.XtraEditors.Controls.QueryValueByCheckStateEventArgs e)
        {

        }

        private void repositoryItemCheckEdit1_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {

        }

        /// <summary>
        /// Shows the runtime version that Util reports for the "32" argument. Failures are both
        /// logged and shown.
        /// </summary>
        private void crystalReportsVersionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Util util = new Util();
                System.Windows.Forms.MessageBox.Show("Crystal Reports Version: " + util.getRuntimeVersion("32"));
            }
            catch (Exception ex)
            {
                Logger.Error("crystalReportsVersionToolStripMenuItem_Click: {0}", ex.Message.ToString());
                MessageBox.Show("Error: " + ex.Message.ToString());
            }
        }

        private void tsbConfigureEmail_Click(object sender, EventArgs e)
        {
            // Opens the mail settings as a modal dialog owned by this form.
            frmMailSettings frmMailSettings = new frmMailSettings();
            frmMailSettings.ShowDialog(this);
        }

        private void tsbFTP_Click(object sender, EventArgs e)
        {
            // Opens the same upload dialog as the File Upload menu item.
            frmFileUpload frmFileUpload = new frmFileUpload();
            frmFileUpload.ShowDialog(this);
        }

        private void oDBC32BitAdministratorToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // The path is built from the drive root of the system directory. A system
                // directory of "C:\Windows\system32" gives "C:\" plus
                // "Windows\SysWOW64\odbcad32.exe".
                string path = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
                Process exploreProcess = Process.Start(path + @"Windows\SysWOW64\odbcad32.exe");
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"There was an issue opening ODBC 32-Bit Administrator");
                Logger.Error("oDBC32BitAdministratorToolStripMenuItem_Click: {0}", ex.Message.ToString());
            }
        }


        private void turnOffScheduleOnFailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item's check state is flipped by hand, and the matching "StopOnFail"
            // setting is stored as "1" when checked and "0" when unchecked.
            if (turnOffScheduleOnFailToolStripMenuItem.Checked == false)
            {
                turnOffScheduleOnFailToolStripMenuItem.Checked = true;
                SetSetting(@"StopOnFail", @"1");
            }
            else if (turnOffScheduleOnFailToolStripMenuItem.Checked == true)
            {
                turnOffScheduleOnFailToolStripMenuItem.Checked = false;
                SetSetting(@"StopOnFail", @"0");
            }
        }

        private void servicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Built the same way as the ODBC path. A launch failure shows a message and is
                // logged.
                string  path = System.IO.Path.GetPathRoot(Environment.SystemDirectory);
                Process exploreProcess = Process.Start(path + @"Windows\SysWOW64\services.msc");
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"There was an issue opening Services");
                Logger.Error("servicesToolStripMenuItem_Click: {0}", ex.Message.ToString());
            }
        }

        private void confirmParametersOnExportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the check state and stores it as the "AllowBlankParams" setting, "1" for
            // checked and "0" for unchecked.
            if (confirmParametersOnExportToolStripMenuItem.Checked == false)
            {
                confirmParametersOnExportToolStripMenuItem.Checked = true;
                SetSetting(@"AllowBlankParams", @"1");
            }
            else if (confirmParametersOnExportToolStripMenuItem.Checked == true)
            {
                confirmParametersOnExportToolStripMenuItem.Checked = false;
                SetSetting(@"AllowBlankParams", @"0");
            }
        }

        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void toolStripDropDownServiceStatus_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose call. The base form is
            // released in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
