/*
 * Imports one report file on a background worker and registers it in the app. The chosen path is
 * resolved and hashed, then a REPORT row is inserted and its new identity read back. That id keys
 * the connection and parameter imports and the new grid row, and is sent to the service when
 * scheduling runs. Progress text goes to the label on _frm, which the completion handler closes
 * and disposes.
 */
using CrystalDecisions.CrystalReports.Engine;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using CrystalDelivery.Properties;
using System.ServiceModel;
using CrystalDelivery.CrystalDeliveryService;
using System.Configuration.Install;
using NLog;
using CronExpressionDescriptor;
using DevExpress.XtraGrid.Columns;

namespace CrystalDelivery
{
    public partial class frmMain : Form, ICrystalDeliveryProcessCallback
    {

        #region --Background Worker--

        private void bgwImport_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var dialog = (OpenFileDialog)e.Argument;
                string reportFile = dialog.FileName;
                // When getVersion equals frmMain.version, the path is passed through
                // cdMethod.GetUNCPath before being hashed and stored; the same check gates
                // scheduling further down.
                if (getVersion == frmMain.version)
                {
                    reportFile = cdMethod.GetUNCPath(reportFile);
                }

                string safeFilename = dialog.SafeFileName.ToString();
                string fname = Path.GetFileNameWithoutExtension(safeFilename);
                string checksum = frmSettings.CalculateMD5(reportFile);

                SqlCeConnection con = new SqlCeConnection(Settings.Default.ConnectionString);
                SqlCeCommand cmd = new SqlCeCommand("INSERT INTO REPORT (report_name, report_source_file, md5filehash) VALUES (@reportName, @reportSourceFile, @md5filehash)", con);
                cmd.Parameters.AddWithValue("@reportName", fname.ToString());
                cmd.Parameters.AddWithValue("@reportSourceFile", reportFile.ToString());
                cmd.Parameters.AddWithValue("@md5filehash", checksum);
                con.Open();
                cmd.ExecuteNonQuery();
                // The identity query reuses the command on the still-open connection, so it must
                // run before Close; if the insert got id 7, reportID is 7 for both imports and the
                // grid row.
                cmd.CommandText = "SELECT @@IDENTITY";
                int reportID = Convert.ToInt32(cmd.ExecuteScalar());
                con.Close();


                // DoWork runs off the UI thread, so each label change is marshalled with Invoke,
                // and Refresh repaints the label straight away.
                _frm.lblMessage.Invoke(new Action(() => _frm.lblMessage.Text = "Importing Report Connections"));
                _frm.lblMessage.Invoke(new Action(() => _frm.lblMessage.Refresh()));
                // Connections and then parameters are imported after the REPORT insert, because
                // both are keyed by the reportID it produced.
                InsertReportConnections(reportFile, reportID);

                _frm.lblMessage.Invoke(new Action(() => _frm.lblMessage.Text = "Importing Report Parameters"));
                _frm.lblMessage.Invoke(new Action(() => _frm.lblMessage.Refresh()));
                InsertReportParameters(reportFile, reportID);

                _frm.lblMessage.Invoke(new Action(() => _frm.lblMessage.Text = "Adding Report"));
                _frm.lblMessage.Invoke(new Action(() => _frm.lblMessage.Refresh()));


                // PostEditor commits any pending cell edit in gridView1 before a new row is added.
                this.Invoke(new Action(() => gridView1.PostEditor()));

                // Both branches run the same row setup; the Invoke branch is the one used when
                // this runs on the worker thread.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        // AddNewRow focuses the new row, so FocusedRowHandle gives its handle for
                        // the SetRowCellValue calls that follow.
                        gridView1.AddNewRow();
                        int rowHandle = gridView1.FocusedRowHandle;
                        gridView1.OptionsView.NewItemRowPosition = NewItemRowPosition.None;

                        gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_id"], reportID);

                        gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_name"], fname.ToString());
                        gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_description"], "<Not Set>");
                        // The "Every Minute" default matches the cron expression sent to the
                        // service, and IsEnabled starts false.
                        gridView1.SetRowCellValue(rowHandle, gridView1.Columns["exportInterval"], "Every Minute");
                        gridView1.SetRowCellValue(rowHandle, gridView1.Columns["IsEnabled"], false);
                        gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_last_run"], null);

                        gridView1.UpdateCurrentRow();
                    }));
                }
                else
                {
                    gridView1.AddNewRow();
                    int rowHandle = gridView1.FocusedRowHandle;
                    gridView1.OptionsView.NewItemRowPosition = NewItemRowPosition.None;

                    gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_id"], reportID);

                    gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_name"], fname.ToString());
                    gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_description"], "<Not Set>");
                    gridView1.SetRowCellValue(rowHandle, gridView1.Columns["exportInterval"], "Every Minute");
                    gridView1.SetRowCellValue(rowHandle, gridView1.Columns["IsEnabled"], false);
                    gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_last_run"], null);

                    gridView1.UpdateCurrentRow();
                }




                if (getVersion == frmMain.version)
                {
                    // The six-field cron "0 * * * * ?" fires at second 0 of every minute; 0 is
                    // passed together with the same id, name, interval label and path.
                    client.ServiceRescheduleScheduleJob(reportID, fname.ToString(), "Every Minute", reportFile.ToString(), 0, "0 * * * * ?");
                }

                // Cancellation is checked only once, after the two-second pause and after all the
                // import work has been done.
                Thread.Sleep(2000);
                if (bgwImport.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and logged inside DoWork, so the worker still finishes without
                // Cancelled being set.
                MessageBox.Show("Error: " + ex.Message.ToString());
                Logger.Error("bgwImport_DoWork: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Runs after DoWork returns, whether it finished or was cancelled, and tears down the
        /// progress form.
        /// </summary>
        private void bgwImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run has no Result to read.
            dgvData dgvData = e.Cancelled ? null : (dgvData)e.Result;

            // Setting _frm to null after Dispose means a later completion skips the close.
            if (_frm != null)
            {
                _frm.Close();
                _frm.Dispose();
                _frm = null;
            }


        }

        #endregion
    }
}
