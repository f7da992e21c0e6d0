/*
 * Loads the REPORT table into the report grid and registers one Quartz export job per report. The
 * grid loader adds computed columns for a readable schedule, an enabled flag and a status. The
 * timer and the custom cell drawing then use that status to draw an icon, spinning for running
 * reports. A schedule is either a stored full cron string or five stored fields, joined after a
 * leading "0" seconds field. Each report gets a durable ExportJob keyed by its id in group
 * "Reports", plus a trigger named "trigger_<id>". InitiateSchedule creates and fills the
 * scheduler, and the reschedule and remove methods later find jobs and triggers by those same
 * names.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Data.SqlServerCe;
using System.Data;
using System.Drawing;

using FluentFTP;
using Quartz;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Diagnostics;
using Renci.SshNet;
using Renci.SshNet.Common;
using PdfSharp.Pdf;
using System.Linq.Expressions;
using NLog;
using MailBee.Mime;
using MailBee.SmtpMail;
using CrystalDelivery.CrystalDeliveryService;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;


namespace CrystalDelivery
{
    public partial class frmMain : Form, ICrystalDeliveryProcessCallback
    {
        /// <summary>
        /// Fills a DataSet from REPORT ordered by report_id, adds four computed columns, fills them
        /// row by row, then binds the table to gridReport. Any exception leaves the grid as it was,
        /// then is logged and shown in a message box.
        /// </summary>
        public void PopulateNewDataGrid()
        {
            try
            {
                // Load Report Grid
                SqlCeConnection sqlConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                SqlCeDataAdapter sqlDataAdapter = new SqlCeDataAdapter("SELECT report_id, report_allow_export, report_name, report_description, report_cron_format, report_last_run, report_export_minute, report_export_hour, report_export_dayofmonth, report_export_month, report_export_dayofweek, report_last_status, report_last_status_text FROM REPORT ORDER BY report_id", sqlConnection);
                DataSet dataSet = new DataSet();
                sqlDataAdapter.Fill(dataSet);

                // These names index the DataRow, so each must match a column in the SELECT above.
                // A mismatch throws, which the catch below reports.
                string report_cron_format = "report_cron_format"; // col 4
                string report_export_minute = "report_export_minute";
                string report_export_hour = "report_export_hour";
                string report_export_dayofmonth = "report_export_dayofmonth";
                string report_export_month = "report_export_month";
                string report_export_dayofweek = "report_export_dayofweek";

                string report_last_status = "report_last_status"; // col 11
                string report_last_status_text = "report_last_status_text"; // col 12

                // Custom Column
                dataSet.Tables[0].Columns.Add("exportInterval", typeof(string));
                dataSet.Tables[0].Columns.Add("IsEnabled", typeof(bool));
                dataSet.Tables[0].Columns.Add("Status", typeof(string));
                dataSet.Tables[0].Columns.Add("status_text", typeof(string));

                foreach (DataRow dr in dataSet.Tables[0].Rows)
                {
                    string cron = string.Empty;

                    // A database NULL arrives as DBNull.Value, not null, and its ToString() is "",
                    // so NULL and empty columns both give an empty string here.
                    string report_cron_format_text = dr[report_cron_format] == null ? string.Empty : dr[report_cron_format].ToString();
                    string report_export_minute_text = dr[report_export_minute] == null ? string.Empty : dr[report_export_minute].ToString();
                    string report_export_hour_text = dr[report_export_hour] == null ? string.Empty : dr[report_export_hour].ToString();
                    string report_export_dayofmonth_text = dr[report_export_dayofmonth] == null ? string.Empty : dr[report_export_dayofmonth].ToString();
                    string report_export_month_text = dr[report_export_month] == null ? string.Empty : dr[report_export_month].ToString();
                    string report_export_dayofweek_text = dr[report_export_dayofweek] == null ? string.Empty : dr[report_export_dayofweek].ToString();

                    string report_last_status_value = dr[report_last_status] == null ? string.Empty : dr[report_last_status].ToString();
                    string report_last_status_text_text = dr[report_last_status_text] == null ? string.Empty : dr[report_last_status_text].ToString();

                    // A stored full cron expression takes precedence over the five separate
                    // fields.
                    if (report_cron_format_text != "")
                    {

                        dr["exportInterval"] = CronExpressionDescriptor.ExpressionDescriptor.GetDescription(dr[report_cron_format].ToString());

                    }
                    else
                    {

                        if (report_export_minute_text != "" && report_export_hour_text != "" && report_export_dayofmonth_text != "" && report_export_month_text != "" && report_export_dayofweek_text != "")
                        {
                            // The five fields are joined as given, without getCron's
                            // day-of-month/day-of-week handling. For example, minute 30, hour 6,
                            // "*", "*", "?" gives "0 30 6 * * ?". The text shown can therefore
                            // come from a different string than the one the scheduler receives.
                            cron = "0 " + report_export_minute_text + " " + report_export_hour_text + " " + report_export_dayofmonth_text + " " + report_export_month_text + " " + report_export_dayofweek_text;

                            dr["exportInterval"] = CronExpressionDescriptor.ExpressionDescriptor.GetDescription(cron);

                        }
                        else
                        {

                            // If any of the five fields is empty, the row shows "Not Set" rather
                            // than a partial expression.
                            dr["exportInterval"] = "Not Set";

                        }

                    }

                    // Only a stored value that prints as "1" counts as enabled; 0, NULL or
                    // anything else shows unchecked.
                    dr["IsEnabled"] = dr["report_allow_export"].ToString() == "1" ? true : false;
                    // A blank status becomes "NEVER", which gridView1_CustomDrawCell draws with
                    // neverImage.
                    dr["Status"] = (String.IsNullOrWhiteSpace(report_last_status_value) ? "NEVER" : report_last_status_value);
                    dr["status_text"] = report_last_status_text_text;

                }

                // The checkbox editor is attached to the column before the data is bound.
                // PostEditor then commits any value still held in an open cell editor.
                gridColIsEnabled.ColumnEdit = repositoryItemCheckEdit1;
                gridReport.DataSource = dataSet.Tables[0];
                gridView1.PostEditor();



            }
            catch (Exception ex)
            {

                Logger.Error("PopulateNewDataGrid: {0}", ex.Message.ToString());
                MessageBox.Show(ex.ToString());

            }
        }

        /// <summary>
        /// Steps count through 0..9 and redraws the running icon at 37 degrees per step: 0, 37, 74
        /// … 333. The previous bitmap is disposed because RotateImage allocates a new one on each
        /// tick. InvalidateRows makes the grid repaint, so gridView1_CustomDrawCell draws the new
        /// frame for RUNNING rows.
        /// </summary>
        private void timerIcon_Tick(object sender, EventArgs e)
        {

            count++;
            if (count > 9)
            {
                count = 0;
            }

            if (runningImage != null)
                runningImage.Dispose();
            // For example, count 3 renders the RUNNING9 resource and rotates it by 111 degrees.
            runningImage = RotateImage(Properties.Resources.RUNNING9.Render(null, 1d, DevExpress.Utils.DefaultBoolean.Default, DevExpress.Utils.DefaultBoolean.Default), 37 * count);

            gridView1.InvalidateRows();

        }

        /// <summary>
        /// Returns a new bitmap the same size as img, with img rotated about its centre; parts that
        /// rotate past the edges are clipped. The caller owns the returned bitmap and must dispose
        /// it, as timerIcon_Tick does.
        /// </summary>
        public static Image RotateImage(Image img, float rotationAngle)
        {

            Bitmap bmp = new Bitmap(img.Width, img.Height);

            Graphics gfx = Graphics.FromImage(bmp);

            // Moving the origin to the centre, rotating, then moving it back makes the rotation
            // pivot on the image centre instead of the top-left corner.
            gfx.TranslateTransform(bmp.Width / 2f, bmp.Height / 2f);

            gfx.RotateTransform(rotationAngle);

            gfx.TranslateTransform(-bmp.Width / 2f, -bmp.Height / 2f);

            gfx.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.DrawImage(img, new Point(0, 0));

            gfx.Dispose();

            return bmp;
        }

        /// <summary>
        /// Draws a status icon in place of the Status cell text; every other column keeps default
        /// drawing. Setting e.Handled suppresses the grid's own text for this cell.
        /// </summary>
        private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {

            GridView View = sender as GridView;
            int rHandle = View.GetDataRowHandleByGroupRowHandle(e.RowHandle);

            object status = View.GetRowCellValue(rHandle, gridColStatus);

            if (e.Column != gridView1.Columns["Status"])
                return;

            Point p;
            Point p2;
            p = new Point();
            p.X = e.Bounds.Location.X + (e.Bounds.Width - failImage.Width) / 2;
            p.Y = e.Bounds.Location.Y + (e.Bounds.Height - failImage.Height) / 2;

            p2 = new Point();
            p2.X = e.Bounds.Location.X;
            // Icons are drawn at the left edge of the cell and centred vertically using
            // failImage's height. For example, bounds Y=100, height 20 and a 16-pixel image give
            // Y=102.
            p2.Y = e.Bounds.Location.Y + (e.Bounds.Height - failImage.Height) / 2;



            if (status.ToString() == "RUNNING")
            {
                // runningImage is the frame most recently rotated by timerIcon_Tick.
                e.Cache.DrawImage(runningImage, p2);
                e.Handled = true;
            }
            else if (status.ToString() == "UNKNOWN")
            {
                e.Cache.DrawImage(unknownImage, p2);
                e.Handled = true;
            }
            else if (status.ToString() == "SUCCESS")
            {
                e.Cache.DrawImage(successImage, p2);
                e.Handled = true;
            }
            else if (status.ToString() == "FAILED")
            {
                e.Cache.DrawImage(failImage, p2);
                e.Handled = true;
            }
            else if (status.ToString() == "NEVER")
            {
                e.Cache.DrawImage(neverImage, p2);
                e.Handled = true;
            }
            else
            {

                // Any status not listed above falls back to the same icon as NEVER.
                e.Cache.DrawImage(neverImage, p2);
                e.Handled = true;
            }
            return;


        }

        #region Schedule Jobs and Trigger functions

        /// <summary>
        /// Returns a human-readable description of a schedule, not a cron string. A stored full
        /// cron is described directly. Otherwise the five fields are joined after a "0" seconds
        /// field, and if any field is empty the result is "Not Set". reportCron only holds the
        /// intermediate expression.
        /// </summary>
        private string getCronFormat(string reportCronFormat, string reportExportMinute,
            string reportExportHour,
            string reportExportDayofmonth,
            string reportExportMonth,
            string reportExportDayofweek)
        {
            string reportCron = "";
            if (reportCronFormat != "")
            {
                reportCronFormat = CronExpressionDescriptor.ExpressionDescriptor.GetDescription(reportCronFormat);

            }
            else
            {

                if (reportExportMinute != "" && reportExportHour != "" && reportExportDayofmonth != "" && reportExportMonth != "" && reportExportDayofweek != "")
                {
                    reportCron = "0 " + reportExportMinute + " " + reportExportHour + " " + reportExportDayofmonth + " " + reportExportMonth + " " + reportExportDayofweek;

                    reportCronFormat = CronExpressionDescriptor.ExpressionDescriptor.GetDescription(reportCron);

                }
                else
                {

                    reportCronFormat = "Not Set";

                }

            }

            return reportCronFormat;
        }
        /// <summary>
        /// Creates and starts the scheduler, then reads every REPORT row and schedules one job and
        /// trigger per row with a usable cron. The try wraps the whole loop, so an exception on one
        /// row stops the rows after it, and the error is only logged.
        /// </summary>
        public void InitiateSchedule()
        {
            try
            {


                // A free copy with more than three rows returns before any scheduler is made, so
                // no report runs. tsbSchedule_Click uses >= 3 so that a fourth report cannot be
                // added.
                if (getVersion == "Free" && gridView1.RowCount > 3)
                {
                    MessageBox.Show("This free version is limited to 3 reports.  Remove the additional reports and restart the program.  Please consider buying the unlimited reports version.", "Crystal Delivery");
                    return;
                }


                // The scheduler that the property-configured factory returns is the one used
                // below. Its misfireThreshold of 5000 ms decides when a late fire counts as
                // missed. The daemon setting makes the scheduler threads background threads, so
                // they do not keep the process alive.
                IScheduler scheduler = new Quartz.Impl.StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();

                System.Collections.Specialized.NameValueCollection props = new System.Collections.Specialized.NameValueCollection
                {
                    { "quartz.jobStore.misfireThreshold", "5000" },
                    { "quartz.scheduler.makeSchedulerThreadDaemon", "true" },
                };

                scheduler = new Quartz.Impl.StdSchedulerFactory(props).GetScheduler().GetAwaiter().GetResult();

                // Registers an ExportJob instance as a job listener for jobs in every group.
                scheduler.ListenerManager.AddJobListener(new ExportJob(), Quartz.Impl.Matchers.GroupMatcher<Quartz.JobKey>.AnyGroup());


                // Initiate Schedule Job
                SqlCeConnection sqlConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                SqlCeCommand selReport = new SqlCeCommand("SELECT * FROM REPORT", sqlConnection);
                sqlConnection.Open();
                SqlCeDataReader ReportDataReader = selReport.ExecuteReader();

                // The scheduler starts before jobs are added; each job added after this first
                // fires at its next cron time.
                scheduler.Start();

                while (ReportDataReader.Read())
                {
                    // Reset MyCron to nothing
                    string MyCron = "";

                    int reportId;
                    // A non-numeric id leaves reportId at 0, so such a row would get job key "0".
                    Int32.TryParse(ReportDataReader["report_id"].ToString(), out reportId);

                    string reportName = ReportDataReader["report_name"].ToString();
                    string reportDescription = ReportDataReader["report_description"].ToString();
                    string reportSourceFile = ReportDataReader["report_source_file"].ToString();
                    int reportAllowExport;
                    Int32.TryParse(ReportDataReader["report_allow_export"].ToString(), out reportAllowExport);
                    string reportCronFormat = ReportDataReader["report_cron_format"].ToString();
                    string reportLastRun = ReportDataReader["report_last_run"].ToString();
                    string reportExportMinute = ReportDataReader["report_export_minute"].ToString();
                    string reportExportHour = ReportDataReader["report_export_hour"].ToString();
                    string reportExportDayofmonth = ReportDataReader["report_export_dayofmonth"].ToString();
                    string reportExportMonth = ReportDataReader["report_export_month"].ToString();
                    string reportExportDayofweek = ReportDataReader["report_export_dayofweek"].ToString();
                    int reportSuppressBlankFile;
                    Int32.TryParse(ReportDataReader["report_suppress_blank_file"].ToString(), out reportSuppressBlankFile);
                    int reportSuppressBlankEmail;
                    Int32.TryParse(ReportDataReader["report_suppress_blank_email"].ToString(), out reportSuppressBlankEmail);

                    if (reportCronFormat != "")
                    {

                        MyCron = reportCronFormat;

                    }
                    else
                    {
                        if (reportExportMinute != "" && reportExportHour != "" && reportExportDayofmonth != "" && reportExportMonth != "" && reportExportDayofweek != "")
                        {
                            // getCron makes sure exactly one of day-of-month and day-of-week is
                            // "?", as Quartz cron requires.
                            MyCron = getCron(reportExportMinute, reportExportHour, reportExportDayofmonth, reportExportMonth, reportExportDayofweek);

                        }
                        else
                        {
                            MyCron = "";
                        }
                    }

                    // A stored schedule that is no valid cron is logged and skipped, so the
                    // reports after it are still scheduled.
                    if (MyCron != "" && !CronExpression.IsValidExpression(MyCron))
                    {
                        Logger.Error("InitiateSchedule: report {0} has an invalid schedule: {1}", reportId, MyCron);
                        MyCron = "";
                    }

                    if (MyCron != "")
                    {

                        // The key names must stay in step with RescheduleScheduleJob and
                        // RemoveTrigger, which rebuild them from the id: job "<id>" and trigger
                        // "trigger_<id>", both in group "Reports".
                        JobKey keyReport = new Quartz.JobKey(reportId.ToString(), "Reports");

                        // StoreDurably keeps the job in the store even while it has no trigger.
                        IJobDetail jobReport = JobBuilder.Create<ExportJob>()
                            .WithIdentity(keyReport)
                            .StoreDurably()
                            .Build();

                        jobReport.JobDataMap["jobReportID"] = reportId;
                        jobReport.JobDataMap["jobReportName"] = reportName;
                        jobReport.JobDataMap["jobReportDescription"] = reportDescription;
                        jobReport.JobDataMap["jobReportSourceFile"] = reportSourceFile;
                        jobReport.JobDataMap["jobReportAllowExport"] = reportAllowExport;
                        jobReport.JobDataMap["jobReportCronFormat"] = MyCron;
                        jobReport.JobDataMap["Form"] = this;

                        ITrigger trigReport = TriggerBuilder.Create()
                              .WithIdentity("trigger_" + reportId.ToString(), "Reports")
                              .ForJob(jobReport)
                              .WithCronSchedule(MyCron, x => x
                                  .WithMisfireHandlingInstructionDoNothing())
                              .Build();

                        // Schedule Job
                        scheduler.ScheduleJob(jobReport, trigReport);

                        // Disabled reports are still scheduled, but their trigger is paused, so
                        // enabling one later only needs ResumeTrigger on the same key.
                        if (reportAllowExport == 0)
                        {
                            scheduler.PauseTrigger(trigReport.Key);
                            Logger.Info("-- PAUSED JOB {0}", keyReport);
                        }
                        Logger.Debug("InitiateSchedule: Job Key {0} Added - Trigger Key {1} Added for Job", keyReport.ToString(), trigReport.Key.ToString());

                    }

                }

                // The connection is closed only on the success path.
                sqlConnection.Close();

            }
            catch (Exception ex)
            {

                Logger.Error("InitiateSchedule: {0}", ex.Message.ToString());

            }
        }
        /// <summary>
        /// Builds a Quartz cron string "0 min hr day mon dow" in which at most one day field is
        /// specific and the other is "?". If both day-of-month and day-of-week are specific,
        /// day-of-week is dropped. For example, "15" and "MON" give "0 m h 15 mon ?". If only
        /// day-of-week is specific, "*", "MON" gives "0 m h ? mon MON". If neither is, "*", "*"
        /// gives "0 m h * mon ?".
        /// </summary>
        private string getCron(string min, string hr, string day, string mon, string dow)
        {

            string tempCron = "";

            try
            {

                // A stored "?" (no specific value) counts as "*", so it is not kept beside a
                // second "?".
                day = day == "?" ? "*" : day;
                // For example, day "?" with dow "2" becomes "*" with "2", which takes the second
                // branch and yields "0 min hr ? mon 2".
                dow = dow == "?" ? "*" : dow;
                if (day != "" && day != "*" && dow != "" && dow != "*")
                {

                    tempCron = "0 " + min + " " + hr + " " + day + " " + mon + " ?";

                }
                else if (day != "" && day == "*" && dow != "" && dow != "*")
                {

                    tempCron = "0 " + min + " " + hr + " ? " + mon + " " + dow;

                }
                else if (day != "" && day == "*" && dow != "" && dow == "*")
                {

                    tempCron = "0 " + min + " " + hr + " " + day + " " + mon + " ?";

                }
                else if (day != "" && day != "*" && dow != "" && dow == "*")
                {

                    tempCron = "0 " + min + " " + hr + " " + day + " " + mon + " ?";

                }
                else
                {

                    // This branch is reached only when day or dow is empty; the fields are then
                    // joined unchanged.
                    tempCron = "0 " + min + " " + hr + " " + day + " " + mon + " " + dow;

                }

                return tempCron;

            }
            catch (Exception ex)
            {
                Logger.Error("getCron: {0}", ex.Message.ToString());
                return tempCron;
            }
        }

        /// <summary>
        /// Reads the stored row for report_id, builds its cron the same way as InitiateSchedule,
        /// and passes the values to the service client. Because the values come from the database,
        /// the row must be saved before this is called. Nothing is sent if the row is missing or
        /// has no schedule. This path has no IsValidExpression check.
        /// </summary>
        public void RescheduleScheduleJobService(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat)
        {
            try
            {

                SqlCeConnection sqlConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                SqlCeCommand selReport = new SqlCeCommand("SELECT TOP (1) * FROM REPORT WHERE report_id=@reportID", sqlConnection);
                selReport.Parameters.AddWithValue("@reportID", report_id);

                sqlConnection.Open();
                SqlCeDataReader ReportDataReader = selReport.ExecuteReader();

                while (ReportDataReader.Read())
                {

                    // Reset MyCron to nothing
                    string MyCron = "";

                    int reportId;
                    Int32.TryParse(ReportDataReader["report_id"].ToString(), out reportId);

                    string reportName = ReportDataReader["report_name"].ToString();
                    string reportDescription = ReportDataReader["report_description"].ToString();
                    string reportSourceFile = ReportDataReader["report_source_file"].ToString();
                    int reportAllowExport;
                    Int32.TryParse(ReportDataReader["report_allow_export"].ToString(), out reportAllowExport);
                    string reportCronFormat = ReportDataReader["report_cron_format"].ToString();
                    string reportExportMinute = ReportDataReader["report_export_minute"].ToString();
                    string reportExportHour = ReportDataReader["report_export_hour"].ToString();
                    string reportExportDayofmonth = ReportDataReader["report_export_dayofmonth"].ToString();
                    string reportExportMonth = ReportDataReader["report_export_month"].ToString();
                    string reportExportDayofweek = ReportDataReader["report_export_dayofweek"].ToString();

                    if (reportCronFormat != "")
                    {

                        MyCron = reportCronFormat;

                    }
                    else
                    {
                        if (reportExportMinute != "" && reportExportHour != "" && reportExportDayofmonth != "" && reportExportMonth != "" && reportExportDayofweek != "")
                        {
                            MyCron = getCron(reportExportMinute, reportExportHour, reportExportDayofmonth, reportExportMonth, reportExportDayofweek);

                        }
                        else
                        {
                            MyCron = "";
                        }
                    }

                    if (MyCron != "")
                    {
                        // Only the first matching row is read (TOP (1)), so at most one call is
                        // made per invocation.
                        client.ServiceRescheduleScheduleJob(report_id, reportName, reportDescription, reportSourceFile, reportAllowExport, MyCron);
                    }

                }

                sqlConnection.Close();


            }
            catch (Exception ex)
            {

                Logger.Error("RescheduleScheduleJobService: {0}", ex.Message.ToString());

            }
        }

        /// <summary>
        /// Updates the trigger of an existing report, or creates a job and trigger for a new one,
        /// depending on whether "trigger_&lt;id&gt;" already exists. Pause or resume follows
        /// newReportAllowExport: 0 pauses, 1 resumes, and any other value leaves the trigger state
        /// alone. Exceptions are only logged.
        /// </summary>
        public void RescheduleScheduleJob(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat)
        {
            try
            {

                // Initiate Schedule Job
                IScheduler scheduler = Quartz.Impl.SchedulerRepository.Instance.Lookup("DefaultQuartzScheduler");

                System.Collections.Specialized.NameValueCollection props = new System.Collections.Specialized.NameValueCollection
                {
                    { "quartz.jobStore.misfireThreshold", "5000" },
                    { "quartz.scheduler.makeSchedulerThreadDaemon", "true" },
                };

                scheduler = new Quartz.Impl.StdSchedulerFactory(props).GetScheduler().GetAwaiter().GetResult();

                scheduler.ListenerManager.AddJobListener(new ExportJob(), Quartz.Impl.Matchers.GroupMatcher<Quartz.JobKey>.AnyGroup());

                TriggerKey triggerkey = new TriggerKey("trigger_" + report_id.ToString(), "Reports");

                // An existing trigger means the report was scheduled before, so its schedule is
                // reloaded from the database. Otherwise the arguments describe a newly added
                // report.
                if (scheduler.CheckExists(triggerkey).GetAwaiter().GetResult() == true)
                {


                    SqlCeConnection sqlConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                    SqlCeCommand selReport = new SqlCeCommand("SELECT TOP (1) * FROM REPORT WHERE report_id=@reportID", sqlConnection);
                    selReport.Parameters.AddWithValue("@reportID", report_id);

                    sqlConnection.Open();
                    SqlCeDataReader ReportDataReader = selReport.ExecuteReader();

                    while (ReportDataReader.Read())
                    {

                        // Reset MyCron to nothing
                        string MyCron = "";

                        int reportId = 0;
                        String reportName;
                        string reportDescription;
                        string reportSourceFile;
                        int reportAllowExport;
                        string reportCronFormat;
                        string reportExportMinute;
                        string reportExportHour;
                        string reportExportDayofmonth;
                        string reportExportMonth;
                        string reportExportDayofweek;

                        Int32.TryParse(ReportDataReader["report_id"].ToString(), out reportId);
                        reportName = ReportDataReader["report_name"].ToString();
                        reportDescription = ReportDataReader["report_description"].ToString();
                        reportSourceFile = ReportDataReader["report_source_file"].ToString();
                        Int32.TryParse(ReportDataReader["report_allow_export"].ToString(), out reportAllowExport);
                        reportCronFormat = ReportDataReader["report_cron_format"].ToString();
                        reportExportMinute = ReportDataReader["report_export_minute"].ToString();
                        reportExportHour = ReportDataReader["report_export_hour"].ToString();
                        reportExportDayofmonth = ReportDataReader["report_export_dayofmonth"].ToString();
                        reportExportMonth = ReportDataReader["report_export_month"].ToString();
                        reportExportDayofweek = ReportDataReader["report_export_dayofweek"].ToString();

                        if (reportCronFormat != "")
                        {

                            MyCron = reportCronFormat;

                        }
                        else
                        {
                            if (reportExportMinute != "" && reportExportHour != "" && reportExportDayofmonth != "" && reportExportMonth != "" && reportExportDayofweek != "")
                            {
                                MyCron = getCron(reportExportMinute, reportExportHour, reportExportDayofmonth, reportExportMonth, reportExportDayofweek);

                            }
                            else
                            {
                                MyCron = "";
                            }
                        }

                        if (MyCron != "")
                        {

                            JobKey keyReport = new Quartz.JobKey(reportId.ToString(), "Reports");

                            IJobDetail jobReport = JobBuilder.Create<ExportJob>()
                                .WithIdentity(keyReport)
                                .StoreDurably()
                                .Build();

                            jobReport.JobDataMap["jobReportID"] = reportId;
                            jobReport.JobDataMap["jobReportName"] = reportName;
                            jobReport.JobDataMap["jobReportDescription"] = reportDescription;
                            jobReport.JobDataMap["jobReportSourceFile"] = reportSourceFile;
                            jobReport.JobDataMap["jobReportAllowExport"] = reportAllowExport;
                            jobReport.JobDataMap["jobReportCronFormat"] = MyCron;
                            jobReport.JobDataMap["Form"] = this;

                            // RescheduleJob removes the trigger stored under the old key and
                            // stores trigReport in its place. The new trigger points at job "<id>"
                            // and uses the cron rebuilt from the saved row.
                            ITrigger oldTrigger = scheduler.GetTrigger(triggerkey).GetAwaiter().GetResult();

                            ITrigger trigReport = TriggerBuilder.Create()
                                  .WithIdentity("trigger_" + reportId.ToString(), "Reports")
                                  .ForJob(jobReport)
                                  .WithCronSchedule(MyCron, x => x
                                      .WithMisfireHandlingInstructionDoNothing())
                                  .Build();

                            scheduler.RescheduleJob(oldTrigger.Key, trigReport);

                            // The pause or resume decision uses the argument, not the row's stored
                            // report_allow_export.
                            if (newReportAllowExport == 0)
                            {
                                scheduler.PauseTrigger(triggerkey);
                                Logger.Debug("PAUSED Job Trigger {0}", triggerkey);
                            }
                            else if (newReportAllowExport == 1)
                            {
                                scheduler.ResumeTrigger(triggerkey);
                                Logger.Debug("RESUMED Job Trigger {0}", triggerkey);

                            }

                        }

                    }

                    sqlConnection.Close();

                }
                else
                {


                    // Report ID does not have a Trigger, Create it (newly added job)
                    JobKey keyReport = new Quartz.JobKey(report_id.ToString(), "Reports");

                    IJobDetail jobReport = JobBuilder.Create<ExportJob>()
                        .WithIdentity(keyReport)
                        .StoreDurably()
                        .Build();

                    jobReport.JobDataMap["jobReportID"] = report_id;
                    jobReport.JobDataMap["jobReportName"] = newReportName;
                    jobReport.JobDataMap["jobReportDescription"] = newReportDescription;
                    jobReport.JobDataMap["jobReportSourceFile"] = newReportSourceFile;
                    jobReport.JobDataMap["jobReportAllowExport"] = newReportAllowExport;
                    jobReport.JobDataMap["jobReportCronFormat"] = newReportCronFormat;
                    jobReport.JobDataMap["Form"] = this;

                    ITrigger trigReport = TriggerBuilder.Create()
                          .WithIdentity("trigger_" + report_id.ToString(), "Reports")
                          .ForJob(jobReport)
                          .WithCronSchedule(newReportCronFormat, x => x
                              .WithMisfireHandlingInstructionDoNothing())
                          .Build();

                    // Schedule Job
                    scheduler.ScheduleJob(jobReport, trigReport);

                    if (newReportAllowExport == 0)
                    {
                        scheduler.PauseTrigger(triggerkey);
                        Logger.Debug("PAUSED Job Trigger {0}", triggerkey);
                    }
                    else if (newReportAllowExport == 1)
                    {
                        scheduler.ResumeTrigger(triggerkey);
                        Logger.Debug("RESUMED Job Trigger {0}", triggerkey);

                    }

                }

            }
            catch (Exception ex)
            {

                Logger.Error("RescheduleScheduleJob: {0}", ex.Message.ToString());

            }


        }


        /// <summary>
        /// Deletes job "&lt;id&gt;" in group "Reports"; Quartz's DeleteJob also removes the
        /// triggers bound to that job, including "trigger_&lt;id&gt;". An id with no job is a
        /// no-op.
        /// </summary>
        public void RemoveTrigger(int report_id)
        {

            try
            {

                IScheduler scheduler = Quartz.Impl.SchedulerRepository.Instance.Lookup("DefaultQuartzScheduler");

                System.Collections.Specialized.NameValueCollection props = new System.Collections.Specialized.NameValueCollection
                {
                    { "quartz.jobStore.misfireThreshold", "5000" },
                    { "quartz.scheduler.makeSchedulerThreadDaemon", "true" },
                };

                scheduler = new Quartz.Impl.StdSchedulerFactory(props).GetScheduler().GetAwaiter().GetResult();

                scheduler.ListenerManager.AddJobListener(new ExportJob(), Quartz.Impl.Matchers.GroupMatcher<Quartz.JobKey>.AnyGroup());

                JobKey keyReport = new Quartz.JobKey(report_id.ToString(), "Reports");
                scheduler.DeleteJob(keyReport);

                Logger.Debug("Job ID {0} Removed", keyReport);

            }
            catch (Exception ex)
            {
                Logger.Error("RemoveTrigger: {0}", ex.ToString());
            }


        }

        #endregion


        /// <summary>
        /// Adds a report: blocks a fourth report in the free version, asks for a report file, shows
        /// the import form over this one, then hands the dialog to bgwImport. If the worker is
        /// already busy, RunWorkerAsync throws, and the catch below logs it.
        /// </summary>
        private void tsbSchedule_Click(object sender, EventArgs e)
        {

            try
            {


                if (getVersion == "Free" && gridView1.RowCount >= 3)
                {
                    MessageBox.Show("This free version is limited to 3 reports.  Please consider buying the unlimited reports version.", "Crystal Delivery");
                    return;
                }


                DialogResult r = ofdSelectReport.ShowDialog();

                if (r == DialogResult.OK)
                {

                    frmImport newFrm = new frmImport();

                    newFrm.StartPosition = FormStartPosition.Manual;
                    // The import form is centred on the main form. For example, main X=100 and
                    // width 800 with an import width of 400 gives X=300.
                    newFrm.Location = new Point(this.Location.X + (this.Width - newFrm.Width) / 2, this.Location.Y + (this.Height - newFrm.Height) / 2);

                    newFrm.Show(this);

                    // The form is kept in _frm so the background import can reach it after this
                    // handler returns.
                    _frm = newFrm; //copy the reference of the new form

                    bgwImport.RunWorkerAsync(ofdSelectReport);

                }

            }
            catch (Exception ex)
            {

                Logger.Error("tsbSchedule_Click: {0}", ex.Message.ToString());

            }

        }
    }
}
