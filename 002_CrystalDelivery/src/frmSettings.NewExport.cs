/*
 * Builds the editing panels for each export on the settings form, and handles email address entry,
 * checking of the source report path and saving of grid edits. Each click of the export button
 * creates a fixed-size panel of controls, wires them to handlers elsewhere in the form and appends
 * the panel to tableLayoutPanel2. The three recipient token editors share one address check based
 * on MailAddress parsing, and pressing Return commits and validates the typed token. A grid edit
 * is posted after its event returns, which updates the row, and each row update writes the dataset
 * back through the adapter.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Each click adds a new panel and never replaces an earlier one, so any number of export
        /// panels can exist at once. Their child controls all carry the same Names, so code that
        /// reads a panel's settings has to search inside that particular panel rather than across
        /// the whole form.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            //Create New panel for this export
            Panel panel = new Panel();

            // Every export panel gets this same name. A lookup by "pnlExport" therefore cannot
            // pick out one export by itself.
            panel.Name = "pnlExport";
            panel.BackColor = Color.WhiteSmoke;
            panel.BorderStyle = BorderStyle.FixedSingle;
            panel.Width = 565;
            panel.Height = 160;

            //Remove Button
            Button btnDelete = new Button();

            btnDelete.Name = "btnDeleteExport";
            // Places the button in the bottom-right corner: x 480 plus width 80 ends at 560,
            // inside the 565 width, and y 130 plus height 23 ends at 153, inside the 160 height.
            btnDelete.Location = new Point(480, 130);
            btnDelete.Text = "Remove";
            btnDelete.Width = 80;
            btnDelete.Height = 23;
            btnDelete.FlatStyle = FlatStyle.Flat;
            btnDelete.AutoSizeMode = AutoSizeMode.GrowOnly;

            //delete button event handler
            btnDelete.Click += btnDeleteExport_Click;

            //ComboBox - Export Type
            List<ExportType> listExportType = new List<ExportType>();

            // The "Select" entry is first, so a new panel starts on it with SelectedValue "0". The
            // other entries are picked by their short Value codes, such as "PDF" or "HTML40", not
            // by their display text.
            listExportType.Add(new ExportType() { Name = "Select", Value = "0" });
            listExportType.Add(new ExportType() { Name = "PDF - Portable Doc Format", Value = "PDF" });
            listExportType.Add(new ExportType() { Name = "CSV - Character Separated Values", Value = "CSV" });
            listExportType.Add(new ExportType() { Name = "TSV - Tab Separated Values", Value = "TAB" });
            listExportType.Add(new ExportType() { Name = "XLS - Microsoft Excel", Value = "XLS" });
            listExportType.Add(new ExportType() { Name = "XLS - Microsoft Excel Data-Only", Value = "XLSD" });
            listExportType.Add(new ExportType() { Name = "XLS - Microsoft Excel Workbook", Value = "XLSW" });
            listExportType.Add(new ExportType() { Name = "WORD - Microsoft Word", Value = "WORD" });
            listExportType.Add(new ExportType() { Name = "RTF - Rich Text Format", Value = "RTF" });
            listExportType.Add(new ExportType() { Name = "RTF - Editable Rich Text Format", Value = "ERTF" });
            listExportType.Add(new ExportType() { Name = "TXT - Text", Value = "TXT" });
            listExportType.Add(new ExportType() { Name = "XML - Extensible Markup Language", Value = "XML" });
            listExportType.Add(new ExportType() { Name = "RPT - Crystal Report", Value = "RPT" });
            listExportType.Add(new ExportType() { Name = "RPTR - Crystal Report Read-Only", Value = "RPTR" });
            listExportType.Add(new ExportType() { Name = "HTML - HTML 4.0", Value = "HTML40" });
            listExportType.Add(new ExportType() { Name = "HTML - HTML 3.2", Value = "HTML32" });

            //ComboBox Export Type
            ComboBox cbExportType = new ComboBox();
            // The list is bound as the data source and the next two lines map the columns. As a
            // result SelectedValue returns the Value string and the dropdown shows the Name.
            cbExportType.DataSource = listExportType;
            cbExportType.DisplayMember = "Name";
            cbExportType.ValueMember = "Value";
            // DropDownList stops the user from typing, so the only values possible are the codes
            // in the list above.
            cbExportType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbExportType.Name = "cbExportType";

            //Label Export Type
            Label lblExportType = new Label();
            lblExportType.Text = "File Type:";
            lblExportType.AutoSize = false;
            lblExportType.TextAlign = ContentAlignment.MiddleRight;
            lblExportType.Width = 80;
            lblExportType.Location = new Point(10, 70);
            cbExportType.Location = new Point(100, 70);
            cbExportType.Width = 200;
            cbExportType.SelectedValueChanged += cbExportType_SelectedValueChanged;

            // File Name
            TextBox txtExportFilename = new TextBox();
            Label lblExportFilename = new Label();
            txtExportFilename.Text = "";
            txtExportFilename.Name = "txtExportFilename";
            lblExportFilename.Text = "File Name:";
            lblExportFilename.AutoSize = false;
            lblExportFilename.TextAlign = ContentAlignment.MiddleRight;
            lblExportFilename.Width = 80;
            lblExportFilename.Location = new Point(10, 40);
            txtExportFilename.Location = new Point(100, 40);
            txtExportFilename.Width = 300;
            // Drops are accepted only because AllowDrop is true. Without it the DragEnter and
            // DragDrop handlers attached below would never run.
            txtExportFilename.AllowDrop = true;

            //drag and drop event handlers for dynamic naming
            txtExportFilename.DragEnter += txtExportFilename_DragEnter;
            txtExportFilename.DragDrop += txtExportFilename_DragDrop;

            //clock button 
            Button btnExportDate = new Button();

            // The clock button sits just right of the filename box, which runs from x 100 to 400
            // (width 300), so it starts at 405.
            btnExportDate.Name = "btnDynamicValueExport";
            btnExportDate.Location = new Point(405, 40);
            btnExportDate.Width = 20;
            btnExportDate.Height = 20;

            btnExportDate.BackgroundImage = Properties.Resources.clock1;
            btnExportDate.BackgroundImageLayout = ImageLayout.Stretch;
            btnExportDate.TabStop = false;
            btnExportDate.FlatStyle = FlatStyle.Flat;
            // The border colour has alpha 0 and the border size is 0, and hover and press use
            // transparent colours. Together these leave only the stretched clock image visible.
            btnExportDate.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            btnExportDate.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnExportDate.FlatAppearance.MouseDownBackColor = Color.Transparent;
            btnExportDate.FlatAppearance.BorderSize = 0;
            btnExportDate.Click += btnDynamicValueExport_Click;

            //raw path hidden label
            Label lblExportPathRaw = new Label();
            // This label stays hidden and starts empty, apart from the visible path label below.
            // It keeps a path value that the user never sees directly.
            lblExportPathRaw.Name = "lblExportPathRaw";
            lblExportPathRaw.Text = "";
            lblExportPathRaw.Visible = false;

            //Path Export
            Label lblExportPath = new Label();
            lblExportPath.Name = "lblExportPath";
            lblExportPath.AutoSize = false;
            lblExportPath.Width = 460;
            lblExportPath.Location = new Point(100, 10);
            // This placeholder stays until the folder-selection handler changes the label.
            lblExportPath.Text = "No Folder Selected";
            lblExportPath.TextAlign = ContentAlignment.MiddleLeft;

            // Email
            Label lblEmailAttach = new Label();
            lblEmailAttach.Name = "lblEmailAttach";
            lblEmailAttach.Text = "Email Attach:";
            lblEmailAttach.AutoSize = false;
            lblEmailAttach.Width = 80;
            lblEmailAttach.Location = new Point(10, 100);
            lblEmailAttach.TextAlign = ContentAlignment.MiddleRight;

            //mail not configured label
            Label lblMailNotConfigured = new Label();
            lblMailNotConfigured.Name = "lblEmailAttach";
            lblMailNotConfigured.Text = "Mail is not configured. Go to Tools > Mail Settings";
            lblMailNotConfigured.AutoSize = false;
            lblMailNotConfigured.Width = 300;
            lblMailNotConfigured.Location = new Point(120, 100);
            lblMailNotConfigured.TextAlign = ContentAlignment.MiddleLeft;
            lblMailNotConfigured.ForeColor = Color.Gray;
            lblMailNotConfigured.Visible = false;

            // Email Check Box
            CheckBox cbEmailFile = new CheckBox();
            cbEmailFile.Name = "cbEmailFile";
            cbEmailFile.AutoSize = false;
            cbEmailFile.Width = 20;
            cbEmailFile.Location = new Point(100, 100);
            // The mail settings are checked only once, when the panel is built. If the SMTP server
            // or port is null or empty, the checkbox is disabled and the gray hint is shown at x
            // 120, just right of the 20-wide checkbox at x 100.
            if (string.IsNullOrEmpty(smtp_server) || string.IsNullOrEmpty(smtp_port))
            {
                cbEmailFile.Enabled = false;
                lblMailNotConfigured.Visible = true;
            }

            // upload server
            Label lblServerUpload = new Label();
            lblServerUpload.Name = "lblUpload";
            lblServerUpload.Text = "File Upload:";
            lblServerUpload.AutoSize = false;
            lblServerUpload.Width = 80;
            lblServerUpload.Location = new Point(10, 130);
            lblServerUpload.TextAlign = ContentAlignment.MiddleRight;

            //combobox - server upload - disabled if only one entry exists
            ComboBox cbServerUpload = new ComboBox();
            // A fresh BindingContext gives this combo its own currency manager. Every panel binds
            // the same fileServers table, so without it they would share the form's context and
            // choosing a server in one panel would move the selection in all of them.
            cbServerUpload.BindingContext = new BindingContext();
            cbServerUpload.DataSource = fileServers;
            cbServerUpload.DisplayMember = "file_server_name";
            cbServerUpload.ValueMember = "file_server_id";
            // Setting index 0 needs fileServers to have at least one row. With an empty table the
            // assignment throws ArgumentOutOfRangeException.
            cbServerUpload.SelectedIndex = 0;
            // With exactly one server there is nothing to choose. The combo is disabled but still
            // shows that server and reports it as selected.
            if (fileServers.Rows.Count == 1)
            {
                cbServerUpload.Enabled = false;
            }
            cbServerUpload.DropDownStyle = ComboBoxStyle.DropDownList;
            cbServerUpload.Name = "cbFileUpload";
            cbServerUpload.Location = new Point(100, 130);
            cbServerUpload.Width = 200;

            //Folder
            Button btnExportFolder = new Button();
            btnExportFolder.Name = "btnSelectFolder";
            btnExportFolder.Location = new Point(10, 10);
            btnExportFolder.Width = 80;
            btnExportFolder.Height = 23;
            btnExportFolder.AutoSizeMode = AutoSizeMode.GrowOnly;
            btnExportFolder.Text = "Select Folder";
            btnExportFolder.FlatStyle = FlatStyle.Flat;

            btnExportFolder.Click += btnSelectExportFolder_Click;

            //Add all controls to panel
            panel.Controls.Add(btnDelete);
            panel.Controls.Add(lblExportType);
            panel.Controls.Add(cbExportType);
            panel.Controls.Add(lblEmailAttach);
            panel.Controls.Add(cbEmailFile);
            panel.Controls.Add(lblMailNotConfigured);
            panel.Controls.Add(btnExportFolder);
            panel.Controls.Add(lblExportFilename);
            panel.Controls.Add(btnExportDate);            
            panel.Controls.Add(txtExportFilename);            
            panel.Controls.Add(lblExportPath);            
            panel.Controls.Add(lblExportPathRaw);            
            panel.Controls.Add(lblServerUpload);            
            panel.Controls.Add(cbServerUpload);

            //Add panel to form
            tableLayoutPanel2.Controls.Add(panel);
            // RowCount is raised by one for each panel added, which keeps the table's declared
            // rows in step with the number of export panels.
            tableLayoutPanel2.RowCount += 1;

        }

        public bool IsValidEmail(string emailaddress)
        {
            try
            {
                // The parsed object is not used. Building it without an exception is the whole
                // test.
                MailAddress m = new MailAddress(emailaddress);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private void tokenEditEmailTo_ValidateToken(object sender, TokenEditValidateTokenEventArgs e)
        {
            // The token's Description text is checked as an address, and the result decides
            // whether the editor accepts the token. The CC and BCC handlers below apply the same
            // rule.
            e.IsValid = IsValidEmail(e.Description);
        }

        private void tokenEditEmailCC_ValidateToken(object sender, TokenEditValidateTokenEventArgs e)
        {
            e.IsValid = IsValidEmail(e.Description);
        }

        private void tokenEditEmailBCC_ValidateToken(object sender, TokenEditValidateTokenEventArgs e)
        {
            e.IsValid = IsValidEmail(e.Description);
        }

        private void tokenEditEmailCC_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // On Return the inline text editor is closed with true, then validation runs on
                // the editor, then the text editor is reopened. This lets the user keep typing
                // more addresses without clicking back into the control.
                tokenEditEmailCC.CloseTextEditor(true);
                tokenEditEmailCC.DoValidate();
                tokenEditEmailCC.ActivateTextEditor();
            }
        }

        private void tokenEditEmailTo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Same Return sequence as the CC editor, applied to the To editor.
                tokenEditEmailTo.CloseTextEditor(true);
                tokenEditEmailTo.DoValidate();
                tokenEditEmailTo.ActivateTextEditor();
            }
        }

        private void tokenEditEmailBCC_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Same Return sequence as the CC editor, applied to the BCC editor.
                tokenEditEmailBCC.CloseTextEditor(true);
                tokenEditEmailBCC.DoValidate();
                tokenEditEmailBCC.ActivateTextEditor();
            }
        }

        private void txtSourceReport_Leave(object sender, EventArgs e)
        {
            // When the file exists, the path is rewritten through UNCPath and the method returns
            // early. Otherwise the user is warned and the text turns red, and the path text is
            // left as typed.
            if (File.Exists(this.txtSourceReport.Text))
            {
                this.txtSourceReport.Text = UNCPath(this.txtSourceReport.Text);
                return;
            }
            MessageBox.Show("Source Report File is not accessible!");
            this.txtSourceReport.ForeColor = Color.Red;
        }

        private void gridView1_RowUpdated(object sender, RowObjectEventArgs e)
        {
            // Update sends every pending insert, update and delete in sourceDataSet1 to the
            // database, not only the row that raised the event.
            this.adapter.Update(this.sourceDataSet1);
        }

        private void gridView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // BeginInvoke runs the posting after the CellValueChanging event has finished.
            // PostEditor commits the editor's value, and UpdateCurrentRow then raises RowUpdated,
            // which saves through the adapter, so each cell change is written back almost at once.
            this.BeginInvoke(new Action(() =>
            {
                GridView gridView = sender as GridView;
                gridView.PostEditor();
                gridView.UpdateCurrentRow();
            }));
        }

        private void gridView1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The designer's components are disposed only when disposing is true. base.Dispose always
        /// runs, and it also disposes child controls such as the export panels added to
        /// tableLayoutPanel2.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
