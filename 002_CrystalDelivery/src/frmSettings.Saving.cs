/*
 * Saves the report settings shown on this form into the local SQL Server Compact database, keyed
 * by report_id: the data source and its field list, parameter values, export destinations with
 * their PDF and CSV options, and printer jobs. Every method opens and closes its own connection
 * from the application's ConnectionString setting. The saving methods read grid rows and
 * dynamically built panels, where child controls are found by their Name strings, and send
 * parameterized statements one at a time with no transaction. Each method catches every exception
 * and logs its message, so a failure part way through keeps the writes already made. Inserted
 * parent rows are linked to their child rows through SELECT @@IDENTITY on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using NLog;
using System.Data.SqlServerCe;

namespace CrystalDelivery {
    public partial class frmSettings : Form {
        /// <summary>
        /// Stores one report's data-source connection details and replaces its DATA_FIELD list with
        /// fieldNames. It first tries an UPDATE of the DATA row; if that row exists, its data_id is
        /// reused for the new field rows. If the UPDATE touched nothing, a new DATA row is inserted
        /// and its identity becomes the data_id for the fields. An empty fieldNames list leaves the
        /// report with no field rows.
        /// </summary>
        public void setData(int report_id, List<string> fieldNames) {
            try {
                // Only the visible Text of the controls is read here, and it is stored as typed,
                // including an empty username or password.
                string dataSource = cbDSN.Text.ToString();
                string dataUsername = txtUsername.Text;
                string dataPassword = txtPassword.Text;
                string dataQuery = txtSQL.Text;

                // The connection string comes from application settings, so every save method in
                // this form writes to the same database file.
                SqlCeConnection conn = new SqlCeConnection(CrystalDelivery.Properties.Settings.Default.ConnectionString);
                SqlCeCommand cmd = new SqlCeCommand(@"UPDATE DATA SET data_dsn_datasource=@dataSource, data_dsn_username=@dataUsername, data_dsn_password=@dataPassword, data_dsn_query=@dataQuery WHERE report_id=@reportID", conn);
                cmd.Parameters.AddWithValue("@reportID", report_id);
                cmd.Parameters.AddWithValue("@dataSource", dataSource);
                cmd.Parameters.AddWithValue("@dataUsername", dataUsername);
                cmd.Parameters.AddWithValue("@dataPassword", dataPassword);
                cmd.Parameters.AddWithValue("@dataQuery", dataQuery);

                conn.Open();
                // The affected-row count is the only record of whether a DATA row already existed
                // for this report; zero selects the insert branch further down.
                var numRowsUpdated = cmd.ExecuteNonQuery();

                // Every old field row for the report is removed before any insert, so the saved
                // list is exactly fieldNames and never a merge. This runs even when no DATA row
                // exists, which clears field rows left without a parent.
                SqlCeCommand cmd2 = new SqlCeCommand(@"DELETE FROM DATA_FIELD WHERE report_id=@reportID", conn);
                cmd2.Parameters.AddWithValue("@reportID", report_id);
                cmd2.ExecuteNonQuery();

                // When the UPDATE matched nothing, this SELECT returns no row, the block below is
                // skipped, and the fields are written by the insert branch instead.
                SqlCeCommand cmd3 = new SqlCeCommand(@"SELECT data_id FROM DATA WHERE report_id=@reportID", conn);
                cmd3.Parameters.AddWithValue("@reportID", report_id);
                SqlCeDataReader dr = cmd3.ExecuteReader();

                // Only the first returned row is read, so if several DATA rows share this
                // report_id, all fields are attached to whichever data_id comes back first.
                if (dr.Read()) {
                    SqlCeCommand cmd4 = new SqlCeCommand(@"INSERT INTO DATA_FIELD (data_id, report_id, data_field_name) VALUES (@dataID, @reportID, @dataFieldName)", conn);
                    // The three parameters are declared once with fixed types, and only their
                    // values change inside the loop, so the same command is executed once per
                    // field name.
                    cmd4.Parameters.Add("@dataID", DbType.Int32);
                    cmd4.Parameters.Add("@reportID", DbType.Int32);
                    cmd4.Parameters.Add("@dataFieldName", DbType.String);

                    for (int i = 0; i < fieldNames.Count; i++) {
                        // Example: an existing DATA row with data_id 7 and fieldNames ["A","B"]
                        // produce two rows, (7, report_id, "A") and (7, report_id, "B").
                        cmd4.Parameters[0].Value = Convert.ToInt32(dr[0]);
                        cmd4.Parameters[1].Value = report_id;
                        cmd4.Parameters[2].Value = fieldNames[i];

                        cmd4.ExecuteNonQuery();
                    }
                }

                // Reached only when no DATA row matched report_id. In that case the earlier SELECT
                // found nothing, so fields are never written twice.
                if (numRowsUpdated == 0) {
                    SqlCeCommand cmd2b = new SqlCeCommand(@"INSERT INTO DATA (report_id, data_dsn_datasource, data_dsn_username, data_dsn_password, data_dsn_query) VALUES (@reportID, @dataSource, @dataUsername, @dataPassword, @dataQuery)", conn);
                    cmd2b.Parameters.AddWithValue("@reportID", report_id);
                    cmd2b.Parameters.AddWithValue("@dataSource", dataSource);
                    cmd2b.Parameters.AddWithValue("@dataUsername", dataUsername);
                    cmd2b.Parameters.AddWithValue("@dataPassword", dataPassword);
                    cmd2b.Parameters.AddWithValue("@dataQuery", dataQuery);
                    cmd2b.ExecuteNonQuery();

                    // The same command object is reused, and @@IDENTITY returns the identity
                    // created by the INSERT just run on this connection, giving the new data_id.
                    // Example: if the new row gets 12, every field row below is written with
                    // data_id 12.
                    cmd2b.CommandText = "SELECT @@IDENTITY";
                    int newID = Convert.ToInt32(cmd2b.ExecuteScalar());

                    SqlCeCommand cmd3b = new SqlCeCommand(@"INSERT INTO DATA_FIELD (data_id, report_id, data_field_name) VALUES (@dataID, @reportID, @dataFieldName)", conn);
                    cmd3b.Parameters.Add("@dataID", DbType.Int32);
                    cmd3b.Parameters.Add("@reportID", DbType.Int32);
                    cmd3b.Parameters.Add("@dataFieldName", DbType.String);

                    for (int i = 0; i < fieldNames.Count; i++) {
                        cmd3b.Parameters[0].Value = newID;
                        cmd3b.Parameters[1].Value = report_id;
                        cmd3b.Parameters[2].Value = fieldNames[i];

                        cmd3b.ExecuteNonQuery();
                    }
                }
                // Close is reached only when every statement succeeds; on an exception control
                // jumps straight to the catch.
                conn.Close();
            } catch (Exception ex) {
                // Only the exception message is logged and nothing is rethrown, so the caller
                // cannot tell that the save failed. Statements that ran before the failure stay
                // committed.
                Logger.Error("setData: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Opens the database connection and closes it again without running any statement;
        /// report_id is not used. Its only visible effect is a logged error when the connection
        /// cannot be opened.
        /// </summary>
        public void setParametersV3(int report_id) {
            try {
                SqlCeConnection conn = new SqlCeConnection(CrystalDelivery.Properties.Settings.Default.ConnectionString);
                conn.Open();
                conn.Close();
            } catch (Exception ex) {
                Logger.Error("setParametersV3: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Saves the parameter values entered in the panels of tableLayoutPanel1 for one report.
        /// Each panel's Tag holds the parameter_id. Its cbParamA and cbParamB combos fill
        /// parameter_value1 and parameter_value2 of PARAMETER. Its lbParamASelected list box
        /// replaces that parameter's PARAMETER_VALUE rows. Nothing is saved when more than one
        /// combo is set to the batch marker.
        /// </summary>
        public void setParameters(int report_id) {
            try {
                // count holds the number of ComboBoxes across all panels whose text is the batch
                // marker; it decides below whether anything is saved.
                int count = 0;
                SqlCeConnection conn = new SqlCeConnection(CrystalDelivery.Properties.Settings.Default.ConnectionString);
                conn.Open();
                // Exact text that marks a combo as taking batch values. The match is an ordinal
                // string comparison, so case and brackets must match.
                string batchCombo = "[batch]";

                int countPrompt = 0;
                foreach (DataGridViewRow dRow in dgvParameterList.Rows) {
                    if (dRow.Cells[3].Value.ToString() == batchCombo) {
                        countPrompt++;
                    }
                }

                // Every ComboBox inside every panel is counted, including both the A and the B
                // combo of the same parameter. Example: one parameter with cbParamA and cbParamB
                // both set to "[batch]" gives count 2, and the save is refused.
                foreach (Control panel in tableLayoutPanel1.Controls) {
                    foreach (Control theControl in panel.Controls) {
                        if (theControl is ComboBox && theControl.Text == batchCombo) {
                            count++;
                        }
                    }
                }

                // A count of zero or one saves everything. Two or more saves nothing at all and
                // shows the message in the else branch instead.
                if (count <= 1) {
                    foreach (Control panel in tableLayoutPanel1.Controls) {

                        // A Tag that does not parse leaves parameter_id at 0, so the updates
                        // target parameter_id 0. A null Tag throws on ToString and ends the whole
                        // save in the catch.
                        int.TryParse(panel.Tag.ToString(), out int parameter_id);

                        foreach (Control theControl in panel.Controls) {
                            // Each matching control sends its own UPDATE right away. A PARAMETER
                            // row that does not exist is not created, because the UPDATE simply
                            // matches zero rows.
                            if (theControl.Name == "cbParamA") {
                                string pv1 = "";
                                pv1 = theControl.Text == null ? string.Empty : theControl.Text;

                                SqlCeCommand cmdUpdate = new SqlCeCommand(@"UPDATE PARAMETER SET parameter_value1=@parameterValue1 WHERE report_id=@reportID AND parameter_id=@parameterID", conn);
                                cmdUpdate.Parameters.AddWithValue("@reportID", report_id);
                                cmdUpdate.Parameters.AddWithValue("@parameterID", parameter_id);
                                cmdUpdate.Parameters.AddWithValue("@parameterValue1", pv1);
                                cmdUpdate.ExecuteNonQuery();
                            }

                            // Same pattern as cbParamA, but it writes the second value column,
                            // parameter_value2.
                            if (theControl.Name == "cbParamB") {
                                string pv2 = "";
                                pv2 = theControl.Text == null ? string.Empty : theControl.Text;

                                SqlCeCommand cmdUpdate = new SqlCeCommand(@"UPDATE PARAMETER SET parameter_value2=@parameterValue2 WHERE report_id=@reportID AND parameter_id=@parameterID", conn);
                                cmdUpdate.Parameters.AddWithValue("@reportID", report_id);
                                cmdUpdate.Parameters.AddWithValue("@parameterID", parameter_id);
                                cmdUpdate.Parameters.AddWithValue("@parameterValue2", pv2);
                                cmdUpdate.ExecuteNonQuery();
                            }

                            // The list box's items become the full set of PARAMETER_VALUE rows for
                            // this report and parameter. Each item must be a string, because the
                            // foreach casts it, and any other item type throws.
                            if (theControl.Name == "lbParamASelected") {
                                var pList = (ListBox)theControl;
                                if (pList.Items.Count > 0) {
                                    SqlCeCommand cmdSelect = new SqlCeCommand(@"SELECT parameter_value FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", conn);
                                    cmdSelect.Parameters.AddWithValue("@reportID", report_id);
                                    cmdSelect.Parameters.AddWithValue("@parameterID", parameter_id);
                                    // The scrollable result set is opened only to test whether old
                                    // value rows exist before deciding whether to delete.
                                    SqlCeDataReader drSelect = cmdSelect.ExecuteResultSet(ResultSetOptions.Scrollable);

                                    // The two branches differ only in the DELETE, so the outcome
                                    // is the same either way. The stored rows end up equal to the
                                    // list items. Example: stored {"X","Y"} and list {"Z"} leave
                                    // only "Z".
                                    if (drSelect.HasRows) {
                                        SqlCeCommand cmdDelete = new SqlCeCommand(@"DELETE FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", conn);
                                        cmdDelete.Parameters.AddWithValue("@reportID", report_id);
                                        cmdDelete.Parameters.AddWithValue("@parameterID", parameter_id);
                                        cmdDelete.ExecuteNonQuery();

                                        foreach (string pv in pList.Items) {
                                            SqlCeCommand cmdInsert = new SqlCeCommand(@"INSERT INTO PARAMETER_VALUE (parameter_value, report_id, parameter_id) VALUES (@parameterValue, @reportID, @parameterID)", conn);
                                            cmdInsert.Parameters.AddWithValue("@reportID", report_id);
                                            cmdInsert.Parameters.AddWithValue("@parameterID", parameter_id);
                                            cmdInsert.Parameters.AddWithValue("@parameterValue", pv);
                                            cmdInsert.ExecuteNonQuery();
                                        }
                                    } else {
                                        foreach (string pv in pList.Items) {
                                            SqlCeCommand cmdInsert = new SqlCeCommand(@"INSERT INTO PARAMETER_VALUE (parameter_value, report_id, parameter_id) VALUES (@parameterValue, @reportID, @parameterID)", conn);
                                            cmdInsert.Parameters.AddWithValue("@reportID", report_id);
                                            cmdInsert.Parameters.AddWithValue("@parameterID", parameter_id);
                                            cmdInsert.Parameters.AddWithValue("@parameterValue", pv);
                                            cmdInsert.ExecuteNonQuery();
                                        }
                                    }
                                } else {
                                    // An empty list box removes all stored values for this
                                    // parameter instead of leaving the old ones in place.
                                    SqlCeCommand cmdDelete = new SqlCeCommand(@"DELETE FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", conn);
                                    cmdDelete.Parameters.AddWithValue("@reportID", report_id);
                                    cmdDelete.Parameters.AddWithValue("@parameterID", parameter_id);
                                    cmdDelete.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                } else {
                    // No panel was written before this point, so the database keeps its previous
                    // parameter values.
                    MessageBox.Show("COULD NOT SAVE! Batch values can only be used on a single parameter.", "Batch Error");
                }

                conn.Close();

            } catch (Exception ex) {
                // An exception stops the panel loop. Panels already processed stay saved, and the
                // later ones are not written.
                Logger.Error("setParameters: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Saves export destinations in two passes. First, every row of dgvExportDirectories
        /// updates the path and email flag of an existing EXPORT_DIRECTORY row. Then every panel in
        /// tableLayoutPanel2 updates or inserts its destination together with its PDF and CSV
        /// options. When a grid row and a panel carry the same directory id, the panel's write
        /// comes later and its path and email flag win.
        /// </summary>
        public void setDirectories(int report_id) {
            try {
                SqlCeConnection conn = new SqlCeConnection(CrystalDelivery.Properties.Settings.Default.ConnectionString);
                conn.Open();

                /* SET EXISTING EXPORTS */
                foreach (DataGridViewRow dr in dgvExportDirectories.Rows) {
                    // Cells 0 and 1 hold the directory id and path. A null id cell throws on
                    // ToString and aborts the whole save, while text that is not a number gives id
                    // 0.
                    int.TryParse(dr.Cells[0].Value.ToString(), out int directoryID);
                    string directoryPath = dr.Cells[1].Value == null ? String.Empty : dr.Cells[1].Value.ToString();

                    // An empty or unchecked cell stores 0, and any value that converts to true
                    // stores 1.
                    int allowEmail = dr.Cells[2].Value == null || Convert.ToBoolean(dr.Cells[2].Value) == false ? 0 : 1;

                    // This pass only updates; a grid row whose id has no matching EXPORT_DIRECTORY
                    // row for this report changes nothing.
                    SqlCeCommand cmdUpdate = new SqlCeCommand(@"UPDATE EXPORT_DIRECTORY SET export_directory_path=@exportDirectoryPath, export_allow_email=@exportAllowEmail WHERE report_id=@reportID AND export_directory_id=@exportDirectoryID", conn);
                    cmdUpdate.Parameters.AddWithValue("@reportID", report_id);
                    cmdUpdate.Parameters.AddWithValue("@exportDirectoryID", directoryID);
                    cmdUpdate.Parameters.AddWithValue("@exportDirectoryPath", directoryPath);
                    cmdUpdate.Parameters.AddWithValue("@exportAllowEmail", allowEmail);
                    int rows = cmdUpdate.ExecuteNonQuery();
                }

                /*
                 * SET NEW EXPORT OPTIONS
                 */

                foreach (Control c in tableLayoutPanel2.Controls) {
                    // These locals are reset for each panel, so a value found in one panel never
                    // carries over to the next.
                    string dirID = "";
                    string exportPath = "";
                    string exportFilename = "";
                    string exportExtension = "";
                    string exportType = "";

                    string pdfPassword = "";
                    string pdfUserPassword = "";

                    var myCheck = new CheckBox();
                    int export_allow_email = 0;

                    string fullPath = "";
                    string fileServerID = "";

                    /* CSV */
                    string csv_exportDelimiter = "";
                    string csv_exportSeparator = "";

                    /* PDF */
                    CheckBox checkBox;
                    int exportOption_pdfAllowPrintCheck;
                    int exportOption_pdfAllowAssembleCheck;
                    int exportOption_pdfAllowAnnotateCheck;

                    /* CSV */
                    CheckBox checkBoxTab;
                    int exportOptionTab;

                    ComboBox cboCSVMode = new ComboBox();
                    ComboBox cboCSVReport = new ComboBox();
                    ComboBox cboCSVGroup = new ComboBox();

                    // The options are gathered as ordered key/value lists and written after the
                    // panel's directory row. Only controls actually present inside myPanel add
                    // entries, so a panel without them saves no options of that kind.
                    List<KeyValuePair<string, string>> exportOptionsPDF = new List<KeyValuePair<string, string>>();
                    List<KeyValuePair<string, string>> exportOptionsCSV = new List<KeyValuePair<string, string>>();

                    // Values are matched by control Name, so renaming a control in the panel
                    // builder silently drops that value from the save.
                    foreach (Control theControl in c.Controls) {
                        if (theControl.Name == "panelID") {
                            // An empty panelID marks a destination that is not yet stored, and the
                            // insert branch at the end handles it.
                            dirID = theControl.Text == null ? string.Empty : theControl.Text;
                        }

                        // The raw directory is kept apart from the filename; it must exist on disk
                        // for the panel to be saved at all.
                        if (theControl.Name == "lblExportPathRaw") {
                            exportPath = theControl.Text == null ? string.Empty : theControl.Text;
                        }

                        if (theControl.Name == "txtExportFilename") {
                            exportFilename = theControl.Text == null ? string.Empty : theControl.Text;
                        }

                        if (theControl.Name == "cbExportType") {
                            var cbExport = (ComboBox)theControl;
                            // Setting ValueMember makes SelectedValue return each item's Value
                            // property. With no selection, SelectedValue is null and ToString
                            // throws, which ends the whole save in the catch.
                            cbExport.ValueMember = "Value";
                            var selType = cbExport.SelectedValue.ToString();
                            // Several types share an extension: XLS, XLSD and XLSW all give
                            // ".xls", RTF and ERTF give ".rtf", and HTML40 and HTML32 give
                            // ".html". So export_file_type, not the extension, tells them apart.
                            // Any other value sets the extension to null, which makes the checks
                            // below skip the panel.
                            switch (selType) {
                                case "PDF":
                                    exportExtension = ".pdf";
                                    exportType = "PDF";
                                    break;
                                case "CSV":
                                    exportExtension = ".csv";
                                    exportType = "CSV";
                                    break;
                                case "TAB":
                                    exportExtension = ".tsv";
                                    exportType = "TAB";
                                    break;
                                case "XLS":
                                    exportExtension = ".xls";
                                    exportType = "XLS";
                                    break;
                                case "XLSD":
                                    exportExtension = ".xls";
                                    exportType = "XLSD";
                                    break;
                                case "XLSW":
                                    exportExtension = ".xls";
                                    exportType = "XLSW";
                                    break;
                                case "WORD":
                                    exportExtension = ".doc";
                                    exportType = "WORD";
                                    break;
                                case "RTF":
                                    exportExtension = ".rtf";
                                    exportType = "RTF";
                                    break;
                                case "ERTF":
                                    exportExtension = ".rtf";
                                    exportType = "ERTF";
                                    break;
                                case "TXT":
                                    exportExtension = ".txt";
                                    exportType = "TXT";
                                    break;
                                case "XML":
                                    exportExtension = ".xml";
                                    exportType = "XML";
                                    break;
                                case "RPT":
                                    exportExtension = ".rpt";
                                    exportType = "RPT";
                                    break;
                                case "RPTR":
                                    exportExtension = ".rptr";
                                    exportType = "RPTR";
                                    break;
                                case "HTML40":
                                    exportExtension = ".html";
                                    exportType = "HTML40";
                                    break;
                                case "HTML32":
                                    exportExtension = ".html";
                                    exportType = "HTML32";
                                    break;
                                default:
                                    exportExtension = null;
                                    break;
                            }
                        }

                        // The checkbox state maps to 1 or 0 and is written to export_allow_email.
                        if (theControl.Name == "cbEmailFile") {
                            myCheck = (CheckBox)theControl;
                            if (myCheck.Checked) {
                                export_allow_email = 1;
                            } else {
                                export_allow_email = 0;
                            }
                        }

                        if (theControl.Name == "cbFileUpload") {
                            var comboBox = (ComboBox)theControl;
                            // SelectedValue is read through the file_server_id member of the bound
                            // items and stored as text.
                            comboBox.ValueMember = "file_server_id";
                            // A stored server that no longer exists leaves no selection, which is
                            // saved as 0, no upload server.
                            fileServerID = comboBox.SelectedValue == null ? "0" : comboBox.SelectedValue.ToString();
                        }

                        // Option controls sit one level deeper, inside the nested myPanel, and
                        // only that level is searched for them.
                        if (theControl.Name == "myPanel") {
                            foreach (Control theControl2 in theControl.Controls) {
                                switch (theControl2.Name) {
                                    /*
                                     * PDF
                                     */
                                    case "txtPDFPassword":
                                        // The password text goes into the options list as typed,
                                        // and an empty box stores an empty value.
                                        pdfPassword = theControl2.Text == null ? string.Empty : theControl2.Text;
                                        exportOptionsPDF.Add(new KeyValuePair<string, string>("PDFPassword", pdfPassword));
                                        break;
                                    case "txtPDFUserPassword":
                                        pdfUserPassword = theControl2.Text == null ? string.Empty : theControl2.Text;
                                        exportOptionsPDF.Add(new KeyValuePair<string, string>("PDFUserPassword", pdfUserPassword));
                                        break;
                                    case "checkPrint":
                                        checkBox = (CheckBox)theControl2;
                                        // Each PDF permission checkbox is stored as the string "1"
                                        // or "0" under its own item key.
                                        exportOption_pdfAllowPrintCheck = checkBox.Checked ? 1 : 0;
                                        exportOptionsPDF.Add(new KeyValuePair<string, string>("PDFAllowPrint", exportOption_pdfAllowPrintCheck.ToString()));
                                        break;
                                    case "checkAssemble":
                                        checkBox = (CheckBox)theControl2;
                                        exportOption_pdfAllowAssembleCheck = checkBox.Checked ? 1 : 0;
                                        exportOptionsPDF.Add(new KeyValuePair<string, string>("PDFAllowAssemble", exportOption_pdfAllowAssembleCheck.ToString()));
                                        break;
                                    case "checkAnnotation":
                                        checkBox = (CheckBox)theControl2;
                                        exportOption_pdfAllowAnnotateCheck = checkBox.Checked ? 1 : 0;
                                        exportOptionsPDF.Add(new KeyValuePair<string, string>("PDFAllowAnnotation", exportOption_pdfAllowAnnotateCheck.ToString()));
                                        break;
                                    /*
                                     *  CSV
                                     */
                                    case "txtCSVDelimeter":
                                        // Delimiter and separator text are stored as typed, so an
                                        // empty box stores an empty string rather than leaving the
                                        // item out.
                                        csv_exportDelimiter = theControl2.Text == null ? string.Empty : theControl2.Text;
                                        exportOptionsCSV.Add(new KeyValuePair<string, string>("CSVDelimeter", csv_exportDelimiter));
                                        break;
                                    case "txtCSVSeparator":
                                        csv_exportSeparator = theControl2.Text == null ? string.Empty : theControl2.Text;
                                        exportOptionsCSV.Add(new KeyValuePair<string, string>("CSVSeparator", csv_exportSeparator));
                                        break;
                                    case "checkTabSeparator":
                                        checkBoxTab = (CheckBox)theControl2;
                                        // The tab checkbox is stored as "1" or "0" under
                                        // CSVSeparatorTab, apart from the separator text.
                                        exportOptionTab = checkBoxTab.Checked ? 1 : 0;
                                        exportOptionsCSV.Add(new KeyValuePair<string, string>("CSVSeparatorTab", exportOptionTab.ToString()));
                                        break;
                                    case "cbExportMode":
                                        // A CSV destination stored without these options loads its
                                        // combos with no selection; that is saved as an empty value,
                                        // which the export reads as its default.
                                        cboCSVMode = (ComboBox)theControl2;
                                        cboCSVMode.ValueMember = "Value";
                                        exportOptionsCSV.Add(new KeyValuePair<string, string>("CSVExportMode", Convert.ToString(cboCSVMode.SelectedValue)));
                                        break;
                                    case "cbExportReport":
                                        cboCSVReport = (ComboBox)theControl2;
                                        cboCSVReport.ValueMember = "Value";
                                        exportOptionsCSV.Add(new KeyValuePair<string, string>("CSVExportReport", Convert.ToString(cboCSVReport.SelectedValue)));
                                        break;
                                    case "cbExportGroup":
                                        cboCSVGroup = (ComboBox)theControl2;
                                        cboCSVGroup.ValueMember = "Value";
                                        exportOptionsCSV.Add(new KeyValuePair<string, string>("CSVExportGroup", Convert.ToString(cboCSVGroup.SelectedValue)));
                                        break;
                                }
                            }
                        }
                    }

                    // The stored path is the full file path, not the folder. Example: exportPath
                    // "D:\Exports", filename "sales" and type PDF give "D:\Exports\sales.pdf".
                    fullPath = exportPath + "\\" + exportFilename + exportExtension;

                    // An existing destination is updated only when it has an id, its folder
                    // exists, its filename is not blank, and its export type is recognised. Any
                    // failed check sends the panel to the else branch.
                    if (!String.IsNullOrEmpty(dirID) && Directory.Exists(exportPath) && !String.IsNullOrWhiteSpace(exportFilename) && !String.IsNullOrEmpty(exportExtension)) {
                        // This write replaces the grid pass's path with the panel's full file path
                        // and also sets the file type and the upload server.
                        SqlCeCommand cmdUpdateDirectory = new SqlCeCommand(@"UPDATE EXPORT_DIRECTORY SET export_directory_path=@exportDirectory, export_allow_email=@exportAllowEmail, export_file_type=@exportFileType, file_server_id=@fileServerID WHERE report_id=@reportID AND export_directory_id=@directoryID", conn);
                        cmdUpdateDirectory.Parameters.AddWithValue("@reportID", report_id);
                        cmdUpdateDirectory.Parameters.AddWithValue("@exportDirectory", fullPath);
                        cmdUpdateDirectory.Parameters.AddWithValue("@exportAllowEmail", export_allow_email);
                        cmdUpdateDirectory.Parameters.AddWithValue("@exportFileType", exportType);
                        cmdUpdateDirectory.Parameters.AddWithValue("@directoryID", dirID);
                        cmdUpdateDirectory.Parameters.AddWithValue("@fileServerID", fileServerID);
                        cmdUpdateDirectory.ExecuteNonQuery();

                        // Any option row for this directory counts, whatever its type or item,
                        // when choosing update or insert below.
                        SqlCeCommand cmdSelect = new SqlCeCommand(@"SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", conn);
                        cmdSelect.Parameters.AddWithValue("@directoryID", dirID);
                        SqlCeDataReader drSelect = cmdSelect.ExecuteResultSet(ResultSetOptions.Scrollable);

                        //  If export_option rows already exist, then update them.  Otherwise, create new record.
                        if (drSelect.HasRows) {
                            // In this branch an item is only rewritten when a row with this
                            // directory and item already exists; an item with no row is not added.
                            // Example: a directory that holds only CSV rows and is switched to PDF
                            // keeps no PDF options.
                            SqlCeCommand cmdUpdateOption = new SqlCeCommand(@"UPDATE EXPORT_OPTION SET export_option_type=@exportOptionType, export_option_value=@exportOptionValue WHERE export_directory_id=@directoryID and export_option_item=@exportOptionItem", conn);

                            foreach (KeyValuePair<string, string> item in exportOptionsPDF) {
                                // The one command is reused, so its parameters are cleared and
                                // added again for every item.
                                cmdUpdateOption.Parameters.Clear();
                                cmdUpdateOption.Parameters.AddWithValue("@directoryID", dirID);
                                cmdUpdateOption.Parameters.AddWithValue("@exportOptionType", "PDF");
                                cmdUpdateOption.Parameters.AddWithValue("@exportOptionItem", item.Key);
                                cmdUpdateOption.Parameters.AddWithValue("@exportOptionValue", item.Value);
                                cmdUpdateOption.ExecuteNonQuery();
                            }

                            foreach (KeyValuePair<string, string> item in exportOptionsCSV) {
                                cmdUpdateOption.Parameters.Clear();
                                cmdUpdateOption.Parameters.AddWithValue("@directoryID", dirID);
                                cmdUpdateOption.Parameters.AddWithValue("@exportOptionType", "CSV");
                                cmdUpdateOption.Parameters.AddWithValue("@exportOptionItem", item.Key);
                                cmdUpdateOption.Parameters.AddWithValue("@exportOptionValue", item.Value);
                                cmdUpdateOption.ExecuteNonQuery();
                            }
                        } else {
                            // With no option rows yet, every collected PDF and CSV item is
                            // inserted under the panel's existing directory id.
                            SqlCeCommand cmdInsertOption = new SqlCeCommand(@"INSERT INTO EXPORT_OPTION (export_directory_id, report_id, export_option_type, export_option_item, export_option_value) VALUES (@directoryID, @reportID, @exportOptionType, @exportOptionItem, @exportOptionValue)", conn);

                            foreach (KeyValuePair<string, string> item in exportOptionsPDF) {
                                cmdInsertOption.Parameters.Clear();
                                cmdInsertOption.Parameters.AddWithValue("@directoryID", dirID);
                                cmdInsertOption.Parameters.AddWithValue("@reportID", report_id);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionType", "PDF");
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionItem", item.Key);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionValue", item.Value);
                                cmdInsertOption.ExecuteNonQuery();
                            }

                            foreach (KeyValuePair<string, string> item in exportOptionsCSV) {
                                cmdInsertOption.Parameters.Clear();
                                cmdInsertOption.Parameters.AddWithValue("@directoryID", dirID);
                                cmdInsertOption.Parameters.AddWithValue("@reportID", report_id);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionType", "CSV");
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionItem", item.Key);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionValue", item.Value);
                                cmdInsertOption.ExecuteNonQuery();
                            }
                        }
                    } else {
                        // A panel with no id, or one whose update checks failed, is inserted when
                        // folder, filename and type are valid. A panel that has an id but a
                        // missing folder falls through both checks and is not saved.
                        if (Directory.Exists(exportPath) && !String.IsNullOrWhiteSpace(exportFilename) && !String.IsNullOrEmpty(exportExtension)) {
                            SqlCeCommand cmdInsertDirectory = new SqlCeCommand(@"INSERT INTO EXPORT_DIRECTORY (report_id, export_directory_path, export_allow_email, export_file_type, file_server_id) VALUES (@reportID, @exportDirectoryPath, @exportAllowEmail, @exportFileType, @fileServerID)", conn);
                            cmdInsertDirectory.Parameters.AddWithValue("@reportID", report_id);
                            cmdInsertDirectory.Parameters.AddWithValue("@exportDirectoryPath", fullPath);
                            cmdInsertDirectory.Parameters.AddWithValue("@exportAllowEmail", export_allow_email);
                            cmdInsertDirectory.Parameters.AddWithValue("@exportFileType", exportType);
                            cmdInsertDirectory.Parameters.AddWithValue("@fileServerID", fileServerID);
                            cmdInsertDirectory.ExecuteNonQuery();

                            // @@IDENTITY returns the id of the EXPORT_DIRECTORY row just inserted
                            // on this connection, and that id ties the option rows below to it.
                            cmdInsertDirectory.CommandText = "SELECT @@IDENTITY";
                            int newID = Convert.ToInt32(cmdInsertDirectory.ExecuteScalar());

                            // These option rows use newID rather than dirID, because a new panel
                            // has no stored id yet.
                            SqlCeCommand cmdInsertOption = new SqlCeCommand(@"INSERT INTO EXPORT_OPTION (export_directory_id, report_id, export_option_type, export_option_item, export_option_value) VALUES (@directoryID, @reportID, @exportOptionType, @exportOptionItem, @exportOptionValue)", conn);

                            //  PDF
                            foreach (KeyValuePair<string, string> item in exportOptionsPDF) {
                                cmdInsertOption.Parameters.Clear();
                                cmdInsertOption.Parameters.AddWithValue("@directoryID", newID);
                                cmdInsertOption.Parameters.AddWithValue("@reportID", report_id);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionType", "PDF");
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionItem", item.Key);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionValue", item.Value);
                                cmdInsertOption.ExecuteNonQuery();
                            }

                            foreach (KeyValuePair<string, string> item in exportOptionsCSV) {
                                cmdInsertOption.Parameters.Clear();
                                cmdInsertOption.Parameters.AddWithValue("@directoryID", newID);
                                cmdInsertOption.Parameters.AddWithValue("@reportID", report_id);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionType", "CSV");
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionItem", item.Key);
                                cmdInsertOption.Parameters.AddWithValue("@exportOptionValue", item.Value);
                                cmdInsertOption.ExecuteNonQuery();
                            }
                        }
                    }
                }

                // Close is reached only if every panel saved without an exception.
                conn.Close();

            } catch (Exception ex) {
                // Unlike the other save methods, this one also shows the error to the user,
                // because an exception here leaves the later panels unsaved.
                Logger.Error("setDirectories: {0}", ex.Message.ToString());
                MessageBox.Show("setDirectories: " + ex.Message);
            }
        }

        /// <summary>
        /// Upserts one PRINTER_JOB row per printer grid row for this report: an UPDATE keyed by
        /// printer and report, then an INSERT when nothing matched. Printers are never deleted
        /// here.
        /// </summary>
        public void setPrinters(int report_id) {
            try {
                SqlCeConnection conn = new SqlCeConnection(CrystalDelivery.Properties.Settings.Default.ConnectionString);
                conn.Open();

                // SET EXISTING PRINTERS
                foreach (DataGridViewRow dr in dgvPrinter.Rows) {
                    // Cells 0, 2, 3 and 4 must hold values, because a null cell throws on ToString
                    // and ends the loop. A copies value that is not a number is saved as 0.
                    int.TryParse(dr.Cells[0].Value.ToString(), out int printerID);
                    int.TryParse(dr.Cells[2].Value.ToString(), out int printJobCopies);
                    var printJobOrientation = dr.Cells[3].Value.ToString();
                    var printJobCollate = dr.Cells[4].Value.ToString();

                    int intCollate;
                    // Only the exact text "Yes" means collate. Any other value, including "yes",
                    // stores 0.
                    if (printJobCollate == "Yes") {
                        intCollate = 1;
                    } else {
                        intCollate = 0;
                    }

                    // The orientation cell text is stored unchanged, and the collate choice is
                    // stored as the integer 1 or 0.
                    SqlCeCommand cmdUpdateJob = new SqlCeCommand(@"UPDATE PRINTER_JOB SET printer_job_copies=@jobCopies, printer_job_orientation=@jobOrientation, printer_job_collate=@jobCollate WHERE printer_id=@printerID and report_id=@reportID", conn);
                    cmdUpdateJob.Parameters.AddWithValue("@printerID", printerID);
                    cmdUpdateJob.Parameters.AddWithValue("@reportID", report_id);
                    cmdUpdateJob.Parameters.AddWithValue("@jobCopies", printJobCopies);
                    cmdUpdateJob.Parameters.AddWithValue("@jobOrientation", printJobOrientation);
                    cmdUpdateJob.Parameters.AddWithValue("@jobCollate", intCollate);
                    var jobRows = cmdUpdateJob.ExecuteNonQuery();

                    // Zero rows matched means no job exists yet for this printer and report, so
                    // one is inserted with the same values. Example: a new printer row with 2
                    // copies and "Yes" inserts copies 2 and collate 1.
                    if (jobRows == 0) {
                        SqlCeCommand cmdInsertJob = new SqlCeCommand(@"INSERT INTO PRINTER_JOB (printer_id, report_id, printer_job_copies, printer_job_orientation, printer_job_collate) VALUES (@printerID, @reportID, @jobCopies, @jobOrientation, @jobCollate)", conn);
                        cmdInsertJob.Parameters.AddWithValue("@printerID", printerID);
                        cmdInsertJob.Parameters.AddWithValue("@reportID", report_id);
                        cmdInsertJob.Parameters.AddWithValue("@jobCopies", printJobCopies);
                        cmdInsertJob.Parameters.AddWithValue("@jobOrientation", printJobOrientation);
                        cmdInsertJob.Parameters.AddWithValue("@jobCollate", intCollate);
                        cmdInsertJob.ExecuteNonQuery();
                    }
                }
                conn.Close();
            } catch (Exception ex) {
                // Rows before the failing one are already saved, and the ones after it are
                // skipped.
                Logger.Error("setPrinters: {0}", ex.Message.ToString());
            }
        }
    }
}
