/*
 * Builds the parameter-entry area of the settings form for one report. It reads every PARAMETER
 * row for the report from a SQL Server Compact database and turns each row into a titled
 * DevExpress layout group. The editor in each group depends on the row's type and on its
 * allow-custom and allow-multiple flags. All groups from one call share a single LayoutControl
 * inside one fixed-height panel, which is appended as a new row of tableLayoutPanel1. Multi-value
 * groups get their own tracking list, captured by their button handlers, and any failure is logged
 * and shown to the user.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using ZaldaRix;
using NLog;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Loads the parameters of report_id and appends one panel of editors for them. Nothing is
        /// cleared first, so calling it again for the same report appends a second panel rather
        /// than replacing the first.
        /// </summary>
        public void getParametersV3(int report_id)
        {
            try
            {
                // The connection string comes from the application settings. The query is
                // parameterized, so report_id is bound as a value and never spliced into the SQL
                // text.
                SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                // The ten columns read by name in the loop all come from this select list. A
                // column read by name but missing here would throw at the first row.
                SqlCeCommand cmd = new SqlCeCommand(@"SELECT parameter_id, parameter_type, parameter_value_type, parameter_name, parameter_value1, parameter_value2, parameter_optional, parameter_report_name, parameter_allow_multiple, parameter_allow_custom FROM PARAMETER WHERE report_id=@reportID", conn);
                cmd.Parameters.AddWithValue("@reportID", report_id);

                conn.Open();
                // The reader streams rows one at a time, and every editor group is built while it
                // is open. The connection therefore stays open for the whole layout build.
                SqlCeDataReader reader = cmd.ExecuteReader();

                //The panel that will hold the current row of controls.
                Panel thispnl = new Panel
                {
                    BackColor = Color.WhiteSmoke,
                    BorderStyle = BorderStyle.FixedSingle,
                    Width = 565
                };

                // Add a layout control to the panel.
                LayoutControl layout = new LayoutControl();
                // Filling the panel lets the layout control follow the panel's size, which matters
                // because the panel's height is set explicitly after all groups are added.
                layout.Dock = DockStyle.Fill;
                thispnl.Controls.Add(layout);

                // Defer our drawing of the layout until we bulk add our controls
                layout.BeginUpdate();
                // This removes the border around the parent control group
                layout.Root.GroupBordersVisible = false;

                // This inner try exists so the finally below always ends the deferred layout
                // update, even when reading a row or building a control throws. The exception
                // still reaches the outer catch.
                try
                {
                    string parameter_report_name;
                    // Each row becomes at most one group. A row adds nothing if its type is not
                    // DiscreteValue or its flags match none of the four branches, for example
                    // allow_custom "1" with allow_multiple empty. With zero rows the panel is
                    // still added, just empty.
                    while (reader.Read())
                    {
                        // If parameter_id fails to parse it stays 0, and that 0 is then used as
                        // the group Tag and for the default-value lookup.
                        int.TryParse(reader["parameter_id"].ToString(), out int parameter_id);
                        string parameter_type = reader["parameter_type"].ToString();
                        string parameter_value_type = reader["parameter_value_type"].ToString();
                        string name = reader["parameter_name"].ToString();
                        string parameter_value1 = reader["parameter_value1"].ToString();
                        string parameter_value2 = reader["parameter_value2"].ToString();
                        string parameter_optional = reader["parameter_optional"].ToString();
                        string parameter_is_required = parameter_optional == "1" ? "Yes" : "No";
                        // Only a stored parameter_optional of "1" counts as optional; "0", empty
                        // or anything else is shown as REQUIRED. For example, "1" with the name
                        // Region gives the group title "OPTIONAL | Region".
                        string parameter_required_text = parameter_optional == "1" ? "OPTIONAL" : "REQUIRED";
                        parameter_report_name = reader["parameter_report_name"].ToString();
                        string parameter_allow_multiple = reader["parameter_allow_multiple"].ToString();
                        string parameter_allow_custom = reader["parameter_allow_custom"].ToString();

                        //This label contains the parameter id.
                        Label lblParamId = new Label
                        {
                            Name = "panelID",
                            Text = parameter_id.ToString(),
                            AutoSize = true,
                            Location = new Point(200, 5),
                            Visible = true
                        };

                        //We need to know what control type to add to the layout.
                        // Is this a discrete value, allow custom value, not allow multiples
                        if ((parameter_type == "DiscreteValue" && parameter_allow_custom == "1" && parameter_allow_multiple == "0") ||
                            (parameter_type == "DiscreteValue" && string.IsNullOrWhiteSpace(parameter_allow_custom)))
                        {
                            // The single-value editor covers discrete parameters that accept a
                            // typed value but only one value. It is also used whenever
                            // allow_custom is empty, whatever allow_multiple holds, so
                            // allow_custom "" with allow_multiple "1" lands here and not in a
                            // list-box branch.
                            LayoutControlGroup layoutGroup1 = new LayoutControlGroup();
                            layoutGroup1.Name = "Group-DSCA"; // DSCA means DiscreteValue, Single and Allow Custom
                            layoutGroup1.Text = parameter_required_text + " | " + name;
                            // The Tag carries parameter_id and is what ties the group back to its
                            // PARAMETER row. The Name only tells the four editor kinds apart, so
                            // it repeats across groups of the same kind.
                            layoutGroup1.Tag = parameter_id;

                            // AddItem creates the item inside the group; assigning Control is what
                            // puts the editor in it, with its caption shown above.
                            LayoutControlItem item1 = layoutGroup1.AddItem();
                            ButtonEdit buttonEdit = new ButtonEdit();
                            buttonEdit.Name = "ButtonEdit1";
                            item1.Control = buttonEdit;
                            item1.Text = "Enter a value";
                            item1.TextLocation = Locations.Top;

                            // The ButtonEdit's built-in first button becomes an image button, and
                            // a second image button is added at index 1. Both raise the same
                            // ButtonClick event, whose arguments carry the button that was
                            // pressed.
                            buttonEdit.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                            buttonEdit.Properties.Buttons[0].Image = Properties.Resources.date_sm_1;

                            buttonEdit.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph));
                            buttonEdit.Properties.Buttons[1].Image = Properties.Resources.batch_sm_1;

                            buttonEdit.Properties.ButtonClick += ButtonEdit_Click;

                            //Adding drag and drop
                            buttonEdit.AllowDrop = true;
                            // Every single-value group uses the same DragEnter and DragDrop
                            // handlers. AllowDrop must be true above, or neither event fires.
                            buttonEdit.DragEnter += cbParamA_DragEnter;
                            buttonEdit.DragDrop += cbParamA_DragDrop;

                            layout.Root.Add(layoutGroup1);
                            // The stored first value becomes the current text; an empty column
                            // leaves the editor empty.
                            buttonEdit.Text = parameter_value1;
                        }

                        // Discrete parameters that forbid custom values and allow only one value
                        // get a drop-down limited to the default values.
                        if ((parameter_type == "DiscreteValue" && parameter_allow_custom == "0" && parameter_allow_multiple == "0"))
                        {
                            LayoutControlGroup layoutGroup1 = new LayoutControlGroup();
                            layoutGroup1.Name = "Group-DSCNA"; // DSCNA means DiscreteValue and Not allow custom
                            layoutGroup1.Text = parameter_required_text + " | " + name;
                            layoutGroup1.Tag = parameter_id;

                            LayoutControlItem item1 = layoutGroup1.AddItem();
                            ComboBox cb = new ComboBox();
                            cb.Name = "ComboBox1";
                            item1.Control = cb;
                            item1.Text = "Select a value";
                            item1.TextLocation = Locations.Top;

                            //Get the values from getDefaultParameterValues
                            var ds = getDefaultParameterValues(parameter_id);
                            var bindingSource1 = new BindingSource
                            {
                                DataSource = ds
                            };

                            // The combo box is bound straight to the data source, not to the
                            // BindingSource itself, so its items are exactly what
                            // getDefaultParameterValues returned.
                            cb.DataSource = bindingSource1.DataSource;
                            // DropDownList style stops typing, and that is how the no-custom-value
                            // rule is kept for this kind.
                            cb.DropDownStyle = ComboBoxStyle.DropDownList;

                            if (!string.IsNullOrWhiteSpace(parameter_value1))
                            {
                                // FindString does a case-insensitive prefix match and returns the
                                // first hit, or -1, which leaves nothing selected. For example, a
                                // stored "North" selects "Northeast" if that item comes before
                                // "North" in the list. With an empty stored value, the binding's
                                // own default selection stays.
                                cb.SelectedIndex = cb.FindString(parameter_value1);
                            }

                            layout.Root.Add(layoutGroup1);
                        }

                        //Is it allowing multiple and allow custom
                        if ((parameter_type == "DiscreteValue" && parameter_allow_custom == "1" && parameter_allow_multiple == "1"))
                        {
                            // Each multi-value group gets its own tracking list. The button
                            // lambdas below capture this instance, so the actions of one group
                            // never reach another group's list.
                            List<SelectedListBoxData> SelectedListTracking = new List<SelectedListBoxData>();

                            LayoutControlGroup layoutGroup1 = new LayoutControlGroup();
                            layoutGroup1.Name = "Group-DMCA"; // DMCA means DiscreteValue and Multiple Allow Custom
                            layoutGroup1.Text = parameter_required_text + " | " + name;
                            layoutGroup1.Tag = parameter_id;

                            // Table mode lets items be placed by row and column index rather than
                            // by position.
                            layoutGroup1.LayoutMode = LayoutMode.Table;

                            // Two rows and one column are added here, yet the indexing below
                            // reaches rows 0 to 3 and columns 0 to 2. So the group must already
                            // start with two rows and two columns, and adding or removing a
                            // definition shifts every index used afterwards.
                            RowDefinition layoutRow1 = new RowDefinition(layoutGroup1, 50, SizeType.Percent);
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions.Add(layoutRow1);

                            RowDefinition layoutRow2 = new RowDefinition(layoutGroup1, 10, SizeType.Percent);
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions.Add(layoutRow2);

                            ColumnDefinition layoutColumn1 = new ColumnDefinition(layoutGroup1, 40, SizeType.Percent);
                            layoutGroup1.OptionsTableLayoutGroup.ColumnDefinitions.Add(layoutColumn1);

                            // Columns 0 and 2 hold the two list boxes at the same width, and the
                            // middle column sizes itself to the narrow arrow buttons.
                            layoutGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].Width = 45;
                            layoutGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.AutoSize;
                            layoutGroup1.OptionsTableLayoutGroup.ColumnDefinitions[2].Width = 45;

                            // Rows 0 and 1 share the height where the available list sits beside
                            // the stacked > and >> buttons. Rows 2 and 3 size themselves to the
                            // custom-value editor and the Remove button.
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions[0].SizeType = SizeType.Percent;
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions[0].Height = 40;
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Percent;
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions[1].Height = 40;
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions[2].SizeType = SizeType.AutoSize;
                            layoutGroup1.OptionsTableLayoutGroup.RowDefinitions[3].SizeType = SizeType.AutoSize;

                            // The available list spans rows 0 and 1 of column 0, level with the >
                            // and >> buttons in column 1.
                            LayoutControlItem listleft = layoutGroup1.AddItem();
                            ListBox lbleft = new ListBox();
                            lbleft.Name = "lbAvailable";
                            listleft.Control = lbleft;
                            listleft.Text = "Available Values";
                            listleft.TextLocation = Locations.Top;

                            var ds = getDefaultParameterValues(parameter_id);
                            // Items are copied in rather than bound, so the Items collection stays
                            // editable. A bound ListBox's Items cannot be changed directly.
                            lbleft.Items.AddRange(ds.ToArray());
                            listleft.OptionsTableLayoutItem.ColumnIndex = 0;
                            listleft.OptionsTableLayoutItem.RowIndex = 0;
                            listleft.OptionsTableLayoutItem.RowSpan = 2;

                            LayoutControlItem one = layoutGroup1.AddItem();
                            one.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom; //Need to take control of PC for this to work.
                            Button btnAddOne = new Button();
                            btnAddOne.Name = "ButtonAddOne";
                            btnAddOne.Text = ">";
                            // The lambda adapts the standard Click signature to a handler that
                            // also receives this group's tracking list.
                            btnAddOne.Click += (sender, e) => btnAddOne_Click(sender, e, SelectedListTracking);
                            one.Control = btnAddOne;
                            // Equal minimum and maximum sizes pin the button at 30 by 20 pixels,
                            // so the table cannot stretch it.
                            one.ControlMaxSize = new Size(30, 20);
                            one.ControlMinSize = new Size(30, 20);
                            // Bottom alignment pushes > to the lower edge of row 0, so it sits
                            // just above >> in row 1.
                            one.ContentVertAlignment = DevExpress.Utils.VertAlignment.Bottom;
                            one.OptionsTableLayoutItem.ColumnIndex = 1;
                            one.OptionsTableLayoutItem.RowIndex = 0;

                            LayoutControlItem all = layoutGroup1.AddItem();
                            all.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom; //Need to take control of PC for this to work.
                            Button btnAddAll = new Button();
                            btnAddAll.Name = "ButtonAddAll";
                            btnAddAll.Text = ">>";
                            btnAddAll.Click += (sender, e) => btnAddAll_Click(sender, e, SelectedListTracking);
                            all.Control = btnAddAll;
                            all.ControlMaxSize = new Size(30, 20);
                            all.ControlMinSize = new Size(30, 20);
                            all.OptionsTableLayoutItem.ColumnIndex = 1;
                            all.OptionsTableLayoutItem.RowIndex = 1;

                            LayoutControlItem listright = layoutGroup1.AddItem();
                            ListBox lbright = new ListBox();
                            lbright.Name = "lbSelected";
                            listright.Control = lbright;
                            listright.Text = "Selected Values";
                            listright.TextLocation = Locations.Top;
                            listright.OptionsTableLayoutItem.ColumnIndex = 2;
                            listright.OptionsTableLayoutItem.RowIndex = 0;
                            // The selected list spans rows 0 to 2 of column 2, which leaves row 3
                            // below it for the Remove button.
                            listright.OptionsTableLayoutItem.RowSpan = 3;

                            LayoutControlItem customvalue = layoutGroup1.AddItem();
                            // This typed-value editor and the > beside it in row 2 are the only
                            // parts this group has that the no-custom multi-value group lacks.
                            TextEdit inputbox = new TextEdit();
                            inputbox.Name = "TextEdit1";
                            customvalue.Control = inputbox;
                            customvalue.Text = "Enter a value";
                            customvalue.TextLocation = Locations.Top;
                            customvalue.OptionsTableLayoutItem.ColumnIndex = 0;
                            customvalue.OptionsTableLayoutItem.RowIndex = 2;

                            LayoutControlItem btnAddCustom = layoutGroup1.AddItem();
                            btnAddCustom.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom; //Need to take control of PC for this to work.
                            Button btnAddOneCustom = new Button();
                            btnAddOneCustom.Name = "btnAddOneCustom";
                            btnAddOneCustom.Text = ">";
                            // The custom > gets the same tracking list as the other buttons, so
                            // typed values join the same selection as chosen defaults.
                            btnAddOneCustom.Click += (sender, e) => btnAddOneCustom_Click(sender, e, SelectedListTracking);
                            btnAddCustom.Control = btnAddOneCustom;
                            btnAddCustom.ControlMaxSize = new Size(30, 20);
                            btnAddCustom.ControlMinSize = new Size(30, 20);
                            btnAddCustom.ContentVertAlignment = DevExpress.Utils.VertAlignment.Bottom;
                            btnAddCustom.OptionsTableLayoutItem.ColumnIndex = 1;
                            btnAddCustom.OptionsTableLayoutItem.RowIndex = 2;

                            LayoutControlItem btnRemove = layoutGroup1.AddItem();
                            btnRemove.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom; //Need to take control of PC for this to work.
                            Button btnRemoveOne = new Button();
                            btnRemoveOne.Name = "ButtonRemove";
                            btnRemoveOne.Text = "Remove";
                            btnRemoveOne.Click += (sender, e) => btnRemoveOne_Click(sender, e, SelectedListTracking);
                            btnRemove.Control = btnRemoveOne;
                            // Remove is wider, at 80 by 20, and top-aligned so it sits directly
                            // under the selected list.
                            btnRemove.ControlMaxSize = new Size(80, 20);
                            btnRemove.ControlMinSize = new Size(80, 20);
                            btnRemove.ContentVertAlignment = DevExpress.Utils.VertAlignment.Top;
                            btnRemove.OptionsTableLayoutItem.ColumnIndex = 2;
                            btnRemove.OptionsTableLayoutItem.RowIndex = 3;

                            layout.Root.Add(layoutGroup1);
                        }

                        //Is it allowing multiple and also not allow custom
                        if ((parameter_type == "DiscreteValue" && parameter_allow_custom == "0" && parameter_allow_multiple == "1"))
                        {
                            // This branch repeats the layout above without the custom-value editor
                            // and its button. A change to the shared parts usually has to be made
                            // in both branches.
                            List<SelectedListBoxData> SelectedListTracking = new List<SelectedListBoxData>();

                            LayoutControlGroup layoutGroup2 = new LayoutControlGroup();
                            layoutGroup2.Name = "Group-DMCNA"; // DMCNA means DiscreteValue and Multiple Not Allow Custom
                            layoutGroup2.Text = parameter_required_text + " | " + name;
                            layoutGroup2.Tag = parameter_id;

                            layoutGroup2.LayoutMode = LayoutMode.Table;

                            RowDefinition layoutRow1 = new RowDefinition(layoutGroup2, 50, SizeType.Percent);
                            layoutGroup2.OptionsTableLayoutGroup.RowDefinitions.Add(layoutRow1);

                            RowDefinition layoutRow2 = new RowDefinition(layoutGroup2, 10, SizeType.Percent);
                            layoutGroup2.OptionsTableLayoutGroup.RowDefinitions.Add(layoutRow2);

                            ColumnDefinition layoutColumn1 = new ColumnDefinition(layoutGroup2, 40, SizeType.Percent);
                            layoutGroup2.OptionsTableLayoutGroup.ColumnDefinitions.Add(layoutColumn1);

                            layoutGroup2.OptionsTableLayoutGroup.ColumnDefinitions[0].Width = 45;
                            layoutGroup2.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.AutoSize;
                            layoutGroup2.OptionsTableLayoutGroup.ColumnDefinitions[2].Width = 45;

                            layoutGroup2.OptionsTableLayoutGroup.RowDefinitions[0].SizeType = SizeType.Percent;
                            layoutGroup2.OptionsTableLayoutGroup.RowDefinitions[0].Height = 40;
                            layoutGroup2.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Percent;
                            layoutGroup2.OptionsTableLayoutGroup.RowDefinitions[1].Height = 40;
                            layoutGroup2.OptionsTableLayoutGroup.RowDefinitions[2].SizeType = SizeType.AutoSize;

                            LayoutControlItem listleft = layoutGroup2.AddItem();
                            ListBox lbleft = new ListBox();
                            lbleft.Name = "lbAvailable";
                            listleft.Control = lbleft;
                            listleft.Text = "Available Values";
                            listleft.TextLocation = Locations.Top;

                            // Defaults fill only the available list. The selected list starts
                            // empty every time the group is built, and the stored parameter values
                            // are not read by either multi-value branch.
                            var ds = getDefaultParameterValues(parameter_id);
                            lbleft.Items.AddRange(ds.ToArray());
                            listleft.OptionsTableLayoutItem.ColumnIndex = 0;
                            listleft.OptionsTableLayoutItem.RowIndex = 0;
                            listleft.OptionsTableLayoutItem.RowSpan = 2;

                            LayoutControlItem one = layoutGroup2.AddItem();
                            one.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom; //Need to take control of PC for this to work.
                            Button btnAddOne = new Button();
                            btnAddOne.Name = "ButtonAddOne";
                            btnAddOne.Text = ">";
                            btnAddOne.Click += (sender, e) => btnAddOne_Click(sender, e, SelectedListTracking);
                            one.Control = btnAddOne;
                            one.ControlMaxSize = new Size(30, 20);
                            one.ControlMinSize = new Size(30, 20);
                            one.ContentVertAlignment = DevExpress.Utils.VertAlignment.Bottom;
                            one.OptionsTableLayoutItem.ColumnIndex = 1;
                            one.OptionsTableLayoutItem.RowIndex = 0;

                            LayoutControlItem all = layoutGroup2.AddItem();
                            all.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom; //Need to take control of PC for this to work.
                            Button btnAddAll = new Button();
                            btnAddAll.Name = "ButtonAddAll";
                            btnAddAll.Text = ">>";
                            btnAddAll.Click += (sender, e) => btnAddAll_Click(sender, e, SelectedListTracking);
                            all.Control = btnAddAll;
                            all.ControlMaxSize = new Size(30, 20);
                            all.ControlMinSize = new Size(30, 20);
                            all.OptionsTableLayoutItem.ColumnIndex = 1;
                            all.OptionsTableLayoutItem.RowIndex = 1;

                            LayoutControlItem listright = layoutGroup2.AddItem();
                            ListBox lbright = new ListBox();
                            lbright.Name = "lbSelected";
                            listright.Control = lbright;
                            listright.Text = "Selected Values";
                            listright.TextLocation = Locations.Top;
                            listright.OptionsTableLayoutItem.ColumnIndex = 2;
                            listright.OptionsTableLayoutItem.RowIndex = 0;
                            // As in the custom-value group, the selected list spans rows 0 to 2
                            // and Remove goes in row 3.
                            listright.OptionsTableLayoutItem.RowSpan = 3;

                            LayoutControlItem btnRemove = layoutGroup2.AddItem();
                            btnRemove.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom; //Need to take control of PC for this to work.
                            Button btnRemoveOne = new Button();
                            btnRemoveOne.Name = "ButtonRemove";
                            btnRemoveOne.Text = "Remove";
                            // Remove receives the same tracking list as this group's add buttons.
                            btnRemoveOne.Click += (sender, e) => btnRemoveOne_Click(sender, e, SelectedListTracking);
                            btnRemove.Control = btnRemoveOne;
                            btnRemove.ControlMaxSize = new Size(80, 20);
                            btnRemove.ControlMinSize = new Size(80, 20);
                            btnRemove.ContentVertAlignment = DevExpress.Utils.VertAlignment.Top;
                            btnRemove.OptionsTableLayoutItem.ColumnIndex = 2;
                            btnRemove.OptionsTableLayoutItem.RowIndex = 3;

                            layout.Root.Add(layoutGroup2);
                        }
                    }

                    //Since the panel is span 2 rows in a table, we'll need to manually assign the height
                    thispnl.Height = 400;
                    // The panel is added after the loop, so one panel holds every group of this
                    // report. RowCount grows by one to make room for it.
                    tableLayoutPanel1.Controls.Add(thispnl);
                    tableLayoutPanel1.RowCount += 1;
                }
                finally
                {
                    //After bulk adding the controls, we'll fit the controls to the panel
                    layout.BestFit();
                    // BestFit runs before EndUpdate so sizes are worked out once over all groups.
                    // Because EndUpdate sits in the finally, the layout is redrawn even after a
                    // partial build.
                    layout.EndUpdate();
                }

                // This line is reached only after every row has been read and the panel added.
                conn.Close();
            }
            catch (Exception er)
            {
                // Any failure in connecting, reading or building ends the method here. The error
                // text is logged with the method name and shown in a message box, and nothing is
                // rethrown.
                Logger.Error("getParametersV3: {0}", er.Message.ToString());
                MessageBox.Show(er.Message.ToString());
            }
        }
    }
}
