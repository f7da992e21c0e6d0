/*
 * Builds the export-destination section of the settings form for one report. getDirectories reads
 * the report's EXPORT_DIRECTORY rows from a SQL Server Compact database. For each row it adds a
 * line to dgvExportDirectories and a bordered panel of generated controls to tableLayoutPanel2.
 * Each panel is prefilled from the row and from its EXPORT_OPTION rows, which are read inside the
 * same loop over the same open connection. Once the panel is in place, pdfOptions or csvOptions
 * enlarges it and adds a nested options panel when the resolved file type is PDF or CSV. The form
 * fields fileServers, smtp_server and smtp_port are read here, and fileServers is filled here and
 * shared by every panel's upload box.
 */
using CrystalDecisions.CrystalReports.Engine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CrystalDecisions.Shared;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Loads every export destination of report_id and builds one editable panel for each.
        /// Nothing is returned: results appear only as grid rows and panels. Any exception ends the
        /// load and is logged, and rows and panels added before it stay in place.
        /// </summary>
        public void getDirectories(int report_id)
        {
            try
            {
                // The reader from this command is opened only after the file server list is
                // loaded, so the server rows exist before any upload combo box is bound to them.
                SqlCeConnection connection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                SqlCeCommand sqlCeCommand = new SqlCeCommand("SELECT export_directory_id, export_directory_path, export_allow_email, export_file_type, file_server_id FROM EXPORT_DIRECTORY WHERE report_id=@reportID", connection);
                sqlCeCommand.Parameters.AddWithValue("@reportID", report_id);
                connection.Open();

                // Appends the FILE_SERVER rows into the fileServers table field. Every panel later
                // binds to this one table.
                SqlCeDataAdapter sqlCeDataAdapter = new SqlCeDataAdapter("SELECT file_server_id, file_server_name FROM FILE_SERVER", connection);
                sqlCeDataAdapter.Fill(fileServers);

                // A placeholder row with id 0 goes to index 0 so an upload box for a directory
                // without a server has an entry to show. Its text depends on whether real servers
                // exist: with two servers the list becomes None plus the two; with none it holds
                // only No Servers Configured.
                DataRow noneServer = fileServers.NewRow();
                if (fileServers.Rows.Count > 0)
                {
                    noneServer["file_server_name"] = "None";
                    noneServer["file_server_id"] = 0;
                    fileServers.Rows.InsertAt(noneServer, 0);
                }
                else
                {
                    noneServer["file_server_name"] = "No Servers Configured";
                    noneServer["file_server_id"] = 0;
                    fileServers.Rows.InsertAt(noneServer, 0);
                }

                // One pass per stored directory. Each pass makes its own controls, so only
                // fileServers and the layout panel are shared between panels.
                SqlCeDataReader dr = sqlCeCommand.ExecuteReader();
                while (dr.Read())
                {
                    // Defaults for options with no stored row. They are reset for every directory,
                    // so one directory's options never carry into the next.
                    string pdfPassword = "";
                    string pdfUserPassword = "";
                    int chkPrint = 0;
                    int chkAssemble = 0;
                    int chkAnnotation = 0;
                    string csvDelimeter = "";
                    string csvSeparator = "";
                    string csvExportMode = "";
                    string csvExportReport = "";
                    string csvExportGroup = "";
                    int checkTabSeparator = 0;
                    string panelid = dr["export_directory_id"].ToString();
                    // If the id does not parse, exportDirectoryID is 0. That 0 is then used for
                    // the option query, the grid row and the hidden panel id.
                    int.TryParse(panelid, out int exportDirectoryID);
                    // Full path including the file name; it is split later into folder and file
                    // name parts.
                    string directory = dr["export_directory_path"].ToString();
                    string allow_email = dr["export_allow_email"].ToString();
                    string export_file_type = dr["export_file_type"].ToString();
                    string file_server_id = dr["file_server_id"].ToString();
                    // A missing or non-numeric server id leaves fileServerID at 0, which later
                    // selects the placeholder row.
                    int.TryParse(file_server_id, out int fileServerID);

                    bool chk_email_file;
                    // Only the exact text 1 turns email on; 0, empty or any other text leaves it
                    // off.
                    if (allow_email == "1")
                    {
                        chk_email_file = true;
                    }
                    else
                    {
                        chk_email_file = false;
                    }
                    // Grid cells are filled by position as id, full stored path, email flag.
                    dgvExportDirectories.Rows.Add(exportDirectoryID, directory, chk_email_file);
                    // Options are read through a second reader on the same connection while the
                    // outer reader is still open.
                    SqlCeCommand sqlceOptionCommand = new SqlCeCommand("SELECT export_option_id, export_option_type, export_option_item, export_option_value FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", connection);
                    sqlceOptionCommand.Parameters.AddWithValue("@directoryID", exportDirectoryID);
                    SqlCeDataReader oReader = sqlceOptionCommand.ExecuteReader();           
                    while (oReader.Read())
                    {
                        string export_option_type = oReader["export_option_type"].ToString();
                        string export_option_item = oReader["export_option_item"].ToString();
                        string export_option_value = oReader["export_option_value"].ToString();
                        // Each row sets one local by its type and item. If an item appears twice
                        // the later row wins, and unknown items and types other than PDF and CSV
                        // are skipped. Example: PDFAllowPrint with value 1 sets chkPrint to 1,
                        // while value true leaves it 0.
                        if (export_option_type == "PDF")
                        {
                            switch (export_option_item)
                            {
                                case "PDFPassword":
                                    pdfPassword = export_option_value;
                                    break;
                                case "PDFUserPassword":
                                    pdfUserPassword = export_option_value;
                                    break;
                                case "PDFAllowPrint":
                                    chkPrint = export_option_value == "1" ? 1 : 0;
                                    break;
                                case "PDFAllowAssemble":
                                    chkAssemble = export_option_value == "1" ? 1 : 0;
                                    break;
                                case "PDFAllowAnnotation":
                                    chkAnnotation = export_option_value == "1" ? 1 : 0;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (export_option_type == "CSV")
                        {
                            switch (export_option_item)
                            {
                                case "CSVDelimeter":
                                    csvDelimeter = export_option_value;
                                    break;
                                case "CSVSeparator":
                                    csvSeparator = export_option_value;
                                    break;
                                case "CSVExportMode":
                                    csvExportMode = export_option_value;
                                    break;
                                case "CSVExportReport":
                                    csvExportReport = export_option_value;
                                    break;
                                case "CSVExportGroup":
                                    csvExportGroup = export_option_value;
                                    break;
                                case "CSVSeparatorTab":
                                    checkTabSeparator = export_option_value == "1" ? 1 : 0;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Closed once the options are copied into locals; the controls below use only
                    // those locals.
                    oReader.Close();

                    // The base panel is 565 by 160 with its lowest controls at y=130. pdfOptions
                    // and csvOptions rely on this layout when they grow it to 290 and add their
                    // subpanel at y=165.
                    Panel myPanel = new Panel();
                    myPanel.Name = "pnlExport";
                    myPanel.BackColor = Color.WhiteSmoke;
                    myPanel.BorderStyle = BorderStyle.FixedSingle;
                    myPanel.Width = 565;
                    myPanel.Height = 160;

                    // Hidden label that keeps the export_directory_id inside the panel under the
                    // name panelID, so code holding the panel can recover which record it shows.
                    Label panelID = new Label();
                    panelID.Name = "panelID";
                    panelID.Text = exportDirectoryID.ToString();
                    panelID.AutoSize = true;
                    panelID.Visible = false;

                    // The name btnDeleteExport matters: pdfOptions and csvOptions look the button
                    // up by it to move it lower.
                    Button btnDeleteExport = new Button();
                    btnDeleteExport.Name = "btnDeleteExport";
                    btnDeleteExport.Location = new Point(480, 130);
                    btnDeleteExport.Width = 80;
                    btnDeleteExport.Height = 23;
                    btnDeleteExport.AutoSizeMode = AutoSizeMode.GrowOnly;
                    btnDeleteExport.Text = "Remove";
                    btnDeleteExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    btnDeleteExport.Click += new EventHandler(btnDeleteExport_Click);

                    // Pairs of display text and stored code. Value is what SelectedValue returns
                    // and what the switches below select by. Select, with value 0, is first, so it
                    // stays shown when no case below matches.
                    List<ExportType> exportTypes = new List<ExportType>();
                    exportTypes.Add(new ExportType { Name = "Select", Value = "0" });
                    exportTypes.Add(new ExportType { Name = "PDF - Portable Doc Format", Value = "PDF" });
                    exportTypes.Add(new ExportType { Name = "CSV - Character Separated Values", Value = "CSV" });
                    exportTypes.Add(new ExportType { Name = "TSV - Tab Separated Values", Value = "TAB" });
                    exportTypes.Add(new ExportType { Name = "XLS - Microsoft Excel", Value = "XLS" });
                    exportTypes.Add(new ExportType { Name = "XLS - Microsoft Excel Data-Only", Value = "XLSD" });
                    exportTypes.Add(new ExportType { Name = "XLS - Microsoft Excel Workbook", Value = "XLSW" });
                    exportTypes.Add(new ExportType { Name = "WORD - Microsoft Word", Value = "WORD" });
                    exportTypes.Add(new ExportType { Name = "RTF - Rich Text Format", Value = "RTF" });
                    exportTypes.Add(new ExportType { Name = "RTF - Editable Rich Text Format", Value = "ERTF" });
                    exportTypes.Add(new ExportType { Name = "TXT - Text", Value = "TXT" });
                    exportTypes.Add(new ExportType { Name = "XML - Extensible Markup Language", Value = "XML" });
                    exportTypes.Add(new ExportType { Name = "RPT - Crystal Report", Value = "RPT" });
                    exportTypes.Add(new ExportType { Name = "RPTR - Crystal Report Read-Only", Value = "RPTR" });
                    exportTypes.Add(new ExportType { Name = "HTML - HTML 4.0", Value = "HTML40" });
                    exportTypes.Add(new ExportType { Name = "HTML - HTML 3.2", Value = "HTML32" });

                    ComboBox cbExportType = new ComboBox();
                    // A fresh BindingContext binds the DataSource at once, even before the box has
                    // a parent, so SelectedValue can be set below. It also keeps this box's
                    // selection apart from other boxes bound to the same data.
                    cbExportType.BindingContext = new BindingContext();

                    Label lblExportType = new Label();

                    cbExportType.DataSource = exportTypes;
                    cbExportType.DisplayMember = "Name";
                    cbExportType.ValueMember = "Value";

                    // Taken from the stored full path and used only when no file type was stored.
                    string extension = Path.GetExtension(directory);
                    // A stored file type takes priority over the extension. A stored value outside
                    // the list hits default and leaves Select shown.
                    if (!string.IsNullOrWhiteSpace(export_file_type))
                    {
                        switch (export_file_type)
                        {
                            case "PDF":
                                cbExportType.SelectedValue = "PDF";
                                break;
                            case "CSV":
                                cbExportType.SelectedValue = "CSV";
                                break;
                            case "TAB":
                                cbExportType.SelectedValue = "TAB";
                                break;
                            case "XLS":
                                cbExportType.SelectedValue = "XLS";
                                break;
                            case "XLSD":
                                cbExportType.SelectedValue = "XLSD";
                                break;
                            case "XLSW":
                                cbExportType.SelectedValue = "XLSW";
                                break;
                            case "WORD":
                                cbExportType.SelectedValue = "WORD";
                                break;
                            case "RTF":
                                cbExportType.SelectedValue = "RTF";
                                break;
                            case "ERTF":
                                cbExportType.SelectedValue = "ERTF";
                                break;
                            case "TXT":
                                cbExportType.SelectedValue = "TXT";
                                break;
                            case "XML":
                                cbExportType.SelectedValue = "XML";
                                break;
                            case "RPT":
                                cbExportType.SelectedValue = "RPT";
                                break;
                            case "RPTR":
                                cbExportType.SelectedValue = "RPTR";
                                break;
                            case "HTML40":
                                cbExportType.SelectedValue = "HTML40";
                                break;
                            case "HTML32":
                                cbExportType.SelectedValue = "HTML32";
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Fallback for rows without a stored type: the extension decides. The
                        // match is case-sensitive and covers only these extensions, so
                        // C:\out\sales.pdf gives PDF while sales.PDF or sales.xlsx stay on Select.
                        // XLSD, XLSW, ERTF, RPTR and HTML32 can only come from a stored type, and
                        // .html maps to HTML40.
                        switch (extension)
                        {
                            case ".pdf":
                                cbExportType.SelectedValue = "PDF";
                                break;
                            case ".csv":
                                cbExportType.SelectedValue = "CSV";
                                break;
                            case ".tsv":
                                cbExportType.SelectedValue = "TAB";
                                break;
                            case ".xls":
                                cbExportType.SelectedValue = "XLS";
                                break;
                            case ".doc":
                                cbExportType.SelectedValue = "WORD";
                                break;
                            case ".rtf":
                                cbExportType.SelectedValue = "RTF";
                                break;
                            case ".txt":
                                cbExportType.SelectedValue = "TXT";
                                break;
                            case ".xml":
                                cbExportType.SelectedValue = "XML";
                                break;
                            case ".rpt":
                                cbExportType.SelectedValue = "RPT";
                                break;
                            case ".html":
                                cbExportType.SelectedValue = "HTML40";
                                break;
                            default:
                                break;
                        }
                    }

                    // DropDownList blocks free typing, so the type is always one of the listed
                    // entries.
                    cbExportType.DropDownStyle = ComboBoxStyle.DropDownList;
                    cbExportType.Name = "cbExportType";
                    lblExportType.Text = "File Type:";
                    lblExportType.AutoSize = false;
                    lblExportType.TextAlign = ContentAlignment.MiddleRight;
                    lblExportType.Width = 80;
                    lblExportType.Location = new Point(10, 70);
                    cbExportType.Location = new Point(100, 70);
                    cbExportType.Width = 200;
                    // Subscribed after the initial DataSource and selection are set, so prefilling
                    // the box does not raise the handler.
                    cbExportType.SelectedValueChanged += new EventHandler(cbExportType_SelectedValueChanged);

                    Label lblExportFilename = new Label();
                    TextBox txtExportFilename = new TextBox();

                    // The name box gets only the bare name: for \\srv\share\out\sales.pdf it shows
                    // sales. The folder goes to the path labels below, and the type box stands in
                    // for the extension.
                    txtExportFilename.Text = Path.GetFileNameWithoutExtension(directory);
                    txtExportFilename.Name = "txtExportFilename";
                    lblExportFilename.Text = "File Name:";
                    lblExportFilename.AutoSize = false;
                    lblExportFilename.TextAlign = ContentAlignment.MiddleRight;
                    lblExportFilename.Width = 80;
                    lblExportFilename.Location = new Point(10, 40);
                    txtExportFilename.Location = new Point(100, 40);
                    txtExportFilename.Width = 300;
                    txtExportFilename.AllowDrop = true;
                    // AllowDrop must be true for these DragEnter and DragDrop handlers to fire.
                    txtExportFilename.DragEnter += new DragEventHandler(txtExportFilename_DragEnter);
                    txtExportFilename.DragDrop += new DragEventHandler(txtExportFilename_DragDrop);

                    Button btnDynamicValueExport = new Button();
                    btnDynamicValueExport.Name = "btnDynamicValueExport";
                    btnDynamicValueExport.Location = new Point(405, 40);
                    btnDynamicValueExport.Width = 20;
                    btnDynamicValueExport.Height = 20;
                    btnDynamicValueExport.BackgroundImage = Properties.Resources.clock1;
                    btnDynamicValueExport.BackgroundImageLayout = ImageLayout.Stretch;
                    btnDynamicValueExport.TabStop = false;
                    btnDynamicValueExport.FlatStyle = FlatStyle.Flat;
                    // Zero alpha makes the border colour fully transparent. With BorderSize 0 and
                    // transparent hover and press colours, the button shows only its stretched
                    // image.
                    btnDynamicValueExport.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                    btnDynamicValueExport.FlatAppearance.MouseOverBackColor = Color.Transparent;
                    btnDynamicValueExport.FlatAppearance.MouseDownBackColor = Color.Transparent;
                    btnDynamicValueExport.FlatAppearance.BorderSize = 0;
                    btnDynamicValueExport.Click += new System.EventHandler(this.btnDynamicValueExport_Click);

                    Label lblExportPathRaw = new Label();
                    lblExportPathRaw.Name = "lblExportPathRaw";
                    // Hidden copy of the folder after UNCPath, kept in full under the name
                    // lblExportPathRaw, since the visible label below may hold a shortened form.
                    lblExportPathRaw.Text = UNCPath(Path.GetDirectoryName(directory));
                    lblExportPathRaw.Visible = false;

                    Label lblExportPath = new Label();
                    lblExportPath.Name = "lblExportPath";
                    lblExportPath.AutoSize = false;
                    lblExportPath.Width = 460;
                    lblExportPath.Location = new Point(100, 10);
                    // The shown text is GetCompactedString applied to the same folder, with this
                    // label's font and its fixed 460-pixel width. AutoSize is off so that width
                    // stays fixed.
                    lblExportPath.Text = GetCompactedString(UNCPath(Path.GetDirectoryName(directory)), lblExportPath.Font, lblExportPath.Width);
                    lblExportPath.TextAlign = ContentAlignment.MiddleLeft;

                    Label lblEmailAttach = new Label();
                    lblEmailAttach.Name = "lblEmailAttach";
                    lblEmailAttach.Text = "Email Attach:";
                    lblEmailAttach.AutoSize = false;
                    lblEmailAttach.Width = 80;
                    lblEmailAttach.Location = new Point(10, 100);
                    lblEmailAttach.TextAlign = ContentAlignment.MiddleRight;
                    CheckBox cbEmailFile = new CheckBox();
                    cbEmailFile.Name = "cbEmailFile";
                    cbEmailFile.AutoSize = false;
                    cbEmailFile.Width = 20;
                    // The box shows the stored flag even when it is disabled below.
                    cbEmailFile.Checked = chk_email_file;
                    cbEmailFile.Location = new Point(100, 100);

                    Label lblEmailAttachStatus = new Label();
                    lblEmailAttachStatus.Name = "lblEmailAttach";
                    lblEmailAttachStatus.Text = "Mail is not configured. Go to Tools > Mail Settings";
                    lblEmailAttachStatus.AutoSize = false;
                    lblEmailAttachStatus.Width = 300;
                    lblEmailAttachStatus.Location = new Point(120, 100);
                    lblEmailAttachStatus.TextAlign = ContentAlignment.MiddleLeft;
                    lblEmailAttachStatus.ForeColor = Color.Gray;
                    lblEmailAttachStatus.Visible = false;

                    // Email attachment can't be toggled until both SMTP server and port are set,
                    // and the grey note then appears beside the box. A stored email flag still
                    // shows as checked in that case.
                    if (string.IsNullOrEmpty(smtp_server) || string.IsNullOrEmpty(smtp_port))
                    {
                        cbEmailFile.Enabled = false;
                        lblEmailAttachStatus.Visible = true;
                    }

                    Label lblUpload = new Label();
                    lblUpload.Name = "lblUpload";
                    lblUpload.Text = "File Upload:";
                    lblUpload.AutoSize = false;
                    lblUpload.Width = 80;
                    lblUpload.Location = new Point(10, 130);
                    lblUpload.TextAlign = ContentAlignment.MiddleRight;

                    // Every panel binds to the same fileServers table, each through its own
                    // BindingContext, so one panel's choice does not move the others.
                    ComboBox cbUploadFile = new ComboBox();
                    cbUploadFile.BindingContext = new BindingContext();
                    cbUploadFile.DataSource = fileServers;
                    cbUploadFile.DisplayMember = "file_server_name";
                    cbUploadFile.ValueMember = "file_server_id";
                    // Ids of 0 or below select the placeholder row with id 0. Example: a stored 3
                    // selects the server with id 3, while an unparsed id gives 0 and the
                    // placeholder.
                    cbUploadFile.SelectedValue = (fileServerID > 0) ? fileServerID : 0;
                    // A single row means only the placeholder exists, so no server can be chosen
                    // and the box is disabled.
                    if (fileServers.Rows.Count == 1)
                    {
                        cbUploadFile.Enabled = false;
                    }

                    cbUploadFile.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Named cbFileUpload rather than after its variable, so any lookup by name
                    // must use that name.
                    cbUploadFile.Name = "cbFileUpload";
                    cbUploadFile.Location = new Point(100, 130);
                    cbUploadFile.Width = 200;

                    Button btnSelectFolder = new Button();
                    btnSelectFolder.Name = "btnSelectFolder";
                    btnSelectFolder.Location = new Point(10, 10);
                    btnSelectFolder.Width = 80;
                    btnSelectFolder.Height = 23;
                    btnSelectFolder.AutoSizeMode = AutoSizeMode.GrowOnly;
                    btnSelectFolder.Text = "Select Folder";
                    btnSelectFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    btnSelectFolder.Click += new EventHandler(btnSelectExportFolder_Click);
               
                    // All controls must be on the panel before pdfOptions or csvOptions run, since
                    // those read btnDeleteExport from it.
                    myPanel.Controls.Add(panelID);
                    myPanel.Controls.Add(btnDeleteExport);
                    myPanel.Controls.Add(lblExportType);
                    myPanel.Controls.Add(cbExportType);
                    myPanel.Controls.Add(lblEmailAttach);
                    myPanel.Controls.Add(cbEmailFile);
                    myPanel.Controls.Add(lblEmailAttachStatus);
                    myPanel.Controls.Add(btnSelectFolder);
                    myPanel.Controls.Add(lblExportFilename);
                    myPanel.Controls.Add(btnDynamicValueExport);
                    myPanel.Controls.Add(txtExportFilename);
                    myPanel.Controls.Add(lblExportPath);
                    myPanel.Controls.Add(lblExportPathRaw);
                    myPanel.Controls.Add(lblUpload);
                    myPanel.Controls.Add(cbUploadFile);
                    tableLayoutPanel2.Controls.Add(myPanel);
                    // One more row is counted for each panel added.
                    tableLayoutPanel2.RowCount = tableLayoutPanel2.RowCount + 1;
                    // The options panel is chosen from the combo's resolved value, not the raw
                    // stored type, so a type inferred from a .pdf extension also gets PDF options.
                    // Every other type, Select included, gets none and the panel stays 160 high.
                    if ((string)cbExportType.SelectedValue == "PDF")
                    {
                        pdfOptions(myPanel, pdfPassword, pdfUserPassword, chkPrint, chkAssemble, chkAnnotation);
                    }
                    else if ((string)cbExportType.SelectedValue == "CSV")
                    {
                        csvOptions(myPanel, csvDelimeter, csvSeparator, csvExportMode, csvExportReport, csvExportGroup, checkTabSeparator);
                    }
                }
                // On the normal path these close only after every directory has been processed.
                dr.Close();
                connection.Close();
            }
            catch (Exception e)
            {
                // Only the message is logged, prefixed with the method name; the caller gets no
                // sign of the failure.
                Logger.Error("getDirectories: {0}", e.Message.ToString());
            }
        }

        /// <summary>
        /// Enlarges a directory panel for PDF output and adds a nested panel with owner and user
        /// password boxes and three permission checkboxes, prefilled from the values getDirectories
        /// read. panel must already contain a control named btnDeleteExport, otherwise the lookup
        /// below returns null and setting Location throws. A flag counts as set only when it is
        /// exactly 1.
        /// </summary>
        private void pdfOptions(Control panel, string PDFPassword, string PDFUserPassword, int checkPrint, int checkAssemble, int checkAnnotation)
            {
                Label lblExportOptions = new Label();
                Label lblPDFPassword = new Label();
                Label lblPDFUserPassword = new Label();
                TextBox txtPDFPassword = new TextBox();
                TextBox txtPDFUserPassword = new TextBox();
                Label lblOptions = new Label();
                CheckBox checkPrint2 = new CheckBox();
                CheckBox checkAssemble2 = new CheckBox();
                CheckBox checkAnnotation2 = new CheckBox();

                // Height goes from 160 to 290 and Remove from y=130 to y=260. This makes room for
                // the 110-high subpanel at y=165, which ends at 275, and keeps the button at the
                // bottom.
                panel.Height = 290;
                panel.Controls["btnDeleteExport"].Location = new Point(480, 260);
                
                // Named myPanel; its 545 width plus the x=10 offset fits inside the 565-wide outer
                // panel.
                Panel myPanel = new Panel();
                myPanel.Name = "myPanel";
                myPanel.Width = 545;
                myPanel.Height = 110;
                myPanel.Location = new Point(10, 165);

                lblExportOptions.Text = "PDF Options:";
                lblExportOptions.AutoSize = false;
                lblExportOptions.Width = 80;
                lblExportOptions.Location = new Point(0, 0);
                lblExportOptions.TextAlign = ContentAlignment.MiddleRight;

                lblPDFPassword.Text = "PDF Owner Password";
                lblPDFPassword.AutoSize = false;
                lblPDFPassword.Width = 120;
                lblPDFPassword.TextAlign = ContentAlignment.MiddleLeft;
                lblPDFPassword.BackColor = Color.LightGray;

                // Text boxes and checkboxes get names but labels do not, so only the inputs can be
                // found by name in the subpanel.
                txtPDFPassword.Name = "txtPDFPassword";
                txtPDFPassword.Text = PDFPassword;
                txtPDFPassword.Width = 120;
                txtPDFPassword.AllowDrop = true;

                lblPDFPassword.Location = new Point(90, 0);
                txtPDFPassword.Location = new Point(90, 25);

                // As with the file name box, AllowDrop set above is needed for these handlers to
                // fire.
                txtPDFPassword.DragEnter += new DragEventHandler(txtPDFPassword_DragEnter);
                txtPDFPassword.DragDrop += new DragEventHandler(txtPDFPassword_DragDrop);

                lblOptions.Text = "More PDF Options";
                lblOptions.AutoSize = false;
                lblOptions.Width = 325;
                lblOptions.BackColor = Color.LightGray;
                lblOptions.TextAlign = ContentAlignment.MiddleLeft;

                lblOptions.Location = new Point(220, 0);
                checkPrint2.Name = "checkPrint";
                checkPrint2.Text = "Allow Print";
                checkPrint2.Width = 80;
                checkPrint2.Location = new Point(220, 25);
                // 1 checks the box; any other number leaves it clear.
                checkPrint2.Checked = checkPrint == 1 ? true : false;
                checkAssemble2.Name = "checkAssemble";
                checkAssemble2.Text = "Allow Combining";
                checkAssemble2.Width = 110;
                checkAssemble2.Location = new Point(310, 25);
                checkAssemble2.Checked = checkAssemble == 1 ? true : false;
                checkAnnotation2.Name = "checkAnnotation";
                checkAnnotation2.Text = "Allow Annotations";
                checkAnnotation2.Width = 120;
                checkAnnotation2.Location = new Point(430, 25);
                checkAnnotation2.Checked = checkAnnotation == 1 ? true : false;

                lblPDFUserPassword.Text = "PDF User Password";
                lblPDFUserPassword.AutoSize = false;
                lblPDFUserPassword.Width = 120;
                lblPDFUserPassword.TextAlign = ContentAlignment.MiddleLeft;
                lblPDFUserPassword.BackColor = Color.LightGray;

                txtPDFUserPassword.Name = "txtPDFUserPassword";
                txtPDFUserPassword.Text = PDFUserPassword;
                txtPDFUserPassword.Width = 120;
                txtPDFUserPassword.AllowDrop = true;

                lblPDFUserPassword.Location = new Point(90, 50);
                txtPDFUserPassword.Location = new Point(90, 75);

                txtPDFUserPassword.DragEnter += new DragEventHandler(txtPDFUserPassword_DragEnter);
                txtPDFUserPassword.DragDrop += new DragEventHandler(txtPDFUserPassword_DragDrop);

                // The subpanel is attached before it is filled, and all nine controls go into the
                // subpanel rather than the outer panel.
                panel.Controls.Add(myPanel);
                myPanel.Controls.Add(lblExportOptions);
                myPanel.Controls.Add(lblPDFPassword);
                myPanel.Controls.Add(txtPDFPassword);
                myPanel.Controls.Add(lblOptions);
                myPanel.Controls.Add(checkPrint2);
                myPanel.Controls.Add(checkAssemble2);
                myPanel.Controls.Add(checkAnnotation2);
                myPanel.Controls.Add(lblPDFUserPassword);
                myPanel.Controls.Add(txtPDFUserPassword);
            }

        /// <summary>
        /// CSV counterpart of pdfOptions: the same enlargement and button move, then a nested panel
        /// with delimiter and separator boxes, a hidden tab checkbox, and combo boxes for mode,
        /// report and group. Combo selections come from matching the stored text, so an empty or
        /// unknown value leaves a box with nothing selected.
        /// </summary>
        private void csvOptions(Control panel, string CSVDelimeter, string CSVSeparator, string CSVExportMode, string CSVExportReport, string CSVExportGroup, int checkTabSeparator)
        {
            Label lblExportOptions = new Label();
            Label lblCSVDelimeter = new Label();
            Label lblCSVSeparator = new Label();
            TextBox txtCSVDelimeter = new TextBox();
            TextBox txtCSVSeparator = new TextBox();
            Label lblOptions = new Label();
            CheckBox checkTabSeparator2 = new CheckBox();
            Label lblOptions2 = new Label();
            Label lblExportMode = new Label();
            Label lblExportReport = new Label();
            Label lblExportGroup = new Label();

            panel.Height = 290;
            panel.Controls["btnDeleteExport"].Location = new Point(480, 260);
            
            Panel myPanel = new Panel();
            myPanel.Name = "myPanel";
            myPanel.Width = 545;
            myPanel.Height = 110;
            myPanel.Location = new Point(10, 165);

            lblExportOptions.Text = "CSV Options:";
            lblExportOptions.AutoSize = false;
            lblExportOptions.Width = 80;
            lblExportOptions.Location = new Point(0, 0);
            lblExportOptions.TextAlign = ContentAlignment.MiddleRight;

            lblCSVDelimeter.Text = "Delimeter";
            lblCSVDelimeter.AutoSize = false;
            lblCSVDelimeter.Width = 80;
            lblCSVDelimeter.TextAlign = ContentAlignment.MiddleLeft;
            lblCSVDelimeter.BackColor = Color.LightGray;

            txtCSVDelimeter.Name = "txtCSVDelimeter";
            txtCSVDelimeter.Text = CSVDelimeter;
            txtCSVDelimeter.Width = 80;
            txtCSVDelimeter.AllowDrop = true;

            lblCSVDelimeter.Location = new Point(90, 0);
            txtCSVDelimeter.Location = new Point(90, 25);
            // Delimiter and separator text is shown in bold Courier New, unlike the other inputs;
            // each box gets its own Font instance.
            txtCSVDelimeter.Font = new Font("Courier New", 8.25f, FontStyle.Bold);

            lblCSVSeparator.Text = "Separator";
            lblCSVSeparator.AutoSize = false;
            lblCSVSeparator.Width = 80;
            lblCSVSeparator.BackColor = Color.LightGray;
            lblCSVSeparator.TextAlign = ContentAlignment.MiddleLeft;

            txtCSVSeparator.Name = "txtCSVSeparator";
            txtCSVSeparator.Text = CSVSeparator;
            txtCSVSeparator.Width = 80;
            txtCSVSeparator.AllowDrop = true;

            lblCSVSeparator.Location = new Point(180, 0);
            txtCSVSeparator.Location = new Point(180, 25);
            txtCSVSeparator.Font = new Font("Courier New", 8.25f, FontStyle.Bold); 

            lblOptions.Text = "Available Separators";
            lblOptions.AutoSize = false;
            lblOptions.Width = 180;
            lblOptions.BackColor = Color.LightGray;
            lblOptions.TextAlign = ContentAlignment.MiddleLeft;
            lblOptions.Location = new Point(270, 0); 
            // The header and the TAB checkbox are created, prefilled and added but hidden, so the
            // checkbox still holds the stored flag while the user can't see it.
            lblOptions.Visible = false;

            checkTabSeparator2.Name = "checkTabSeparator";
            checkTabSeparator2.Text = "TAB";
            checkTabSeparator2.Width = 50;
            checkTabSeparator2.Location = new Point(270, 25);
            checkTabSeparator2.Checked = checkTabSeparator == 1 ? true : false;
            checkTabSeparator2.Visible = false;

            lblOptions2.Text = "Export Options:";
            lblOptions2.AutoSize = false;
            lblOptions2.Width = 80;
            lblOptions2.Location = new Point(0, 50);
            lblOptions2.TextAlign = ContentAlignment.MiddleRight;

            lblExportMode.Text = "Mode";
            lblExportMode.AutoSize = false;
            lblExportMode.Width = 80;
            lblExportMode.Location = new Point(90, 50);
            lblExportMode.BackColor = Color.LightGray;
            lblExportMode.TextAlign = ContentAlignment.MiddleLeft;

            // Name and Value are identical in these lists, so matching by display text below picks
            // the same entry that matching by value would.
            List<ExportType> exportModes = new List<ExportType>();
            exportModes.Add(new ExportType { Name = "Standard", Value = "Standard" });
            exportModes.Add(new ExportType { Name = "Legacy", Value = "Legacy" });

            List<ExportType> exportReports = new List<ExportType>();
            exportReports.Add(new ExportType { Name = "Export", Value = "Export" });
            exportReports.Add(new ExportType { Name = "DoNotExport", Value = "DoNotExport" });
            exportReports.Add(new ExportType { Name = "ExportIsolated", Value = "ExportIsolated" });

            List<ExportType> exportGroups = new List<ExportType>();
            exportGroups.Add(new ExportType { Name = "Export", Value = "Export" });
            exportGroups.Add(new ExportType { Name = "DoNotExport", Value = "DoNotExport" });
            exportGroups.Add(new ExportType { Name = "ExportIsolated", Value = "ExportIsolated" });

            ComboBox cbExportMode = new ComboBox();
            // Own BindingContext as in getDirectories, so DataSource binds before the box has a
            // parent and SelectedIndex can be set.
            cbExportMode.BindingContext = new BindingContext();
            cbExportMode.DataSource = exportModes;
            cbExportMode.DisplayMember = "Name";
            cbExportMode.ValueMember = "Value";
            cbExportMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbExportMode.Name = "cbExportMode";
            cbExportMode.Location = new Point(90, 75);
            cbExportMode.Width = 80;
            // FindStringExact returns the index of the entry whose text matches, or -1. Legacy
            // gives 1; an empty stored value gives -1, which leaves the box with no selection.
            cbExportMode.SelectedIndex = cbExportMode.FindStringExact(CSVExportMode);

            lblExportReport.Text = "Report";
            lblExportReport.AutoSize = false;
            lblExportReport.Width = 80;
            lblExportReport.Location = new Point(180, 50);
            lblExportReport.BackColor = Color.LightGray;
            lblExportReport.TextAlign = ContentAlignment.MiddleLeft;

            ComboBox cbExportReport = new ComboBox();
            cbExportReport.BindingContext = new BindingContext();
            cbExportReport.DataSource = exportReports;
            cbExportReport.DisplayMember = "Name";
            cbExportReport.ValueMember = "Value";
            cbExportReport.DropDownStyle = ComboBoxStyle.DropDownList;
            cbExportReport.Name = "cbExportReport";
            cbExportReport.Location = new Point(180, 75);
            cbExportReport.Width = 80;
            // Same matching: Export gives 0, DoNotExport 1, ExportIsolated 2, and anything else
            // -1.
            cbExportReport.SelectedIndex = cbExportReport.FindStringExact(CSVExportReport);

            lblExportGroup.Text = "Group";
            lblExportGroup.AutoSize = false;
            lblExportGroup.Width = 80;
            lblExportGroup.Location = new Point(270, 50);
            lblExportGroup.BackColor = Color.LightGray;
            lblExportGroup.TextAlign = ContentAlignment.MiddleLeft;

            ComboBox cbExportGroup = new ComboBox();
            cbExportGroup.BindingContext = new BindingContext();
            // The group box uses its own list instance, equal in content to the report list, so
            // the two boxes never share a data source.
            cbExportGroup.DataSource = exportGroups;
            cbExportGroup.DisplayMember = "Name";
            cbExportGroup.ValueMember = "Value";
            cbExportGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            cbExportGroup.Name = "cbExportGroup";
            cbExportGroup.Location = new Point(270, 75);
            cbExportGroup.Width = 80;
            cbExportGroup.SelectedIndex = cbExportGroup.FindStringExact(CSVExportGroup);

            // Added last; the outer panel has already grown to 290, so the subpanel at y=165 shows
            // in full.
            panel.Controls.Add(myPanel);
            myPanel.Controls.Add(lblExportOptions);
            myPanel.Controls.Add(lblCSVDelimeter);
            myPanel.Controls.Add(txtCSVDelimeter);
            myPanel.Controls.Add(lblCSVSeparator);
            myPanel.Controls.Add(txtCSVSeparator);
            myPanel.Controls.Add(lblOptions);
            myPanel.Controls.Add(checkTabSeparator2);
            myPanel.Controls.Add(lblOptions2);
            myPanel.Controls.Add(lblExportMode);
            myPanel.Controls.Add(cbExportMode);
            myPanel.Controls.Add(lblExportReport);
            myPanel.Controls.Add(cbExportReport);
            myPanel.Controls.Add(lblExportGroup);
            myPanel.Controls.Add(cbExportGroup);
        }
    }
}
