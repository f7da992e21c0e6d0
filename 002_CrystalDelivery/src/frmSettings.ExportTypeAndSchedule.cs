/*
 * Handles export, printer, e-mail and schedule settings for one report on the settings form.
 * Choosing an export type rebuilds an options panel inside the combo's parent, and any stored
 * EXPORT_OPTION rows for that directory are deleted whenever an existing panel is replaced.
 * getPrinters and getEmail fill dgvPrinter and the e-mail editors from the SQL Server Compact
 * database, and cleanEmailList turns stored address strings into validated lists.
 * SetReportSettings saves in a fixed order, starting with setSchedule. setSchedule turns the
 * minute, hour, day, month and weekday selections into Quartz-style cron text through getCron and
 * writes the REPORT row, and the resulting cron field is then pushed to the parent grid.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows.Forms;
using NLog;
using SpiceLogic.WinHTMLEditor.WinForm;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using ZaldaRix;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Runs on every change of the export type combo. The combo's parent holds one export
        /// entry, and the handler finds that parent's direct children by Name. The options panel
        /// must therefore be named myPanel, the directory id must sit in a control named panelID,
        /// and a btnDeleteExport child must exist, or the Location assignments throw a
        /// NullReferenceException. PDF and CSV each replace any previous panel with a new one, and
        /// every other value only removes the old panel.
        /// </summary>
        private void cbExportType_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            Control parentControl = cb.Parent;

            // Requires a selection, because SelectedValue.ToString() on a null value throws. The
            // comparison with "PDF" and "CSV" is exact and case-sensitive.
            if (cb.SelectedValue.ToString() == "PDF")
            {
                // The string indexer returns null when no direct child has that Name, which is how
                // the first choice of a type is told apart from a switch away from an existing
                // panel.
                Control formCheck = parentControl.Controls["myPanel"];
                if (formCheck != null)
                {
                    // When a panel is being replaced, every EXPORT_OPTION row keyed to the
                    // directory id in panelID's Text is deleted, so options stored for the
                    // previous type are not left behind once their panel is gone.
                    Control panelCheck = parentControl.Controls["panelID"];
                    if (panelCheck != null)
                    {
                        using (SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                        {
                            SqlCeCommand cmd = new SqlCeCommand("DELETE FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", conn);
                            cmd.Parameters.AddWithValue("@directoryID", panelCheck.Text);
                            conn.Open();
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }

                    // Collapsed layout: a 160-pixel container with the delete button at (480,
                    // 130). In this branch it is overwritten a few lines later by the expanded
                    // size.
                    parentControl.Height = 160;
                    parentControl.Controls["btnDeleteExport"].Location = new Point(480, 130);

                    // Disposing the panel also removes it from parentControl.Controls, so the new
                    // panel added at the end can take the name myPanel without two children
                    // sharing it.
                    formCheck.Dispose();
                }

                // Expanded layout for PDF: 290 pixels high, with the delete button moved to (480,
                // 210).
                parentControl.Height = 290;
                parentControl.Controls["btnDeleteExport"].Location = new Point(480, 210);

                #region Main Panel Init
                // All PDF controls live in one panel at (10, 165), 545 by 110, so a single Dispose
                // removes the whole group on the next type change.
                Panel myPanel = new Panel();
                myPanel.Name = "myPanel";
                myPanel.Width = 545;
                myPanel.Height = 110;
                myPanel.Location = new Point(10, 165);
                #endregion

                #region Passwords
                Label lbPDFExportOptions = new Label();
                Label lbPDFOwner = new Label();
                TextBox txtPDFPassword = new TextBox();

                lbPDFExportOptions.Text = "PDF Options:";
                lbPDFExportOptions.AutoSize = false;
                lbPDFExportOptions.Width = 80;
                lbPDFExportOptions.Location = new Point(0, 0);
                lbPDFExportOptions.TextAlign = ContentAlignment.MiddleRight;

                lbPDFOwner.Text = "PDF Owner Password";
                lbPDFOwner.AutoSize = false;
                lbPDFOwner.Width = 120;
                lbPDFOwner.TextAlign = ContentAlignment.MiddleLeft;
                lbPDFOwner.BackColor = Color.LightGray;

                // The Name is the key that a Controls[...] lookup matches, like the lookups above
                // for myPanel and panelID.
                txtPDFPassword.Name = "txtPDFPassword";
                txtPDFPassword.Width = 120;
                // AllowDrop must be true for the DragEnter and DragDrop handlers attached below to
                // be raised.
                txtPDFPassword.AllowDrop = true;

                // Column at x 90: the owner label sits on row y 0 and its box on y 25, and the
                // user password pair repeats this layout at y 50 and 75.
                lbPDFOwner.Location = new Point(90, 0);
                txtPDFPassword.Location = new Point(90, 25);

                // The owner and user password boxes share the same two drag handlers, so both get
                // the same drop handling.
                txtPDFPassword.DragEnter += new DragEventHandler(this.txtPDFPassword_DragEnter);
                txtPDFPassword.DragDrop += new DragEventHandler(this.txtPDFPassword_DragDrop);
                #endregion

                #region CheckBoxGroup
                // The checkbox group fills the right side: a 325-wide header at x 220, and three
                // boxes at x 220, 310 and 430 on row y 25.
                Label lbPDFOptions = new Label();
                CheckBox cbPDFPrint = new CheckBox();
                CheckBox cbPDFCombine = new CheckBox();
                CheckBox cbPDFAnnotation = new CheckBox();

                lbPDFOptions.Text = "More PDF Options";
                lbPDFOptions.AutoSize = false;
                lbPDFOptions.Width = 325;
                lbPDFOptions.BackColor = Color.LightGray;
                lbPDFOptions.TextAlign = ContentAlignment.MiddleLeft;
                lbPDFOptions.Location = new Point(220, 0);

                cbPDFPrint.Name = "checkPrint";
                cbPDFPrint.Text = "Allow Print";
                cbPDFPrint.Width = 80;
                cbPDFPrint.Location = new Point(220, 25);

                cbPDFCombine.Name = "checkAssemble";
                cbPDFCombine.Text = "Allow Combining";
                cbPDFCombine.Width = 110;
                cbPDFCombine.Location = new Point(310, 25);

                cbPDFAnnotation.Name = "checkAnnotation";
                cbPDFAnnotation.Text = "Allow Annotations";
                cbPDFAnnotation.Width = 120;
                cbPDFAnnotation.Location = new Point(430, 25);
                #endregion

                #region UserPasswords
                Label lbPDFUser = new Label();
                TextBox txtPDFUserPassword = new TextBox();

                lbPDFUser.Text = "PDF User Password";
                lbPDFUser.AutoSize = false;
                lbPDFUser.Width = 120;
                lbPDFUser.TextAlign = ContentAlignment.MiddleLeft;
                lbPDFUser.BackColor = Color.LightGray;

                txtPDFUserPassword.Name = "txtPDFUserPassword";
                txtPDFUserPassword.Width = 120;
                txtPDFUserPassword.AllowDrop = true;

                lbPDFUser.Location = new Point(90, 50);
                txtPDFUserPassword.Location = new Point(90, 75);

                txtPDFUserPassword.DragEnter += new DragEventHandler(this.txtPDFPassword_DragEnter);
                txtPDFUserPassword.DragDrop += new DragEventHandler(this.txtPDFPassword_DragDrop);
                #endregion

                // Controls are created detached and only added here, and the panel is added to the
                // container last, after all its children are in place.
                myPanel.Controls.Add(lbPDFExportOptions);
                myPanel.Controls.Add(lbPDFOwner);
                myPanel.Controls.Add(txtPDFPassword);

                myPanel.Controls.Add(lbPDFOptions);
                myPanel.Controls.Add(cbPDFPrint);
                myPanel.Controls.Add(cbPDFCombine);
                myPanel.Controls.Add(cbPDFAnnotation);

                myPanel.Controls.Add(lbPDFUser);
                myPanel.Controls.Add(txtPDFUserPassword);

                parentControl.Controls.Add(myPanel);
            }
            else if (cb.SelectedValue.ToString() == "CSV")
            {
                // Same replacement step as the PDF branch: stored options for the directory are
                // deleted and the old panel is disposed before the CSV panel is built.
                Control formCheck = parentControl.Controls["myPanel"];
                if (formCheck != null)
                {
                    Control panelCheck = parentControl.Controls["panelID"];
                    if (panelCheck != null)
                    {
                        using (SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                        {
                            SqlCeCommand cmd = new SqlCeCommand("DELETE FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", conn);
                            cmd.Parameters.AddWithValue("@directoryID", panelCheck.Text);
                            conn.Open();
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }

                    parentControl.Height = 160;
                    parentControl.Controls["btnDeleteExport"].Location = new Point(480, 130);

                    formCheck.Dispose();
                }

                parentControl.Height = 290;
                // CSV uses the same 290-pixel height as PDF but places the delete button lower, at
                // (480, 260).
                parentControl.Controls["btnDeleteExport"].Location = new Point(480, 260);

                #region Main Panel Init
                Panel myPanel = new Panel();
                myPanel.Name = "myPanel";
                myPanel.Width = 545;
                myPanel.Height = 110;
                myPanel.Location = new Point(10, 165);
                #endregion

                #region Delimiter
                Label lbCSVExportOptions = new Label();
                Label lbCSVDelimeter = new Label();
                // The delimiter box sits at x 90 and the separator box at x 180 on row y 25, each
                // under an 80-wide header label.
                TextBox txtCSVDelimeter = new TextBox();
                TextBox txtCSVSeparator = new TextBox();

                Label lbCSVSeparator = new Label();
                CheckBox cbCSVSepTab = new CheckBox();

                lbCSVExportOptions.Text = "CSV Options:";
                lbCSVExportOptions.AutoSize = false;
                lbCSVExportOptions.Width = 80;
                lbCSVExportOptions.Location = new Point(0, 0);
                lbCSVExportOptions.TextAlign = ContentAlignment.MiddleRight;

                lbCSVDelimeter.Text = "Delimeter";
                lbCSVDelimeter.AutoSize = false;
                lbCSVDelimeter.Width = 80;
                lbCSVDelimeter.TextAlign = ContentAlignment.MiddleLeft;
                lbCSVDelimeter.BackColor = Color.LightGray;

                txtCSVDelimeter.Name = "txtCSVDelimeter";
                txtCSVDelimeter.Width = 80;
                txtCSVDelimeter.AllowDrop = true;

                lbCSVDelimeter.Location = new Point(90, 0);
                txtCSVDelimeter.Location = new Point(90, 25);

                // Both character boxes use bold 8.25-point Courier New, a fixed-width font in
                // which a single punctuation character stays clearly visible.
                txtCSVDelimeter.Font = new Font("Courier New", 8.25F, FontStyle.Bold);
                #endregion

                #region Separator
                lbCSVSeparator.Text = "Separator";
                lbCSVSeparator.AutoSize = false;
                lbCSVSeparator.Width = 80;
                lbCSVSeparator.BackColor = Color.LightGray;
                lbCSVSeparator.TextAlign = ContentAlignment.MiddleLeft;

                txtCSVSeparator.Name = "txtCSVSeparator";
                txtCSVSeparator.Width = 80;
                txtCSVSeparator.AllowDrop = true;

                lbCSVSeparator.Location = new Point(180, 0);
                txtCSVSeparator.Location = new Point(180, 25);

                txtCSVSeparator.Font = new Font("Courier New", 8.25F, FontStyle.Bold);

                #region TAB SEPARATOR NOT USED   
                // These two controls are created and added to the panel but stay hidden, so they
                // take no visible space yet still exist as children under their names.
                Label lbCSVSeparatorsAvailable = new Label();
                lbCSVSeparatorsAvailable.Text = "Available Separators";
                lbCSVSeparatorsAvailable.AutoSize = false;
                lbCSVSeparatorsAvailable.Width = 150;
                lbCSVSeparatorsAvailable.BackColor = Color.LightGray;
                lbCSVSeparatorsAvailable.TextAlign = ContentAlignment.MiddleLeft;
                lbCSVSeparatorsAvailable.Location = new Point(270, 0);
                lbCSVSeparatorsAvailable.Visible = false;

                cbCSVSepTab.Name = "checkTabSeparator";
                cbCSVSepTab.Text = "TAB";
                cbCSVSepTab.Width = 50;
                cbCSVSepTab.Location = new Point(270, 25);
                cbCSVSepTab.Visible = false;
                #endregion
                #endregion

                #region Export Modes
                Label lbCSVOptions = new Label();
                Label lbCSVMode = new Label();
                Label lbCSVReport = new Label();
                Label lbCSVGroup = new Label();
                ComboBox cbCSVMode;
                ComboBox cbCSVReport;
                ComboBox cbCSVGroup;

                lbCSVOptions.Text = "Export Options:";
                lbCSVOptions.AutoSize = false;
                lbCSVOptions.Width = 80;
                lbCSVOptions.Location = new Point(0, 50);
                lbCSVOptions.TextAlign = ContentAlignment.MiddleRight;

                // Each combo lists ExportType items: Name is what the user sees, and Value becomes
                // SelectedValue. For example, choosing "Isolate Report" yields "ExportIsolated".
                var dataModeSource = new List<ExportType>();
                dataModeSource.Add(new ExportType { Name = "Standard", Value = "Standard" });
                dataModeSource.Add(new ExportType { Name = "Legacy", Value = "Legacy" });

                // Report and Group offer the same three Values and differ only in the label of the
                // third item.
                var dataReportSource = new List<ExportType>();
                dataReportSource.Add(new ExportType { Name = "Export", Value = "Export" });
                dataReportSource.Add(new ExportType { Name = "Do Not Export", Value = "DoNotExport" });
                dataReportSource.Add(new ExportType { Name = "Isolate Report", Value = "ExportIsolated" });

                var dataGroupSource = new List<ExportType>();
                dataGroupSource.Add(new ExportType { Name = "Export", Value = "Export" });
                dataGroupSource.Add(new ExportType { Name = "Do Not Export", Value = "DoNotExport" });
                dataGroupSource.Add(new ExportType { Name = "Isolate Group", Value = "ExportIsolated" });

                lbCSVMode.Text = "Mode";
                lbCSVMode.AutoSize = false;
                lbCSVMode.Width = 80;
                lbCSVMode.Location = new Point(90, 50);
                lbCSVMode.BackColor = Color.LightGray;
                lbCSVMode.TextAlign = ContentAlignment.MiddleLeft;

                cbCSVMode = new ComboBox();
                // A fresh BindingContext lets the DataSource bind and fill the list while the
                // combo is not yet on a form, and gives each of the three combos its own context.
                cbCSVMode.BindingContext = new BindingContext();
                cbCSVMode.DataSource = dataModeSource;
                cbCSVMode.DisplayMember = "Name";
                cbCSVMode.ValueMember = "Value";
                // DropDownList restricts input to the listed items, so no free text can be typed
                // into the mode.
                cbCSVMode.DropDownStyle = ComboBoxStyle.DropDownList;
                cbCSVMode.Name = "cbExportMode";
                cbCSVMode.Location = new Point(90, 75);
                cbCSVMode.Width = 80;

                lbCSVReport.Text = "Report";
                lbCSVReport.AutoSize = false;
                lbCSVReport.Width = 80;
                lbCSVReport.Location = new Point(180, 50);
                lbCSVReport.BackColor = Color.LightGray;
                lbCSVReport.TextAlign = ContentAlignment.MiddleLeft;

                cbCSVReport = new ComboBox();
                cbCSVReport.BindingContext = new BindingContext();
                cbCSVReport.DataSource = dataReportSource;
                cbCSVReport.DisplayMember = "Name";
                cbCSVReport.ValueMember = "Value";
                cbCSVReport.DropDownStyle = ComboBoxStyle.DropDownList;
                cbCSVReport.Name = "cbExportReport";
                cbCSVReport.Location = new Point(180, 75);
                cbCSVReport.Width = 80;

                lbCSVGroup.Text = "Group";
                lbCSVGroup.AutoSize = false;
                lbCSVGroup.Width = 80;
                lbCSVGroup.Location = new Point(270, 50);
                lbCSVGroup.BackColor = Color.LightGray;
                lbCSVGroup.TextAlign = ContentAlignment.MiddleLeft;

                cbCSVGroup = new ComboBox();
                cbCSVGroup.BindingContext = new BindingContext();
                cbCSVGroup.DataSource = dataGroupSource;
                cbCSVGroup.DisplayMember = "Name";
                cbCSVGroup.ValueMember = "Value";
                cbCSVGroup.DropDownStyle = ComboBoxStyle.DropDownList;
                cbCSVGroup.Name = "cbExportGroup";
                cbCSVGroup.Location = new Point(270, 75);
                cbCSVGroup.Width = 80;
                #endregion

                myPanel.Controls.Add(lbCSVExportOptions);

                myPanel.Controls.Add(lbCSVDelimeter);
                myPanel.Controls.Add(txtCSVDelimeter);

                myPanel.Controls.Add(lbCSVSeparator);
                myPanel.Controls.Add(txtCSVSeparator);

                myPanel.Controls.Add(lbCSVSeparatorsAvailable);
                myPanel.Controls.Add(cbCSVSepTab);

                // Second row, labels at y 50 and combos at y 75: Mode at x 90, Report at x 180 and
                // Group at x 270.
                myPanel.Controls.Add(lbCSVOptions);
                myPanel.Controls.Add(lbCSVMode);
                myPanel.Controls.Add(cbCSVMode);
                myPanel.Controls.Add(lbCSVReport);
                myPanel.Controls.Add(cbCSVReport);
                myPanel.Controls.Add(lbCSVGroup);
                myPanel.Controls.Add(cbCSVGroup);

                parentControl.Controls.Add(myPanel);
            }
            else
            {
                // Any other export type only collapses the entry: stored options are deleted and
                // the panel is removed, no new panel is added, and the 160-pixel layout remains.
                Control formCheck = parentControl.Controls["myPanel"];
                if (formCheck != null)
                {
                    Control panelCheck = parentControl.Controls["panelID"];
                    if (panelCheck != null)
                    {
                        using (SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                        {
                            SqlCeCommand cmd = new SqlCeCommand("DELETE FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", conn);
                            cmd.Parameters.AddWithValue("@directoryID", panelCheck.Text);
                            conn.Open();
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }

                    parentControl.Height = 160;
                    parentControl.Controls["btnDeleteExport"].Location = new Point(480, 130);

                    formCheck.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills dgvPrinter with one row per printer and job pair for the given report, in the
        /// column order id, name, copies, orientation and collate. A printer with no PRINTER_JOB
        /// row for the report still gets one row with default values. Rows are appended, not
        /// replaced, so each call adds to what the grid already holds.
        /// </summary>
        public void getPrinters(int report_id)
        {
            SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
            try
            {
                SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM PRINTER", conn);
                conn.Open();
                SqlCeDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    int printerID = 0;
                    // TryParse leaves printerID at 0 when the text is not an integer, for example
                    // when a DBNull value turns into an empty string through ToString.
                    int.TryParse(rdr["printer_id"].ToString(), out printerID);
                    string printerName = rdr["printer_name"].ToString();

                    // A second command runs on the same open connection while rdr is still reading
                    // PRINTER rows, so both readers are open at once.
                    SqlCeCommand cmdJob = new SqlCeCommand("SELECT * FROM PRINTER_JOB WHERE printer_id=@printerID and report_id=@reportID", conn);
                    cmdJob.Parameters.AddWithValue("@printerID", printerID);
                    cmdJob.Parameters.AddWithValue("@reportID", report_id);
                    SqlCeDataReader rd2 = cmdJob.ExecuteResultSet(ResultSetOptions.Scrollable);
                    // Example: printer 4 with two job rows for the report adds two grid rows for
                    // printer 4, and a printer with no job rows adds a single default row.
                    if (rd2.HasRows == true)
                    {
                        while (rd2.Read())
                        {
                            int jobCopies = 0;
                            int.TryParse(rd2["printer_job_copies"].ToString(), out jobCopies);
                            string jobOrientation = rd2["printer_job_orientation"].ToString();
                            string jobCollate = rd2["printer_job_collate"].ToString();

                            // Collate is stored as text and shown as Yes only for exactly "1"; any
                            // other value, including empty, shows No. Copies are passed to the
                            // grid as a string.
                            dgvPrinter.Rows.Add(printerID, printerName, jobCopies.ToString(), jobOrientation, jobCollate == "1" ? "Yes" : "No");
                        }
                    }
                    else
                    {
                        // Default row: 0 copies (passed as an int, unlike the string in the job
                        // branch), Portrait orientation and no collate.
                        dgvPrinter.Rows.Add(printerID, printerName, 0, "Portrait", "No");
                    }
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                // Failures are logged with the method name and swallowed, and rows added before
                // the failure stay in the grid.
                Logger.Error("getPrinters: {0}", ex.Message.ToString());
            }
            finally
            {
                // conn is assigned before the try, so Close runs on every path. Closing again
                // after the Close inside the try does not throw.
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Reads printers and their jobs in one joined query filtered by report id, then adds one
        /// grid row per returned row.
        /// </summary>
        public void getPrintersBusted(int report_id)
        {
            SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
            try
            {
                SqlCeCommand cmd = new SqlCeCommand(@"SELECT * FROM PRINTER LEFT JOIN PRINTER_JOB ON PRINTER.printer_id = PRINTER_JOB.printer_id WHERE PRINTER_JOB.report_id = @reportID", conn);
                cmd.Parameters.AddWithValue("@reportID", report_id);
                conn.Open();
                SqlCeDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    string printerName = rdr["printer_name"].ToString();

                    int printerID = 0;
                    int.TryParse(rdr["printer_id"].ToString(), out printerID);

                    int jobCopies = 0;
                    int.TryParse(rdr["printer_job_copies"].ToString(), out jobCopies);
                    string jobOrientation = rdr["printer_job_orientation"].ToString();
                    string jobCollate = rdr["printer_job_collate"].ToString();


                    if (!(string.IsNullOrWhiteSpace(jobCopies.ToString()) && string.IsNullOrWhiteSpace(jobOrientation) && string.IsNullOrWhiteSpace(jobCollate)))
                    {
                        // Uses the same column order and the same Yes/No collate mapping as
                        // getPrinters.
                        dgvPrinter.Rows.Add(printerID, printerName, jobCopies.ToString(), jobOrientation, jobCollate == "1" ? "Yes" : "No");
                    }
                    else
                    {
                        dgvPrinter.Rows.Add(printerID, printerName, 0, "Portrait", "No");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("getPrintersBusted: {0}", ex.Message.ToString());
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Loads the report's EMAIL row into the e-mail editors: the sender box, the To, CC and BCC
        /// token editors, the name and subject boxes, and the HTML body editor. When the report has
        /// no EMAIL row, the loop body never runs and the editors keep their current contents. The
        /// SMTP values are read from the form's smtp_server, smtp_port and smtp_user fields.
        /// </summary>
        public void getEmail(int report_id)
        {
            SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
            try
            {
                // Without an SMTP server and port, the e-mail panel is disabled and the notice is
                // shown. The stored e-mail is still loaded, because setEmail saves the panel back
                // when the window closes.
                if (string.IsNullOrEmpty(smtp_server) || string.IsNullOrEmpty(smtp_port))
                {
                    lblEmailEnabled.Visible = true;
                    layoutPanelEmail.Enabled = false;
                }

                // TOP (1) limits the loop below to at most one pass, even if several EMAIL rows
                // share the report id.
                SqlCeCommand cmd = new SqlCeCommand(@"SELECT TOP (1) email_id, email_name, email_from, email_to, email_cc, email_bcc, email_subject, email_message FROM EMAIL WHERE report_id=@reportID", conn);
                cmd.Parameters.AddWithValue("@reportID", report_id);
                SqlCeCommand cmd2 = new SqlCeCommand(@"SELECT contact_email_address FROM CONTACT", conn);

                conn.Open();

                SqlCeDataReader rdr = cmd.ExecuteReader();
                SqlCeDataReader rdr2 = cmd2.ExecuteReader();

                while (rdr.Read())
                {
                    int emailID = 0;
                    int.TryParse(rdr["email_id"].ToString(), out emailID);
                    string emailName = rdr["email_name"].ToString();
                    string emailFrom = rdr["email_from"].ToString();
                    string emailTo = rdr["email_to"].ToString();
                    string emailCc = rdr["email_cc"].ToString();
                    string emailBcc = rdr["email_bcc"].ToString();
                    string emailSubject = rdr["email_subject"].ToString();
                    string emailMessage = rdr["email_message"].ToString();

                    // The sender is chosen in order: the stored email_from, then smtp_user if
                    // IsValidEmail accepts it, and otherwise a placeholder address shown in red.
                    if (!string.IsNullOrEmpty(emailFrom))
                    {
                        txtEmailFromDE.Text = emailFrom;
                    }
                    else
                    {
                        if (IsValidEmail(smtp_user))
                        {
                            txtEmailFromDE.Text = smtp_user;
                        }
                        else
                        {
                            txtEmailFromDE.ForeColor = Color.Red;
                            txtEmailFromDE.Text = "user@domain.com";
                        }
                    }

                    #region Email To
                    // The stored list is cleaned first, so only distinct addresses that pass
                    // IsValidEmail become tokens. BeginUpdate and EndUpdate bracket the additions,
                    // and the same list joined with semicolons becomes the editor's value.
                    var cleanEmailTo = cleanEmailList(emailTo);
                    tokenEditEmailTo.Properties.BeginUpdate();
                    foreach (var item in cleanEmailTo)
                    {
                        tokenEditEmailTo.Properties.Tokens.AddToken(item, item);
                    }
                    tokenEditEmailTo.Properties.EndUpdate();
                    tokenEditEmailTo.EditValue = String.Join(";", cleanEmailTo);
                    #endregion

                    #region Email CC
                    // CC follows the same clean, add tokens, then assign value sequence as To.
                    var cleanEmailCC = cleanEmailList(emailCc);
                    tokenEditEmailCC.Properties.BeginUpdate();
                    foreach (var item in cleanEmailCC)
                    {
                        tokenEditEmailCC.Properties.Tokens.AddToken(item, item);
                    }
                    tokenEditEmailCC.Properties.EndUpdate();
                    tokenEditEmailCC.EditValue = String.Join(";", cleanEmailCC);
                    #endregion

                    #region Email BCC
                    // BCC follows the same sequence again, using its own cleaned list.
                    var cleanEmailBCC = cleanEmailList(emailBcc);
                    tokenEditEmailBCC.Properties.BeginUpdate();
                    foreach (var item in cleanEmailBCC)
                    {
                        tokenEditEmailBCC.Properties.Tokens.AddToken(item, item);
                    }
                    tokenEditEmailBCC.Properties.EndUpdate();
                    tokenEditEmailBCC.EditValue = String.Join(";", cleanEmailBCC);
                    #endregion

                    txtEmailName.Text = emailName;
                    txtEmailSubjectDE.Text = emailSubject;

                    // The stored message is handed to the editor as HTML, unchanged.
                    winFormHtmlEditor1.BodyHtml = emailMessage;
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("getEmail: {0}", ex.Message.ToString());
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        public List<string> cleanEmailList(string emailString)
        {
            List<string> outputEmailList = new List<string>();
            try
            {
                emailString = emailString.Replace(" ", string.Empty);
                char[] delimiter = { ',', ';' };
                var split = emailString.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                split = split.ToArray().Distinct().ToArray();

                foreach (var item in split)
                {
                    if (IsValidEmail(item))
                    {
                        outputEmailList.Add(item);
                    }
                }

                return outputEmailList;
            }
            catch (Exception ex)
            {
                Logger.Error("cleanEmail: {0}", ex.Message.ToString());
                return outputEmailList;
            }
        }

        /// <summary>
        /// Saves each section of the settings form for one report, then updates the parent window's
        /// grid. setSchedule must run first because it sets the cron field passed as the
        /// exportInterval value. A missing report name only produces a message inside setSchedule,
        /// so the other set methods still run and the grid still receives the text box's name.
        /// </summary>
        public void SetReportSettings(int report_id)
        {
            try
            {
                setSchedule(report_id);
                setParameters(report_id);
                setDirectories(report_id);
                setPrinters(report_id);
                setEmail(report_id);

                // Pushes the name, the description and the cron string into the parent's grid row
                // for this report, one column name per call.
                m_Parent.RefreshGrid(report_id, "report_name", txtReportName.Text);
                m_Parent.RefreshGrid(report_id, "report_description", txtReportDescription.Text);
                m_Parent.RefreshGrid(report_id, "exportInterval", cron);
            }
            catch (Exception ex)
            {
                // An exception from any call ends the sequence: later sections are not saved and
                // the grid is not refreshed.
                Logger.Error("SetReportSettings: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Copies the report fields from the form, builds the five schedule fields from the picker
        /// lists, chooses the cron text and writes everything to the REPORT row. The cron field it
        /// sets is read by SetReportSettings after it returns.
        /// </summary>
        public void setSchedule(int report_id)
        {
            try
            {
                string localCron = "";
                string cronTimeMin = "";
                string cronTimeHour = "";
                string cronDayOfMonth = "";
                string cronMonth = "";
                string cronDayOfWeek = "";

                // reportCronFormat may be cleared further down, and the cleared value is what gets
                // stored.
                reportSourceFile = txtSourceReport.Text;
                reportName = txtReportName.Text;
                reportDescription = txtReportDescription.Text;
                reportCronFormat = txtCronFormat.Text;

                // Each list becomes one cron field: a non-empty list whose first entry is not "*"
                // is joined with commas, and anything else becomes "*". Example: minutes 0 and 30
                // give "0,30", while an empty list or one starting with "*" gives "*".
                if (selectedMinutes.Count > 0 && selectedMinutes[0].ToString() != "*")
                {
                    cronTimeMin = string.Join(",", selectedMinutes.ToArray());
                }
                else
                {
                    cronTimeMin = "*";
                }

                if (selectedHours.Count > 0 && selectedHours[0].ToString() != "*")
                {
                    cronTimeHour = string.Join(",", selectedHours.ToArray());
                }
                else
                {
                    cronTimeHour = "*";
                }

                // Day of month and day of week are both passed to getCron, which decides which of
                // the two becomes "?".
                if (selectedDaysofMonth.Count > 0 && selectedDaysofMonth[0].ToString() != "*")
                {
                    cronDayOfMonth = string.Join(",", selectedDaysofMonth.ToArray());
                }
                else
                {
                    cronDayOfMonth = "*";
                }

                if (selectedMonths.Count > 0 && selectedMonths[0].ToString() != "*")
                {
                    cronMonth = string.Join(",", selectedMonths.ToArray());
                }
                else
                {
                    cronMonth = "*";
                }

                if (selectedDaysofWeek.Count > 0 && selectedDaysofWeek[0].ToString() != "*")
                {
                    cronDayOfWeek = string.Join(",", selectedDaysofWeek.ToArray());
                }
                else
                {
                    cronDayOfWeek = "*";
                }

                DalrefenQuartz quartz = new DalrefenQuartz();

                // A non-empty hand-typed expression takes precedence over the picker selections,
                // but only if DalrefenQuartz accepts it.
                if (reportCronFormat != "")
                {
                    bool validCron = quartz.IsValidSchedule(reportCronFormat);
                    // Only an expression Quartz accepts is described: GetDescription throws on
                    // other text, which would skip the fallback below and the REPORT update.
                    var desc = validCron ? CronExpressionDescriptor.ExpressionDescriptor.GetDescription(reportCronFormat) : "";
                    // A valid typed expression is used as it stands and stored in
                    // report_cron_format; masterCron is left unchanged on this path.
                    if (validCron)
                    {
                        cron = reportCronFormat;
                        localCron = reportCronFormat;
                    }
                    else
                    {
                        // An invalid typed expression is discarded: the cron comes from the
                        // pickers and an empty report_cron_format is written, so the rejected text
                        // is not stored.
                        localCron = getCron(cronTimeMin, cronTimeHour, cronDayOfMonth, cronMonth, cronDayOfWeek);
                        reportCronFormat = "";
                        cron = getCron(cronTimeMin, cronTimeHour, cronDayOfMonth, cronMonth, cronDayOfWeek);
                    }
                }
                else
                {
                    // With no typed expression, the cron built from the pickers is used and also
                    // copied into masterCron.
                    cron = getCron(cronTimeMin, cronTimeHour, cronDayOfMonth, cronMonth, cronDayOfWeek);
                    masterCron = cron;
                }

                // A blank or whitespace-only name skips the database write and only shows a
                // message, although cron has already been updated above.
                if (!string.IsNullOrEmpty(reportName) && !string.IsNullOrWhiteSpace(reportName))
                {
                    // Each of the three checkboxes is stored as the integer 1 or 0.
                    if (cbAllowExport.Checked)
                    {
                        reportAllowExport = 1;
                    }
                    else
                    {
                        reportAllowExport = 0;
                    }

                    if (cbSuppressFiles.Checked)
                    {
                        reportSuppressBlankFile = 1;
                    }
                    else
                    {
                        reportSuppressBlankFile = 0;
                    }

                    if (cbSuppressMail.Checked)
                    {
                        reportSuppressBlankEmail = 1;
                    }
                    else
                    {
                        reportSuppressBlankEmail = 0;
                    }

                    SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                    // The five picker fields are written even when a typed expression is in force,
                    // so the stored selections remain alongside report_cron_format.
                    SqlCeCommand cmd = new SqlCeCommand("UPDATE REPORT SET report_name=@reportName, report_description=@reportDescription, report_source_file=@reportSourceFile, report_allow_export=@reportAllowExport, report_cron_format=@reportCronFormat, report_export_minute=@reportExportMinute, report_export_hour=@reportExportHour, report_export_dayofmonth=@reportExportDayofmonth, report_export_month=@reportExportMonth, report_export_dayofweek=@reportExportDayofweek, report_suppress_blank_file=@reportSuppressBlankFile, report_suppress_blank_email=@reportSuppressBlankEmail WHERE report_id=@reportID", conn);
                    cmd.Parameters.AddWithValue("@reportID", report_id);
                    cmd.Parameters.AddWithValue("@reportName", reportName);
                    cmd.Parameters.AddWithValue("@reportDescription", reportDescription);
                    cmd.Parameters.AddWithValue("@reportSourceFile", reportSourceFile);
                    cmd.Parameters.AddWithValue("@reportAllowExport", reportAllowExport);
                    cmd.Parameters.AddWithValue("@reportCronFormat", reportCronFormat);
                    cmd.Parameters.AddWithValue("@reportExportMinute", cronTimeMin);
                    cmd.Parameters.AddWithValue("@reportExportHour", cronTimeHour);
                    cmd.Parameters.AddWithValue("@reportExportDayofmonth", cronDayOfMonth);
                    cmd.Parameters.AddWithValue("@reportExportMonth", cronMonth);
                    cmd.Parameters.AddWithValue("@reportExportDayofweek", cronDayOfWeek);
                    cmd.Parameters.AddWithValue("@reportSuppressBlankFile", reportSuppressBlankFile);
                    cmd.Parameters.AddWithValue("@reportSuppressBlankEmail", reportSuppressBlankEmail);
                    // An exception from Open or ExecuteNonQuery goes to the outer catch and is
                    // only logged, so the caller is not told the save failed.
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
                else
                {
                    MessageBox.Show("Report Name is Required");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("setSchedule: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Builds a Quartz-style six-field cron string: seconds fixed at 0, then minutes, hours,
        /// day of month, month and day of week. Quartz needs "?" in one of the two day fields, and
        /// the branches choose which. Day of week is kept only when day of month is "*" and day of
        /// week is specific; otherwise day of month is kept and day of week becomes "?".
        /// </summary>
        private string getCron(string min, string hr, string day, string mon, string dow)
        {
            string output = "";
            try
            {
                // Example: minute "0,30", hour "8", day "*", month "*" and weekday "2,6" take the
                // weekday branch and give "0 0,30 8 ? * 2,6". With day "1,15" and weekday "2", the
                // result is "0 0,30 8 1,15 * ?" and the weekday choice is dropped.
                if (day != "" && day != "*" && dow != "" && dow != "*")
                {
                    //both dom and dow
                    output = "0 " + min + " " + hr + " " + day + " " + mon + " ?";
                }
                else if (day != "" && day == "*" && dow != "" && dow != "*")
                {
                    //dow
                    output = "0 " + min + " " + hr + " ? " + mon + " " + dow;
                }
                else if (day != "" && day == "*" && dow != "" && dow == "*")
                {
                    //dom
                    output = "0 " + min + " " + hr + " " + day + " " + mon + " ?";
                }
                else if (day != "" && day != "*" && dow != "" && dow == "*")
                {
                    //dom
                    output = "0 " + min + " " + hr + " " + day + " " + mon + " ?";
                }
                else
                {
                    // Reached only when a day field is empty and all fields are copied unchanged.
                    // setSchedule turns an empty list into "*", so reaching this branch needs a
                    // list whose joined text is empty.
                    output = "0 " + min + " " + hr + " " + day + " " + mon + " " + dow;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("getCron: {0}", ex.Message.ToString());
            }
            return output;
        }

    }
}
