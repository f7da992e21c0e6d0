/*
 * Drives the desktop app's report settings dialog end to end, one tab per test. Each test seeds
 * the database through the ServiceTestHelpers methods and starts a DesktopApp. It then opens the
 * dialog with Settings and works the controls by reading private fields and calling protected On*
 * methods. Finally it checks what closing the dialog stored and what a reopened dialog loads, and
 * for the schedule and export tabs what the service or an export run does with it. Settings routes
 * every form the app shows: the settings form runs the test's steps, other forms go to a per-test
 * handler, and the first failure is rethrown once the modal dialog has returned.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Windows.Forms;
using CrystalDeliveryService;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NLog.Targets;
using Quartz;
using Xunit;
using static CrystalDelivery.Tests.ServiceTestHelpers;

namespace CrystalDelivery.Tests
{
    /// <summary>
    /// The report settings dialog, opened by a double click on the main window's report row and
    /// saved by closing it, one test a tab. Needs a display: run under xvfb-run.
    /// </summary>
    [Collection("Database")]
    public class DesktopSettingsTests
    {
        /// <summary>
        /// Non-public instance members. Designer fields are private and the Control On* methods are
        /// protected, so both need this filter.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private static T Field<T>(object form, string name)
        {
            // Reads a designer field by name. A misspelled name makes GetField return null, so the
            // test fails with a NullReferenceException rather than an assertion message.
            return (T)form.GetType().GetField(name, Private).GetValue(form);
        }

        /// <summary>Shows the tab, as a click on it does: a control on a hidden tab takes no click.</summary>
        private static void Tab(frmSettings settings, string page)
        {
            // Selecting the page by its private TabPage field does the same as a tab click, so the
            // page's controls become visible and respond to PerformClick.
            Field<TabControl>(settings, "tcSettings").SelectedTab = Field<TabPage>(settings, page);
        }

        private static void Click(object button)
        {
            ((Button)button).PerformClick();
        }

        private static void Raise(Control control, string onEvent, EventArgs e)
        {
            // Calling the protected On* method fires the control's event handlers as real input
            // would, without moving the mouse or keyboard.
            typeof(Control).GetMethod(onEvent, Private).Invoke(control, new object[] { e });
        }

        private static void Choose(ListBox list, string value)
        {
            // Clears any selection first, so a multi-select list ends with only the chosen item
            // selected.
            list.ClearSelected();
            // Matches items on ListData.Value, not on display text. A value absent from the list
            // gives index -1, which SetSelected rejects with an exception, so a missing value
            // fails the test.
            list.SetSelected(list.Items.Cast<ListData>().ToList().FindIndex(item => item.Value == value), true);
        }

        private static string[] Texts(IEnumerable<object> items)
        {
            // Convert.ToString turns a null item into an empty string, so a blank cell compares as
            // "" and not as null.
            return items.Select(Convert.ToString).ToArray();
        }

        /// <summary>
        /// Double-clicks the grid's first report row, runs the steps on the settings dialog once it
        /// shows (from its message loop, so that the dialogs they open go to onDialog) and closes
        /// it as its close box does. A failed step is thrown here after the dialog closed.
        /// </summary>
        private static void Settings(DesktopApp app, Action<frmSettings> steps, Action<Form> onDialog = null)
        {
            // Shared by both closures below. The first exception wins, so a later failure in Close
            // or in another dialog cannot hide the first one.
            Exception failure = null;
            // The app calls this hook for each form it shows modally. It runs inside that form's
            // message loop, which is why the steps are queued with BeginInvoke instead of run
            // here.
            app.Dialog = dialog =>
            {
                var settings = dialog as frmSettings;
                if (settings == null)
                {
                    try
                    {
                        // Any other form (folder picker, dynamic value dialog) goes to the test's
                        // handler. With no handler the form stays open until the user or the app
                        // closes it.
                        onDialog?.Invoke(dialog);
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                        // Closing the form after a failed handler ends its modal loop, so the
                        // settings steps can go on and the test does not hang.
                        dialog.Close();
                    }
                    return;
                }
                // BeginInvoke queues the steps until the settings form's message loop is running.
                // Dialogs the steps open then come back through this same hook as nested modal
                // loops.
                settings.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        steps(settings);
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                    }
                    try
                    {
                        // Close runs the dialog's own closing handlers, which is where the tests
                        // expect the settings to be saved, as with the close box.
                        settings.Close();
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                        // If closing throws, Dispose still tears the form down, so the modal call
                        // returns and the failure is reported below.
                        settings.Dispose();
                    }
                }));
            };
            // The main window's report grid is a DataGridView inside the GridControl. Single fails
            // the test if there is none or more than one.
            DataGridView grid = app.Member<GridControl>("gridReport").Controls.OfType<DataGridView>().Single();
            // Column 2 of the first row is the cell that is double-clicked. The point two pixels
            // inside its top-left corner falls on the cell and not on its border.
            Rectangle cell = grid.GetCellDisplayRectangle(2, 0, false);
            // The click count of 2 makes this a double click. The call returns only after the
            // settings dialog has closed, because the dialog is modal.
            Raise(grid, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, cell.X + 2, cell.Y + 2, 0));
            if (failure != null)
            {
                // Rethrows with the original stack trace, so the test report points at the failing
                // step inside the dialog rather than at this line.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>Answers the folder picker (Mono's FolderBrowserDialog) with the folder.</summary>
        private static void ChooseFolder(Form dialog, string folder)
        {
            // Mono shows the picker as a nested DialogForm whose private owner field holds the
            // FolderBrowserDialog, so the form the hook receives leads back to the picker.
            var picker = (FolderBrowserDialog)typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic).GetField("owner", Private).GetValue(dialog);
            picker.SelectedPath = folder;
            // Setting SelectedPath and then clicking the private OK button returns
            // DialogResult.OK, so the app reads the chosen folder.
            Click(typeof(FolderBrowserDialog).GetField("okButton", Private).GetValue(picker));
        }

        private static void SetConfig(DesktopApp app, string item, string value)
        {
            // Values go in as parameters in order, @p0 being the value and @p1 the item name.
            app.Execute("UPDATE CONFIG SET config_value = @p0 WHERE config_item = @p1", value, item);
        }

        [Fact]
        public void ScheduleTabSavesTheReportAndTellsTheServiceItsCron()
        {
            IScheduler scheduler = Scheduler();
            // Triggers left by an earlier test would make the trigger_1 check below pass or fail
            // for the wrong reason.
            scheduler.Clear().Wait();
            var host = new ServiceHost(typeof(CrystalDeliveryProcess));
            // A TCP endpoint without security hosts the service in this process, so the cron the
            // app sends on save reaches the same Quartz scheduler the test then reads.
            host.AddServiceEndpoint(typeof(ICrystalDeliveryProcess), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:8523/CrystalDeliveryService");
            host.Open();
            try
            {
                using (var app = new DesktopApp())
                {
                    SalesReport("North");
                    app.Start();
                    Settings(app, settings =>
                    {
                        Field<TextBox>(settings, "txtReportName").Text = "Weekly Sales";
                        Field<TextBox>(settings, "txtReportDescription").Text = "Mondays";
                        var source = Field<TextBox>(settings, "txtSourceReport");
                        source.Text = "/nowhere/sales.xml";
                        // Leaving the box runs the path check: a missing file turns the text red
                        // and queues the message checked after the dialog closes.
                        Raise(source, "OnLeave", EventArgs.Empty);
                        Assert.Equal(Color.Red, source.ForeColor);
                        // Switching to the sample report lets the later save accept the source
                        // file.
                        source.Text = SampleReport;
                        Choose(Field<ListBox>(settings, "lbMinute"), "30");
                        Choose(Field<ListBox>(settings, "lbHour"), "6");
                        Choose(Field<ListBox>(settings, "lbDayofWeek"), "MON");
                        // Minute 30, hour 6 and Monday from the pickers give the six-field
                        // expression "0 30 6 * * MON", and the label shows its plain-language
                        // description.
                        Assert.Equal(CronExpressionDescriptor.ExpressionDescriptor.GetDescription("0 30 6 * * MON"), Field<Label>(settings, "lblCronDescriptor").Text);
                        // Next Monday at 6:30. On a Wednesday (day 3), (1 - 3 + 7) % 7 = 5 days
                        // ahead; on a Monday it is 0, which is today.
                        DateTime monday = DateTime.Today.AddDays(((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7).AddHours(6.5);
                        // A Monday already past 6:30 moves on a week, so the label's first fire
                        // time is the next future one.
                        Assert.StartsWith((monday > DateTime.Now ? monday : monday.AddDays(7)).ToString(), Field<Label>(settings, "lblCronTest").Text);
                        var cron = Field<TextBox>(settings, "txtCronFormat");
                        // btnTest only validates the typed expression. A Quartz-style expression
                        // gives VALID and free text gives INVALID.
                        foreach (var typed in new[] { ("0 0 8 ? * MON-FRI", "VALID"), ("every monday", "INVALID") })
                        {
                            cron.Text = typed.Item1;
                            Click(Field<Button>(settings, "btnTest"));
                            Assert.Equal(typed.Item2, Field<Label>(settings, "lblCronValidate").Text);
                        }
                        // An empty cron box makes the save use the picker fields. The stored
                        // report_cron_format below is then empty and minute, hour and weekday hold
                        // the picked values.
                        cron.Text = "";
                        Field<CheckBox>(settings, "cbAllowExport").Checked = true;
                        Field<CheckBox>(settings, "cbSuppressFiles").Checked = true;
                        Field<CheckBox>(settings, "cbSuppressMail").Checked = false;
                    });

                    // The only message is the one from the missing source file, so the save itself
                    // raised none.
                    Assert.Equal(new[] { "Source Report File is not accessible!" }, app.Messages);
                    // The flags store as 1 and 0, in order allow export, suppress blank file,
                    // suppress blank email. Day of month and month keep "*" because only minute,
                    // hour and weekday were picked.
                    Assert.Equal("Weekly Sales|Mondays|" + SampleReport + "|1|1|0||30|6|*|*|MON", app.Scalar("SELECT report_name || '|' || report_description || '|' || report_source_file || '|' || report_allow_export || '|' || report_suppress_blank_file || '|' || report_suppress_blank_email || '|' || report_cron_format || '|' || report_export_minute || '|' || report_export_hour || '|' || report_export_dayofmonth || '|' || report_export_month || '|' || report_export_dayofweek FROM REPORT"));
                    var grid = app.Member<GridView>("gridView1");
                    Assert.Equal("Weekly Sales", grid.GetRowCellValue(0, "report_name"));
                    // The grid and the scheduler show "?" for day of month once a weekday is set,
                    // where the picker labels showed "*". The grid's interval column is that
                    // expression's description.
                    Assert.Equal(CronExpressionDescriptor.ExpressionDescriptor.GetDescription("0 30 6 ? * MON"), grid.GetRowCellValue(0, "exportInterval"));
                    // trigger_1 in group Reports is keyed by the report id. Its expression proves
                    // the service received the schedule when the dialog closed.
                    Assert.Equal("0 30 6 ? * MON", ((ICronTrigger)scheduler.GetTrigger(new TriggerKey("trigger_1", "Reports")).Result).CronExpressionString);

                    Settings(app, settings =>
                    {
                        // Reopening loads the stored picker values back into the lists and
                        // checkboxes.
                        Assert.Equal("30", ((ListData)Field<ListBox>(settings, "lbMinute").SelectedItem).Value);
                        Assert.Equal("MON", ((ListData)Field<ListBox>(settings, "lbDayofWeek").SelectedItem).Value);
                        Assert.True(Field<CheckBox>(settings, "cbSuppressFiles").Checked);
                        // An expression that is not a schedule gives way to the picker schedule.
                        Field<TextBox>(settings, "txtCronFormat").Text = "every monday";
                        Field<TextBox>(settings, "txtReportDescription").Text = "Mondays at 6:30";
                    });
                    // The description change is saved, the cron column stays empty and minute 30
                    // is kept, so the invalid text was dropped in favour of the pickers.
                    Assert.Equal("Mondays at 6:30||30", app.Scalar("SELECT report_description || '|' || report_cron_format || '|' || report_export_minute FROM REPORT"));
                }
            }
            finally
            {
                // Abort tears the host down at once, without waiting on open channels.
                host.Abort();
                // The service keeps client callbacks in a static list. Clearing it stops a later
                // test from calling back into this test's closed app.
                CrystalDeliveryProcess._callbacks.Clear();
                scheduler.Clear().Wait();
            }
        }

        [Fact]
        public void ServiceSchedulesStoredScheduleFieldsWhoseDayIsUnset()
        {
            IScheduler scheduler = Scheduler();
            scheduler.Clear().Wait();
            using (new DesktopApp())
            {
                // An invalid stored schedule first: it is skipped, the reports after it are scheduled.
                Insert("REPORT", ("report_name", "Sales"), ("report_allow_export", 1), ("report_cron_format", "0 61 * * * ?"));
                // One row sets a weekday and leaves day of month as "?", the other sets day 15 and
                // leaves the weekday as "?". Both have hour 8 and minute 0 and no stored cron
                // text.
                foreach (var fields in new[] { ("?", "MON"), ("15", "?") })
                {
                    Insert("REPORT", ("report_name", "Sales"), ("report_allow_export", 1), ("report_export_minute", "0"), ("report_export_hour", "8"), ("report_export_dayofmonth", fields.Item1), ("report_export_month", "*"), ("report_export_dayofweek", fields.Item2));
                }

                // The service builds triggers from the stored rows, here with no app or host
                // involved.
                new CrystalDeliveryProcess().InitiateSchedule();

                // Trigger keys follow report ids 1 to 3, so the three rows must be the first
                // reports. The null-conditional gives null for the skipped report, which has no
                // trigger, and the other two show "?" kept in the field that was unset.
                Assert.Equal(new[] { null, "0 0 8 ? * MON", "0 0 8 15 * ?" }, new[] { 1, 2, 3 }.Select(id => ((ICronTrigger)scheduler.GetTrigger(new TriggerKey("trigger_" + id, "Reports")).Result)?.CronExpressionString));
            }
            scheduler.Clear().Wait();
        }

        [Fact]
        public void DataTabQueriesTheOdbcSourceAndSavesTheQueryAndItsFields()
        {
            using (var app = new DesktopApp())
            {
                // A user data source: the DSN list shows the system ones, which unixODBC reads from a
                // folder it fixes at its first use in the process, so the test types the name.
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cd-settings-" + Guid.NewGuid().ToString("N"))).FullName;
                string odbcIni = Path.Combine(folder, "odbc.ini");
                // A user DSN through the SQLite3 ODBC driver, with its database file in the same
                // temporary folder.
                File.WriteAllText(odbcIni, "[SettingsTests]\nDriver=SQLite3\nDatabase=" + Path.Combine(folder, "stores.db") + "\n");
                // Points unixODBC at this ini file for the connections this test opens.
                Environment.SetEnvironmentVariable("ODBCINI", odbcIni);
                try
                {
                    using (var connection = new OdbcConnection("DSN=SettingsTests"))
                    {
                        connection.Open();
                        // Four stores in two cities give the query below a subset to find, and the
                        // drop keeps the setup repeatable on an existing file.
                        foreach (string sql in new[] { "DROP TABLE IF EXISTS Stores", "CREATE TABLE Stores (StoreName TEXT, City TEXT)", "INSERT INTO Stores VALUES ('North', 'Oslo'), ('Lake', 'Oslo'), ('South', 'Rome'), ('Roma', 'Rome')" })
                        {
                            new OdbcCommand(sql, connection).ExecuteNonQuery();
                        }
                    }
                    SalesReport("North");
                    app.Start();
                    Settings(app, settings =>
                    {
                        Tab(settings, "tpData");
                        Field<ComboBox>(settings, "cbDSN").Text = "SettingsTests";
                        // Connecting fills the table list and sets the status label.
                        Click(Field<Button>(settings, "btnConnect"));
                        Assert.Equal("Success!", Field<Label>(settings, "lblConnectionStatus").Text);
                        // Tables are listed with an empty schema before the dot.
                        Field<ComboBox>(settings, "cbTable").SelectedItem = ".Stores";
                        var fields = Field<ComboBox>(settings, "cbFields");
                        var operators = Field<ComboBox>(settings, "cbOperators");
                        Assert.Equal(new[] { "StoreName", "City" }, Texts(fields.Items.Cast<object>()));
                        // The operator list holds 16 entries once a table is chosen.
                        Assert.Equal(16, operators.Items.Count);
                        // Each condition is joined with OR. City = Oslo matches North and Lake and
                        // StoreName STARTS WITH Rom matches Roma, so three of the four stores are
                        // found.
                        foreach (var condition in new[] { ("City", "=", "Oslo"), ("StoreName", "STARTS WITH", "Rom") })
                        {
                            fields.SelectedItem = condition.Item1;
                            operators.SelectedItem = condition.Item2;
                            Field<ComboBox>(settings, "cbValues").Text = condition.Item3;
                            Field<RadioButton>(settings, "rbOr").Checked = true;
                            Click(Field<Button>(settings, "btnAdd"));
                        }
                        Click(Field<Button>(settings, "btnRun"));
                        Assert.Equal(3, Field<DataGridView>(settings, "dgvPreview").Rows.Count);
                        // A run with the query box emptied, then the query again.
                        var sql = Field<TextBox>(settings, "txtSQL");
                        string typed = sql.Text;
                        // Running an empty query must clear the field tree rather than keep the
                        // previous fields.
                        sql.Text = "";
                        Click(Field<Button>(settings, "btnRun"));
                        // Node0 is the root under which the query's fields are listed.
                        Assert.Empty(Field<TreeView>(settings, "tvDataFieldsE").Nodes["Node0"].Nodes);
                        sql.Text = typed;
                        Click(Field<Button>(settings, "btnRun"));
                        Assert.Equal(new[] { "StoreName", "City" }, Texts(Field<TreeView>(settings, "tvDataFieldsE").Nodes["Node0"].Nodes.Cast<TreeNode>().Select(node => node.Text)));
                    });

                    Assert.Equal("SettingsTests", app.Scalar("SELECT data_dsn_datasource FROM DATA"));
                    // The field names are saved in column order from the last run.
                    Assert.Equal("StoreName,City", app.Scalar("SELECT group_concat(data_field_name) FROM DATA_FIELD"));
                    string query = (string)app.Scalar("SELECT data_dsn_query FROM DATA");
                    // The generated query bracket-quotes names, uses DISTINCT and joins the
                    // conditions with OR. Only its start is checked, so the text that follows the
                    // OR is not fixed by this test.
                    Assert.StartsWith("SELECT DISTINCT * FROM [Stores] WHERE [City] = 'Oslo' OR ", query);
                    Settings(app, settings =>
                    {
                        Assert.Equal(query, Field<TextBox>(settings, "txtSQL").Text);
                        // On reopening, the other field tree rebuilds the two fields from the
                        // saved query.
                        Assert.Equal(2, Field<TreeView>(settings, "tvDataFieldsP").Nodes["Node0"].Nodes.Count);
                    });
                }
                finally
                {
                    Environment.SetEnvironmentVariable("ODBCINI", null);
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void ParametersTabSavesValuesListsRelativeDatesAndBatchValues()
        {
            using (var app = new DesktopApp())
            {
                SalesReport("North");
                // Insert returns the new id. Parameter 1, whose grid name is Region, comes with
                // the report, so these two are added beside it.
                int stores = Insert("PARAMETER", ("report_id", 1), ("parameter_type", "DiscreteValue"), ("parameter_value_type", "StringField"), ("parameter_name", "Stores"), ("parameter_optional", 0), ("parameter_allow_multiple", 1), ("parameter_allow_custom", 1), ("parameter_report_name", ""));
                int period = Insert("PARAMETER", ("report_id", 1), ("parameter_type", "RangeValue"), ("parameter_value_type", "DateField"), ("parameter_name", "Period"), ("parameter_optional", 1), ("parameter_allow_multiple", 0), ("parameter_report_name", ""));
                // One default for parameter 1 and two for the Stores list.
                foreach (var value in new[] { (1, "South"), (stores, "Oslo"), (stores, "Rome") })
                {
                    Insert("PARAMETER_DEFAULT", ("parameter_id", value.Item1), ("report_id", 1), ("parameter_default_value", value.Item2));
                }
                app.Start();
                var dates = new Queue<string>(new[] { "Start of Month", "End of Month" });
                string[] dynamicTypes = null;
                // Each parameter's panel is tagged with its parameter id, so panels are found by
                // id and not by position.
                Func<frmSettings, int, Control> panel = (settings, id) => Field<TableLayoutPanel>(settings, "tableLayoutPanel1").Controls.Cast<Control>().Single(p => (int)p.Tag == id);

                Settings(app, settings =>
                {
                    Tab(settings, "tpParameters");
                    var region = (ComboBox)panel(settings, 1).Controls["cbParamA"];
                    // The region combo box is bound to rows whose first column holds the value.
                    Assert.Equal(new[] { "North", "South" }, Texts(region.Items.Cast<System.Data.DataRowView>().Select(row => row[0])));
                    var field = new DataObject(DataFormats.StringFormat, "City");
                    // Dropping a data field on the combo box stores a reference to the field,
                    // which the database later holds as "[d:City]".
                    Raise(region, "OnDragDrop", new DragEventArgs(field, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
                    // The field dropped on the parameter list: on a header, on a name and on a start value.
                    var grid = Field<DataGridView>(settings, "dgvParameterList");
                    // Row -1 is the column header, then the name cell and the start value cell of
                    // row 0. Only the value cell takes the drop.
                    foreach (var cell in new[] { (2, -1), (2, 0), (3, 0) })
                    {
                        // DragEventArgs carries screen coordinates, so the cell's client point is
                        // converted before the drop.
                        Point drop = grid.PointToScreen(grid.GetCellDisplayRectangle(cell.Item1, cell.Item2, false).Location + new Size(2, 2));
                        Raise(grid, "OnDragDrop", new DragEventArgs(field, 0, drop.X, drop.Y, DragDropEffects.Copy, DragDropEffects.Copy));
                    }
                    // The name stays Region while the value cell shows the bracketed field name.
                    Assert.Equal(new object[] { "Region", "[City]" }, new[] { grid[2, 0].Value, grid[3, 0].Value });
                    Control list = panel(settings, stores);
                    ((ListBox)list.Controls["lbParamA"]).SelectedIndex = 2;
                    Click(list.Controls["btnAddOne"]);
                    list.Controls["txtCustomSelected"].Text = "Bergen";
                    // A typed custom value goes in through its own add button, after the picked
                    // one.
                    Click(list.Controls["btnAddOneB"]);
                    // Each dynamic value button opens the relative date dialog handled below. A
                    // and B are the range's start and end.
                    Click(panel(settings, period).Controls["btnDynamicValueA"]);
                    Click(panel(settings, period).Controls["btnDynamicValueB"]);
                    foreach (string batch in new[] { "B1", "B2" })
                    {
                        Field<TextBox>(settings, "txtBatchValue").Text = batch;
                        Click(Field<Button>(settings, "btnAddBatch"));
                    }
                    Field<ListBox>(settings, "lbBatchValues").SelectedItem = "B2";
                    // Removing B2 leaves only B1 as a batch value.
                    Click(Field<Button>(settings, "btnRemoveBatch"));
                }, dialog =>
                {
                    var dynamicType = Field<ComboBox>(dialog, "cbxDynamicType");
                    dynamicTypes = Texts(dynamicType.Items.Cast<object>());
                    // The queue hands the start button's dialog Start of Month and the end
                    // button's dialog End of Month, in click order.
                    dynamicType.SelectedItem = dates.Dequeue();
                    // An offset of -1 is stored after the type as ":-1".
                    Field<TextBox>(dialog, "txtOffsetValue").Text = "-1";
                    Click(Field<Button>(dialog, "btnOK"));
                });

                // The relative dates the app's DynamicConvert resolves (the service compiles its own copy).
                Assert.Equal((string[])typeof(frmSettings).Assembly.GetType("CrystalDelivery.DynamicConvert").GetField("DynamicTypes").GetValue(null), dynamicTypes);
                // Rows join with no separator. Parameter 1 gives "[d:City]|" with an empty second
                // value, and Period gives both relative dates.
                Assert.Equal("[d:City]|Start of Month:-1|End of Month:-1", app.Scalar("SELECT group_concat(parameter_value1 || '|' || parameter_value2, '') FROM PARAMETER WHERE parameter_id IN (1, @p0)", period));
                Assert.Equal("Rome,Bergen", app.Scalar("SELECT group_concat(parameter_value) FROM PARAMETER_VALUE WHERE parameter_id = @p0", stores));
                // Batch values are stored as defaults flagged 'yes'.
                Assert.Equal("B1", app.Scalar("SELECT group_concat(parameter_default_value) FROM PARAMETER_DEFAULT WHERE parameter_default_batch = 'yes'"));
                Settings(app, settings =>
                {
                    Assert.Equal("[d:City]", panel(settings, 1).Controls["cbParamA"].Text);
                    Assert.Equal(new[] { "Rome", "Bergen" }, Texts(((ListBox)panel(settings, stores).Controls["lbParamASelected"]).Items.Cast<object>()));
                    Assert.Equal(new[] { "B1" }, Texts(Field<ListBox>(settings, "lbBatchValues").Items.Cast<object>()));
                });
            }
        }

        [Fact]
        public void ConnectionsTabSavesEachEditedLogon()
        {
            using (var app = new DesktopApp())
            {
                // Both reports get the same connection, so the check below shows the edit reached
                // only the opened report's row.
                foreach (int reportId in new[] { SalesReport("North"), SalesReport("South") })
                {
                    Insert("CONNECTION", ("report_id", reportId), ("connection_server", "sales-db"), ("connection_db", "Sales"), ("connection_username", "report"), ("connection_password", "report"), ("connection_integratedsecurity", 0));
                }
                app.Start();
                Settings(app, settings =>
                {
                    Tab(settings, "tpConnections");
                    DataGridView grid = Field<GridControl>(settings, "gridConnections").Controls.OfType<DataGridView>().Single();
                    // The dialog lists only the connections of the report that was double-clicked.
                    Assert.Equal(1, grid.Rows.Count);
                    grid.CurrentCell = grid.Rows[0].Cells.Cast<DataGridViewCell>().Single(cell => cell.OwningColumn.DataPropertyName == "connection_username");
                    // Editing through the editing control, then processing pending messages, lets
                    // the grid push the value into its bound row before the dialog closes.
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = "reader";
                    Application.DoEvents();
                    // Under Mono the registry has no ODBC data sources key.
                    Click(Field<Button>(settings, "btnTestConnections"));
                });

                // One username changed and the other report's row kept the old one.
                Assert.Equal("reader,report", app.Scalar("SELECT group_concat(connection_username) FROM CONNECTION"));
            }
        }

        [Fact]
        public void ExportTabSavesAndReloadsDestinationsThatTheExportUses()
        {
            using (var app = new DesktopApp())
            {
                int reportId = SalesReport("North");
                // A stored TXT destination, removed first through its panel's delete button.
                Destination(reportId, "/tmp/removed.txt", "TXT");
                int serverId = Insert("FILE_SERVER", ("file_server_name", "Archive"), ("file_server_protocol", "FTP"));
                // The mail settings are set before the app starts, together with the upload server
                // the first new destination uses.
                SetConfig(app, "SMTP_Server", "127.0.0.1");
                SetConfig(app, "SMTP_Port", "25");
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cd-settings-" + Guid.NewGuid().ToString("N"))).FullName;
                app.Start();
                // Each destination is one panel in this layout, in list order.
                Func<frmSettings, Control[]> panels = settings => Field<TableLayoutPanel>(settings, "tableLayoutPanel2").Controls.Cast<Control>().ToArray();
                // Format options live in a nested panel inside each destination panel.
                Func<Control, string, Control> option = (panel, name) => panel.Controls["myPanel"].Controls[name];

                Settings(app, settings =>
                {
                    Tab(settings, "tpExportDirectory");
                    Click(panels(settings)[0].Controls["btnDeleteExport"]);
                    // Each pass adds a destination, picks the folder (the picker dialog), names it
                    // "stock-" and appends a date token (the dynamic time dialog), then sets its
                    // format.
                    foreach (string type in new[] { "WORD", "PDF", "CSV" })
                    {
                        Click(Field<Button>(settings, "btnExport"));
                        Control panel = panels(settings).Last();
                        Click(panel.Controls["btnSelectFolder"]);
                        panel.Controls["txtExportFilename"].Text = "stock-";
                        Click(panel.Controls["btnDynamicValueExport"]);
                        ((ComboBox)panel.Controls["cbExportType"]).SelectedValue = type;
                    }
                    Control[] added = panels(settings);
                    ((CheckBox)added[0].Controls["cbEmailFile"]).Checked = true;
                    ((ComboBox)added[0].Controls["cbFileUpload"]).SelectedValue = serverId;
                    option(added[1], "txtPDFPassword").Text = "owner";
                    option(added[1], "txtPDFUserPassword").Text = "secret";
                    ((CheckBox)option(added[1], "checkPrint")).Checked = true;
                    option(added[2], "txtCSVDelimeter").Text = "'";
                    option(added[2], "txtCSVSeparator").Text = ";";
                }, dialog =>
                {
                    if (dialog is frmDynamicExportTime)
                    {
                        // The year token is appended to the file name and replaced when a file is
                        // written.
                        Field<ComboBox>(dialog, "cbExportTime").SelectedValue = "[yyyy]";
                        Click(Field<Button>(dialog, "btnOK"));
                    }
                    else
                    {
                        // Any other dialog here is the folder picker.
                        ChooseFolder(dialog, folder);
                    }
                });

                // The stored path joins the folder and name with a backslash, and the extension
                // follows the export type.
                string path = folder + "\\stock-[yyyy].";
                // Only the WORD destination mails its file and points at the upload server. The
                // others store 0 for both.
                Assert.Equal(path + "doc|1|WORD|" + serverId + "," + path + "pdf|0|PDF|0," + path + "csv|0|CSV|0", app.Scalar("SELECT group_concat(export_directory_path || '|' || export_allow_email || '|' || export_file_type || '|' || file_server_id) FROM EXPORT_DIRECTORY"));
                // Options are stored per format, including the defaults of options the test left
                // alone.
                Assert.Equal("PDFPassword=owner,PDFAllowPrint=1,PDFAllowAssemble=0,PDFAllowAnnotation=0,PDFUserPassword=secret,CSVDelimeter=',CSVSeparator=;,CSVSeparatorTab=0,CSVExportMode=Standard,CSVExportReport=Export,CSVExportGroup=Export", app.Scalar("SELECT group_concat(export_option_item || '=' || export_option_value) FROM EXPORT_OPTION"));
                Settings(app, settings =>
                {
                    Control[] reloaded = panels(settings);
                    Assert.Equal(new[] { "WORD", "PDF", "CSV" }, reloaded.Select(panel => (string)((ComboBox)panel.Controls["cbExportType"]).SelectedValue));
                    Assert.True(((CheckBox)reloaded[0].Controls["cbEmailFile"]).Checked);
                    Assert.Equal(serverId, Convert.ToInt32(((ComboBox)reloaded[0].Controls["cbFileUpload"]).SelectedValue));
                    Assert.Equal("owner", option(reloaded[1], "txtPDFPassword").Text);
                    Assert.True(((CheckBox)option(reloaded[1], "checkPrint")).Checked);
                    Assert.Equal(";", option(reloaded[2], "txtCSVSeparator").Text);
                    reloaded[0].Controls["txtExportFilename"].Text = "stock-word";
                    ((CheckBox)reloaded[0].Controls["cbEmailFile"]).Checked = false;
                    ((ComboBox)reloaded[0].Controls["cbFileUpload"]).SelectedValue = 0;
                });
                // A renamed file loses the year token, and clearing the server stores 0.
                Assert.Equal(folder + "\\stock-word.doc|0|0", app.Scalar("SELECT export_directory_path || '|' || export_allow_email || '|' || file_server_id FROM EXPORT_DIRECTORY WHERE export_file_type = 'WORD'"));

                // The export run reads the stored destinations and writes one file for each.
                RunReport(reportId);

                string year = DateTime.Now.Year.ToString();
                Assert.StartsWith("Sales by region", File.ReadAllText(Path.Combine(folder, "stock-word.doc")));
                // The PDF opens with the user password, so the password option reached the written
                // file.
                Assert.Equal(1, PdfSharp.Pdf.IO.PdfReader.Open(Path.Combine(folder, "stock-" + year + ".pdf"), "secret", PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
                // The stored delimiter and separator shape the CSV's header line.
                Assert.StartsWith("'Customer';'Orders'", File.ReadAllText(Path.Combine(folder, "stock-" + year + ".csv")));

                // A stored CSV destination without options whose upload server is gone leaves combo
                // boxes without a selection; the PDF destination is removed from the list below
                // while the WORD row is selected too.
                int orders = Destination(reportId, Path.Combine(folder, "orders.csv"), "CSV", fileServerId: serverId + 1);
                Settings(app, settings =>
                {
                    Tab(settings, "tpExportDirectory");
                    // panelID holds the destination's id, so the stored row is found no matter
                    // where its panel lands.
                    panels(settings).Single(panel => panel.Controls["panelID"].Text == orders.ToString()).Controls["txtExportFilename"].Text = "orders-2";
                    var list = Field<DataGridView>(settings, "dgvExportDirectories");
                    // The current cell is in row 1 (the PDF row) while row 0 is selected too. The
                    // result below shows the PDF row removed and WORD kept.
                    list.CurrentCell = list[1, 1];
                    list.Rows[0].Selected = true;
                    Click(Field<Button>(settings, "btnDeleteFolder"));
                });
                // The new CSV keeps its rename and stores 0 for the missing server.
                Assert.Equal(path + "csv|0," + folder + "\\orders-2.csv|0", app.Scalar("SELECT group_concat(export_directory_path || '|' || file_server_id) FROM EXPORT_DIRECTORY WHERE export_file_type = 'CSV'"));
                Assert.Equal("WORD,CSV,CSV", app.Scalar("SELECT group_concat(export_file_type) FROM EXPORT_DIRECTORY"));

                // A save the database refuses is shown, not only logged.
                app.Execute("CREATE TRIGGER failing BEFORE UPDATE ON EXPORT_DIRECTORY BEGIN SELECT RAISE(ABORT, 'The database is full'); END");
                Settings(app, settings => { });
                // The save error reaches the user as a message prefixed with the failing method's
                // name.
                Assert.Contains(app.Messages, text => text.StartsWith("setDirectories: "));
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PrintersTabSavesEachPrintersJob()
        {
            using (var app = new DesktopApp())
            {
                SalesReport("North");
                Insert("PRINTER", ("printer_name", "Office"), ("printer_available", 1));
                app.Start();
                Settings(app, settings =>
                {
                    var printers = Field<DataGridView>(settings, "dgvPrinter");
                    // Cells after the first show the printer name, then default copies,
                    // orientation and collate.
                    Assert.Equal(new[] { "Office", "0", "Portrait", "No" }, Texts(printers.Rows[0].Cells.Cast<DataGridViewCell>().Skip(1).Select(cell => cell.Value)));
                    printers[2, 0].Value = "2";
                    printers[3, 0].Value = "Landscape";
                    printers[4, 0].Value = "Yes";
                });

                // Printer 1 for report 1 gets one job row, with collate "Yes" stored as 1.
                Assert.Equal("1|1|2|Landscape|1", app.Scalar("SELECT printer_id || '|' || report_id || '|' || printer_job_copies || '|' || printer_job_orientation || '|' || printer_job_collate FROM PRINTER_JOB"));
                Settings(app, settings => Assert.Equal(new[] { "2", "Landscape", "Yes" }, Texts(Field<DataGridView>(settings, "dgvPrinter").Rows[0].Cells.Cast<DataGridViewCell>().Skip(2).Select(cell => cell.Value))));
            }
        }

        [Fact]
        public void EmailTabIsOffWithoutSmtpAndElseSavesAndReloadsTheEmail()
        {
            using (var app = new DesktopApp())
            {
                SalesReport("North");
                app.Start();
                Settings(app, settings =>
                {
                    Tab(settings, "tpExportEmail");
                    Assert.True(Field<LabelControl>(settings, "lblEmailEnabled").Visible);
                    // With no SMTP server configured, the notice shows and the e-mail fields are
                    // disabled.
                    Assert.False(Field<TableLayoutPanel>(settings, "layoutPanelEmail").Enabled);
                });
                SetConfig(app, "SMTP_Server", "127.0.0.1");
                SetConfig(app, "SMTP_Port", "25");
                SetConfig(app, "SMTP_Username", "reports@example.com");

                Settings(app, settings =>
                {
                    // The sender defaults to the configured SMTP username.
                    Assert.Equal("reports@example.com", Field<TextEdit>(settings, "txtEmailFromDE").Text);
                    Field<TextBox>(settings, "txtEmailName").Text = "Sales mail";
                    var to = Field<TokenEdit>(settings, "tokenEditEmailTo");
                    foreach (string address in new[] { "ann@example.com", "not an address", "bob@example.com" })
                    {
                        to.Text += address;
                        // Enter turns the typed text into a token. The malformed entry is left out
                        // of what is stored.
                        Raise(to, "OnKeyDown", new KeyEventArgs(Keys.Return));
                    }
                    Field<TokenEdit>(settings, "tokenEditEmailCC").Text = "cc@example.com";
                    Field<TextEdit>(settings, "txtEmailSubjectDE").Text = "Sales";
                    var body = Field<SpiceLogic.WinHTMLEditor.WinForm.WinFormHtmlEditor>(settings, "winFormHtmlEditor1");
                    body.BodyHtml = "Attached.";
                    // Selecting the editor's text before pressing bold makes the saved body wrap
                    // it in b tags.
                    body.Controls.OfType<TextBox>().Single().SelectAll();
                    body.BtnBold.PerformClick();
                });

                // Recipients are stored joined by ";". BCC was left empty.
                Assert.Equal("Sales mail|reports@example.com|ann@example.com;bob@example.com|cc@example.com||Sales", app.Scalar("SELECT email_name || '|' || email_from || '|' || email_to || '|' || email_cc || '|' || email_bcc || '|' || email_subject FROM EMAIL"));
                Assert.Contains("<b>Attached.</b>", (string)app.Scalar("SELECT email_message FROM EMAIL"));
                Settings(app, settings =>
                {
                    Assert.Equal("Sales mail", Field<TextBox>(settings, "txtEmailName").Text);
                    Assert.Equal("ann@example.com;bob@example.com", Field<TokenEdit>(settings, "tokenEditEmailTo").EditValue);
                });
                // Reopening and closing without edits keeps the stored name.
                Assert.Equal("Sales mail", app.Scalar("SELECT email_name FROM EMAIL"));

                // Opened and closed while the mail settings name no server, the e-mail stays stored.
                SetConfig(app, "SMTP_Server", "");
                // Closing while the e-mail tab is off must not clear or overwrite the stored
                // e-mail.
                Settings(app, settings => { });
                Assert.Equal("Sales mail|ann@example.com;bob@example.com|Sales", app.Scalar("SELECT email_name || '|' || email_to || '|' || email_subject FROM EMAIL"));
            }
        }

        [Fact]
        public void AnErrorTheDialogHandlesIsLogged()
        {
            using (var app = new DesktopApp())
            {
                SalesReport("North");
                app.Start();
                var log = new MemoryTarget { Layout = "${logger}|${level}|${message}" };
                // Routes every level from the dialog's logger to an in-memory target.
                NLog.LogManager.Configuration.AddRuleForAllLevels(log, "CrystalDelivery.frmSettings");
                // Assigning the configuration back makes NLog apply the added rule.
                NLog.LogManager.Configuration = NLog.LogManager.Configuration;

                Settings(app, settings =>
                {
                    Field<TextBox>(settings, "txtReportName").Text = "Renamed";
                    // A query run before a data source is connected.
                    Tab(settings, "tpData");
                    Field<TextBox>(settings, "txtSQL").Text = "SELECT * FROM Stores";
                    // Running a query with no connection makes the dialog catch the error and log
                    // it under the handler's name.
                    Click(Field<Button>(settings, "btnRun"));
                });

                Assert.Contains(log.Logs, line => line.StartsWith("CrystalDelivery.frmSettings|Error|btnRun_Click: "));
                // The error does not stop the save on close.
                Assert.Equal("Renamed", app.Scalar("SELECT report_name FROM REPORT"));
            }
        }
    }
}
