/*
 * Loads one report's saved schedule and data-source settings from the local SQL Server Compact
 * database into this settings form. It also turns dropped field names into placeholder tokens in
 * the parameter and export controls, and reads a parameter's default values. getSchedule reads a
 * REPORT row, selects list box items that match the stored comma-separated schedule fields, and
 * sets three checkboxes from integer flags. getData binds the DSN combo to the ODBC sources first,
 * then picks the saved one by its text and lists the report's DATA_FIELD names in three tree
 * views. Both loaders log and swallow exceptions, so a failed load leaves the controls partly
 * filled.
 */
using DevExpress.XtraEditors.Controls;
using NLog;
using Quartz;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Shows the sender's text in a message box; the cast requires the sender to be a ComboBox,
        /// or it throws InvalidCastException.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            var myCombo = (ComboBox) sender;
            MessageBox.Show(myCombo.Text);
        }

        /// <summary>
        /// Copies the stored schedule for report_id into the form's text boxes, the five schedule
        /// list boxes and the export and suppress checkboxes. If no row matches, the loop body
        /// never runs and the controls keep their current values and selections.
        /// </summary>
        public void getSchedule(int report_id)
        {
            try
            {
                SqlCeConnection cn = new SqlCeConnection();
                cn.ConnectionString = Properties.Settings.Default.ConnectionString;

                // TOP (1) limits the result to one row, so the loop body runs at most once.
                SqlCeCommand cmd = new SqlCeCommand("SELECT TOP (1) report_name, report_description, report_source_file, report_allow_export, report_cron_format, report_last_run, report_export_minute, report_export_hour, report_export_dayofmonth, report_export_month, report_export_dayofweek, md5filehash, report_suppress_blank_file, report_suppress_blank_email FROM REPORT WHERE report_id=@reportID", cn);
                cmd.Parameters.AddWithValue("@reportID", report_id);

                cn.Open();
                SqlCeDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    txtSourceReport.Text = reader["report_source_file"].ToString();
                    txtReportName.Text = reader["report_name"].ToString();
                    txtReportDescription.Text = reader["report_description"].ToString();
                    txtCronFormat.Text = reader["report_cron_format"].ToString();
                    lblLastExport.Text = reader["report_last_run"].ToString();

                    // TryParse writes 0 into the form's reportAllowExport field when the column is
                    // empty or not a number, which later leaves cbAllowExport unchecked.
                    Int32.TryParse(reader["report_allow_export"].ToString(), out reportAllowExport);

                    // Each schedule column holds comma-separated values, e.g. "0,15,30" splits
                    // into "0", "15" and "30". An empty column gives one empty string, which
                    // matches only an item whose Value prints as empty.
                    string[] selectedMinutes = reader["report_export_minute"].ToString().Split(',');
                    string[] selectedHours = reader["report_export_hour"].ToString().Split(',');
                    string[] selectedDaysOfMonth = reader["report_export_dayofmonth"].ToString().Split(',');
                    string[] selectedMonths = reader["report_export_month"].ToString().Split(',');
                    string[] selectedDaysOfWeek = reader["report_export_dayofweek"].ToString().Split(',');

                    Int32.TryParse(reader["report_suppress_blank_file"].ToString(), out reportSuppressBlankFile);
                    Int32.TryParse(reader["report_suppress_blank_email"].ToString(), out reportSuppressBlankEmail);

                    //Minutes
                    int index = 0;
                    // Matching item positions are collected in one pass and then selected in a
                    // second pass, after ClearSelected has removed the previous report's
                    // selection.
                    List<int> fieldIndexesMinutes = new List<int>();

                    lbMinute.ClearSelected();
                    foreach (var item in lbMinute.Items)
                    {
                        // Every item must be a ListData. For any other item, lbItem is null, so
                        // reading Value throws, and the outer catch ends the load before the
                        // remaining lists and checkboxes are set.
                        var lbItem = item as ListData;

                        // The match is an exact string comparison, e.g. an item with Value 15
                        // matches the "15" in "0,15,30". A stored " 15" with a leading space would
                        // not match.
                        if (selectedMinutes.Contains(lbItem.Value.ToString()))
                        {
                            fieldIndexesMinutes.Add(index);
                        }

                        index++;
                    }

                    foreach (var fieldIndex in fieldIndexesMinutes)
                    {
                        lbMinute.SetSelected(fieldIndex, true);
                    }

                    //Hours
                    int indexHour = 0;
                    // The hour, day-of-month, month and day-of-week blocks below repeat the minute
                    // logic against their own stored column and list box.
                    List<int> fieldIndexesHour = new List<int>();

                    lbHour.ClearSelected();
                    foreach (var item in lbHour.Items)
                    {
                        var lbItem = item as ListData;

                        if (selectedHours.Contains(lbItem.Value.ToString()))
                        {
                            fieldIndexesHour.Add(indexHour);
                        }

                        indexHour++;
                    }

                    foreach (var fieldIndex in fieldIndexesHour)
                    {
                        lbHour.SetSelected(fieldIndex, true);
                    }

                    //Days of month
                    int indexDayOfMonth = 0;
                    List<int> fieldIndexesDayOfMonth = new List<int>();

                    lbDayofMonth.ClearSelected();
                    foreach (var item in lbDayofMonth.Items)
                    {
                        var lbItem = item as ListData;

                        if (selectedDaysOfMonth.Contains(lbItem.Value.ToString()))
                        {
                            fieldIndexesDayOfMonth.Add(indexDayOfMonth);
                        }

                        indexDayOfMonth++;
                    }

                    foreach (var fieldIndex in fieldIndexesDayOfMonth)
                    {
                        lbDayofMonth.SetSelected(fieldIndex, true);
                    }

                    //Months
                    int indexMonth = 0;
                    List<int> fieldIndexesMonth = new List<int>();

                    lbMonth.ClearSelected();
                    foreach (var item in lbMonth.Items)
                    {
                        var lbItem = item as ListData;

                        if (selectedMonths.Contains(lbItem.Value.ToString()))
                        {
                            fieldIndexesMonth.Add(indexMonth);
                        }

                        indexMonth++;
                    }

                    foreach (var fieldIndex in fieldIndexesMonth)
                    {
                        lbMonth.SetSelected(fieldIndex, true);
                    }

                    //Days of week
                    int indexDayOfWeek = 0;
                    List<int> fieldIndexesDayOfWeek = new List<int>();

                    lbDayofWeek.ClearSelected();
                    foreach (var item in lbDayofWeek.Items)
                    {
                        var lbItem = item as ListData;

                        if (selectedDaysOfWeek.Contains(lbItem.Value.ToString()))
                        {
                            fieldIndexesDayOfWeek.Add(indexDayOfWeek);
                        }

                        indexDayOfWeek++;
                    }

                    foreach (var fieldIndex in fieldIndexesDayOfWeek)
                    {
                        lbDayofWeek.SetSelected(fieldIndex, true);
                    }

                    // Only the value 1 checks the box; 0, any other number or an unparsable value
                    // leaves it unchecked. The two suppress flags below follow the same rule.
                    if (reportAllowExport == 1)
                    {
                        cbAllowExport.Checked = true;
                    }
                    else
                    {
                        cbAllowExport.Checked = false;
                    }

                    if (reportSuppressBlankFile == 1)
                    {
                        cbSuppressFiles.Checked = true;
                    }
                    else
                    {
                        cbSuppressFiles.Checked = false;
                    }

                    if (reportSuppressBlankEmail == 1)
                    {
                        cbSuppressMail.Checked = true;
                    }
                    else
                    {
                        cbSuppressMail.Checked = false;
                    }
                    if (File.Exists(reader["report_source_file"].ToString()))
                    {
                        string sourceReportHash = reader["md5filehash"].ToString();
                        string headReportHash = CalculateMD5(reader["report_source_file"].ToString());
                    }
                }
                cn.Close();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the form stays as far as the load got.
                Logger.Error("getSchedule: {0}", ex.Message.ToString());
            }
        }


        /// <summary>
        /// Fills the DSN combo with the available ODBC sources and then loads the report's saved
        /// DSN, credentials, query and field names. Any exception is logged and swallowed.
        /// </summary>
        public void getData(int report_id)
        {
            try
            {
                dataodbc DSN = new dataodbc();

                // The combo must be bound before the saved row is read, because FindStringExact
                // below searches these bound display strings (myServerName).
                cbDSN.DataSource = DSN.ListODBCsources();
                cbDSN.DisplayMember = "myServerName";
                cbDSN.ValueMember = "myDriverName";

                SqlCeConnection cn = new SqlCeConnection();
                cn.ConnectionString = Properties.Settings.Default.ConnectionString;

                // TOP (1) means at most one DATA row is applied, and the field names are loaded
                // only inside that row's loop.
                SqlCeCommand cmd = new SqlCeCommand("SELECT TOP (1) data_id, data_dsn_groupname, data_dsn_datasource, data_dsn_username, data_dsn_password, data_dsn_query FROM DATA WHERE report_id=@reportID", cn);
                cmd.Parameters.AddWithValue("@reportID", report_id);

                SqlCeCommand cmd2 = new SqlCeCommand("SELECT data_field_name FROM DATA_FIELD WHERE report_id=@reportID", cn);
                cmd2.Parameters.AddWithValue("@reportID", report_id);

                cn.Open();
                SqlCeDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    int data_id;
                    Int32.TryParse(reader["data_id"].ToString(), out data_id);

                    string data_dsn_groupname = reader["data_dsn_groupname"].ToString();
                    string data_dsn_datasource = reader["data_dsn_datasource"].ToString();
                    string data_dsn_username = reader["data_dsn_username"].ToString();
                    string data_dsn_password = reader["data_dsn_password"].ToString();
                    string data_dsn_query = reader["data_dsn_query"].ToString();

                    // FindStringExact returns -1 when the saved datasource is not among the
                    // current ODBC sources, and setting SelectedIndex to -1 leaves no DSN
                    // selected.
                    cbDSN.SelectedIndex = cbDSN.FindStringExact(data_dsn_datasource);
                    txtUsername.Text = data_dsn_username;
                    txtPassword.Text = data_dsn_password;
                    txtSQL.Text = data_dsn_query;

                    // cmd2 runs on the same connection while the first reader is still open.
                    SqlCeDataReader reader2 = cmd2.ExecuteReader();
                    while (reader2.Read())
                    {
                        string data_field_name = reader2["data_field_name"].ToString();

                        // Each tree view must already have a root node keyed "Node0". Without it,
                        // Nodes["Node0"] is null and the add throws into the catch. Existing
                        // children are not cleared here, so each call appends the names again.
                        tvDataFields.Nodes["Node0"].Nodes.Add(data_field_name);
                        tvDataFieldsP.Nodes["Node0"].Nodes.Add(data_field_name);
                        tvDataFieldsE.Nodes["Node0"].Nodes.Add(data_field_name);
                    }

                    tvDataFields.Nodes["Node0"].Expand();
                    tvDataFieldsP.Nodes["Node0"].Expand();
                    tvDataFieldsE.Nodes["Node0"].Expand();
                }

                cn.Close();

            }
            catch (Exception ex)
            {
                Logger.Error("getData: {0}", ex.Message.ToString());
            }
        }

        // Dragging/dropping in combo boxes

        private void cbParamA_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts any drag as a copy; non-string data is filtered out in the DragDrop handler.
            e.Effect = DragDropEffects.Copy;
        }

        private void cbParamA_DragDrop(object sender, DragEventArgs e)
        {
            var myCombo = (ComboBox)sender;

            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                // Wraps the dropped text as a data token, e.g. dropping "CustomerID" gives
                // "[d:CustomerID]".
                string s = "[d:" + (string)(e.Data.GetData(DataFormats.StringFormat)) + "]";

                // The data source must be removed before Items.Add, because a ComboBox throws when
                // its Items are changed while DataSource is set. This also discards any bound
                // list.
                myCombo.DataSource = null;
                myCombo.Text = s;

                // Each drop adds the token as a new item, so dropping the same field twice adds it
                // twice.
                myCombo.Items.Add(s);
            }
        }

        private void cbParamB_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Same behaviour as cbParamA_DragDrop: the dropped string becomes a "[d:...]" token, and
        /// the combo is unbound and given the token as text and a new item.
        /// </summary>
        private void cbParamB_DragDrop(object sender, DragEventArgs e)
        {
            var myCombo = (ComboBox)sender;

            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                string s = "[d:" + (string)(e.Data.GetData(DataFormats.StringFormat)) + "]";

                myCombo.DataSource = null;
                myCombo.Text = s;

                myCombo.Items.Add(s);
            }
        }

        // Dragging/dropping in text boxes

        private void txtExportFilename_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void txtExportFilename_DragDrop(object sender, DragEventArgs e)
        {
            var myTxt = (TextBox)sender;

            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                // Text boxes use a hyphen form of the token, e.g. dropping "Region" gives
                // "[d-Region]".
                string s = "[d-" + (string)(e.Data.GetData(DataFormats.StringFormat)) + "]";
                // The token is appended, so it can be combined with typed text, e.g. "Sales_"
                // becomes "Sales_[d-Region]".
                myTxt.Text += s;
            }
        } 

        private void txtPDFPassword_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void txtPDFPassword_DragDrop(object sender, DragEventArgs e)
        {
            var myTxt = (TextBox)sender;

            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                // Appends a "[d-...]" token to the existing password text, as the export filename
                // box does.
                string s = "[d-" + (string)(e.Data.GetData(DataFormats.StringFormat)) + "]";
                myTxt.Text += s;
            }
        }

        private void txtPDFUserPassword_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void txtPDFUserPassword_DragDrop(object sender, DragEventArgs e)
        {
            var myTxt = (TextBox)sender;

            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                // Appends a "[d-...]" token to the existing user password text, as the export
                // filename box does.
                string s = "[d-" + (string)(e.Data.GetData(DataFormats.StringFormat)) + "]";
                myTxt.Text += s;
            }
        }
        private void txtExportDirectory_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void txtExportDirectory_DragDrop(object sender, DragEventArgs e)
        {
            var myTxt = (TextBox)sender;

            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                string s = "[d-" + (string)(e.Data.GetData(DataFormats.StringFormat)) + "]";
                // Unlike the other text boxes, the directory box's whole text is replaced, so it
                // holds at most one token.
                myTxt.Text = s;
            }
        }

        /// <summary>
        /// Returns the parameter_default_value of every PARAMETER_DEFAULT row for parameter_id, in
        /// reader order. The query has no ORDER BY, so the database decides that order. No rows
        /// gives an empty list. On an exception the method shows a message box and returns null, so
        /// callers must handle null separately from an empty list.
        /// </summary>
        public static List<string> getDefaultParameterValues(int parameter_id)
        {
            try
            {
                List<string> myParameterDefaults = new List<string>();

                SqlCeConnection cn = new SqlCeConnection();
                cn.ConnectionString = Properties.Settings.Default.ConnectionString;

                SqlCeCommand cmd = new SqlCeCommand("SELECT parameter_id, report_id, parameter_default_value, parameter_default_batch FROM PARAMETER_DEFAULT WHERE parameter_id=@parameterID", cn);
                cmd.Parameters.AddWithValue("@parameterID", parameter_id);

                cn.Open();
                SqlCeDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    int report_id;
                    Int32.TryParse(reader["report_id"].ToString(), out report_id);

                    string parameter_default_value = reader["parameter_default_value"].ToString();
                    string parameter_default_batch = reader["parameter_default_batch"].ToString();

                    // Only the value is collected; the other columns read for each row are not
                    // returned.
                    myParameterDefaults.Add(parameter_default_value);
                }
                cn.Close();

                return myParameterDefaults;
            }
            catch (Exception ex)
            {
                MessageBox.Show("getDefaultParameterValues: " + ex.Message.ToString());

                return null;
            }
        }
    }
}
