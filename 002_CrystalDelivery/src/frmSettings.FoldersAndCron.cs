/*
 * Manages the settings form's export folders, email settings, report parameters and schedule. It
 * saves a report's email fields to the EMAIL table, adds and removes EXPORT_DIRECTORY rows while
 * keeping the dgvExportDirectories grid in step, and rewrites picked paths on mapped drives into
 * UNC form. Handlers on the parameter grid shade read-only cells and let combo cells take typed or
 * generated "type:offset" values. Each of the five schedule list boxes refills its own ArrayList
 * and then passes all five to getCronDesc and getCronNextRuntimes, which build the same six-field
 * cron string. Many methods catch exceptions and only log the message.
 */
using CrystalDecisions.Shared;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using ZaldaRix;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using NCrontab.Advanced;
using NCrontab.Advanced.Enumerations;
using SpiceLogic.WinHTMLEditor.WinForm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Saves the email fields for report_id as an update-or-insert on one connection: the
        /// UPDATE runs first, and only when it changes no rows is an INSERT sent. For example, the
        /// first save for report 5 updates 0 rows and inserts one, and later saves for report 5
        /// update that row.
        /// </summary>
        public void setEmail(int report_id)
        {
            try
            {
                String emailName = txtEmailName.Text;
                String emailFrom = txtEmailFromDE.Text;
                // A token editor with no tokens has a null EditValue, so To, CC and BCC are stored
                // as empty strings rather than null.
                String emailTo = tokenEditEmailTo.EditValue != null ? tokenEditEmailTo.EditValue.ToString() : "";
                String emailCC = tokenEditEmailCC.EditValue != null ? tokenEditEmailCC.EditValue.ToString() : "";
                String emailBCC = tokenEditEmailBCC.EditValue != null ? tokenEditEmailBCC.EditValue.ToString() : "";
                String emailSubject = txtEmailSubjectDE.Text;
                // The message body is stored as the HTML editor's full document markup, not as
                // plain text.
                String emailMessage = winFormHtmlEditor1.DocumentHtml;

                SqlCeConnection conn2 = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                SqlCeCommand comm2 = new SqlCeCommand("UPDATE EMAIL SET email_name=@emailName, email_from=@emailFrom, email_to=@emailTo, email_cc=@emailCC, " +
                        "email_bcc=@emailBCC, email_subject=@emailSubject, email_message=@emailMessage WHERE report_id=@reportID", conn2);

                comm2.Parameters.AddWithValue("@reportID", report_id);
                comm2.Parameters.AddWithValue("@emailName", emailName);
                comm2.Parameters.AddWithValue("@emailFrom", emailFrom);
                comm2.Parameters.AddWithValue("@emailTo", emailTo);
                comm2.Parameters.AddWithValue("@emailCC", emailCC);
                comm2.Parameters.AddWithValue("@emailBCC", emailBCC);
                comm2.Parameters.AddWithValue("@emailSubject", emailSubject);
                comm2.Parameters.AddWithValue("@emailMessage", emailMessage);

                conn2.Open();
                var numberupdated = comm2.ExecuteNonQuery();
                // Zero rows updated means the report has no EMAIL row yet. The INSERT reuses
                // conn2, which is still open, and repeats every parameter because it is a separate
                // command.
                if (numberupdated == 0)
                {
                    SqlCeCommand comm = new SqlCeCommand("INSERT INTO EMAIL (report_id, email_name, email_from, email_to, " +
                            "email_cc, email_bcc, email_subject, email_message) VALUES (@reportID, @emailName, @emailFrom, @emailTo, " +
                            "@emailCC, @emailBCC, @emailSubject, @emailMessage)", conn2);
                    comm.Parameters.AddWithValue("@reportID", report_id);
                    comm.Parameters.AddWithValue("@emailName", emailName);
                    comm.Parameters.AddWithValue("@emailFrom", emailFrom);
                    comm.Parameters.AddWithValue("@emailTo", emailTo);
                    comm.Parameters.AddWithValue("@emailCC", emailCC);
                    comm.Parameters.AddWithValue("@emailBCC", emailBCC);
                    comm.Parameters.AddWithValue("@emailSubject", emailSubject);
                    comm.Parameters.AddWithValue("@emailMessage", emailMessage);

                    comm.ExecuteNonQuery();
                }
                // Close is reached only on success. When an exception occurs, the catch logs it
                // and the connection is not closed in this method.
                conn2.Close();
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no signal that the save did not
                // happen.
                Logger.Error("setEmail: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Removes the grid row under the current cell and then deletes the table row whose id is
        /// directory_id. The caller has to pass the id read from that same current row, as
        /// btnDeleteFolder_Click does, or the grid and the table drift apart.
        /// </summary>
        public void DeleteExportDirectory(int directory_id)
        {
            try
            {
                // The grid row is removed before the database call, so an exception in the delete
                // is logged after the row is already gone from the grid.
                dgvExportDirectories.Rows.RemoveAt(dgvExportDirectories.CurrentCell.RowIndex);

                SqlCeConnection deleteCon = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                deleteCon.Open();
                SqlCeCommand delComm = new SqlCeCommand();
                delComm.Connection = deleteCon;
                delComm.Parameters.AddWithValue("@exportDirectoryID", directory_id);
                delComm.CommandText = "DELETE FROM EXPORT_DIRECTORY WHERE export_directory_id=@exportDirectoryID";
                delComm.ExecuteNonQuery();


                deleteCon.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("DeleteExportDirectory: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Puts the chosen report file's path into txtSourceReport, rewritten by UNCPath when it
        /// lies on a mapped drive. Cancelling the dialog leaves the text box unchanged.
        /// </summary>
        private void btnSourceReport_Click(object sender, EventArgs e)
        {
            try
            {
                String fullpath;
                DialogResult result;
                result = ofdSourceReport.ShowDialog();

                if (result == DialogResult.OK)
                {
                    fullpath = ofdSourceReport.FileName;

                    txtSourceReport.Text = UNCPath(fullpath);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("btnSourceReport_Click: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Shortens a path to fit maxWidth pixels in the given font by putting an ellipsis in its
        /// middle. For this, TextRenderer.MeasureText is called with ModifyString, which writes the
        /// shortened text into the string it is passed.
        /// </summary>
        public static string GetCompactedString(string stringToCompact, Font font, int maxWidth)
        {
            // A separate copy is made because ModifyString writes into the string instance itself.
            // The caller's string, which may be shared, stays unchanged.
            string compactedString = string.Copy(stringToCompact);

            // Height 0 leaves only the width as the constraint used when shortening.
            Size proposedSize = new Size(maxWidth, 0);

            TextFormatFlags flags = TextFormatFlags.ModifyString | TextFormatFlags.PathEllipsis;

            TextRenderer.MeasureText(compactedString, font, proposedSize, flags);

            // The measured size is discarded; the result is the copy that MeasureText shortened in
            // place.
            return compactedString;
        }

        /// <summary>
        /// Works for any button whose parent holds controls named lblExportPath and
        /// lblExportPathRaw. The short label shows the compacted UNC path, and the Raw label keeps
        /// the full UNC path.
        /// </summary>
        private void btnSelectExportFolder_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                // Indexing Controls by name returns null when no such child exists. The assignment
                // below then throws, and the catch logs it.
                Control lblExportPath = btn.Parent.Controls["lblExportPath"];
                Control lblExportPathRaw = btn.Parent.Controls["lblExportPathRaw"];

                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                dialog.AllowNonFileSystemItems = true;
                dialog.Multiselect = false;
                dialog.IsFolderPicker = true;
                dialog.Title = "Select Export Folder";
                if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
                {
                    MessageBox.Show("No Folder selected");
                    return;
                }

                // With Multiselect off, the first name is the only folder chosen.
                string[] Files = dialog.FileNames.ToArray();
                lblExportPath.Text = GetCompactedString(UNCPath(Files[0]), lblExportPath.Font, lblExportPath.Width);
                lblExportPathRaw.Text = UNCPath(Files[0]);
            }
            catch (Exception ex)
            {
                Logger.Error("btnSelectExportFolder_Click: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Converts a path on a mapped drive letter to its UNC form, using the RemotePath value
        /// that Windows keeps for each mapped drive under HKCU\Network\&lt;letter&gt;. Paths that
        /// already start with \\ and drives with no such key come back unchanged.
        /// </summary>
        public static string UNCPath(string path)
        {
            if (!path.StartsWith(@"\\"))
            {
                // path[0] is the drive letter. For example, "Z:\Reports\a.rpt" opens Network\Z,
                // and if RemotePath is \\srv\share the result is \\srv\share\Reports\a.rpt,
                // because Remove(0, 2) drops "Z:".
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Network\" + path[0]))
                    if (rk != null)
                        return rk.GetValue("RemotePath").ToString() + path.Remove(0, 2);
            }
            return path;
        }

        /// <summary>
        /// Inserts a new EXPORT_DIRECTORY row for the report selected in the parent form, with
        /// email not allowed, then adds a matching grid row with the new id. The path is stored
        /// exactly as the dialog returns it, without passing it through UNCPath.
        /// </summary>
        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult result;
                result = sfdSelectFolder.ShowDialog();

                if (result == DialogResult.OK)
                {
                    String fullpath;
                    int lastinsert = 0;

                    fullpath = sfdSelectFolder.FileName.ToString();
                    var cs = Properties.Settings.Default.ConnectionString;
                    using (var conn = new SqlCeConnection(cs))
                    {
                        var sql2 = "INSERT INTO EXPORT_DIRECTORY (report_id, export_directory_path, export_allow_email) VALUES (@reportID, @exportDirectoryPath, @exportAllowEmail)";
                        var cmd = new SqlCeCommand(sql2, conn);
                        // selectedReport is bound as its string form; the database converts it to
                        // the report_id column type.
                        cmd.Parameters.AddWithValue("@reportID", m_Parent.selectedReport.ToString());
                        cmd.Parameters.AddWithValue("@exportDirectoryPath", fullpath);
                        cmd.Parameters.AddWithValue("@exportAllowEmail", "0");
                        conn.Open();
                        cmd.ExecuteNonQuery();
                        // SELECT @@IDENTITY runs on the same open connection right after the
                        // INSERT, so it returns the id just generated. That id becomes the grid
                        // row's first cell, which btnDeleteFolder_Click later reads back to delete
                        // by.
                        cmd.CommandText = "SELECT @@IDENTITY";
                        lastinsert = Convert.ToInt32(cmd.ExecuteScalar());
                        conn.Close();
                    }


                    // The cells follow the grid's column order: id, path, and the allow-email
                    // flag, which starts false to match the stored "0".
                    dgvExportDirectories.Rows.Add(lastinsert, fullpath, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("btnSelectFolder_Click: {0}", ex.Message.ToString());
            }
        }

        private void btnDeleteFolder_Click(object sender, EventArgs e)
        {
            if (dgvExportDirectories.Rows.Count > 0)
            {
                int result;
                // The export_directory_id is read from the first cell of the current row, the row
                // DeleteExportDirectory removes. If it does not parse, result stays 0 and the
                // delete is still sent with id 0.
                int.TryParse(dgvExportDirectories.Rows[dgvExportDirectories.CurrentCell.RowIndex].Cells[0].Value.ToString(), out result);

                if (MessageBox.Show("Are you sure you want to remove this folder?", "Confirm remove", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    this.DeleteExportDirectory(result);
                }
            }
        }

        /// <summary>
        /// Shades columns 0, 1 and 3 beige when the cell being drawn is read-only. Other columns
        /// keep their default colour even when they are read-only.
        /// </summary>
        private void dgvParameterList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                if (dgvParameterList[e.ColumnIndex, e.RowIndex].ReadOnly)
                {
                    e.CellStyle.BackColor = Color.Beige;
                }
            }

            if (e.ColumnIndex == 1)
            {
                if (dgvParameterList[e.ColumnIndex, e.RowIndex].ReadOnly)
                {
                    e.CellStyle.BackColor = Color.Beige;
                }
            }

            if (e.ColumnIndex == 3)
            {
                if (dgvParameterList[e.ColumnIndex, e.RowIndex].ReadOnly)
                {
                    e.CellStyle.BackColor = Color.Beige;
                }
            }
        }

        /// <summary>
        /// Switches the grid's combo editor to DropDown style so the user can type a value that is
        /// not in the list, and hooks validation of that text.
        /// </summary>
        private void dgvParameterList_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                ComboBox comboBox = e.Control as ComboBox;
                if (comboBox != null)
                {
                    comboBox.DropDownStyle = ComboBoxStyle.DropDown;

                    // The grid reuses its editing control from one edit to the next. Removing the
                    // handler before adding it keeps HandleComboBoxValidating attached only once,
                    // so it does not run several times per edit.
                    comboBox.Validating -= new CancelEventHandler(HandleComboBoxValidating);
                    comboBox.Validating += new CancelEventHandler(HandleComboBoxValidating);
                }

            }
            catch (Exception ex)
            {
                Logger.Error("dgvParameterList_EditingControlShowing: {0}", ex.Message.ToString());
            }
        }
        /// <summary>
        /// Applies only to the colStart column. Text typed there that is not yet a list item is
        /// checked and then added to that cell's own item list and set as the cell's value. The
        /// value must be among the cell's items, or the combo cell rejects it when it is committed.
        /// </summary>
        private void HandleComboBoxValidating(object sender, CancelEventArgs e)
        {
            try
            {
                DataGridViewComboBoxEditingControl comboControl = sender as DataGridViewComboBoxEditingControl;
                if (comboControl == null)
                {
                    return;
                }

                if (dgvParameterList.CurrentCell.OwningColumn.Name == "colStart")
                {
                    try
                    {
                        if (!comboControl.Items.Contains(comboControl.Text))
                        {
                            String param_valuetype = dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells["colValueType"].Value.ToString();
                            DataGridViewComboBoxCell cellToFill = dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[dgvParameterList.CurrentCell.ColumnIndex] as DataGridViewComboBoxCell;
                            // Only text that findDynamicValue returns unchanged goes through
                            // tryParameterParse, using the row's colValueType. Other text is added
                            // without that check.
                            if (timeConvert.findDynamicValue(comboControl.Text) == comboControl.Text)
                            {
                                tryParameterParse(param_valuetype, comboControl.Text);
                            }

                            cellToFill.Items.Add(comboControl.Text);
                            dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[dgvParameterList.CurrentCell.ColumnIndex].Value = comboControl.Text;

                        }

                    }
                    catch (Exception exe)
                    {
                        // When the check throws, the message is shown, the text is not added, and
                        // e.Cancel keeps the editor open so the user can correct it.
                        MessageBox.Show(exe.ToString());
                        e.Cancel = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions outside the inner try, such as a missing colValueType value, are only
                // logged and do not cancel validation.
                Logger.Error("HandleComboBoxValidating: {0}", ex.Message.ToString());
            }
        }
        /// <summary>
        /// An empty handler replaces the grid's default data-error dialog, so bad cell values raise
        /// no message box.
        /// </summary>
        private void dgvParameterList_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Writes "selected type:offset" into cell 3 of the current row and adds it to that cell's
        /// items if it is new, so the combo cell accepts it. The offset is reformatted from the
        /// parsed int, so typed "+07" becomes "7"; with no type selected nothing happens.
        /// </summary>
        private void btnValStart_Click(object sender, EventArgs e)
        {
            try
            {
                if (cbxDynamicType.SelectedIndex >= 0)
                {
                    int offsetResult;

                    if (int.TryParse(txtOffsetValue.Text, out offsetResult))
                    {
                        String outputStr = cbxDynamicType.SelectedItem.ToString() + ":" + offsetResult.ToString();
                        DataGridViewComboBoxCell cellToFill = dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[3] as DataGridViewComboBoxCell;
                        // The Contains check keeps the same "type:offset" from appearing twice in
                        // the cell's drop-down list.
                        if (!cellToFill.Items.Contains(outputStr))
                        {
                            cellToFill.Items.Add(outputStr);
                        }
                        dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[3].Value = outputStr;
                    }
                    else
                    {
                        MessageBox.Show(@"You must enter a whole number", "Invalid Offset");//Show an error to user
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("btnValStart_Click: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Same as btnValStart_Click but for cell 4, and it also does nothing when that cell is
        /// read-only.
        /// </summary>
        private void btnValEnd_Click(object sender, EventArgs e)
        {
            try
            {
                if (cbxDynamicType.SelectedIndex >= 0 && !dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[4].ReadOnly)
                {
                    int offsetResult;

                    if (int.TryParse(txtOffsetValue.Text, out offsetResult))
                    {
                        String outputStr = cbxDynamicType.SelectedItem.ToString() + ":" + offsetResult.ToString();
                        DataGridViewComboBoxCell cellToFill = dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[4] as DataGridViewComboBoxCell;
                        if (!cellToFill.Items.Contains(outputStr))
                        {
                            cellToFill.Items.Add(outputStr);
                        }
                        dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[4].Value = outputStr;
                    }
                    else
                    {
                        MessageBox.Show(@"You must enter a whole number", "Invalid Offset");//Show an error to user
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("btnValEnd_Click: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Shows VALID in green or INVALID in red for the typed expression, based only on what
        /// IsValidSchedule returns.
        /// </summary>
        private void btnCronValidate_Click(object sender, EventArgs e)
        {
            DalrefenQuartz cron_validate = new DalrefenQuartz();
            Boolean retval = cron_validate.IsValidSchedule(txtCronFormat.Text);
            if(retval)
            {
                lblCronValidate.ForeColor = Color.Green;
                lblCronValidate.Text = "VALID";
            }
            else
            {
                lblCronValidate.ForeColor = Color.Red;
                lblCronValidate.Text = "INVALID";
            }
        }

        /// <summary>
        /// Turns the five selection lists into a six-field cron expression with seconds fixed at 0,
        /// then shows up to seven run times within the next year in lblCronTest. It returns
        /// "WORKED" on success, and on failure whatever expression was built before the exception,
        /// or "".
        /// </summary>
        public String getCronNextRuntimes(ArrayList omin, ArrayList ohr, ArrayList oday, ArrayList omon, ArrayList odow)
        {
            String cronstr = "";
            try
            {
                String min = "";
                String hr = "";
                String day = "";
                String mon = "";
                String dow = "";
                // A field becomes "*" when its list is empty or its first entry is "*"; otherwise
                // the entries are joined with commas. For example, minutes {"0","30"} and hours
                // {"9"} with the other lists empty give "0 0,30 9 * * *".
                if (omin.Count > 0 && omin[0].ToString() != "*")
                {

                    min = string.Join(",", omin.ToArray());
                }
                else
                {
                    min = "*";
                }

                if (ohr.Count > 0 && ohr[0].ToString() != "*")
                {
                    hr = string.Join(",", ohr.ToArray());
                }
                else
                {
                    hr = "*";
                }

                if (oday.Count > 0 && oday[0].ToString() != "*")
                {
                    day = string.Join(",", oday.ToArray());
                }
                else
                {
                    day = "*";
                }

                if (omon.Count > 0 && omon[0].ToString() != "*")
                {
                    mon = string.Join(",", omon.ToArray());
                }
                else
                {
                    mon = "*";
                }

                if (odow.Count > 0 && odow[0].ToString() != "*")
                {
                    dow = string.Join(",", odow.ToArray());
                }
                else
                {
                    dow = "*";
                }

                cronstr = "0 " + min + " " + hr + " " + day + " " + mon + " " + dow;
                // WithSeconds makes the parser read the leading "0" as the seconds field, which is
                // why the string has six fields.
                CrontabSchedule schedule = CrontabSchedule.Parse(cronstr, CronStringFormat.WithSeconds);
                DateTime now = DateTime.Now;
                DateTime nextYear = DateTime.Now.AddYears(1);

                IEnumerable<DateTime> occurrences = schedule.GetNextOccurrences(now, nextYear);
                string newLine = "";
                // Take(7) stops the search after seven occurrences, so a schedule that fires every
                // minute still lists only seven lines.
                foreach (var occurrence in occurrences.Take(7))
                {
                    // Each time ends with "\r", which is the line separator used in the label.
                    newLine += occurrence.ToString() + "\r";
                }
                lblCronTest.Text = newLine;
                return "WORKED";
            }
            catch (Exception ex)
            {
                Logger.Error("getCronNextRuntimes: {0}", ex.Message.ToString());
            }
            return cronstr;

        }

        /// <summary>
        /// Builds the same cron string as getCronNextRuntimes and shows its human-readable
        /// description in lblCronDescriptor. It returns the built string whether or not the
        /// description succeeded; on an exception the label keeps its old text.
        /// </summary>
        public String getCronDesc(ArrayList omin, ArrayList ohr, ArrayList oday, ArrayList omon, ArrayList odow)
        {
            String cronstr = "";
            String retVal = "";
            try
            {
                String min = "";
                String hr = "";
                String day = "";
                String mon = "";
                String dow = "";
                if (omin.Count > 0 && omin[0].ToString() != "*")
                {

                    min = string.Join(",", omin.ToArray());
                }
                else
                {
                    min = "*";
                }

                if (ohr.Count > 0 && ohr[0].ToString() != "*")
                {
                    hr = string.Join(",", ohr.ToArray());
                }
                else
                {
                    hr = "*";
                }

                if (oday.Count > 0 && oday[0].ToString() != "*")
                {
                    day = string.Join(",", oday.ToArray());
                }
                else
                {
                    day = "*";
                }

                if (omon.Count > 0 && omon[0].ToString() != "*")
                {
                    mon = string.Join(",", omon.ToArray());
                }
                else
                {
                    mon = "*";
                }

                if (odow.Count > 0 && odow[0].ToString() != "*")
                {
                    dow = string.Join(",", odow.ToArray());
                }
                else
                {
                    dow = "*";
                }

                cronstr = "0 " + min + " " + hr + " " + day + " " + mon + " " + dow;
                retVal = CronExpressionDescriptor.ExpressionDescriptor.GetDescription(cronstr);
                lblCronDescriptor.ForeColor = Color.Black;
                lblCronDescriptor.Text = retVal;
            }
            catch (Exception ex)
            {
                Logger.Error("getCronDesc: {0}", ex.Message.ToString());
            }
            return cronstr;

        }

        /// <summary>
        /// Rebuilds selectedMinutes from the current ListData selections, then refreshes both the
        /// description and the next run times. Clearing first means deselected items are dropped;
        /// an empty selection turns the minute field into "*".
        /// </summary>
        private void lbMinute_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedMinutes.Clear();
            foreach (var s in lbMinute.SelectedItems)
            {
                selectedMinutes.Add((s as ListData).Value.ToString());
            }
            getCronDesc(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
            getCronNextRuntimes(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
        }

        /// <summary>
        /// Hour counterpart of lbMinute_SelectedIndexChanged: refills selectedHours and refreshes
        /// the description and the next run times.
        /// </summary>
        private void lbHour_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedHours.Clear();
            foreach (var s in lbHour.SelectedItems)
            {
                selectedHours.Add((s as ListData).Value.ToString());
            }
            getCronDesc(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
            getCronNextRuntimes(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
        }

        /// <summary>
        /// Day-of-month counterpart: refills selectedDaysofMonth and refreshes the description and
        /// the next run times.
        /// </summary>
        private void lbDayofMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedDaysofMonth.Clear();
            foreach (var s in lbDayofMonth.SelectedItems)
            {
                selectedDaysofMonth.Add((s as ListData).Value.ToString());
            }
            getCronDesc(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
            getCronNextRuntimes(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
        }

        /// <summary>
        /// Month counterpart: refills selectedMonths and refreshes the description and the next run
        /// times.
        /// </summary>
        private void lbMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedMonths.Clear();
            foreach (var s in lbMonth.SelectedItems)
            {
                selectedMonths.Add((s as ListData).Value.ToString());
            }
            getCronDesc(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
            getCronNextRuntimes(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
        }

        /// <summary>
        /// Day-of-week counterpart: refills selectedDaysofWeek and refreshes the description and
        /// the next run times.
        /// </summary>
        private void lbDayofWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedDaysofWeek.Clear();
            foreach (var s in lbDayofWeek.SelectedItems)
            {
                selectedDaysofWeek.Add((s as ListData).Value.ToString());
            }
            getCronDesc(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
            getCronNextRuntimes(selectedMinutes, selectedHours, selectedDaysofMonth, selectedMonths, selectedDaysofWeek);
        }

    }
}
