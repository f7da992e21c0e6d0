/*
 * Starts the desktop form on a database seeded with two report rows and five CONFIG values, then
 * checks the window title, the report grid and the option menu items. The seeding goes through
 * DesktopApp's Execute before Start, so the form finds the rows when it loads. Grid columns and
 * menu items are reached by field name through Member, except useParametersForView, which the form
 * exposes directly.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace CrystalDelivery.Tests
{
    /// <summary>
    /// The desktop app's start (frmMain constructor and Load) on a prepared database. Needs a
    /// display: run under xvfb-run.
    /// </summary>
    [Collection("Database")]
    public class DesktopStartTests
    {
        private static void AddReports(DesktopApp app)
        {
            // This report keeps its whole schedule as one cron string in report_cron_format and
            // sets none of the per-field export columns.
            app.Execute("INSERT INTO REPORT (report_name, report_source_file, report_allow_export, report_cron_format) VALUES (@p0, @p1, @p2, @p3)",
                "Daily Sales", "/tmp/daily-sales.rpt", 1, "0 0 12 * * ?");
            // This report keeps its schedule in separate minute, hour, day-of-month, month and
            // day-of-week columns. The assertions expect the grid to describe it as the cron
            // string 0 30 6 * * MON, with a zero seconds field put in front.
            app.Execute("INSERT INTO REPORT (report_name, report_source_file, report_allow_export, report_export_minute, report_export_hour, report_export_dayofmonth, report_export_month, report_export_dayofweek) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                "Weekly Stock", "/tmp/weekly-stock.rpt", 1, "30", "6", "*", "*", "MON");
        }

        private static void SetConfig(DesktopApp app, string item, string value)
        {
            // Changes only an existing CONFIG row. An item with no row is left as it is, since
            // UPDATE adds no rows.
            app.Execute("UPDATE CONFIG SET config_value=@p0 WHERE config_item=@p1", value, item);
        }

        [Fact]
        public void StartListsTheReportsAndTicksTheOptionsFromConfig()
        {
            using (var app = new DesktopApp())
            {
                AddReports(app);
                SetConfig(app, "ViewParams", "1");
                SetConfig(app, "EmailAsk", "0");
                SetConfig(app, "PrintOnExport", "1");
                SetConfig(app, "StopOnFail", "0");
                SetConfig(app, "AllowBlankParams", "1");

                var form = app.Start();

                Assert.StartsWith("Crystal Delivery Pro - Version 2.1.7", form.Text);
                var grid = app.Member<GridView>("gridView1");
                // Both seeded rows are expected, in insertion order: Daily Sales at index 0 and
                // Weekly Stock at index 1.
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("Daily Sales", grid.GetRowCellValue(0, "report_name"));
                // The expected text comes from the same CronExpressionDescriptor library rather
                // than from a fixed string, so the check follows that library's wording.
                Assert.Equal(CronExpressionDescriptor.ExpressionDescriptor.GetDescription("0 0 12 * * ?"), grid.GetRowCellValue(0, "exportInterval"));
                Assert.Equal("Weekly Stock", grid.GetRowCellValue(1, "report_name"));
                Assert.Equal(CronExpressionDescriptor.ExpressionDescriptor.GetDescription("0 30 6 * * MON"), grid.GetRowCellValue(1, "exportInterval"));
                // No report_last_run is seeded for this report, and its Status cell is expected to
                // read NEVER.
                Assert.Equal("NEVER", grid.GetRowCellValue(1, "Status"));

                // This test sets no CONFIG value for the tray option, so the unchecked state comes
                // from the prepared database.
                Assert.False(app.Member<ToolStripMenuItem>("sendToTrayOnStartToolStripMenuItem").Checked);
                Assert.True(form.useParametersForView.Checked);
                // EmailAsk and StopOnFail were set to 0, so their items are unchecked. The other
                // three options were set to 1.
                Assert.False(app.Member<ToolStripMenuItem>("askBeforeEmailSendToolStripMenuItem").Checked);
                Assert.True(app.Member<ToolStripMenuItem>("printReportOnExportToolStripMenuItem").Checked);
                Assert.False(app.Member<ToolStripMenuItem>("turnOffScheduleOnFailToolStripMenuItem").Checked);
                Assert.True(app.Member<ToolStripMenuItem>("confirmParametersOnExportToolStripMenuItem").Checked);
            }
        }
    }
}
