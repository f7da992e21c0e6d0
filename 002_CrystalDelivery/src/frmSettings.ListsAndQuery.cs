/*
 * Builds the scheduling, batch-value and query-builder parts of the settings form. Five list boxes
 * get cron field choices; batch values for the parent form's selected report are kept in the
 * PARAMETER_DEFAULT table of a SQL Server Compact database. The query path runs in order:
 * btnConnect_Click opens the shared ODBC Connection and lists tables, cbTable_SelectedIndexChanged
 * lists that table's columns, and btnAdd_Click and btnRemove_Click edit SqlExpressions. After each
 * edit, updateQuery recompiles txtSQL with SqlKata. btnRun_Click runs txtSQL on the same
 * Connection, previews the rows and lists the result columns in three trees, from which columns
 * are dragged into the parameter grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;
using System.Data.SqlServerCe;
using Microsoft.Win32;
using CrystalDelivery.Properties;
using System.Management;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Security.Cryptography;
using System.Net.Mail;
using SqlKata;
using SqlKata.Compilers;
using System.Security.Policy;
using NLog;
using CronExpressionDescriptor;

namespace CrystalDelivery
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Each list pairs a cron field value with display text, with the "*" wildcard first, so
        /// index 0 always means "every". DisplayMember and ValueMember are set before DataSource,
        /// so the box shows Text while SelectedValue returns Value. Minutes run 0 to 59, hours 0 to
        /// 23, days of month 1 to 31 and months 1 to 12, while days of week use three-letter names.
        /// </summary>
        public void populateListBoxes()
        {
            //load values, days, months, hours into list boxes for cron creation
            List<ListData> cronMinute = new List<ListData>();
            // The wildcard row reads "Every Minute" but puts "*" into the minute field of the
            // expression.
            cronMinute.Add(new ListData { Value = @"*", Text = @"Every Minute" });
            cronMinute.Add(new ListData { Value = @"0", Text = @"0" });
            cronMinute.Add(new ListData { Value = @"1", Text = @"1" });
            cronMinute.Add(new ListData { Value = @"2", Text = @"2" });
            cronMinute.Add(new ListData { Value = @"3", Text = @"3" });
            cronMinute.Add(new ListData { Value = @"4", Text = @"4" });
            cronMinute.Add(new ListData { Value = @"5", Text = @"5" });
            cronMinute.Add(new ListData { Value = @"6", Text = @"6" });
            cronMinute.Add(new ListData { Value = @"7", Text = @"7" });
            cronMinute.Add(new ListData { Value = @"8", Text = @"8" });
            cronMinute.Add(new ListData { Value = @"9", Text = @"9" });
            cronMinute.Add(new ListData { Value = @"10", Text = @"10" });
            cronMinute.Add(new ListData { Value = @"11", Text = @"11" });
            cronMinute.Add(new ListData { Value = @"12", Text = @"12" });
            cronMinute.Add(new ListData { Value = @"13", Text = @"13" });
            cronMinute.Add(new ListData { Value = @"14", Text = @"14" });
            cronMinute.Add(new ListData { Value = @"15", Text = @"15" });
            cronMinute.Add(new ListData { Value = @"16", Text = @"16" });
            cronMinute.Add(new ListData { Value = @"17", Text = @"17" });
            cronMinute.Add(new ListData { Value = @"18", Text = @"18" });
            cronMinute.Add(new ListData { Value = @"19", Text = @"19" });
            cronMinute.Add(new ListData { Value = @"20", Text = @"20" });
            cronMinute.Add(new ListData { Value = @"21", Text = @"21" });
            cronMinute.Add(new ListData { Value = @"22", Text = @"22" });
            cronMinute.Add(new ListData { Value = @"23", Text = @"23" });
            cronMinute.Add(new ListData { Value = @"24", Text = @"24" });
            cronMinute.Add(new ListData { Value = @"25", Text = @"25" });
            cronMinute.Add(new ListData { Value = @"26", Text = @"26" });
            cronMinute.Add(new ListData { Value = @"27", Text = @"27" });
            cronMinute.Add(new ListData { Value = @"28", Text = @"28" });
            cronMinute.Add(new ListData { Value = @"29", Text = @"29" });
            cronMinute.Add(new ListData { Value = @"30", Text = @"30" });
            cronMinute.Add(new ListData { Value = @"31", Text = @"31" });
            cronMinute.Add(new ListData { Value = @"32", Text = @"32" });
            cronMinute.Add(new ListData { Value = @"33", Text = @"33" });
            cronMinute.Add(new ListData { Value = @"34", Text = @"34" });
            cronMinute.Add(new ListData { Value = @"35", Text = @"35" });
            cronMinute.Add(new ListData { Value = @"36", Text = @"36" });
            cronMinute.Add(new ListData { Value = @"37", Text = @"37" });
            cronMinute.Add(new ListData { Value = @"38", Text = @"38" });
            cronMinute.Add(new ListData { Value = @"39", Text = @"39" });
            cronMinute.Add(new ListData { Value = @"40", Text = @"40" });
            cronMinute.Add(new ListData { Value = @"41", Text = @"41" });
            cronMinute.Add(new ListData { Value = @"42", Text = @"42" });
            cronMinute.Add(new ListData { Value = @"43", Text = @"43" });
            cronMinute.Add(new ListData { Value = @"44", Text = @"44" });
            cronMinute.Add(new ListData { Value = @"45", Text = @"45" });
            cronMinute.Add(new ListData { Value = @"46", Text = @"46" });
            cronMinute.Add(new ListData { Value = @"47", Text = @"47" });
            cronMinute.Add(new ListData { Value = @"48", Text = @"48" });
            cronMinute.Add(new ListData { Value = @"49", Text = @"49" });
            cronMinute.Add(new ListData { Value = @"50", Text = @"50" });
            cronMinute.Add(new ListData { Value = @"51", Text = @"51" });
            cronMinute.Add(new ListData { Value = @"52", Text = @"52" });
            cronMinute.Add(new ListData { Value = @"53", Text = @"53" });
            cronMinute.Add(new ListData { Value = @"54", Text = @"54" });
            cronMinute.Add(new ListData { Value = @"55", Text = @"55" });
            cronMinute.Add(new ListData { Value = @"56", Text = @"56" });
            cronMinute.Add(new ListData { Value = @"57", Text = @"57" });
            cronMinute.Add(new ListData { Value = @"58", Text = @"58" });
            cronMinute.Add(new ListData { Value = @"59", Text = @"59" });
            // Picking "Every Minute" makes lbMinute.SelectedValue "*", and picking "45" makes it
            // "45".
            lbMinute.DisplayMember = "Text";
            lbMinute.ValueMember = "Value";
            lbMinute.DataSource = cronMinute;
            //
            List<ListData> cronHour = new List<ListData>();
            cronHour.Add(new ListData { Value = @"*", Text = @"Every Hour" });
            // Midnight is shown as a bare "0" rather than with an AM or PM label.
            cronHour.Add(new ListData { Value = @"0", Text = @"0" });
            cronHour.Add(new ListData { Value = @"1", Text = @"1 AM" });
            cronHour.Add(new ListData { Value = @"2", Text = @"2 AM" });
            cronHour.Add(new ListData { Value = @"3", Text = @"3 AM" });
            cronHour.Add(new ListData { Value = @"4", Text = @"4 AM" });
            cronHour.Add(new ListData { Value = @"5", Text = @"5 AM" });
            cronHour.Add(new ListData { Value = @"6", Text = @"6 AM" });
            cronHour.Add(new ListData { Value = @"7", Text = @"7 AM" });
            cronHour.Add(new ListData { Value = @"8", Text = @"8 AM" });
            cronHour.Add(new ListData { Value = @"9", Text = @"9 AM" });
            cronHour.Add(new ListData { Value = @"10", Text = @"10 AM" });
            cronHour.Add(new ListData { Value = @"11", Text = @"11 AM" });
            // From noon on, the label subtracts 12 while the value keeps the 24-hour number: value
            // "17" shows as "5 PM".
            cronHour.Add(new ListData { Value = @"12", Text = @"12 PM" });
            cronHour.Add(new ListData { Value = @"13", Text = @"1 PM" });
            cronHour.Add(new ListData { Value = @"14", Text = @"2 PM" });
            cronHour.Add(new ListData { Value = @"15", Text = @"3 PM" });
            cronHour.Add(new ListData { Value = @"16", Text = @"4 PM" });
            cronHour.Add(new ListData { Value = @"17", Text = @"5 PM" });
            cronHour.Add(new ListData { Value = @"18", Text = @"6 PM" });
            cronHour.Add(new ListData { Value = @"19", Text = @"7 PM" });
            cronHour.Add(new ListData { Value = @"20", Text = @"8 PM" });
            cronHour.Add(new ListData { Value = @"21", Text = @"9 PM" });
            cronHour.Add(new ListData { Value = @"22", Text = @"10 PM" });
            cronHour.Add(new ListData { Value = @"23", Text = @"11 PM" });
            lbHour.DisplayMember = "Text";
            lbHour.ValueMember = "Value";
            lbHour.DataSource = cronHour;
            //
            List<ListData> cronDayofMonth = new List<ListData>();
            // All 31 days are offered whatever month is chosen; nothing here checks a day against
            // a month.
            cronDayofMonth.Add(new ListData { Value = @"*", Text = @"Every Day" });
            cronDayofMonth.Add(new ListData { Value = @"1", Text = @"1" });
            cronDayofMonth.Add(new ListData { Value = @"2", Text = @"2" });
            cronDayofMonth.Add(new ListData { Value = @"3", Text = @"3" });
            cronDayofMonth.Add(new ListData { Value = @"4", Text = @"4" });
            cronDayofMonth.Add(new ListData { Value = @"5", Text = @"5" });
            cronDayofMonth.Add(new ListData { Value = @"6", Text = @"6" });
            cronDayofMonth.Add(new ListData { Value = @"7", Text = @"7" });
            cronDayofMonth.Add(new ListData { Value = @"8", Text = @"8" });
            cronDayofMonth.Add(new ListData { Value = @"9", Text = @"9" });
            cronDayofMonth.Add(new ListData { Value = @"10", Text = @"10" });
            cronDayofMonth.Add(new ListData { Value = @"11", Text = @"11" });
            cronDayofMonth.Add(new ListData { Value = @"12", Text = @"12" });
            cronDayofMonth.Add(new ListData { Value = @"13", Text = @"13" });
            cronDayofMonth.Add(new ListData { Value = @"14", Text = @"14" });
            cronDayofMonth.Add(new ListData { Value = @"15", Text = @"15" });
            cronDayofMonth.Add(new ListData { Value = @"16", Text = @"16" });
            cronDayofMonth.Add(new ListData { Value = @"17", Text = @"17" });
            cronDayofMonth.Add(new ListData { Value = @"18", Text = @"18" });
            cronDayofMonth.Add(new ListData { Value = @"19", Text = @"19" });
            cronDayofMonth.Add(new ListData { Value = @"20", Text = @"20" });
            cronDayofMonth.Add(new ListData { Value = @"21", Text = @"21" });
            cronDayofMonth.Add(new ListData { Value = @"22", Text = @"22" });
            cronDayofMonth.Add(new ListData { Value = @"23", Text = @"23" });
            cronDayofMonth.Add(new ListData { Value = @"24", Text = @"24" });
            cronDayofMonth.Add(new ListData { Value = @"25", Text = @"25" });
            cronDayofMonth.Add(new ListData { Value = @"26", Text = @"26" });
            cronDayofMonth.Add(new ListData { Value = @"27", Text = @"27" });
            cronDayofMonth.Add(new ListData { Value = @"28", Text = @"28" });
            cronDayofMonth.Add(new ListData { Value = @"29", Text = @"29" });
            cronDayofMonth.Add(new ListData { Value = @"30", Text = @"30" });
            cronDayofMonth.Add(new ListData { Value = @"31", Text = @"31" });
            lbDayofMonth.DisplayMember = "Text";
            lbDayofMonth.ValueMember = "Value";
            lbDayofMonth.DataSource = cronDayofMonth;
            //            
            List<ListData> cronMonth = new List<ListData>();
            // Months are stored as the numbers 1 to 12 and shown by name, so "March" yields "3".
            cronMonth.Add(new ListData { Value = @"*", Text = @"Every Month" });
            cronMonth.Add(new ListData { Value = @"1", Text = @"January" });
            cronMonth.Add(new ListData { Value = @"2", Text = @"February" });
            cronMonth.Add(new ListData { Value = @"3", Text = @"March" });
            cronMonth.Add(new ListData { Value = @"4", Text = @"April" });
            cronMonth.Add(new ListData { Value = @"5", Text = @"May" });
            cronMonth.Add(new ListData { Value = @"6", Text = @"June" });
            cronMonth.Add(new ListData { Value = @"7", Text = @"July" });
            cronMonth.Add(new ListData { Value = @"8", Text = @"August" });
            cronMonth.Add(new ListData { Value = @"9", Text = @"September" });
            cronMonth.Add(new ListData { Value = @"10", Text = @"October" });
            cronMonth.Add(new ListData { Value = @"11", Text = @"November" });
            cronMonth.Add(new ListData { Value = @"12", Text = @"December" });
            lbMonth.DisplayMember = "Text";
            lbMonth.ValueMember = "Value";
            lbMonth.DataSource = cronMonth;
            //
            List<ListData> cronDayofWeek = new List<ListData>();
            // Days of week are stored as MON to SUN rather than numbers. The wildcard text "Every
            // Day" is the same as in the day-of-month list.
            cronDayofWeek.Add(new ListData { Value = @"*", Text = @"Every Day" });
            cronDayofWeek.Add(new ListData { Value = @"MON", Text = @"Monday" });
            cronDayofWeek.Add(new ListData { Value = @"TUE", Text = @"Tuesday" });
            cronDayofWeek.Add(new ListData { Value = @"WED", Text = @"Wednesday" });
            cronDayofWeek.Add(new ListData { Value = @"THU", Text = @"Thursday" });
            cronDayofWeek.Add(new ListData { Value = @"FRI", Text = @"Friday" });
            cronDayofWeek.Add(new ListData { Value = @"SAT", Text = @"Saturday" });
            cronDayofWeek.Add(new ListData { Value = @"SUN", Text = @"Sunday" });
            lbDayofWeek.DisplayMember = "Text";
            lbDayofWeek.ValueMember = "Value";
            lbDayofWeek.DataSource = cronDayofWeek;
        }

        /// <summary>
        /// Any height above 16 collapses the label to one line of 16, and any other height expands
        /// it to 110, so each click flips between the two sizes.
        /// </summary>
        private void lblCronDescriptor_Click(object sender, EventArgs e)
        {
            //expand description label
            if (lblCronDescriptor.Height > 16)
            {
                lblCronDescriptor.Height = 16;
            }
            else
            {
                lblCronDescriptor.Height = 110;
            }
        }

        /// <summary>
        /// Stores one batch value for the parent form's selected report as a PARAMETER_DEFAULT row
        /// flagged "yes", and lists it in lbBatchValues. Only an exactly empty box is skipped;
        /// spaces are stored as a value. Nothing checks for duplicates, so adding the same text
        /// twice gives two rows and two list items.
        /// </summary>
        private void btnAddBatch_Click(object sender, EventArgs e)
        {
            try
            {
                string batchValueAdded = txtBatchValue.Text;
                if (batchValueAdded != "")
                {
                    SqlCeConnection cn = new SqlCeConnection(Settings.Default.ConnectionString);
                    cn.Open();
                    // The report, value and flag go in as parameters, so the typed text is stored
                    // as data and never becomes part of the SQL text.
                    SqlCeCommand dCMD = new SqlCeCommand("INSERT INTO PARAMETER_DEFAULT (report_id, parameter_default_value, parameter_default_batch) VALUES (@reportID, @parameterDefaultValue, @parameterDefaultBatch)", cn);
                    dCMD.Parameters.AddWithValue("@reportID", m_Parent.selectedReport);
                    dCMD.Parameters.AddWithValue("@parameterDefaultValue", batchValueAdded);
                    dCMD.Parameters.AddWithValue("@parameterDefaultBatch", "yes");
                    lbBatchValues.Items.Add(batchValueAdded);
                    txtBatchValue.Text = "";
                    dCMD.ExecuteNonQuery();
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure is only written to the log; the user sees no message.
                Logger.Error("btnAddBatch_Click: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Removes the selected batch value from the list box and from PARAMETER_DEFAULT. The list
        /// items are the strings added by btnAddBatch_Click, so ToString gives the stored value
        /// back.
        /// </summary>
        private void btnRemoveBatch_Click(object sender, EventArgs e)
        {
            try
            {
                if (lbBatchValues.SelectedItem != null)
                {
                    string batchValueRemoved = lbBatchValues.SelectedItem.ToString();
                    lbBatchValues.Items.Remove(lbBatchValues.SelectedItem);
                    SqlCeConnection cn = new SqlCeConnection(Settings.Default.ConnectionString);
                    cn.Open();
                    // The delete matches report, value and the "yes" flag. Every row with that
                    // value for the report goes, even when only one duplicate list item was
                    // removed.
                    SqlCeCommand dCMD = new SqlCeCommand("DELETE FROM PARAMETER_DEFAULT WHERE report_id=@reportID AND parameter_default_value=@parameterDefaultValue AND parameter_default_batch=@parameterDefaultBatch", cn);
                    dCMD.Parameters.AddWithValue("@reportID", m_Parent.selectedReport);
                    dCMD.Parameters.AddWithValue("@parameterDefaultValue", batchValueRemoved);
                    dCMD.Parameters.AddWithValue("@parameterDefaultBatch", "yes");
                    dCMD.ExecuteNonQuery();
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                // Unlike the add handler, a failure here is both shown in full to the user and
                // logged.
                MessageBox.Show(ex.ToString());
                Logger.Error("btnRemoveBatch_Click: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Marks the parameter row holding the current cell as the batch parameter by putting
        /// "[batch]" in its fourth cell. At least one batch value must be listed, and only one row
        /// in the grid may hold the marker.
        /// </summary>
        private void btnUseBatch_Click(object sender, EventArgs e)
        {
            try
            {
                if (lbBatchValues.Items.Count > 0)
                {
                    string batchCombo = "[batch]";
                    int comboCount = 0;

                    //count how many instances of batchCombo
                    foreach (DataGridViewRow row in dgvParameterList.Rows)
                    {
                        // Each row's fourth cell is compared with the marker. For example, rows
                        // holding "x" and "[batch]" give a count of 1, which leads to the error
                        // message below.
                        if (row.Cells[3].Value.ToString() == batchCombo)
                        {
                            comboCount = comboCount + 1;
                        }
                    }
                    if (comboCount < 1)
                    {
                        // The marker goes to whichever row has the current cell, not a row chosen
                        // from the batch list.
                        DataGridViewComboBoxCell cb = dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[3] as DataGridViewComboBoxCell;
                        // A combo cell's value must be one of its Items, so the marker is added to
                        // the items before it is set as the value.
                        cb.Items.Add(batchCombo);
                        dgvParameterList.Rows[dgvParameterList.CurrentCell.RowIndex].Cells[3].Value = batchCombo;
                    }
                    else
                    {
                        MessageBox.Show("Batch values can only be used on a single parameter", "Batch Error");
                    }
                }
                else
                {
                    MessageBox.Show("You must enter batch values", "Missing Batch Values");
                }
            }
            catch(Exception ex)
            {
                Logger.Error("btnUseBatch_Click: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Shows each ODBC data source name in its own message box, one after another.
        /// </summary>
        private void btnTestConnections_Click(object sender, EventArgs e)
        {
            // Null when the registry has no ODBC data sources key, as under Mono.
            string[] dataSources = GetOdbcDataSourceNames() ?? new string[0];
            // With the empty fallback array, the loop shows nothing.
            foreach(string dataSource in dataSources)
            {
                MessageBox.Show(dataSource);
            }
        }

        /// <summary>
        /// Checks the typed cron expression when focus leaves the box. The expression is valid when
        /// CronExpressionDescriptor can describe it, and a throw marks it invalid.
        /// </summary>
        private void txtCronFormat_Leave(object sender, EventArgs e)
        {
            //test for valid cron format on leaving text box
            try
            {
                string cronExpression = txtCronFormat.Text;
                ExpressionDescriptor.GetDescription(cronExpression);
                string description = ExpressionDescriptor.GetDescription(cronExpression);
                // The colour is set back to black because an earlier invalid entry may have left
                // it red.
                lblCronDescriptor.ForeColor = Color.Black;
                lblCronDescriptor.Text = description;
            }
            catch (Exception)
            {
                // An invalid expression clears the form's cron field and leaves the error text in
                // the label.
                cron = "";
                lblCronDescriptor.ForeColor = Color.Red;
                lblCronDescriptor.Text = "Invalid Advanced Cron Format!";
            }
        }

        /// <summary>
        /// Each value name under the machine-wide "ODBC Data Sources" registry key is a data source
        /// name. Only the local machine hive is read, so data sources defined for the current user
        /// alone are not listed. The method returns null, not an empty array, when the key does not
        /// exist.
        /// </summary>
        public static string[] GetOdbcDataSourceNames()
        {
            string[] dataSourceNames = null;
            using (RegistryKey machineKey = Registry.LocalMachine)
            using (RegistryKey odbcDataSourcesKey = machineKey.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources"))
                if (odbcDataSourcesKey != null)
                    dataSourceNames = odbcDataSourcesKey.GetValueNames();
            return dataSourceNames;
        }

        private void dgvParameterList_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if(dgvParameterList.CurrentCell.OwningColumn.Name == "colStart")
            {
            }
        }

        /// <summary>
        /// Only checks that the value converts to the parameter's field type; the result is dropped
        /// and a failure shows the exception message. Conversions follow the current culture: on
        /// en-US, "1,5" as a CurrencyField becomes 15, not an error. A null value passes for every
        /// type but TimeField, since Convert turns a null string into false, 0 or DateTime.MinValue.
        /// </summary>
        private void tryParameterParse(string valueType, string value)
        {
            // Each type is tested by its own if, so at most one conversion runs. An unknown type
            // name such as "MemoField" matches none and passes without any check.
            try
            {
                //BooleanField
                //CurrencyField
                //DateField
                //NumberField
                //StringField
                if(valueType == "StringField")
                {
                    //do nothing
                    Convert.ToString(value);
                }
                // Convert.ToBoolean on a string accepts only "True" or "False" in any letter case,
                // so "1" or "yes" shows an error.
                if (valueType == "BooleanField")
                {
                    //parse bool
                    Convert.ToBoolean(value);
                }
                if (valueType == "CurrencyField")
                {
                    // Decimal conversion accepts thousands separators and decimals, so "1,234.50"
                    // passes on en-US.
                    Convert.ToDecimal(value);
                }
                // DateField and DateTimeField get the same check, so a time part such as
                // "2020-01-31 14:00" is accepted for a DateField too.
                if (valueType == "DateField")
                {
                    Convert.ToDateTime(value);
                }
                if (valueType == "DateTimeField")
                {
                    Convert.ToDateTime(value);
                }
                // Only whole numbers within Int32 pass: "1.5" fails on format and "3000000000"
                // fails on overflow.
                if (valueType == "NumberField")
                {
                    //parse number
                    Convert.ToInt32(value);
                }
                if (valueType == "TimeField")
                {
                    // TimeSpan.Parse accepts forms such as "14:30" or "1.02:00:00", where the
                    // leading number is days.
                    TimeSpan.Parse(value);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }


        }

        /// <summary>
        /// Flips the custom SQL box between a compact size (77 high at top 223) and an enlarged
        /// size (280 high at top 19). Any height above 77 counts as enlarged, so the next click
        /// shrinks it.
        /// </summary>
        private void txtSQL_Click(object sender, EventArgs e)
        {
            //enlarge and move custom SQL text box to top of panel
            if (txtSQL.Height > 77)
            {
                txtSQL.Height = 77;
                txtSQL.Top = 223;
            }
            else
            {
                txtSQL.Top = 19;
                txtSQL.Height = 280;
            }
        }

        private void tcSettings_Click(object sender, EventArgs e)
        {
           
        }
        /// <summary>
        /// Opens the form-level Connection from the chosen DSN and the typed user name and
        /// password. cbTable_SelectedIndexChanged and btnRun_Click use this connection later, so it
        /// must succeed before they can work. On success, tables are listed as "schema.name".
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                //test dsn connection
                Connection = new OdbcConnection("dsn=" + cbDSN.Text.ToString() + ";UID=" + txtUsername.Text + ";PWD=" + txtPassword.Text + ";");
                Connection.Open();

                lblConnectionStatus.ForeColor = Color.Green;
                lblConnectionStatus.Text = "Success!";
                // The schema rows carry the ODBC table columns TABLE_TYPE, TABLE_SCHEM and
                // TABLE_NAME. Only rows typed "TABLE" are kept, so views and system tables are not
                // offered.
                using (DataTable schema = dataodbc.GetSchema(Connection, "TABLES"))
                {
                    foreach (DataRow row in schema.Rows)
                    {
                        if (row["TABLE_TYPE"].ToString() == "TABLE")
                        {
                            // A data source without schemas gives an empty TABLE_SCHEM and an item
                            // such as ".orders"; updateQuery trims that leading dot.
                            cbTable.Items.Add(row["TABLE_SCHEM"].ToString() + "." + row["TABLE_NAME"].ToString());
                        }
                    }
                }
            }
            catch (OdbcException)
            {
                // Only ODBC errors, such as a bad DSN or failed login, change the status label.
                // Any other exception only shows its message, so the label keeps its previous
                // text.
                lblConnectionStatus.ForeColor = Color.Red;
                lblConnectionStatus.Text = "Failed!";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lists the columns of the chosen table. The items are always built as "schema.name", so
        /// the split always has a second part. "dbo.orders" passes "orders".
        /// </summary>
        private void cbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            cbFields.Items.Clear();
            // The three restrictions are catalog, schema and table. Only the table name is filled,
            // so same-named tables in other schemas also add their columns.
            using (DataTable schema = dataodbc.GetSchema(Connection, "COLUMNS", new string[3] { null, null, cbTable.Text.Split('.')[1] }))
            {
                foreach (DataRow row in schema.Rows)
                {
                    cbFields.Items.Add(row["COLUMN_NAME"].ToString());
                }
            }
        }

        /// <summary>
        /// Appends one condition to SqlExpressions and one display row to dgvConditions, keeping
        /// the two in the same order. Row i of the grid therefore describes SqlExpressions[i],
        /// which btnRemove_Click relies on. A field and an operator are required; the value may be
        /// empty.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            //add clause to gridview
            if(cbFields.SelectedItem == null || cbOperators.SelectedItem == null)
            {
                return;
            }
            string andOr;
            // AND is used only when rbAnd is checked; otherwise the condition joins with OR.
            if (rbAnd.Checked)
            {
                andOr = "AND";
            }
            else
            {
                andOr = "OR";
            }
            SqlExpressions.Add(new SQLExpression { Field = cbFields.Text, Operator = cbOperators.Text, Value = cbValues.Text, AndOr = andOr });
            // The display row joins the three texts with spaces, for example "City = London".
            dgvConditions.Rows.Add(cbFields.Text + " " + cbOperators.Text + " " + cbValues.Text);

            // The whole query is rebuilt from every condition each time, not patched.
            txtSQL.Text = updateQuery(cbTable.Text, SqlExpressions);
        }

        /// <summary>
        /// Compiles the table and conditions into SQL Server syntax with SqlKata, selecting all
        /// columns as DISTINCT. SqlResult.ToString puts the bound values into the text. For
        /// example, table "dbo.orders" and condition City = London compile to roughly SELECT
        /// DISTINCT * FROM [dbo].[orders] WHERE [City] = 'London'.
        /// </summary>
        public string updateQuery(string table, List<SQLExpression> se)
        {
            var compiler = new SqlServerCompiler();
            // A data source without schemas lists its tables as ".name", which would compile to
            // "[].[name]".
            var query = new Query(table.TrimStart('.'));
            foreach (var condition in se)
            {
                // "AND" selects the Where methods and any other value selects the OrWhere methods.
                // SqlKata writes no joining word before the first condition, so the first
                // condition's choice has no effect. Later conditions are joined left to right with
                // no brackets, so A AND B OR C follows SQL precedence as (A AND B) OR C.
                if (condition.AndOr == "AND")
                {
                    switch (condition.Operator)
                    {
                        // The STARTS WITH, ENDS WITH and CONTAINS forms become LIKE tests in which
                        // SqlKata adds the % wildcards. STARTS WITH "abc" matches values that
                        // begin with abc.
                        case "STARTS WITH":
                            query.WhereStarts(condition.Field, condition.Value);
                            break;
                        case "ENDS WITH":
                            query.WhereEnds(condition.Field, condition.Value);
                            break;
                        case "CONTAINS":
                            query.WhereContains(condition.Field, condition.Value);
                            break;
                        // LIKE and NOT LIKE pass the value as the pattern, so the user supplies
                        // any % or _ wildcards.
                        case "LIKE":
                            query.WhereLike(condition.Field, condition.Value);
                            break;
                        case "NOT LIKE":
                            query.WhereNotLike(condition.Field, condition.Value);
                            break;
                        case "DOES NOT START WITH":
                            query.WhereNotStarts(condition.Field, condition.Value);
                            break;
                        case "DOES NOT END WITH":
                            query.WhereNotEnds(condition.Field, condition.Value);
                            break;
                        case "DOES NOT CONTAIN":
                            query.WhereNotContains(condition.Field, condition.Value);
                            break;
                        // The null tests use only the field; any text in the value box is ignored.
                        case "IS NULL":
                            query.WhereNull(condition.Field);
                            break;
                        case "IS NOT NULL":
                            query.WhereNotNull(condition.Field);
                            break;
                        default:
                            // Any other operator text, such as "=", ">" or "<>", is passed to
                            // SqlKata as the comparison. The value stays the text from cbValues,
                            // so 5 is compared as the string '5'.
                            query.Where(condition.Field, condition.Operator, condition.Value);
                            break;
                    }
                }
                else
                {
                    switch (condition.Operator)
                    {
                        case "STARTS WITH":
                            query.OrWhereStarts(condition.Field, condition.Value);
                            break;
                        case "ENDS WITH":
                            query.OrWhereEnds(condition.Field, condition.Value);
                            break;
                        case "CONTAINS":
                            query.OrWhereContains(condition.Field, condition.Value);
                            break;
                        case "LIKE":
                            query.OrWhereLike(condition.Field, condition.Value);
                            break;
                        case "NOT LIKE":
                            query.OrWhereNotLike(condition.Field, condition.Value);
                            break;
                        case "DOES NOT START WITH":
                            query.OrWhereNotStarts(condition.Field, condition.Value);
                            break;
                        case "DOES NOT END WITH":
                            query.OrWhereNotEnds(condition.Field, condition.Value);
                            break;
                        case "DOES NOT CONTAIN":
                            query.OrWhereNotContains(condition.Field, condition.Value);
                            break;
                        case "IS NULL":
                            query.OrWhereNull(condition.Field);
                            break;
                        case "IS NOT NULL":
                            query.OrWhereNotNull(condition.Field);
                            break;
                        default:
                            query.OrWhere(condition.Field, condition.Operator, condition.Value);
                            break;
                    }
                }
            }
            // Duplicate result rows are dropped for every query, whatever the conditions.
            query.Distinct();
            SqlResult result = compiler.Compile(query);
            return result.ToString();
        }
        /// <summary>
        /// Removes the condition at the current grid row from both SqlExpressions and the grid,
        /// then rebuilds the SQL. With no conditions left, the query is the bare DISTINCT select of
        /// the table.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (dgvConditions.SelectedRows.Count > 0)
            {
                // The list entry goes first because removing the grid row moves CurrentRow to
                // another row. Reading the index afterwards would remove the wrong condition.
                SqlExpressions.RemoveAt(dgvConditions.CurrentRow.Index);
                dgvConditions.Rows.RemoveAt(dgvConditions.CurrentRow.Index);
                txtSQL.Text = updateQuery(cbTable.Text, SqlExpressions);
            }
        }


        /// <summary>
        /// Runs whatever is in txtSQL, typed or built, on the Connection opened by
        /// btnConnect_Click. It shows the rows in the preview grid and lists the result columns in
        /// three trees, then passes the report and column names to setData. Blank SQL only empties
        /// the three trees.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(txtSQL.Text))
                {
                    string custSQLEdited = txtSQL.Text;

                    //create data adapter
                    dataAdapter = new OdbcDataAdapter(custSQLEdited, Connection);
                    //use binding source to bind datatable to adapter
                    OdbcCommandBuilder commandBuilder = new OdbcCommandBuilder(dataAdapter);
                    DataTable dataTable = new DataTable();
                    // The invariant locale makes the table's sorting and filtering comparisons
                    // independent of the user's regional settings.
                    dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                    dataAdapter.Fill(dataTable);
                    bindingSource1.DataSource = dataTable;
                    // Each tree loses the columns of the previous run under its Node0 root before
                    // the new columns are added.
                    if (tvDataFields.Nodes.Count > 0)
                    {
                        tvDataFields.Nodes["Node0"].Nodes.Clear();
                    }
                    if(tvDataFieldsP.Nodes.Count > 0)
                    {
                        tvDataFieldsP.Nodes["Node0"].Nodes.Clear();
                    }
                    if (tvDataFieldsE.Nodes.Count > 0)
                    {
                        tvDataFieldsE.Nodes["Node0"].Nodes.Clear();
                    }
                    List<string> fieldNames = new List<string>();
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        //create a list of nodes for each data column
                        tvDataFields.Nodes["Node0"].Nodes.Add(column.ToString());
                        // fieldNames keeps the same names in column order for setData.
                        fieldNames.Add(column.ToString());
                        tvDataFieldsP.Nodes["Node0"].Nodes.Add(column.ToString());
                        tvDataFieldsE.Nodes["Node0"].Nodes.Add(column.ToString());
                    }
                    tvDataFields.Nodes["Node0"].Expand();
                    tvDataFieldsP.Nodes["Node0"].Expand();
                    tvDataFieldsE.Nodes["Node0"].Expand();
                    // The panel is brought to the front and shown so the preview covers the other
                    // settings.
                    panelDynamic.BringToFront();
                    panelDynamic.Visible = true;
                    dgvPreview.Visible = true;
                    dgvPreview.DataSource = bindingSource1;
                    btnClosePreview.Visible = true;
                    setData(m_Parent.selectedReport, fieldNames);
                }
                else
                {
                    // The Node0 roots stay, so the next run can list its columns under them.
                    tvDataFields.Nodes["Node0"].Nodes.Clear();
                    tvDataFieldsP.Nodes["Node0"].Nodes.Clear();
                    tvDataFieldsE.Nodes["Node0"].Nodes.Clear();
                }
            }
            catch (OdbcException oer)
            {
                // ODBC errors, such as bad SQL or a lost connection, show their message. Other
                // failures below show the whole exception text.
                Logger.Error("btnRun_Click: {0}", oer.Message.ToString());
                MessageBox.Show(oer.Message.ToString());
            }
            catch (Exception ex)
            {
                Logger.Error("btnRun_Click: {0}", ex.Message.ToString());
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Hides the preview. The data stays bound to the grid, so the next run replaces it.
        /// </summary>
        private void btnClosePreview_Click(object sender, EventArgs e)
        {
            dgvPreview.Visible = false;
            dgvPreview.ClearSelection();
            panelDynamic.Visible = false;
            btnClosePreview.Visible = false;
        }

        /// <summary>
        /// Level 0 is the Node0 root, so only column nodes can be dragged. The drag carries the
        /// column name as plain text.
        /// </summary>
        private void tvDataFieldsP_ItemDrag(object sender, ItemDragEventArgs e)
        {
            //set data to TreeNode text
            TreeNode node = (TreeNode)e.Item;
            if (node.Level > 0)
            {
                DoDragDrop(node.Text, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Puts a dragged column name into the parameter grid as "[name]", the same bracket form as
        /// the "[batch]" marker.
        /// </summary>
        private void dgvParameterList_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(System.String)))
            {
                // Drop coordinates come in screen units and are converted to the grid's own client
                // units before the hit test.
                Point mousePosition = this.dgvParameterList.PointToClient(new Point(e.X, e.Y));
                // Only a cell of a combo box column takes the field; a drop on a header, on the
                // empty area or on another column sets nothing.
                DataGridView.HitTestInfo hit = dgvParameterList.HitTest(mousePosition.X, mousePosition.Y);
                if (hit.RowIndex < 0 || hit.ColumnIndex < 0 || !(dgvParameterList[hit.ColumnIndex, hit.RowIndex] is DataGridViewComboBoxCell))
                {
                    return;
                }
                // The cell takes the bracketed name, and the same text is added to its items so
                // that the combo cell holds a value from its own list.
                dgvParameterList.Rows[dgvParameterList.HitTest(mousePosition.X, mousePosition.Y).RowIndex].Cells[dgvParameterList.HitTest(mousePosition.X, mousePosition.Y).ColumnIndex].Value = @"[" + (string)e.Data.GetData(typeof(System.String)) + @"]";
                DataGridViewComboBoxCell cb = new DataGridViewComboBoxCell();
                // The cast holds because the check above returns unless this cell is a combo box
                // cell.
                cb = (DataGridViewComboBoxCell)dgvParameterList.Rows[dgvParameterList.HitTest(mousePosition.X, mousePosition.Y).RowIndex].Cells[dgvParameterList.HitTest(mousePosition.X, mousePosition.Y).ColumnIndex];
                cb.Items.Add(@"[" + (string)e.Data.GetData(typeof(System.String)) + @"]");
            }
        }

        private void dgvParameterList_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag entering the grid is offered Copy, and the drop handler ignores anything
            // that is not text.
            e.Effect = DragDropEffects.Copy;
        }


        private void button1_Click(object sender, EventArgs e)
        {
        }

        private void dgvPreview_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cancelling stops the preview grid from showing its default error dialog for cells
            // whose value it cannot display.
            e.Cancel = true;
        }

        /// <summary>
        /// Works the same as the P tree: only column nodes below the root start a drag, carrying
        /// their text as a copy.
        /// </summary>
        private void tvDataFieldsE_ItemDrag(object sender, ItemDragEventArgs e)
        {
            //set data to TreeNode text
            TreeNode node = (TreeNode)e.Item;
            if (node.Level > 0)
            {
                DoDragDrop(node.Text, DragDropEffects.Copy);
            }
        }
    }
}
