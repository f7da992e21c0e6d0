/*
 * Builds and handles the per-report parts of the settings form. getParameters reads a report's
 * PARAMETER rows from the local SQL Server Compact database. For each row it adds a line to
 * dgvParameterList and a panel of input controls to tableLayoutPanel1, then fills lbBatchValues
 * with the report's batch default values. The click handlers find their partner controls by Name
 * inside the clicked button's parent panel, so each panel's child names are the shared contract
 * between builder and handlers. The other handlers do the same for list-box pickers,
 * export-directory panels and the connection grid, which getConnections loads and filters by
 * report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using CrystalDelivery.Properties;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors.Controls;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Builds one grid row and one panel for each PARAMETER row of report_id, in reader order.
        /// The reader's loop counter intParameterRow is the index shared by the grid row and the
        /// slots in cbParamA, cbParamB, lbParamA and lbParamASelected. Code that reads those arrays
        /// later can pair a slot with its grid row only through this index. Any exception is logged
        /// and shown, and the method returns with the panels built so far left in place.
        /// </summary>
        public void getParameters(int report_id)
        {
            try
            {
                SqlCeConnection conn = new SqlCeConnection(Settings.Default.ConnectionString);
                // Every flag column (optional, allow_multiple, allow_custom) is read through
                // ToString and compared with the string "1". Any other value, including NULL,
                // counts as off.
                SqlCeCommand cmd = new SqlCeCommand("SELECT parameter_id, parameter_type, parameter_value_type, parameter_name, parameter_value1, parameter_value2, parameter_optional, parameter_report_name, parameter_allow_multiple, parameter_allow_custom FROM PARAMETER WHERE report_id=@reportID", conn);
                cmd.Parameters.AddWithValue("@reportID", report_id);
                conn.Open();
                SqlCeDataReader dr = cmd.ExecuteReader();
                // Row index into dgvParameterList and into the four control arrays below. It only
                // advances at the end of each loop pass, so it always names the row just added to
                // the grid.
                int intParameterRow = 0;
                // The arrays are recreated on each call and hold 100 slots. A report with more
                // than 100 parameter rows makes the store at index 100 throw, which lands in the
                // catch below.
                cbParamA = new ComboBox[100];
                cbParamB = new ComboBox[100];
                lbParamA = new ListBox[100];
                lbParamASelected = new ListBox[100];
                while (dr.Read())
                {
                    int parameter_id = 0;
                    // A parameter_id that does not parse as an int leaves 0, which is then used in
                    // the default-value queries and shown in the hidden panelID label.
                    int.TryParse(dr["parameter_id"].ToString(), out parameter_id);
                    string parameter_type = dr["parameter_type"].ToString();
                    string parameter_value_type = dr["parameter_value_type"].ToString();
                    string parameter_name = dr["parameter_name"].ToString();
                    string parameter_value_1 = dr["parameter_value1"].ToString();
                    string parameter_value_2 = dr["parameter_value2"].ToString();
                    string parameter_optional = dr["parameter_optional"].ToString();
                    // The value "1" maps to "Yes" for the grid and "Optional" for the panel label.
                    // Every other value maps to "No" and "Required".
                    string parameter_optional_text = parameter_optional == "1" ? "Yes" : "No";
                    string parameter_optional_notes = parameter_optional == "1" ? "Optional" : "Required";
                    string parameter_report_name = dr["parameter_report_name"].ToString();
                    string parameter_allow_multiple = dr["parameter_allow_multiple"].ToString();
                    string parameter_allow_custom = dr["parameter_allow_custom"].ToString();
                    SqlCeCommand cmdDefaultValue = new SqlCeCommand("SELECT parameter_default_id, parameter_id, parameter_default_value, parameter_default_batch FROM PARAMETER_DEFAULT WHERE parameter_id=@parameterID", conn);
                    cmdDefaultValue.Parameters.AddWithValue("@parameterID", parameter_id);
                    SqlCeDataReader drDefaultValue = cmdDefaultValue.ExecuteReader();
                    // Values go in column order, so the grid's columns must be defined as id,
                    // type, name, value 1, value 2, optional, value type. Cells 3 and 4, read just
                    // below and made read-only near the loop's end, are value 1 and value 2.
                    dgvParameterList.Rows.Add(new object[] {
                    parameter_id,
                    parameter_type,
                    parameter_name,
                    parameter_value_1,
                    parameter_value_2,
                    parameter_optional_text,
                    parameter_value_type
                });
                    DataGridViewComboBoxCell cellA = new DataGridViewComboBoxCell();
                    DataGridViewComboBoxCell cellB = new DataGridViewComboBoxCell();
                    cellA = (DataGridViewComboBoxCell)dgvParameterList.Rows[intParameterRow].Cells[3];
                    cellB = (DataGridViewComboBoxCell)dgvParameterList.Rows[intParameterRow].Cells[4];
                    // dt is the source for both the multi-select available list and the
                    // single-value combo box. It holds this parameter's stored default values for
                    // this report.
                    DataTable dt = new DataTable();
                    // make a query
                    SqlCeDataAdapter defaultValueAdapter = new SqlCeDataAdapter("SELECT parameter_default_value FROM PARAMETER_DEFAULT WHERE report_id=@reportID AND parameter_id=@paramID", conn);
                    defaultValueAdapter.SelectCommand.Parameters.AddWithValue("@reportID", report_id);
                    defaultValueAdapter.SelectCommand.Parameters.AddWithValue("@paramID", parameter_id);
                    defaultValueAdapter.Fill(dt);
                    // The parameter's current value 1 is put first, ahead of the stored defaults.
                    // So it is always the top entry. For example, defaults "A" and "B" with value
                    // 1 "X" give the list X, A, B.
                    DataRow dr2 = dt.NewRow();
                    dr2["parameter_default_value"] = parameter_value_1;
                    dt.Rows.InsertAt(dr2, 0);

                    // Create new panel widget
                    Panel panel1 = new Panel();
                    panel1.BackColor = Color.WhiteSmoke;
                    panel1.BorderStyle = BorderStyle.FixedSingle;
                    panel1.Width = 565;
                    // Base panel height: 125 for multi-select parameters, which need room for the
                    // two list boxes, and 50 otherwise. A RangeValue parameter overrides this to
                    // 300 further down.
                    if (parameter_allow_multiple == "1")
                    {
                        panel1.Height = 125;
                    }
                    else
                    {
                        panel1.Height = 50;
                    }
                    ComboBox cB = new ComboBox();
                    ListBox availableLb = new ListBox();
                    ListBox selectedLb = new ListBox();

                    Button btnAddOne = new Button();

                    Button btnRemoveItem = new Button();
                    TextBox txtCustomSelected = new TextBox();
                    Button btnCustomAddOne = new Button();
                    // Multi-select parameters get an available list, a selected list, add and
                    // remove buttons, and a free-text box with its own add button. Single-value
                    // parameters get one combo box instead. The controls' Name values must match
                    // the lookups in btnAddToSelectedList_Click, btnRemoveFromSelectedList_Click
                    // and btnAddTextToSelectedList_Click.
                    if (parameter_allow_multiple == "1")
                    {
                        availableLb.DisplayMember = "Default";
                        availableLb.Name = "lbParamA";
                        availableLb.Location = new Point(210, 45);
                        availableLb.Width = 150;
                        availableLb.Height = 80;
                        lbParamA[intParameterRow] = availableLb;

                        availableLb.DisplayMember = "parameter_default_value";
                        availableLb.ValueMember = "parameter_default_value";
                        // A bound list fills its items only once it has a BindingContext, and Mono
                        // gives none to a control in a panel added to the form later.
                        availableLb.BindingContext = new BindingContext();
                        // With ValueMember set to parameter_default_value, SelectedValue is that
                        // column's string. btnAddToSelectedList_Click copies this value into the
                        // selected list.
                        availableLb.DataSource = dt;

                        selectedLb = new ListBox();
                        selectedLb.Name = "lbParamASelected";
                        selectedLb.Location = new Point(390, 25);
                        selectedLb.Width = 150;
                        selectedLb.Height = 75;

                        lbParamASelected[intParameterRow] = selectedLb;

                        // The selected list starts out holding the values already saved in
                        // PARAMETER_VALUE for this report and parameter, one item per row, in the
                        // order the reader returns them.
                        SqlCeCommand cmdParameters = new SqlCeCommand("SELECT parameter_value FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", conn);
                        cmdParameters.Parameters.AddWithValue("@reportID", report_id);
                        cmdParameters.Parameters.AddWithValue("@parameterID", parameter_id);
                        SqlCeDataReader drParameters = cmdParameters.ExecuteReader();


                        while (drParameters.Read())
                        {
                            selectedLb.Items.Add(drParameters["parameter_value"].ToString());
                        }
                        drParameters.Close();

                        btnAddOne.Name = "btnAddOne";
                        btnAddOne.Text = ">";
                        btnAddOne.Location = new Point(365, 55);
                        btnAddOne.Width = 20;
                        btnAddOne.Click += new EventHandler(this.btnAddToSelectedList_Click);

                        btnRemoveItem.Name = "btnRemoveItem";
                        btnRemoveItem.Text = "Remove";
                        btnRemoveItem.Location = new Point(390, 95);
                        btnRemoveItem.Width = 75;
                        btnRemoveItem.Click += new EventHandler(this.btnRemoveFromSelectedList_Click);

                        txtCustomSelected.Name = "txtCustomSelected";
                        txtCustomSelected.Location = new Point(210, 25);
                        txtCustomSelected.Width = 150;

                        btnCustomAddOne.Name = "btnAddOneB";
                        btnCustomAddOne.Text = ">";
                        btnCustomAddOne.Location = new Point(365, 25);
                        btnCustomAddOne.Width = 20;
                        btnCustomAddOne.Click += new EventHandler(this.btnAddTextToSelectedList_Click);

                        btnCustomAddOne.Enabled = true;
                        
                        // dt holds at least the row inserted above, so this branch disables the
                        // custom text box and its add button. The allow_custom check that follows
                        // re-enables both when the flag is "1".
                        if (dt.Rows.Count > 0)
                        {
                            txtCustomSelected.Enabled = false;
                            btnCustomAddOne.Enabled = false;
                        }
                        else
                        {
                            txtCustomSelected.Enabled = true;
                            btnCustomAddOne.Enabled = true;
                        }

                        if (parameter_allow_custom == "1")
                        {
                            txtCustomSelected.Enabled = true;
                            btnCustomAddOne.Enabled = true;
                             
                        }
                    }
                    else
                    {
                        // The single-value combo box accepts drag-and-drop and is bound to dt in
                        // the same way as the available list. Its Text is then set to value 1,
                        // which matches the first list entry.
                        cB.Name = "cbParamA";
                        cB.Location = new Point(210, 25);
                        cB.Width = 200;
                        cB.AllowDrop = true;
                        cB.DragEnter += new System.Windows.Forms.DragEventHandler(this.cbParamA_DragEnter);
                        cB.DragDrop += new System.Windows.Forms.DragEventHandler(this.cbParamA_DragDrop);
                        cbParamA[intParameterRow] = cB;
                        cB.DisplayMember = "parameter_default_value";
                        cB.ValueMember = "parameter_default_value";
                        cB.BindingContext = new BindingContext();
                        cB.DataSource = dt;
                        cB.Text = parameter_value_1;
                    }

                    // Date picker button for the first value. Its handler opens frmDynamicDate and
                    // writes the result into the sibling named "cbParamA". It is added to the
                    // panel only in the single-value case, where that combo box exists.
                    Button btnA = new Button();
                    btnA.Name = "btnDynamicValueA";
                    btnA.Location = new System.Drawing.Point(415, 25);
                    btnA.Width = 20;
                    btnA.Height = 20;
                    btnA.BackgroundImage = Resources.Date;
                    btnA.BackgroundImageLayout = ImageLayout.Stretch;
                    btnA.TabStop = false;
                    btnA.FlatStyle = FlatStyle.Flat;
                    btnA.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                    btnA.FlatAppearance.MouseOverBackColor = Color.Transparent;
                    btnA.FlatAppearance.MouseDownBackColor = Color.Transparent;
                    btnA.FlatAppearance.BorderSize = 0;
                    btnA.Click += new EventHandler(this.btnDynamicValueA_Click);

                    // Inserts the "[batch]" token into the sibling "cbParamA". Like btnA, it is
                    // added only for single-value parameters.
                    Button btnBatchA = new Button();
                    btnBatchA.Name = "btnBatch";
                    btnBatchA.Location = new Point(440, 25);
                    btnBatchA.Width = 20;
                    btnBatchA.Height = 20;
                    btnBatchA.BackgroundImage = Resources.Batch;
                    btnBatchA.BackgroundImageLayout = ImageLayout.Stretch;
                    btnBatchA.TabStop = false;
                    btnBatchA.FlatStyle = FlatStyle.Flat;
                    btnBatchA.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                    btnBatchA.FlatAppearance.MouseOverBackColor = Color.Transparent;
                    btnBatchA.FlatAppearance.MouseDownBackColor = Color.Transparent;
                    btnBatchA.FlatAppearance.BorderSize = 0;
                    btnBatchA.Click += new EventHandler(this.btnBatch_Click);

                    // The second-value combo box is created and added for every parameter but
                    // stays hidden unless parameter_type is "RangeValue". It keeps a slot in
                    // cbParamB in every case, so the array index still lines up with the grid row.
                    ComboBox cbB = new ComboBox();
                    cbB.Text = parameter_value_2;
                    cbB.Name = "cbParamB";
                    cbB.Location = new Point(210, 55);
                    cbB.Width = 200;
                    cbB.AllowDrop = true;
                    cbB.Visible = false;
                    cbB.DragEnter += new System.Windows.Forms.DragEventHandler(this.cbParamB_DragEnter);
                    cbB.DragDrop += new System.Windows.Forms.DragEventHandler(this.cbParamB_DragDrop);
                    cbParamB[intParameterRow] = cbB;

                    Button btnB = new Button();
                    btnB.Name = "btnDynamicValueB";
                    btnB.Location = new Point(415, 55);
                    btnB.Width = 20;
                    btnB.Height = 20;
                    btnB.BackgroundImage = Resources.Date;
                    btnB.BackgroundImageLayout = ImageLayout.Stretch;
                    btnB.TabStop = false;
                    btnB.FlatStyle = FlatStyle.Flat;
                    btnB.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                    btnB.FlatAppearance.MouseOverBackColor = Color.Transparent;
                    btnB.FlatAppearance.MouseDownBackColor = Color.Transparent;
                    btnB.FlatAppearance.BorderSize = 0;
                    btnB.Click += new EventHandler(this.btnDynamicValueB_Click);
                    // Hidden label holding the parameter id. Handlers look up "panelID" by name
                    // and skip their work when it is missing. panel1.Tag carries the same id as an
                    // int.
                    Label lblParamID = new Label();
                    lblParamID.Name = "panelID";
                    lblParamID.Text = parameter_id.ToString();
                    lblParamID.AutoSize = true;
                    lblParamID.Location = new Point(200, 5);
                    lblParamID.Visible = false;

                    Label lblReportName = new Label();
                    // With no sub-report name, the header reads "<value type> - Main Report".
                    // Otherwise it reads "<value type> - <sub-report name>".
                    lblReportName.Text = (string.IsNullOrWhiteSpace(parameter_report_name) ? (parameter_value_type + " - Main Report") : (parameter_value_type + " - " + parameter_report_name));
                    lblReportName.AutoSize = true;
                    lblReportName.Location = new Point(5, 5);

                    Label lblReportNameValue = new Label();
                    lblReportNameValue.Text = (string.IsNullOrWhiteSpace(parameter_report_name) ? "Main Report" : parameter_report_name);
                    lblReportNameValue.AutoSize = false;
                    lblReportNameValue.Location = new Point(5, 15);
                    lblReportNameValue.Width = 200;
                    lblReportNameValue.Height = 20;
                    lblReportNameValue.TextAlign = ContentAlignment.MiddleRight;

                    Label lblParamName1 = new Label();
                    lblParamName1.Text = parameter_name + " (" + parameter_optional_notes + "):";
                    lblParamName1.AutoSize = false;
                    lblParamName1.Location = new Point(5, 25);
                    lblParamName1.Width = 200;
                    lblParamName1.Font = new System.Drawing.Font(lblParamName1.Font.Name, 9, FontStyle.Bold);
                    lblParamName1.TextAlign = ContentAlignment.MiddleRight;

                    Label lblTo = new Label();
                    // Range parameters get a "to:" label beside the second combo box and a taller
                    // panel. The label is added to the panel only further down, under the same
                    // check.
                    if (parameter_type == "RangeValue")
                    {
                        panel1.Height = 300;
                        lblTo.Text = "to:";
                        lblTo.AutoSize = false;
                        lblTo.Location = new Point(5, 50);
                        lblTo.Width = 200;
                        lblTo.Font = new System.Drawing.Font(lblTo.Font.Name, 9, FontStyle.Bold);
                        lblTo.TextAlign = ContentAlignment.MiddleRight;
                    }

                    panel1.Controls.Add(lblReportName);
                    panel1.Controls.Add(lblParamName1);
                    if (parameter_allow_multiple == "1")
                    {
                        panel1.Controls.Add(availableLb);
                        panel1.Controls.Add(selectedLb);
                        panel1.Controls.Add(btnAddOne);
                        panel1.Controls.Add(btnRemoveItem);
                        panel1.Controls.Add(txtCustomSelected);
                        panel1.Controls.Add(btnCustomAddOne);
                    }
                    else
                    {
                        panel1.Controls.Add(cB);
                        panel1.Controls.Add(btnA);
                        panel1.Controls.Add(btnBatchA);
                        panel1.Controls.Add(btnB);
                    }
                    panel1.Tag = parameter_id;
                    panel1.Controls.Add(cbB);
                    panel1.Controls.Add(lblParamID);
                    if (parameter_type == "RangeValue")
                    {
                        panel1.Controls.Add(lblTo);
                        cbB.Visible = true;
                    }

                    // Each panel is appended to tableLayoutPanel1 and the row count grows by one,
                    // so panels stack in the order of the PARAMETER rows.
                    tableLayoutPanel1.Controls.Add(panel1);
                    tableLayoutPanel1.RowCount += 1;
                    // Only range parameters keep the grid's value 2 cell editable.
                    if (parameter_type != "RangeValue")
                    {
                        dgvParameterList[4, intParameterRow].ReadOnly = true;
                    }
                    intParameterRow++;
                }


                // After all parameters, the report's defaults flagged with the string "yes" in
                // parameter_default_batch are listed in lbBatchValues. They are ordered by
                // parameter_default_id, across all parameters of the report, and added to whatever
                // the list already holds.
                SqlCeCommand cmdBatchValues = new SqlCeCommand("SELECT parameter_default_id, parameter_id, parameter_default_value, parameter_default_batch FROM PARAMETER_DEFAULT WHERE report_id=@reportID AND parameter_default_batch=@parameterDefaultBatch ORDER BY parameter_default_id ASC", conn);
                cmdBatchValues.Parameters.AddWithValue("@reportID", report_id);
                cmdBatchValues.Parameters.AddWithValue("@parameterDefaultBatch", "yes");
                SqlCeDataReader drBatchValues = cmdBatchValues.ExecuteReader();
                while (drBatchValues.Read())
                {
                    string parameter_default_value = drBatchValues["parameter_default_value"].ToString();
                    lbBatchValues.Items.Add(parameter_default_value);
                }

                conn.Close();
            } catch(Exception exc)
            {
                // The log gets only the message. The dialog shows the full exception text,
                // including the stack trace.
                Logger.Error("getParameters: {0}", exc.Message.ToString());
                MessageBox.Show("getParameters: " + exc.ToString());
            }
        }

        /// <summary>
        /// Handles the two side buttons of a DevExpress ButtonEdit, told apart by their position in
        /// the Buttons collection. Button 0 opens the dynamic date dialog and button 1 inserts the
        /// "[batch]" token. Any other index does nothing.
        /// </summary>
        private void ButtonEdit_Click(System.Object sender, ButtonPressedEventArgs e)
        {
            ButtonEdit btnEdit = (ButtonEdit)sender;
            EditorButton btnEditorButton = e.Button;
            int btnEditIndex = btnEdit.Properties.Buttons.IndexOf(e.Button);

            if (btnEditIndex == 0)
            {
                frmDynamicDate frmDynamicDate = new frmDynamicDate(this);
                frmDynamicDate.StartPosition = FormStartPosition.CenterParent;
                DialogResult dialogResult = frmDynamicDate.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    // DINAMIC DATE INSERTION
                    String sReturnValue = frmDynamicDate.ReturnValue1;
                    // Clearing Text first means the SelectedText assignment leaves the editor
                    // holding only the new value, rather than mixing it into the old text.
                    btnEdit.Text = "";
                    btnEdit.SelectedText = sReturnValue;
                }
            }
            if (btnEditIndex == 1)
            {
                btnEdit.Text = "";
                btnEdit.SelectedText = ("[batch]");
            }

        }

        /// <summary>
        /// Moves the selected item of the panel's "lbAvailable" list into "lbSelected" and records
        /// it in lbData as a Discrete entry from the available list. lbData is kept in step with
        /// lbSelected, and btnRemoveOne_Click and btnAddOneCustom_Click read it to decide where
        /// items go. It does nothing when no item is selected.
        /// </summary>
        private void btnAddOne_Click(object sender, EventArgs e, List<SelectedListBoxData> lbData)
        {
            Button btn = (Button)sender;
            Control parentPanel = btn.Parent;
            ListBox lbAvailable = (ListBox)parentPanel.Controls["lbAvailable"];
            ListBox lbSelected = (ListBox)parentPanel.Controls["lbSelected"];
            if (lbAvailable.SelectedItems.Count > 0)
            {
                lbData.Add(new SelectedListBoxData
                {
                    DisplayMember = lbAvailable.SelectedItem.ToString(),
                    DisplayValue = lbAvailable.SelectedItem.ToString(),
                    Source = "AvailableListBox",
                    Type = "Discrete"
                });
                lbSelected.Items.Add(lbAvailable.SelectedItem);
                lbAvailable.Items.Remove(lbAvailable.SelectedItem);
            }
        }

        /// <summary>
        /// Moves every item of "lbAvailable" into "lbSelected" and adds a Discrete entry to lbData
        /// for each. Items must be strings, because the foreach casts each one. lbData is not
        /// checked first, so an item already recorded gets a second entry.
        /// </summary>
        private void btnAddAll_Click(object sender, EventArgs e, List<SelectedListBoxData> lbData)
        {
            Button btn = (Button)sender;
            Control parentPanel = btn.Parent;
            ListBox lbAvailable = (ListBox)parentPanel.Controls["lbAvailable"];
            ListBox lbSelected = (ListBox)parentPanel.Controls["lbSelected"];

            foreach (string lbItem in lbAvailable.Items)
            {
                lbData.Add(new SelectedListBoxData
                {
                    DisplayMember = lbItem.ToString(),
                    DisplayValue = lbItem.ToString(),
                    Source = "AvailableListBox",
                    Type = "Discrete"
                });
            }
            lbSelected.Items.AddRange(lbAvailable.Items.OfType<string>().ToArray<string>());
            lbAvailable.Items.Clear();
        }

        /// <summary>
        /// Removes the selected item from "lbSelected" and drops every lbData entry with the same
        /// value. The count is taken before the removal so the item's origin is still known. If any
        /// matching entry came from custom text, the item is discarded. Otherwise it goes back to
        /// "lbAvailable". For example, typed "Q1" disappears, while picked "North" returns to the
        /// available list.
        /// </summary>
        private void btnRemoveOne_Click(object sender, EventArgs e, List<SelectedListBoxData> lbData)
        {
            Button btn = (Button)sender;
            Control parentPanel = btn.Parent;
            ListBox lbAvailable = (ListBox)parentPanel.Controls["lbAvailable"];
            ListBox lbSelected = (ListBox)parentPanel.Controls["lbSelected"];
            if (lbSelected.SelectedItems.Count > 0)
            {
                int count = lbData.Count(n => n.DisplayValue.ToString() == lbSelected.SelectedItem.ToString() && n.Source == "Custom");
                lbData.RemoveAll(p => p.DisplayValue.ToString() == lbSelected.SelectedItem.ToString());
                if (count > 0)
                {
                    lbSelected.Items.Remove(lbSelected.SelectedItem);
                }
                else
                {
                    lbAvailable.Items.Add(lbSelected.SelectedItem);
                    lbSelected.Items.Remove(lbSelected.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Adds the DevExpress "TextEdit1" text to "lbSelected" as a Custom entry and then clears
        /// the box. Blank or whitespace-only text is ignored. Text equal to any value already in
        /// lbData, from either source, is also ignored, so one value never appears twice.
        /// </summary>
        private void btnAddOneCustom_Click(object sender, EventArgs e, List<SelectedListBoxData> lbData)
        {
            Button btn = (Button)sender;
            Control parentPanel = btn.Parent;
            TextEdit TextEdit1 = (TextEdit)parentPanel.Controls["TextEdit1"];
            ListBox lbSelected = (ListBox)parentPanel.Controls["lbSelected"];
            if (!string.IsNullOrWhiteSpace(TextEdit1.Text))
            {
                int count = lbData.Count(n => n.DisplayValue == TextEdit1.Text);
                if (count == 0)
                {
                    lbData.Add(new SelectedListBoxData
                    {
                        DisplayMember = TextEdit1.Text,
                        DisplayValue = TextEdit1.Text,
                        Source = "Custom",
                        Type = "Discrete"
                    });
                    lbSelected.Items.Add(TextEdit1.Text);
                    TextEdit1.Text = "";
                }
            }
        }
        /// <summary>
        /// Opens the dynamic date dialog for the first value of a single-value parameter. Assigning
        /// SelectedText replaces the highlighted text in "cbParamA", or inserts at the caret when
        /// nothing is highlighted, so other text in the box is kept. Cancelling the dialog changes
        /// nothing.
        /// </summary>
        private void btnDynamicValueA_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            Control parent = btn.Parent;
            frmDynamicDate frmDynamicDate = new frmDynamicDate(this);
            frmDynamicDate.StartPosition = FormStartPosition.CenterParent;
            DialogResult dialogResult = frmDynamicDate.ShowDialog(this);
            if (dialogResult == DialogResult.OK)
            {
                // DINAMIC DATE INSERTION
                String sReturnValue = frmDynamicDate.ReturnValue1;
                ComboBox cbParentBox = (ComboBox)parent.Controls["cbParamA"];
                cbParentBox.SelectedText = sReturnValue;
            }
        }

        /// <summary>
        /// Removes the highlighted entry from the panel's "lbParamASelected" list. Nothing happens
        /// if the panel has no "panelID" label or the list is empty.
        /// </summary>
        private void btnRemoveFromSelectedList_Click(object sender, EventArgs e) {
            Button btn = (Button)sender;
            Control parentPanel = btn.Parent;
            Control panelID = parentPanel.Controls["panelID"];
            ListBox lbParamASelected = (ListBox)parentPanel.Controls["lbParamASelected"];
            if (panelID != null) {
                string parameterID = panelID.Text;
                if (lbParamASelected.Items.Count > 0) {
                    lbParamASelected.Items.Remove(lbParamASelected.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Adds the text typed in "txtCustomSelected" to "lbParamASelected" if the list does not
        /// already hold it. Only the empty string is rejected, so whitespace-only text is added.
        /// The text box is not cleared afterwards. Any exception is shown in a message box instead
        /// of propagating.
        /// </summary>
        private void btnAddTextToSelectedList_Click(object sender, EventArgs e) {
            try
            {
                Button btn = (Button)sender;
                Control parentPanel = btn.Parent;
                Control panelID = parentPanel.Controls["panelID"];
                TextBox txtListBoxA = (TextBox)parentPanel.Controls["txtCustomSelected"];
                ListBox lbParamASelected = (ListBox)parentPanel.Controls["lbParamASelected"];
                if (panelID != null)
                {
                    string parameterID = panelID.Text;
                    if (txtListBoxA.Text != "")
                    {
                        if (!lbParamASelected.Items.Contains(txtListBoxA.Text) || lbParamASelected.Items.Count == 0)
                        {
                            lbParamASelected.Items.Add(txtListBoxA.Text);
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        /// <summary>
        /// Copies the SelectedValue of the panel's "lbParamA" list (a parameter_default_value
        /// string, given the binding in getParameters) into "lbParamASelected". The source list is
        /// not changed, so the same value can be picked again but is only ever added once.
        /// </summary>
        private void btnAddToSelectedList_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                Control parentPanel = btn.Parent;
                Control panelID = parentPanel.Controls["panelID"];
                ListBox lbListBoxA = (ListBox)parentPanel.Controls["lbParamA"];
                ListBox lbParamASelected = (ListBox)parentPanel.Controls["lbParamASelected"];
                if (panelID != null)
                {
                    string parameterID = panelID.Text;
                    if(lbListBoxA.SelectedValue != null)
                    {
                        if (!lbParamASelected.Items.Contains(lbListBoxA.SelectedValue))
                        {
                            lbParamASelected.Items.Add(lbListBoxA.SelectedValue);
                        }
                    }
                    
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
            }
        }

        /// <summary>
        /// Removes one export-directory panel from tableLayoutPanel2. Its hidden "panelID" label
        /// holds the export_directory_id, and the matching EXPORT_DIRECTORY and EXPORT_OPTION rows
        /// are deleted in that order on one connection. The panel is removed from the form even
        /// when it has no "panelID" label, in which case nothing is deleted.
        /// </summary>
        private void btnDeleteExport_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            Control parentPanel = btn.Parent;
            Control panelID = parentPanel.Controls["panelID"];
            if (panelID != null)
            {
                string exportDirectoryID = panelID.Text;

                using (SqlCeConnection conn = new SqlCeConnection(Settings.Default.ConnectionString))
                {
                    SqlCeCommand updateCmd = new SqlCeCommand();
                    updateCmd.Connection = conn;
                    updateCmd.Parameters.AddWithValue("@exportDirectoryID", exportDirectoryID);
                    updateCmd.CommandText = "DELETE FROM EXPORT_DIRECTORY WHERE export_directory_id=@exportDirectoryID";

                    SqlCeCommand updateCmd2 = new SqlCeCommand();
                    updateCmd2.Connection = conn;
                    updateCmd2.Parameters.AddWithValue("@exportDirectoryID", exportDirectoryID);
                    updateCmd2.CommandText = "DELETE FROM EXPORT_OPTION WHERE export_directory_id=@exportDirectoryID";
                    conn.Open();
                    updateCmd.ExecuteNonQuery();
                    updateCmd2.ExecuteNonQuery();
                    conn.Close();
                }
            }
            tableLayoutPanel2.Controls.Remove(parentPanel);
            parentPanel.Controls.Clear();
            tableLayoutPanel2.AutoScroll = false;
            tableLayoutPanel2.AutoScroll = true;
        }

        private void btnDynamicValueExport_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            Control parent = btn.Parent;
            // Unlike the date buttons, the returned value is appended to the end of the sibling
            // "txtExportFilename" text rather than replacing the selection.
            frmDynamicExportTime frmDynamicExportTime = new frmDynamicExportTime();
            frmDynamicExportTime.StartPosition = FormStartPosition.CenterParent;
            DialogResult dialogResult = frmDynamicExportTime.ShowDialog(this);
            if (dialogResult == DialogResult.OK)
            {
                String sReturnValue = frmDynamicExportTime.ReturnValue1;

                Control txtParentBox = parent.Controls["txtExportFilename"];
                txtParentBox.Text += sReturnValue;

            }

        }

        /// <summary>
        /// Same as btnDynamicValueA_Click but for the second ("cbParamB") combo box, which is
        /// visible only on RangeValue parameters.
        /// </summary>
        private void btnDynamicValueB_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            Control parent = btn.Parent;
            frmDynamicDate frmDynamicDate = new frmDynamicDate(this);
            frmDynamicDate.StartPosition = FormStartPosition.CenterParent;
            DialogResult dialogResult = frmDynamicDate.ShowDialog(this);
            if (dialogResult == DialogResult.OK)
            {
                // DINAMIC DATE INSERTION
                String sReturnValue = frmDynamicDate.ReturnValue1;
                ComboBox cbParentBox = (ComboBox)parent.Controls["cbParamB"];
                cbParentBox.SelectedText = sReturnValue;
            }
        }

        /// <summary>
        /// Puts the "[batch]" token into the panel's "cbParamA" combo box at the caret or over the
        /// selected text. No dialog is shown.
        /// </summary>
        private void btnBatch_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            Control parent = btn.Parent;
            ComboBox cbParentBox = (ComboBox)parent.Controls["cbParamA"];
            cbParentBox.SelectedText = "[batch]";
        }

        /// <summary>
        /// Loads every CONNECTION row, for all reports, into the first table of sourceDataSet1 and
        /// binds that table to gridConnections. A row filter on the table's default view then shows
        /// only report_id's rows. The command builder is created on the shared adapter so it can
        /// generate the insert, update and delete commands for saving grid edits through that
        /// adapter.
        /// </summary>
        public void getConnections(int report_id)
        {
            try
            {
                SqlCeConnection conn = new SqlCeConnection(Settings.Default.ConnectionString);
                conn.Open();

                SqlCeCommand cmdConnection = new SqlCeCommand("SELECT connection_id, report_id, connection_db, connection_server, connection_username, connection_password, connection_integratedsecurity FROM CONNECTION", conn);

                adapter.SelectCommand = cmdConnection;
                SqlCeCommandBuilder cmd = new SqlCeCommandBuilder(adapter);
                adapter.Fill(sourceDataSet1);
                Array colName = new string[] 
                {
                    "connection_id",
                    "connection_db",
                    "connection_server",
                    "connection_username",
                    "connection_password",
                    "connection_integratedsecurity",
                };
                foreach (DataRow row in sourceDataSet1.Tables[0].Rows)
                {
                    var connection_id = row[colName.GetValue(0).ToString()] == null ? String.Empty : row[colName.GetValue(0).ToString()].ToString();
                    var connection_db = (row[colName.GetValue(1).ToString()]) == null ? String.Empty : row[colName.GetValue(1).ToString()].ToString();
                    var connection_server = (row[colName.GetValue(2).ToString()]) == null ? String.Empty : row[colName.GetValue(2).ToString()].ToString();
                    var connection_username = (row[colName.GetValue(3).ToString()]) == null ? String.Empty : row[colName.GetValue(3).ToString()].ToString();
                    var connection_password = (row[colName.GetValue(4).ToString()]) == null ? String.Empty : row[colName.GetValue(4).ToString()].ToString();
                }
                // The password column edits through repositoryItemTextEdit1 and the
                // integrated-security column through a check box editor.
                gridColPassword.ColumnEdit = this.repositoryItemTextEdit1;
                gridColIntegratedSecurity.ColumnEdit = this.repositoryItemCheckEdit1;

                // The grid reads a bound DataTable through its DefaultView, so this filter limits
                // the visible rows while the dataset keeps every report's connections. report_id
                // is an int, so the filter text is always a plain number comparison.
                sourceDataSet1.Tables[0].DefaultView.RowFilter = "report_id = " + report_id;
                gridConnections.DataSource = sourceDataSet1.Tables[0];
                // PostEditor saves any value still open in the grid's active editor into the bound
                // data.
                gridView1.PostEditor();
                conn.Close();
            }
            catch (Exception exc)
            {
                // The log and the dialog both get only the exception message.
                Logger.Error("getConnections: {0}", exc.Message.ToString());
                MessageBox.Show("getConnections: " + exc.Message);
            }
        }
    }
}
