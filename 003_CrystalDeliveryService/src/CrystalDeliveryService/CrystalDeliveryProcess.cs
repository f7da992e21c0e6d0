/*
 * Runs scheduled Crystal Reports deliveries as a WCF service driven by Quartz.NET. Start first
 * loads every REPORT row from the SQL Server CE store into one Quartz scheduler, as a durable job
 * with a cron trigger, and then opens the WCF host. Client calls can then pause, resume, remove or
 * reschedule those triggers by report ID, through the scheduler registered as "QuartzScheduler".
 * When a trigger fires, Quartz creates a new instance of this class and calls Execute, which
 * reloads the report's settings, redirects its data sources, sets parameters, exports, uploads,
 * prints, emails flagged files and stamps the last run. Status goes to the client callback kept in
 * the static _callbacks list, which every instance shares.
 */
using System;
using System.Collections.Specialized;
using System.ServiceModel;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using System.Collections.Generic;
using NLog;
using System.Data.SqlServerCe;
using System.Data.Odbc;
using System.ServiceModel.Description;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net;
using MailBee.SmtpMail;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using CrystalDeliveryService.Properties;
using System.Globalization;
using System.Threading.Tasks;
using CrystalDelivery;

namespace CrystalDeliveryService
{
    /// <summary>
    /// One type acts as Quartz job, job listener and WCF service. With DisallowConcurrentExecution,
    /// Quartz never runs two executions of the same job key at once, so a report whose next firing
    /// comes due while it is still running does not overlap itself. Reentrant lets WCF accept calls
    /// on an instance while that instance is calling out on a client callback.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]

    //Concurrency Mode is the key to our success.
    //Concurrency Mode allows Callbacks and Methods
    //talk to each other at the same time.

    [DisallowConcurrentExecution]
    public class CrystalDeliveryProcess : ICrystalDeliveryProcess, IJob, IJobListener
    {
        //Declare Program Scopes    
        //METHOD references
        private DynamicConvert timeConvert = new DynamicConvert();
        /// <summary>
        /// Shared helpers for this instance. Every stored parameter value and export file name
        /// passes through timeConvert before use. exportMethod builds cron strings from the legacy
        /// split schedule columns and does the first-pass file exports and uploads; the row and
        /// batch rounds in Execute create their own ExportMethods objects.
        /// </summary>
        private ExportMethods exportMethod = new ExportMethods();

        //GENERIC references
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Field initializers run for every instance, so each job, listener and WCF service
        /// instance builds its own ServiceHost for this type. Only the instance whose OpenHost runs
        /// opens its host, and Stop closes that one. The static _callbacks list below is the state
        /// these separate instances share: job instances created by Quartz read it to reach the
        /// client that checked in through a WCF instance.
        /// </summary>
        private ServiceHost host = new ServiceHost(typeof(CrystalDeliveryProcess));

        //Connected client callback channels
        public static List<ICrystalDeliveryProcessCallback> _callbacks = new List<ICrystalDeliveryProcessCallback>();

        #region "Service Methods"

        //RETURN Name of the Crystal Delivery Scheduler

        public string Name
        {
            // Quartz identifies a job listener by this name. InitiateSchedule and
            // ServiceRescheduleScheduleJob each register new listener instances, and all of them
            // return this same fixed string.
            get
            {
                return "Crystal Delivery Scheduler";
            }
        }

        /// <summary>
        /// These four explicit interface members adapt the Task-based Quartz interfaces to the
        /// synchronous methods below. Each one runs its method to completion on the calling Quartz
        /// thread and then returns an already completed task, so Quartz sees the work as finished
        /// only after the synchronous body has returned.
        /// </summary>
        Task IJobListener.JobToBeExecuted(IJobExecutionContext context, CancellationToken cancellationToken)
        {
            JobToBeExecuted(context);
            return Task.CompletedTask;
        }

        Task IJobListener.JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, CancellationToken cancellationToken)
        {
            JobWasExecuted(context, jobException);
            return Task.CompletedTask;
        }

        Task IJobListener.JobExecutionVetoed(IJobExecutionContext context, CancellationToken cancellationToken)
        {
            JobExecutionVetoed(context);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The Quartz worker thread is held for the whole report run. Failures inside the run are
        /// caught in Execute and reported to clients, so they do not come back through this task.
        /// </summary>
        Task IJob.Execute(IJobExecutionContext context)
        {
            Execute(context);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Quartz calls this before each job of any group runs, because the listener is registered
        /// with AnyGroup. It logs the job key and pushes a RUNNING status to each registered
        /// client. Exceptions, such as from a closed client channel, are caught and logged at Info
        /// level so they do not reach the scheduler. ForEach stops at the first callback that
        /// throws, so clients after it in the list get no status for this run.
        /// </summary>
        public void JobToBeExecuted(IJobExecutionContext context)
        {
            try
            {
                Logger.Info(string.Format("======================ABOUT TO EXECUTE: {0}", context.JobDetail.Key));

                _callbacks.ForEach(delegate (ICrystalDeliveryProcessCallback clientCallback)
                {
                    // Quartz formats a job key as group, a dot, then name. Job "42" in group
                    // "Reports" gives "Reports.42", and element 1 is "42". If parsing fails,
                    // reportIDValue stays 0 and the client is told about report 0.
                    int.TryParse(context.JobDetail.Key.ToString().Split('.')[1], out int reportIDValue);
                    clientCallback.ReportLastStatus(reportIDValue, "RUNNING", "Job is running");
                });
            }
            catch (Exception ex)

            {
                Logger.Info(string.Format("JobToBeExecuted {0}: {1}", context.JobDetail.Key, ex.Message.ToString()));
            }
        }

        /// <summary>
        /// Only logs; jobException is not inspected. Execute itself pushes SUCCESS or FAILED before
        /// it returns.
        /// </summary>
        public void JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException)
        {
            Logger.Info(string.Format("Job was executed for Job ID: {0}", context.JobDetail.Key));
        }

        /// <summary>
        /// Quartz calls this when a trigger listener vetoes a job. It parses the report ID from the
        /// key the same way as JobToBeExecuted and marks the report FAILED on each registered
        /// client, with the same catch-and-log handling.
        /// </summary>
        public void JobExecutionVetoed(IJobExecutionContext context)
        {
            try
            {
                Logger.Info(string.Format("Job was vetoed for Job ID: {0}", context.JobDetail.Key));

                _callbacks.ForEach(delegate (ICrystalDeliveryProcessCallback clientCallback)
                {
                    int.TryParse(context.JobDetail.Key.ToString().Split('.')[1], out int reportIDValue);
                    clientCallback.ReportLastStatus(reportIDValue, "FAILED", "Job has failed");
                });
            }
            catch (Exception ex)

            {
                Logger.Info(string.Format("JobExecutionVetoed {0}: {1}", context.JobDetail.Key, ex.Message.ToString()));
            }
        }

        /// <summary>
        /// Pushes progress to the calling client in 100 steps of 50 milliseconds each, about 5
        /// seconds in all, sending step numbers 1 through 100 through TaskProgress. It must run
        /// inside a WCF operation on a duplex channel, because every step asks
        /// OperationContext.Current for the caller's callback channel, and outside a service call
        /// that context is null.
        /// </summary>
        public void TaskProcess()
        {

            for (int i = 1; i <= 100; i++)
            {
                System.Threading.Thread.Sleep(50);
                // Get call back channel
                var _Callback = OperationContext.Current.GetCallbackChannel<ICrystalDeliveryProcessCallback>();
                // Report progress
                _Callback.TaskProgress(i);
            }
        }

        /// <summary>
        /// Registers the calling client's duplex callback channel so that job status pushes reach
        /// it. It also hooks two closed events so that the registration is dropped when the client
        /// goes. Errors are logged and not returned to the client.
        /// </summary>
        public void OpenContract()
        {
            try
            {
                // Only the first client to call checks in. While a callback is registered, later
                // calls leave the list unchanged and those clients receive no pushed statuses. The
                // slot frees up when commObj_Closed removes the registered callback.
                if (_callbacks.Count() == 0) {
                    // Add client to _callbacks push collection      
                    _callbacks.Add(OperationContext.Current.GetCallbackChannel<ICrystalDeliveryProcessCallback>());

                    Logger.Debug("CALLBACK CHANNEL ESTABLISHED, CLIENT CHECKED IN");

                    // Monitor whether the client connection drops at any time
                    if (_callbacks[0] is ICommunicationObject comObj)
                    {
                        //// Detect if client has DCed
                        comObj.Closed += (commObj_Closed);
                        // Mono raises no Closed on the callback channel; the client's session
                        // (its instance context) closes when the client goes, exited or killed.
                        OperationContext.Current.InstanceContext.Closed += (sessionSender, sessionArgs) => commObj_Closed(comObj, sessionArgs);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OpenContract: {0}", ex.Message.ToString());
            }
        }

        // Removes the callback of a client whose channel was closed
        private void commObj_Closed(object sender, EventArgs e)
        {
            try
            {
                // The closed channel object is the registered callback, so removal works by
                // reference (Mono's channel proxy answers Equals with false, even for itself).
                // Once it is gone, the next client can check in.
                ICrystalDeliveryProcessCallback callback = sender as ICrystalDeliveryProcessCallback;
                // Both closed handlers can fire for the same client. The second call finds nothing
                // to remove and has no further effect.
                _callbacks.RemoveAll(registered => ReferenceEquals(registered, callback));

                Logger.Debug("CALLBACK CHANNEL CLOSED, CLIENT DISCONNECTED");
            }
            catch (Exception ex)
            {
                Logger.Error("commObj_Closed: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Builds the schedule at service start from every REPORT row. For each row it picks a cron
        /// string: the report_cron_format column first, else one built from the five legacy minute,
        /// hour, day-of-month, month and day-of-week columns, else none. It then validates the
        /// string and schedules a durable job keyed by the report ID in group "Reports", with
        /// trigger "trigger_" plus the ID. An exception outside the per-row validation ends the
        /// loop, and rows after that point are not scheduled.
        /// </summary>
        public void InitiateSchedule()
        {
            try
            {
                // The default scheduler is fetched first and then replaced by the one from a
                // factory built with the properties below. No instance-name property is set, so
                // the scheduler carries the Quartz default name "QuartzScheduler", which the
                // enable, remove and reschedule methods later use to look it up in the Quartz
                // scheduler repository.
                IScheduler scheduler = StdSchedulerFactory.GetDefaultScheduler().Result;

                NameValueCollection properties = new NameValueCollection();

                // The misfire threshold is in milliseconds. A trigger more than 5 seconds late
                // counts as misfired, and the DoNothing misfire instruction on each trigger then
                // skips that firing and waits for the next scheduled time.
                properties["quartz.jobStore.misfireThreshold"] = "5000";
                // Makes the scheduler's own thread a background thread, so it does not keep the
                // process alive once the service stops.
                properties["quartz.scheduler.makeSchedulerThreadDaemon"] = "true";

                StdSchedulerFactory schedulerFactory = new StdSchedulerFactory(properties);

                scheduler = schedulerFactory.GetScheduler().Result;
                // The scheduler is started before any job is added, so each trigger is live as
                // soon as its ScheduleJob call runs.
                scheduler.Start();

                // Set Connection String
                AppDomain.CurrentDomain.SetData("DataDirectory", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Crystal Delivery");

                // SetData above fills the DataDirectory value. ADO.NET providers substitute it for
                // a |DataDirectory| token in a connection string, which points such a path at the
                // Crystal Delivery folder under the common application data folder.
                SqlCeConnection conn = new SqlCeConnection(Settings.Default.ConnectionString);
                // Reads every report row, and each row becomes at most one job. The connection
                // stays open for the whole loop because the reader streams rows from it.
                SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM REPORT", conn);
                conn.Open();

                SqlCeDataReader rdr = cmd.ExecuteReader();

                // These flags are read for each row but do not affect scheduling. Execute reads
                // the suppress flags again from the database on every run, so changes take effect
                // without rescheduling.
                int suppressBlankFile = 0;
                int suppressBlankEmail = 0;

                while (rdr.Read())
                {
                    string cron = "";

                    //Clear Crontab
                    int.TryParse(rdr["report_id"].ToString(), out int reportID);
                    string reportName = rdr["report_name"].ToString();
                    string reportDescription = rdr["report_description"].ToString();
                    string reportSourceFile = rdr["report_source_file"].ToString();
                    // An empty or non-numeric report_allow_export parses to 0, and the report is
                    // then scheduled paused below.
                    int.TryParse(rdr["report_allow_export"].ToString(), out int reportAllowExport);
                    string cronData = rdr["report_cron_format"].ToString();

                    //Do not key off the Last Run, it is updated on runtime and that does not work well after a service restart, ETC
                    rdr["report_last_run"].ToString();

                    //The old 3.4 format is a relic at this point...but we still need to support because of 3.4 customers

                    string min = rdr["report_export_minute"].ToString();
                    string hour = rdr["report_export_hour"].ToString();
                    string dayofmonth = rdr["report_export_dayofmonth"].ToString();
                    string month = rdr["report_export_month"].ToString();
                    string dayofweek = rdr["report_export_dayofweek"].ToString();
                    int.TryParse(rdr["report_suppress_blank_file"].ToString(), out suppressBlankFile);
                    int.TryParse(rdr["report_suppress_blank_email"].ToString(), out suppressBlankEmail);

                    //Prefer the cron format, if it can be converted to cron
                    if (cronData != "")
                    {
                        //Attempt to parse CRON - THIS ALWAYS RUNS FIRST!
                        cron = cronData;
                    }
                    else if (min != "" && hour != "" && dayofmonth != "" && month != "" && dayofweek != "" )
                    {
                        // Legacy path, taken only when the cron column is empty and all five split
                        // columns are non-empty; getCron joins them into one cron string. If any
                        // of the five is empty, the report gets no schedule.
                        cron = exportMethod.getCron(min, hour, dayofmonth, month, dayofweek);
                    }
                    else
                    {
                        //No schedule, the job never makes it to the scheduler
                        cron = "";
                    }

                    // A stored schedule that is no valid cron is logged and skipped, so the
                    // reports after it are still scheduled.
                    if (cron != "" && !CronExpression.IsValidExpression(cron))
                    {
                        // For example, a stored "0 0 8 * * ?" passes IsValidExpression and is
                        // kept. A five-field string such as "0 8 * * 1" fails, because Quartz cron
                        // needs at least seconds, minutes, hours, day of month, month and day of
                        // week. Such a report is logged and gets no job.
                        Logger.Error("InitiateSchedule: report {0} has an invalid schedule: {1}", reportID, cron);
                        cron = "";
                    }

                    //If the schedule is empty, no job is spun up for this report

                    if (cron != "")
                    {

                        //Add Job listener for exceptions
                        scheduler.ListenerManager.AddJobListener(new CrystalDeliveryProcess(), GroupMatcher<JobKey>.AnyGroup());

                        //Tools that will help with Storage and easy debugging
                        JobKey jk = new JobKey(reportID.ToString(), "Reports");

                        // A new listener instance was just registered for this report, under the
                        // same Name as the others. The job is durable, so it stays stored even
                        // without a trigger. Its type is this class, so Quartz creates a fresh
                        // instance for every firing, and the data map below is the only
                        // job-specific state that instance receives.
                        IJobDetail job = JobBuilder.Create<CrystalDeliveryProcess>()
                            .WithIdentity(jk)
                           .StoreDurably()
                            .Build();

                        //Add Job Data to Job
                        job.JobDataMap["jobReportID"] = reportID;
                        // The data map holds the values read here, but Execute rereads the report
                        // row by ID and uses only jobReportID from the map. jobExported starts
                        // empty, and Execute sets it to "1" after a successful run.
                        job.JobDataMap["jobReportName"] = reportName;
                        job.JobDataMap["jobReportDescription"] = reportDescription;
                        job.JobDataMap["jobReportSourceFile"] = reportSourceFile;
                        job.JobDataMap["jobReportAllowExport"] = reportAllowExport;
                        job.JobDataMap["jobReportCronFormat"] = cron;
                        job.JobDataMap["jobExported"] = "";

                        //SCHEDULER: Generate Trigger from Cron Syntax
                        ITrigger trigger = TriggerBuilder.Create()
                        .WithIdentity("trigger_" + reportID.ToString(), "Reports")
                        .ForJob(job)
                        .WithCronSchedule(cron, x => x
                            .WithMisfireHandlingInstructionDoNothing())
                        .Build();
                        //.Repeating() is NOT valid for Cron Triggers

                        scheduler.ScheduleJob(job, trigger);

                        //Pause Trigger, if report is disabled upon Service Start
                        if (reportAllowExport == 0)
                        {
                            // The trigger is still scheduled, so ServiceEnableDisableJob can
                            // resume it later by key; while paused it does not fire.
                            scheduler.PauseTrigger(trigger.Key);
                            Logger.Debug("STARTING PAUSED TRIGGER: {0}", trigger.Key);
                        }

                        Logger.Debug("InitiateSchedule: Job Key {0} Added - Trigger Key {1} Added for Job ---- Scheduler: {2}", jk.ToString(), trigger.Key.ToString(), scheduler.SchedulerName);

                    }
                    //END
                }

                // A second Start, called after all jobs are added; the scheduler was already
                // started before the loop.
                scheduler.Start();

                Logger.Info("InitiateSchedule: Crystal Delivery Scheduler Started");

                conn.Close();
            }
            catch (SchedulerException se)
            {
                Logger.Error("InitiateSchedule: {0}", se.ToString());
            }
            catch (Exception ex)
            {
                Logger.Error("InitiateSchedule: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Enables or disables a report without removing it. An active value of 0 pauses the
        /// trigger and 1 resumes it; the trigger is "trigger_" plus report_id in group "Reports",
        /// so report 42 gives trigger_42. Any other active value does nothing. If no scheduler is
        /// registered as "QuartzScheduler", the call on the missing scheduler throws, and the
        /// exception is logged.
        /// </summary>
        public void ServiceEnableDisableJob(int active, int report_id)
        {
            try
            {
                Logger.Debug("****************************CALLED  active {0}  {1}", active, report_id);

                IScheduler scheduler = SchedulerRepository.Instance.Lookup("QuartzScheduler");
                TriggerKey tk = new TriggerKey("trigger_" + report_id.ToString(), "Reports");

                Logger.Debug("****************************CALLED  Job Key {0}", tk);

                // A paused trigger whose firing time passes goes through misfire handling when
                // resumed. With DoNothing it skips to its next scheduled time instead of firing at
                // once.
                if (active == 0)
                {
                    //Disable the report
                    //Removing the job upon pause cripples Crystal Delivery downstream, this is a major break in model.
                    //Removing results in unschedule triggers and there is no known feature to add them back
                    //via code.

                    //Keep the job but pause the trigger when report is disabled

                    //Pause the Job
                    scheduler.PauseTrigger(tk);

                    //Paused
                    Logger.Debug("PAUSED Job {0}", tk);
                    Logger.Debug("!ACTIVE 0~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~{0}  {1} instance: {2}", active.ToString(), report_id.ToString(), scheduler.SchedulerName);
                }
                else if (active == 1)
                {
                    //Enable the report

                    //Resume the Job
                    scheduler.ResumeTrigger(tk);

                    //Resumed
                    Logger.Debug("RESUMED Job {0}", tk);
                    Logger.Debug("!ACTIVE 1~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~{0}  {1} instance: {2}", active.ToString(), report_id.ToString(), scheduler.SchedulerName);

                }
            }
            catch (Exception ex)
            {
                Logger.Error("ServiceEnableDisableJob: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Deletes the job keyed by the report ID in group "Reports", and Quartz removes its
        /// triggers with it. The report stops firing until ServiceRescheduleScheduleJob adds it
        /// again. Errors are logged only.
        /// </summary>
        public void RemoveJob(int report_id)
        {
            try
            {
                Logger.Debug("REMOVE JOB HIT");

                IScheduler scheduler = SchedulerRepository.Instance.Lookup("QuartzScheduler");
                JobKey jobKey = new JobKey(report_id.ToString(), "Reports");

                scheduler.DeleteJob(jobKey);

                Logger.Debug("Job ID {0} Removed", jobKey);
            }
            catch (Exception ex)
            {
                Logger.Error("RemoveJob: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Applies an edited schedule. If trigger "trigger_" plus report_id exists, a new cron
        /// trigger with the same key replaces it and the method returns "RESCHEDULED!". Otherwise
        /// it adds a new durable job and trigger in a paused state and returns "SCHEDULED!". Any
        /// exception, including a cron string Quartz cannot parse, is logged and "ERROR!" is
        /// returned, so callers must check the returned string rather than expect an exception.
        /// </summary>
        public string ServiceRescheduleScheduleJob(int report_id, string newReportName, string newReportDescription, string newReportSourceFile, int newReportAllowExport, string newReportCronFormat)
        {
            try
            {
                IScheduler scheduler = SchedulerRepository.Instance.Lookup("QuartzScheduler");

                // Uses the same properties as InitiateSchedule. The factory then supplies the
                // scheduler, which replaces the one fetched by Lookup just above.
                NameValueCollection properties = new NameValueCollection();
                properties["quartz.jobStore.misfireThreshold"] = "5000";
                properties["quartz.scheduler.makeSchedulerThreadDaemon"] = "true";

                StdSchedulerFactory schedulerFactory = new StdSchedulerFactory(properties);
                scheduler = schedulerFactory.GetScheduler().Result;

                //Add Job listener for exceptions
                scheduler.ListenerManager.AddJobListener(new CrystalDeliveryProcess(), GroupMatcher<JobKey>.AnyGroup());

                // For report 42 this is trigger_42 in group Reports, the key InitiateSchedule gave
                // it, so edits land on the trigger created at start.
                TriggerKey tk = new TriggerKey("trigger_" + report_id.ToString(), "Reports");

                Logger.Debug("=====TRIGGER: {0}", tk);

                /* Check and Reschedule */
                if (scheduler.CheckExists(tk).Result)
                {
                    JobKey jk = new JobKey(report_id.ToString(), "Reports");
                    IJobDetail job = JobBuilder.Create<CrystalDeliveryProcess>()
                        .WithIdentity(jk)
                        .StoreDurably()
                        .Build();

                    //Add Job Data to Job
                    job.JobDataMap["jobReportID"] = report_id;
                    job.JobDataMap["jobReportName"] = newReportName;
                    job.JobDataMap["jobReportDescription"] = newReportDescription;
                    job.JobDataMap["jobReportSourceFile"] = newReportSourceFile;
                    job.JobDataMap["jobReportAllowExport"] = newReportAllowExport;
                    job.JobDataMap["jobReportCronFormat"] = newReportCronFormat;

                    // The existing trigger is read only for its key, which equals tk.
                    // RescheduleJob removes that trigger and stores the new one under the same
                    // key, bound through ForJob to job key jk, so later pause, resume and remove
                    // calls by report ID still find it.
                    var existingTrigger = scheduler.GetTrigger(new TriggerKey("trigger_" + report_id.ToString(), "Reports")).Result;

                    //NEW ADDITION --- CRON WITH MISFIRE INSTRUCTION
                    ITrigger trigger = TriggerBuilder.Create()
                        .WithIdentity("trigger_" + report_id.ToString(), "Reports")
                        .ForJob(job)
                       .WithCronSchedule(newReportCronFormat, x => x
                              .WithMisfireHandlingInstructionDoNothing())
                       .Build();

                    //Evaluate Report Active Status
                    if (scheduler.GetTriggerState(tk).Result == TriggerState.Paused)
                    {
                        //Reschedule Job, but pausing it, but only if the trigger is in a Paused state
                        scheduler.RescheduleJob(existingTrigger.Key, trigger);
                        // A newly stored trigger starts in the normal state, so a report that was
                        // disabled would start firing again. Pausing the job pauses all its
                        // triggers and keeps the report disabled. For example, if trigger_42 was
                        // paused and a new cron is entered, the new trigger is stored and then
                        // paused right away.
                        scheduler.PauseJob(jk);

                        Logger.Info("RESCHEDULED REPORT: Job Key {0} and Trigger Key {1}", jk.ToString(), trigger.Key.ToString());
                    }
                    else
                    {
                        //Reschedule Job
                        scheduler.RescheduleJob(existingTrigger.Key, trigger);

                        Logger.Info("RESCHEDULED REPORT: Job Key {0} and Trigger Key {1}", jk.ToString(), trigger.Key.ToString());
                    }

                    return "RESCHEDULED!";
                }
                else
                {
                    //If Job does not exist, add a new Job to the Scheduler
                    JobKey jk = new JobKey(report_id.ToString(), "Reports");

                    // Reached when no trigger exists, for example for a new report, after
                    // RemoveJob, or for a report skipped at start for having no valid schedule.
                    // The new job starts paused whatever newReportAllowExport says;
                    // ServiceEnableDisableJob with active 1 makes it fire.
                    IJobDetail job = JobBuilder.Create<CrystalDeliveryProcess>()
                    .WithIdentity(jk)
                    .StoreDurably()
                    .Build();

                    //Add Job Data to Job
                    job.JobDataMap["jobReportID"] = report_id;
                    job.JobDataMap["jobReportName"] = newReportName;
                    job.JobDataMap["jobReportDescription"] = newReportDescription;
                    job.JobDataMap["jobReportSourceFile"] = newReportSourceFile;
                    job.JobDataMap["jobReportAllowExport"] = newReportAllowExport;
                    job.JobDataMap["jobReportCronFormat"] = newReportCronFormat;

                    //NEW ADDITION --- CRON WITH MISFIRE INSTRUCTION
                    ITrigger trigger = TriggerBuilder.Create()
                        .WithIdentity("trigger_" + report_id.ToString(), "Reports")
                        .ForJob(job)
                        .WithCronSchedule(newReportCronFormat, x => x
                            .WithMisfireHandlingInstructionDoNothing())
                        .Build();

                    scheduler.ScheduleJob(job, trigger);
                    scheduler.PauseJob(jk);
                    Logger.Info("SCHEDULED REPORT (ADDED AS PAUSED STATE): Job Key {0} and Trigger Key {1}", jk.ToString(), trigger.Key.ToString());

                    return "SCHEDULED!";
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ServiceRescheduleScheduleJob: {0}", ex.ToString());

                return "ERROR!";
            }
        }
        #endregion

        //Let's trigger
        public void Execute(IJobExecutionContext context)
        {
            //Declare Consumeable Variables
            JobDataMap dataMap = context.JobDetail.JobDataMap;
            // Only the report ID comes from the job's data map. Every other setting is read fresh
            // from the database on each run, so edits saved between runs apply without
            // rescheduling. This line runs before the try block, so a failure here is not caught
            // by the handlers below.
            int reportID = dataMap.GetInt("jobReportID");
            // Declared outside the try so that the finally block can close the connection and the
            // report document whether the run succeeds or fails. Both start as null, so the
            // null-conditional calls there skip whichever was never created.
            SqlCeConnection conn = null;
            ReportDocument report = null;

            try
            {
                Logger.Info("Running Report Job: {0}", context.JobDetail.Key.ToString());

                // Set Connection String
                conn = new SqlCeConnection(Settings.Default.ConnectionString);
                // One SQL Server CE connection serves every query in the run. Several readers on
                // it are open at the same time, for example the PARAMETER_VALUE reader inside the
                // PARAMETER loop, and the EXPORT_OPTION reader inside the EXPORT_DIRECTORY loop.
                conn.Open();

                //Load Parameters
                report = new ReportDocument();

                dataMap.GetString("jobReportCronFormat");

                //Declare/Set Report Information
                SqlCeCommand repCmd = new SqlCeCommand("SELECT TOP (1) * FROM REPORT WHERE report_id=@reportID", conn);
                // TOP (1) followed by a reader loop: if no row matches, the name and source file
                // stay empty, and Load below receives an empty path.
                repCmd.Parameters.AddWithValue("@reportID", reportID);
                SqlCeDataReader repRdr = repCmd.ExecuteReader();
                string reportName = "";
                string reportSourceFile = "";
                int reportAllowExport = 0;
                int suppressBlankFile = 0;
                int suppressBlankEmail = 0;

                while (repRdr.Read())
                {
                    //Set Variables
                    reportName = repRdr["report_name"].ToString();
                    repRdr["report_description"].ToString();
                    reportSourceFile = repRdr["report_source_file"].ToString();
                    int.TryParse(repRdr["report_allow_export"].ToString(), out reportAllowExport);
                    int.TryParse(repRdr["report_suppress_blank_file"].ToString(), out suppressBlankFile);
                    int.TryParse(repRdr["report_suppress_blank_email"].ToString(), out suppressBlankEmail);
                }
                repRdr.Close();

                // jobProgress in the job's own data map records the current stage as the report
                // name plus a step label. It is overwritten at each stage below; nothing in this
                // class reads it back or pushes it to clients.
                context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Loading Report";

                //Load Report
                report.Load(reportSourceFile);
                report.Refresh();

                //Declare/Set Parameters
                SqlCeCommand paCmd = new SqlCeCommand("SELECT * FROM PARAMETER WHERE report_id=@reportID", conn);
                paCmd.Parameters.AddWithValue("@reportID", reportID);
                SqlCeDataReader paRdr = paCmd.ExecuteReader();
                // One range-value object is reused for every RangeValue parameter in the run. Its
                // start and end are overwritten before each SetParameterValue call that passes it.
                ParameterRangeValue prvalue = new ParameterRangeValue();

                List<ParameterData> myParameters = new List<ParameterData>();

                //Track Parameter Data
                List<Parameters> parameterCollection = new List<Parameters>();

                // Builds one Parameters entry for each PARAMETER row, in the order the reader
                // returns them. That order is also the order in which parameters with placeholders
                // are processed in the second pass.
                while (paRdr.Read())
                {
                    //Set Variables
                    int.TryParse(paRdr["parameter_id"].ToString(), out int parameterID);
                    string parameterSource = paRdr["parameter_source"].ToString();
                    string parameterType = paRdr["parameter_type"].ToString();
                    string parameterName = paRdr["parameter_name"].ToString();
                    string parameterValue1 = paRdr["parameter_value1"].ToString();
                    string parameterValue2 = paRdr["parameter_value2"].ToString();
                    // A parameter is optional ("Yes") only when the column holds exactly "1". Any
                    // other text, including an empty one, gives "No".
                    string parameterOptional = paRdr["parameter_optional"].ToString() == "1" ? "Yes" : "No";
                    string parameterSubreport = paRdr["parameter_report_name"].ToString();
                    string parameterMultiple = paRdr["parameter_allow_multiple"].ToString();

                    // Stays empty unless the parameter allows multiple values. This matters for
                    // optional parameters, which are marked as having no value only when value1 is
                    // blank and this list is empty.
                    List<string> parameterValues = new List<string> { };

                    //Handle Multiple Values
                    if (parameterMultiple == "1")
                    {
                        // Values for a multi-value parameter come from PARAMETER_VALUE rows that
                        // match both the report ID and the parameter ID, in reader order. For
                        // example, three rows give a three-element array that is passed to Crystal
                        // as one parameter value.
                        SqlCeCommand paVCmd = new SqlCeCommand("SELECT parameter_value FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", conn);
                        paVCmd.Parameters.AddWithValue("@reportID", reportID);
                        paVCmd.Parameters.AddWithValue("@parameterID", parameterID);
                        SqlCeDataReader paVRdr = paVCmd.ExecuteReader();

                        while (paVRdr.Read())
                        {
                            //Set Variables
                            string value = paVRdr["parameter_value"].ToString();

                            //Add Value to Collection
                            parameterValues.Add(value);
                        }
                        paVRdr.Close();
                    }



                    //Add Parameter to Parameter Collection
                    myParameters.Add(new ParameterData
                    {
                        DFparameterType = parameterType,
                        DFparameterName = parameterName,
                        DFparameterOptional = parameterOptional,
                        DFparameterSource = parameterSource,
                        DFparameterValue1 = parameterValue1,
                        DFparameterValue2 = parameterValue2,
                        DFparameterSubreport = parameterSubreport,
                        DFparameterMultiple = parameterMultiple,
                        DFparameterValues = parameterValues.ToArray()
                    });

                    //Add Parameter to Parameter Collection
                    parameterCollection.Add(new Parameters
                    {
                        DFparameterType = parameterType,
                        DFparameterName = parameterName,
                        DFparameterOptional = parameterOptional,
                        DFparameterSource = parameterSource,
                        DFparameterValue1 = parameterValue1,
                        DFparameterValue2 = parameterValue2,
                        DFparameterSubreport = parameterSubreport,
                        DFparameterMultiple = parameterMultiple,
                        DFparameterValues = parameterValues.ToArray()
                    });
                }
                paRdr.Close();

                context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Connecting to Datasources";

                //Handle Main Report Connections
                _ = report.Subreports.Count;
                // numConnections is taken before the subreport loop and used for the main report's
                // loop afterwards; the subreport count read above is discarded.
                int numConnections = report.DataSourceConnections.Count;


                //Set Connections on Subreport(s)
                foreach (ReportDocument subReport in report.Subreports)
                {
                    // Each subreport's data sources are redirected before the main report's. The
                    // lookup key is the server name stored in the .rpt connection. Only a
                    // CONNECTION row for this report whose connection_server equals that name
                    // overrides the connection; a source without a matching row keeps the settings
                    // built into the report file.
                    int subNumConnections = subReport.DataSourceConnections.Count;

                    for (int j = 0; j < subNumConnections; j++)
                    {
                        _ = subReport.DataSourceConnections[j].DatabaseName;
                        string connectionServer = subReport.DataSourceConnections[j].ServerName;
                        _ = subReport.DataSourceConnections[j].UserID;
                        _ = subReport.DataSourceConnections[j].Password;

                        //Ok, lets instead over this DataSource with what the customer has put in as a Connection and apply it instead of what is
                        //statically engineered in the Crystal Report, below

                        //Declare/Set Connection Information from Report Engineer
                        SqlCeCommand conCmd = new SqlCeCommand("SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer", conn);
                        conCmd.Parameters.AddWithValue("@reportID", reportID);
                        conCmd.Parameters.AddWithValue("@connectionServer", connectionServer);
                        SqlCeDataReader conRdr = conCmd.ExecuteReader();

                        //If and only if we have stored Connection Information in Crystal Delivery Service for this Report
                        //Store into the report with using the ConnectionInfo class to set it
                        while (conRdr.Read())
                        {
                            //Set Variables
                            string connectionDatabase = conRdr["connection_db"].ToString();
                            string connectionServerW = conRdr["connection_server"].ToString();
                            string connectionUsername = conRdr["connection_username"].ToString();
                            string connectionPassword = conRdr["connection_password"].ToString();
                            string connectionIntegratedSecurity = conRdr["connection_integratedsecurity"].ToString();


                            //Connection Info Class:  Does Context Class for Crystal
                            ConnectionInfo connectionInfoW = new ConnectionInfo();
                            connectionInfoW.DatabaseName = connectionDatabase;
                            connectionInfoW.ServerName = connectionServerW;
                            connectionInfoW.UserID = connectionUsername;
                            connectionInfoW.Password = connectionPassword;

                            // When connection_integratedsecurity is "1", the three-argument
                            // SetConnection passes true for integrated security and leaves out the
                            // username and password. Any other value, including empty, passes the
                            // stored username and password.
                            if (connectionIntegratedSecurity == "1")
                            {
                                //Override hardcoded Database connection property in the Crystal Report?  Passing Server Name
                                subReport.DataSourceConnections[j].SetConnection(connectionServerW, connectionDatabase, true);
                            }
                            else
                            {
                                //Override hardcoded Database connection property in the Crystal Report?  Passing Server Name, Username and Password
                                subReport.DataSourceConnections[j].SetConnection(connectionServerW, connectionDatabase, connectionUsername, connectionPassword);
                            }
                        }

                        //Close Connection Reader
                        conRdr.Close();
                    }
                }

                //Set Connections on Main Report
                //Ok, lets instead over this DataSource with what the customer has put in as a Connection and apply it instead of what is
                //statically engineered in the Crystal Report, below
                for (int i = 0; i < numConnections; i++)
                {
                    _ = report.DataSourceConnections[i].DatabaseName;
                    // Same lookup and override as the subreport loop, applied to each of the main
                    // report's own data sources. For example, a main report whose two sources
                    // point at servers A and B needs two CONNECTION rows, one per server name, to
                    // redirect both.
                    string connectionServer = report.DataSourceConnections[i].ServerName;
                    _ = report.DataSourceConnections[i].UserID;
                    _ = report.DataSourceConnections[i].Password;

                    //Declare/Set Connection Information from Report Engineer
                    SqlCeCommand conCmd = new SqlCeCommand("SELECT TOP (1) * FROM CONNECTION WHERE report_id=@reportID AND connection_server=@connectionServer", conn);
                    conCmd.Parameters.AddWithValue("@reportID", reportID);
                    conCmd.Parameters.AddWithValue("@connectionServer", connectionServer);
                    SqlCeDataReader conRdr = conCmd.ExecuteReader();

                    //If and only if we have stored Connection Information in Crystal Delivery Service for this Report
                    //Store into the report with using the ConnectionInfo class to set it
                    while (conRdr.Read())
                    {
                        //Set Variables
                        string connectionDatabase = conRdr["connection_db"].ToString();
                        string connectionServerW = conRdr["connection_server"].ToString();
                        string connectionUsername = conRdr["connection_username"].ToString();
                        string connectionPassword = conRdr["connection_password"].ToString();
                        string connectionIntegratedSecurity = conRdr["connection_integratedsecurity"].ToString();


                        //Connection Info Class:  Does Context Class for Crystal
                        ConnectionInfo connectionInfoW = new ConnectionInfo
                        {
                            DatabaseName = connectionDatabase,
                            ServerName = connectionServerW,
                            UserID = connectionUsername,
                            Password = connectionPassword
                        };

                        if (connectionIntegratedSecurity == "1")
                        {
                            //Override hardcoded Database connection property in the Crystal Report?  Passing Server Name
                            report.DataSourceConnections[i].SetConnection(connectionServerW, connectionDatabase, true);
                        }
                        else
                        {
                            //Override hardcoded Database connection property in the Crystal Report?  Passing Server Name, Username and Password
                            report.DataSourceConnections[i].SetConnection(connectionServerW, connectionDatabase, connectionUsername, connectionPassword);
                        }
                    }

                    //Close Connection Reader
                    conRdr.Close();
                }

                context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Setting Parameters";

                //Set Parameters on Main Report
                List<KeyValuePair<string, int>> exportedFiles = new List<KeyValuePair<string, int>>();
                // staticParameterCollection gathers the parameters that have no placeholder; the
                // row and batch rounds reapply them before each export. exportedFiles records
                // every file path exported during the whole run, each paired with its
                // export_allow_email flag, and the email step reads it once at the end.
                List<staticParameters> staticParameterCollection = new List<staticParameters>();

                //Loop Through New Parameter Collection
                foreach (Parameters cParameter in parameterCollection)
                {
                    //Identify Parameter Type
                    Match staticPDataMatch = Regex.Match(cParameter.DFparameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                    // Three placeholder tests classify a parameter. "[d:" plus a column name and
                    // "]" in value1 or value2 marks a value taken from a data-query row; "[batch]"
                    // in value1 marks one taken from batch defaults. Matching ignores case and is
                    // lazy, so "[d:Region]-[d:Zone]" yields only the first match, "[d:Region]".
                    Match staticPDataMatch2 = Regex.Match(cParameter.DFparameterValue2, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                    Match staticPBatchMatch = Regex.Match(cParameter.DFparameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);

                    // A parameter with none of the three placeholders is static: it is set on the
                    // report now and recorded for the later rounds.
                    if (staticPDataMatch.Success == false && staticPDataMatch2.Success == false && staticPBatchMatch.Success == false)
                    {
                        //Set Static Parameter Values
                        if (cParameter.DFparameterOptional == "Yes" && string.IsNullOrWhiteSpace(cParameter.DFparameterValue1) && cParameter.DFparameterValues.Length == 0)
                        {
                            // An optional parameter with a blank value1 and no multiple values is
                            // sent to Crystal as having no value, instead of an empty string.
                            report.ParameterFields[cParameter.DFparameterName].CurrentValues.IsNoValue = true;
                        }
                        else
                        {
                            // A DiscreteValue parameter with a blank parameter_report_name goes to
                            // the main report; otherwise it goes to the subreport of that name.
                            // Multi-value parameters pass their stored array unchanged, while
                            // single values pass through findDynamicValue. Types other than
                            // DiscreteValue and RangeValue are not set, but they are still
                            // recorded below as static.
                            if (cParameter.DFparameterType == "DiscreteValue")
                            {
                                if (string.IsNullOrWhiteSpace(cParameter.DFparameterSubreport))
                                {
                                    if (cParameter.DFparameterMultiple == "1")
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, cParameter.DFparameterValues);
                                    }
                                    else
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, timeConvert.findDynamicValue(cParameter.DFparameterValue1));
                                    }
                                }
                                else
                                {
                                    if (cParameter.DFparameterMultiple == "1")
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, cParameter.DFparameterValues, cParameter.DFparameterSubreport);
                                    }
                                    else
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, timeConvert.findDynamicValue(cParameter.DFparameterValue1), cParameter.DFparameterSubreport);
                                    }
                                }
                            }
                            else if (cParameter.DFparameterType == "RangeValue")
                            {
                                // A range takes value1 as its start and value2 as its end, both
                                // through findDynamicValue, and goes to the main report or the
                                // named subreport.
                                prvalue.StartValue = timeConvert.findDynamicValue(cParameter.DFparameterValue1);
                                prvalue.EndValue = timeConvert.findDynamicValue(cParameter.DFparameterValue2);

                                if (string.IsNullOrWhiteSpace(cParameter.DFparameterSubreport))
                                {
                                    report.SetParameterValue(cParameter.DFparameterName, prvalue);
                                }
                                else
                                {
                                    report.SetParameterValue(cParameter.DFparameterName, prvalue, cParameter.DFparameterSubreport);
                                }
                            }
                        }

                        staticParameterCollection.Add(new staticParameters
                        {
                            staticParameterType = cParameter.DFparameterType,
                            staticParameterName = cParameter.DFparameterName,
                            staticParameterOptional = cParameter.DFparameterOptional,
                            staticParameterSource = cParameter.DFparameterSource,
                            staticParameterValue1 = cParameter.DFparameterValue1,
                            staticParameterValue2 = cParameter.DFparameterValue2,
                            staticParameterMultiple = cParameter.DFparameterMultiple,
                            staticParameterSubreport = cParameter.DFparameterSubreport,
                            staticParameterValues = cParameter.DFparameterValues
                        });
                    }
                }

                // Determine if any records from query
                if (staticParameterCollection.Count == parameterCollection.Count)
                {
                    // The counts are equal only when every parameter was static, which includes a
                    // report with no parameters (0 equals 0); the report is then exported once
                    // here. If any parameter holds a placeholder, this single export is skipped,
                    // and exports happen per data row or batch default in the second pass. For
                    // example, three parameters with one holding "[d:Region]" give 2 against 3, so
                    // nothing is exported here.
                    int recordCount = report.Rows.Count;


                    // A file is exported when the report has rows. With zero rows, it is exported
                    // only when report_suppress_blank_file is 0.
                    if ((recordCount == 0 && suppressBlankFile == 0) || recordCount > 0)
                    {
                        //Declare File Name
                        string directoryName = "";

                        //Run File Export for Each References
                        #region "File Export Configuration"
                        /* **************************************** FILE EXPORT LOGIC STARTS HERE *************************************** */
                        SqlCeCommand expCmd = new SqlCeCommand("SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID", conn);
                        // One export for each EXPORT_DIRECTORY row of the report.
                        // export_directory_path holds a full file path rather than a folder,
                        // because its extension serves as the fallback export type below.
                        expCmd.Parameters.AddWithValue("@reportID", reportID);
                        SqlCeDataReader expRdr = expCmd.ExecuteReader();

                        while (expRdr.Read())
                        {
                            //Set Variables
                            string directoryID = expRdr["export_directory_id"].ToString();
                            directoryName = expRdr["export_directory_path"].ToString();
                            string directoryEmail = expRdr["export_allow_email"].ToString();
                            string directoryType = expRdr["export_file_type"].ToString();
                            string directoryServerId = expRdr["file_server_id"].ToString();
                            // Only the value 1 later attaches the file to the email. An empty or
                            // non-numeric export_allow_email parses to 0.
                            int.TryParse(directoryEmail, out int directoryEmailValue);

                            //Declare Export Options
                            SqlCeCommand optCmd = new SqlCeCommand("SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", conn);
                            optCmd.Parameters.AddWithValue("@directoryID", directoryID);
                            SqlCeDataReader optRdr = optCmd.ExecuteReader();
                            // Options are reset to empty or false for each directory, so settings
                            // from one directory never carry over to the next.
                            string optType = "";
                            string optDbPassword = "";
                            string optDbUserPassword = "";
                            bool optAllowPrint = false;
                            bool optAllowAssemble = false;
                            bool optAllowAnnotation = false;
                            string optDbDelimeter = "";
                            string optDbSeparator = "";
                            bool optDbSeparatorTab = false;
                            string optDbExportMode = "";
                            string optDbExportReport = "";
                            string optDbExportGroupName = "";

                            //Set Export Options
                            while (optRdr.Read())
                            {
                                // optType is overwritten by every option row, so the export style
                                // chosen below is that of the last row read; a directory with no
                                // option rows keeps "" and gets the default export. Option items
                                // count only when their row's type is PDF or CSV. PDF items set
                                // the passwords and permissions; CSV items set the delimiter,
                                // separator, tab flag, mode, report and group.
                                optType = optRdr["export_option_type"].ToString();
                                string optName = optRdr["export_option_item"].ToString();
                                string optValue = optRdr["export_option_value"].ToString();

                                if (optType == "PDF")
                                {
                                    if (optName == "PDFPassword") { optDbPassword = optValue; }
                                    if (optName == "PDFUserPassword") { optDbUserPassword = optValue; }
                                    if (optName == "PDFAllowPrint") { optAllowPrint = optValue == "1"; }
                                    if (optName == "PDFAllowAssemble") { optAllowAssemble = optValue == "1"; }
                                    if (optName == "PDFAllowAnnotation") { optAllowAnnotation = optValue == "1"; }
                                }

                                if (optType == "CSV")
                                {
                                    if (optName == "CSVDelimeter") { optDbDelimeter = optValue; }
                                    if (optName == "CSVSeparator") { optDbSeparator = optValue; }
                                    if (optName == "CSVSeparatorTab") { optDbSeparatorTab = optValue == "1"; }
                                    if (optName == "CSVExportMode") { optDbExportMode = optValue; }
                                    if (optName == "CSVExportReport") { optDbExportReport = optValue; }
                                    if (optName == "CSVExportGroup") { optDbExportGroupName = optValue; }
                                }
                            }
                            optRdr.Close();

                            //Convert Directory Name to File Name
                            FileInfo fileInfo = new FileInfo(directoryName);
                            // FileInfo is used only for the extension. A path "C:\Out\Sales.pdf"
                            // gives ".pdf", which becomes "PDF" after trimming and upper-casing
                            // when export_file_type is blank.
                            string fileExtension = fileInfo.Extension;

                            //Check for Dynamic Placeholders
                            string fileName = "";
                            fileName = directoryName;

                            // A blank path is still exported but is not recorded for email. The
                            // recorded name is the path after findDynamicText, while ExportFile
                            // receives the raw path.
                            if (fileName != "")
                            {
                                exportedFiles.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(fileName), directoryEmailValue));
                            }

                            //Export Crystal Report to File
                            context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Exporting File(s)";

                            //Override Type if User Does Not Declare Wildcard
                            directoryType = (string.IsNullOrWhiteSpace(directoryType)) ? fileExtension.TrimStart('.').ToUpperInvariant() : directoryType;
                            // ExportFile returns the path it wrote, and that path is handed to
                            // UploadFile. PDF passes the owner and user passwords and the three
                            // permission flags; CSV passes its six settings; every other case,
                            // including an empty optType, passes only the type, name and report.
                            string fileNamePath = "";

                            switch (optType)
                            {
                                case "PDF":
                                    fileNamePath = exportMethod.ExportFile(directoryType, fileName, report, optDbPassword, optDbUserPassword, optAllowPrint, optAllowAssemble, optAllowAnnotation, null, null, false, null, null, null);
                                    break;
                                case "CSV":
                                    fileNamePath = exportMethod.ExportFile(directoryType, fileName, report, null, null, false, false, false, optDbDelimeter, optDbSeparator, optDbSeparatorTab, optDbExportMode, optDbExportReport, optDbExportGroupName);
                                    break;
                                default:
                                    fileNamePath = exportMethod.ExportFile(directoryType, fileName, report, null, null, false, false, false, null, null, false, null, null, null);
                                    break;
                            }
                            /* Check for Upload Switch */
                            if (!string.IsNullOrEmpty(directoryServerId))
                            {
                                // A non-empty file_server_id also sends the exported file to that
                                // stored server; the id is passed as text.
                                exportMethod.UploadFile(fileNamePath, directoryServerId);
                            }
                        }
                        expRdr.Close();
                        /* **************************************** FILE EXPORT LOGIC ENDS HERE *************************************** */
                        #endregion

                        //Send To Printer
                        context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Sending to Printer(s)";
                        // Printing runs once, after every directory of this round has been
                        // exported, on the same report object and connection, so printed output
                        // uses the same parameter values as the files.
                        ExportMethods runPrintJobs = new ExportMethods();
                        runPrintJobs.RunPrintJobs(reportID, conn, report);
                    }
                }

                //Second iteration: replace placeholder parameters with dynamic values (data rows or batch defaults)
                foreach (Parameters cParameter in parameterCollection)
                {
                    //Capture Dynamic Parameters for Staging
                    Match dataPMatch = Regex.Match(cParameter.DFparameterValue1, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                    // Second pass. For each parameter holding a placeholder, the report is
                    // exported again for each data-query row or each batch default. A parameter
                    // with "[d:" in a value and "[batch]" in value1 runs both kinds of rounds.
                    // Each such parameter starts its own round, so two dynamic parameters produce
                    // two separate sets of queries and exports, and each round fills in only its
                    // own parameter.
                    Match dataPMatch2 = Regex.Match(cParameter.DFparameterValue2, @"\[d:.*?\]", RegexOptions.IgnoreCase);
                    Match batchPMatch = Regex.Match(cParameter.DFparameterValue1, @"\[batch\]", RegexOptions.IgnoreCase);

                    if (dataPMatch.Success == true || dataPMatch2.Success)
                    {

                        /* Run File Export for Each Recordset Row Instance */
                        /* File Export Configuration - START */

                        SqlCeCommand dataCmd = new SqlCeCommand("SELECT * FROM DATA WHERE report_id=@reportID", conn);
                        // Each DATA row for the report names an ODBC DSN, credentials and a query.
                        // The rows are run in turn, and each result row of a query drives one
                        // export round.
                        dataCmd.Parameters.AddWithValue("@reportID", reportID);
                        SqlCeDataReader dataRdr = dataCmd.ExecuteReader();

                        while (dataRdr.Read())
                        {
                            //Acquire dynamic values
                            string dataDsnDatasource = dataRdr["data_dsn_datasource"].ToString();
                            string dataDsnUsername = dataRdr["data_dsn_username"].ToString();
                            string dataDsnPassword = dataRdr["data_dsn_password"].ToString();
                            string dataDsnQuery = dataRdr["data_dsn_query"].ToString();

                            //Process
                            OdbcConnection dyConn = new OdbcConnection("dsn=" + dataDsnDatasource + ";"
                                                                     + "UID=" + dataDsnUsername + ";"
                                                                     + "PWD=" + dataDsnPassword + ";");

                            //Move connection open
                            dyConn.Open();

                            // The query text is sent exactly as stored in the DATA row.
                            OdbcCommand myCommand = new OdbcCommand(dataDsnQuery, dyConn);

                            OdbcDataReader myReader = myCommand.ExecuteReader();

                            //Get the columnNames to identify if a column the parameter is an alias for exists
                            List<string> columnNames = Enumerable.Range(0, myReader.FieldCount).Select(myReader.GetName).ToList();

                            // columnNames, built just above from the query's field names, lets
                            // file-name and password placeholders skip columns the query lacks.
                            // _count only numbers the rows in the debug log, starting at 1.
                            int _count = 1;

                            // Each result row is one export round; a query that returns no rows
                            // produces no export for this parameter.
                            while (myReader.Read())
                            {
                                Logger.Debug("--ITERATING DATA QUERY RESULTS: {0}", _count.ToString());

                                //Override Hardcoded Crystal Parameters with Static Parameters
                                //ORDER MATTERS - This was a critical miss in the original porting.
                                //Declare Static Parameters
                                foreach (staticParameters cStaticParameter in staticParameterCollection)
                                {
                                    // Static parameters are set again before each row, the same
                                    // way as in the first pass, so every export carries them
                                    // alongside this row's value.
                                    if (cStaticParameter.staticParameterType == "DiscreteValue")
                                    {
                                        if (cStaticParameter.staticParameterOptional == "Yes" && string.IsNullOrWhiteSpace(cStaticParameter.staticParameterValue1) && cStaticParameter.staticParameterValues.Length == 0)
                                        {
                                            report.ParameterFields[cStaticParameter.staticParameterName].CurrentValues.IsNoValue = true;
                                        }
                                        else
                                        {
                                            if (string.IsNullOrWhiteSpace(cStaticParameter.staticParameterSubreport))
                                            {
                                                if (cStaticParameter.staticParameterMultiple == "1")
                                                {
                                                    report.SetParameterValue(cStaticParameter.staticParameterName, cStaticParameter.staticParameterValues);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(cStaticParameter.staticParameterName, timeConvert.findDynamicValue(cStaticParameter.staticParameterValue1));
                                                }
                                            }
                                            else
                                            {
                                                if (cStaticParameter.staticParameterMultiple == "1")
                                                {
                                                    report.SetParameterValue(cStaticParameter.staticParameterName, cStaticParameter.staticParameterValues, cStaticParameter.staticParameterSubreport);
                                                }
                                                else
                                                {
                                                    report.SetParameterValue(cStaticParameter.staticParameterName, timeConvert.findDynamicValue(cStaticParameter.staticParameterValue1), cStaticParameter.staticParameterSubreport);
                                                }
                                            }
                                        }
                                    }
                                    else if (cStaticParameter.staticParameterType == "RangeValue")
                                    {
                                        prvalue.StartValue = timeConvert.findDynamicValue(cStaticParameter.staticParameterValue1);
                                        prvalue.EndValue = timeConvert.findDynamicValue(cStaticParameter.staticParameterValue2);

                                        if (string.IsNullOrWhiteSpace(cStaticParameter.staticParameterSubreport))
                                        {
                                            report.SetParameterValue(cStaticParameter.staticParameterName, prvalue);

                                        }
                                        else
                                        {
                                            report.SetParameterValue(cStaticParameter.staticParameterName, prvalue, cStaticParameter.staticParameterSubreport);
                                        }
                                    }
                                }

                                if (dataPMatch.Success == true)
                                {
                                    // Strips the placeholder down to its column name: "[d:Region]"
                                    // becomes "Region]" and then "Region".
                                    string matchTrimmed = dataPMatch.Value.Replace("[d:", "");
                                    matchTrimmed = matchTrimmed.Trim(']');

                                    // The placeholder text is replaced inside value1, so
                                    // "North-[d:Region]" with Region "East" becomes "North-East"
                                    // before findDynamicValue. The reader is indexed by that name
                                    // without the columnNames check used for file names, so the
                                    // column must exist in the ODBC result; a missing column
                                    // throws and the run ends as FAILED.
                                    string cutValue1 = cParameter.DFparameterValue1.Replace(dataPMatch.Value, myReader[matchTrimmed].ToString());

                                    // A multi-value parameter ignores the row and passes its
                                    // stored values; a single-value parameter takes the
                                    // substituted text.
                                    if (cParameter.DFparameterType == "DiscreteValue")
                                    {
                                        if (string.IsNullOrWhiteSpace(cParameter.DFparameterSubreport))
                                        {
                                            if (cParameter.DFparameterMultiple == "1")
                                            {
                                                report.SetParameterValue(cParameter.DFparameterName, cParameter.DFparameterValues);
                                            }
                                            else
                                            {
                                                report.SetParameterValue(cParameter.DFparameterName, timeConvert.findDynamicValue(cutValue1));
                                            }
                                        }
                                        else
                                        {
                                            if (cParameter.DFparameterMultiple == "1")
                                            {
                                                report.SetParameterValue(cParameter.DFparameterName, cParameter.DFparameterValues, cParameter.DFparameterSubreport);
                                            }
                                            else
                                            {
                                                report.SetParameterValue(cParameter.DFparameterName, timeConvert.findDynamicValue(cutValue1), cParameter.DFparameterSubreport);
                                            }
                                        }
                                    }
                                    else if (cParameter.DFparameterType == "RangeValue")
                                    {
                                        // Only the range start comes from the row here. The end
                                        // is set in the block for DFparameterValue2 below, from
                                        // the row when it holds a "[d:" placeholder, else the
                                        // stored one; that block also applies the range.
                                        prvalue.StartValue = timeConvert.findDynamicValue(cutValue1);
                                    }
                                }
                                // For a RangeValue parameter this block always runs, so a range
                                // whose only placeholder is in value1 still gets its stored end
                                // here. The finished range is set on the main report or on the
                                // named subreport.
                                if (dataPMatch2.Success == true || cParameter.DFparameterType == "RangeValue")
                                {
                                    string matchTrimmed2 = dataPMatch2.Value.Replace("[d:", "");
                                    matchTrimmed2 = matchTrimmed2.Trim(']');

                                    // For example, value2 "[d:EndCode]" with EndCode "Z9" in the
                                    // row gives "Z9". Without a placeholder, value2 is used
                                    // unchanged.
                                    string cutValue2 = dataPMatch2.Success ? cParameter.DFparameterValue2.Replace(dataPMatch2.Value, myReader[matchTrimmed2].ToString()) : cParameter.DFparameterValue2;

                                    // A start without a placeholder is the stored one.
                                    if (dataPMatch.Success == false)
                                    {
                                        prvalue.StartValue = timeConvert.findDynamicValue(cParameter.DFparameterValue1);
                                    }
                                    prvalue.EndValue = timeConvert.findDynamicValue(cutValue2);


                                    if (string.IsNullOrWhiteSpace(cParameter.DFparameterSubreport))

                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, prvalue);

                                    }
                                    else
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, prvalue, cParameter.DFparameterSubreport);
                                    }
                                }

                                //Fork Execution Logic - Determine if any records from query
                                int recordCount = report.Rows.Count;
                                // Rows.Count is taken after this row's values are set, so each
                                // data row decides for itself whether its export is blank and
                                // suppressed.
                                if ((recordCount == 0 && suppressBlankFile == 0) || recordCount > 0)
                                {
                                    //Declare Variables
                                    string directoryName = "";

                                    //Run File Export for Each References

                                    #region "File Export Configuration"
                                    /* FILE EXPORT LOGIC */

                                    SqlCeCommand expCmd = new SqlCeCommand("SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID", conn);
                                    // Reads the directories and options the same way as the first
                                    // pass. Here, though, placeholders of the form "[d-Column]",
                                    // with a hyphen, are filled from the current row in the file
                                    // path and in both PDF passwords.
                                    expCmd.Parameters.AddWithValue("@reportID", reportID);
                                    SqlCeDataReader expRdr = expCmd.ExecuteReader();

                                    while (expRdr.Read())
                                    {
                                        string directoryID = expRdr["export_directory_id"].ToString();
                                        directoryName = expRdr["export_directory_path"].ToString();
                                        string directoryEmail = expRdr["export_allow_email"].ToString();
                                        string directoryType = expRdr["export_file_type"].ToString();
                                        string directoryServerId = expRdr["file_server_id"].ToString();
                                        int.TryParse(directoryEmail, out int directoryEmailValue);

                                        /* Export Options */

                                        SqlCeCommand optCmd = new SqlCeCommand("SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", conn);
                                        optCmd.Parameters.AddWithValue("@directoryID", directoryID);
                                        SqlCeDataReader optRdr = optCmd.ExecuteReader();
                                        string optType = "";
                                        string optDbPassword = "";
                                        string optDbUserPassword = "";
                                        bool optAllowPrint = false;
                                        bool optAllowAssemble = false;
                                        bool optAllowAnnotation = false;
                                        string optDbDelimeter = "";
                                        string optDbSeparator = "";
                                        bool optDbSeparatorTab = false;
                                        string optDbExportMode = "";
                                        string optDbExportReport = "";
                                        string optDbExportGroupName = "";

                                        while (optRdr.Read())
                                        {
                                            optType = optRdr["export_option_type"].ToString();
                                            string optName = optRdr["export_option_item"].ToString();
                                            string optValue = optRdr["export_option_value"].ToString();

                                            if (optType == "PDF")
                                            {
                                                if (optName == "PDFPassword") { optDbPassword = optValue; }
                                                if (optName == "PDFUserPassword") { optDbUserPassword = optValue; }
                                                if (optName == "PDFAllowPrint") { optAllowPrint = optValue == "1"; }
                                                if (optName == "PDFAllowAssemble") { optAllowAssemble = optValue == "1"; }
                                                if (optName == "PDFAllowAnnotation") { optAllowAnnotation = optValue == "1"; }
                                            }

                                            if (optType == "CSV")
                                            {
                                                if (optName == "CSVDelimeter") { optDbDelimeter = optValue; }
                                                if (optName == "CSVSeparator") { optDbSeparator = optValue; }
                                                if (optName == "CSVSeparatorTab") { optDbSeparatorTab = optValue == "1"; }
                                                if (optName == "CSVExportMode") { optDbExportMode = optValue; }
                                                if (optName == "CSVExportReport") { optDbExportReport = optValue; }
                                                if (optName == "CSVExportGroup") { optDbExportGroupName = optValue; }
                                            }
                                        }
                                        optRdr.Close();

                                        //Convert Directory Name to File Name
                                        FileInfo fileInfo = new FileInfo(directoryName);
                                        string fileExtension = fileInfo.Extension;

                                        //Note Message: ORDER MATTERS
                                        MatchCollection fileNameMatches = Regex.Matches(directoryName, @"\[d-.*?\]", RegexOptions.IgnoreCase);
                                        MatchCollection passwordMatches = Regex.Matches(optDbPassword, @"\[d-.*?\]", RegexOptions.IgnoreCase);
                                        MatchCollection userPasswordMatches = Regex.Matches(optDbUserPassword, @"\[d-.*?\]", RegexOptions.IgnoreCase);

                                        /* Replace Name with Value for Each Instance of Found Match - in Dynamic Filename*/
                                        string fileName = directoryName;

                                        // Regex.Matches finds every "[d-...]" in the path. Each
                                        // name is checked against columnNames, and a placeholder
                                        // for a column the query lacks stays in the file name as
                                        // literal text.
                                        foreach (Match match in fileNameMatches)
                                        {
                                            string columnName = match.Value.Replace("[d-", "");
                                            columnName = columnName.Trim(']');

                                            //Only replace when the column exists in the query results
                                            if (columnNames.Contains(columnName)) {
                                                // Removes backslash, slash, colon, asterisk,
                                                // question mark, double quote, angle brackets and
                                                // vertical bar from the column value. For example,
                                                // "C:\Out\[d-Customer].pdf" with Customer "A/B:1"
                                                // becomes "C:\Out\AB1.pdf".
                                                Regex rgx = new Regex("[\\\\/:*?\"<>|]");
                                                string cleanupText = rgx.Replace(myReader[columnName].ToString(), "");

                                                fileName = fileName.Replace(match.Value, cleanupText);
                                            }                                            

                                        }

                                        // Password placeholders are filled with the raw column
                                        // value, with no characters removed, so each row's PDF can
                                        // carry its own password.
                                        foreach (Match match in passwordMatches)
                                        {
                                            string columnName = match.Value.Replace("[d-", "");
                                            columnName = columnName.Trim(']');

                                            //Only replace when the column exists in the query results
                                            if (columnNames.Contains(columnName))
                                            {
                                                optDbPassword = optDbPassword.Replace(match.Value, myReader[columnName].ToString());
                                            }
                                        }

                                        foreach (Match match in userPasswordMatches)
                                        {
                                            string columnName = match.Value.Replace("[d-", "");
                                            columnName = columnName.Trim(']');

                                            //Only replace when the column exists in the query results
                                            if (columnNames.Contains(columnName))
                                            {
                                                optDbUserPassword = optDbUserPassword.Replace(match.Value, myReader[columnName].ToString());
                                            }
                                        }

                                        //Check for Dynamic Placeholders
                                        if (fileName != "")
                                        {
                                            // Each row's export path is recorded separately, so
                                            // one run can attach one file per data row to the
                                            // email.
                                            exportedFiles.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(fileName), directoryEmailValue));
                                        }

                                        //Export Crystal Report to File
                                        context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Exporting File(s)";

                                        // A new ExportMethods object for each export; the first
                                        // pass uses the shared exportMethod field instead.
                                        ExportMethods rowExportMethod = new ExportMethods();

                                        //Extension(s) Resolvers - Passed as flags
                                        directoryType = (string.IsNullOrWhiteSpace(directoryType)) ? fileExtension.TrimStart('.').ToUpperInvariant() : directoryType;

                                        Logger.Debug("About to export");

                                        string fileNamePath = "";

                                        switch (optType)
                                        {
                                            case "PDF":
                                                fileNamePath = rowExportMethod.ExportFile(directoryType, fileName, report, optDbPassword, optDbUserPassword, optAllowPrint, optAllowAssemble, optAllowAnnotation, null, null, false, null, null, null);
                                                break;
                                            case "CSV":
                                                fileNamePath = rowExportMethod.ExportFile(directoryType, fileName, report, null, null, false, false, false, optDbDelimeter, optDbSeparator, optDbSeparatorTab, optDbExportMode, optDbExportReport, optDbExportGroupName);
                                                break;
                                            default:
                                                fileNamePath = rowExportMethod.ExportFile(directoryType, fileName, report, null, null, false, false, false, null, null, false, null, null, null);
                                                break;
                                        }

                                        Logger.Debug("After to export");

                                        /* Check for Upload Switch */
                                        if (!string.IsNullOrEmpty(directoryServerId))
                                        {
                                            rowExportMethod.UploadFile(fileNamePath, directoryServerId);
                                        }
                                    }
                                    expRdr.Close();

                                    /* FILE EXPORT LOGIC ENDS HERE */
                                    #endregion

                                    //Send To Printer
                                    context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Sending to Printer(s)";
                                    ExportMethods runPrintJobs = new ExportMethods();
                                    // In row rounds, printing runs once per data row, after all of
                                    // that row's directories have been exported.
                                    runPrintJobs.RunPrintJobs(reportID, conn, report);

                                }

                                _count += 1;

                            }
                            // The reader, command and ODBC connection are closed after the last
                            // row of each DATA query, before the next DATA row opens its own
                            // connection.
                            myReader.Close();
                            myCommand.Dispose();
                            dyConn.Close();
                        }
                        dataRdr.Close();

                        /* File Export Configuration - END */
                    }

                    // Batch round: one export for each PARAMETER_DEFAULT row of this report whose
                    // parameter_default_batch is exactly 'yes', in reader order.
                    if (batchPMatch.Success == true)
                    {
                        //DEFAULTS
                        /* Export Configuration - START */
                        SqlCeCommand batCmd = new SqlCeCommand("SELECT * FROM PARAMETER_DEFAULT WHERE report_id=@reportID AND parameter_default_batch = 'yes'", conn);
                        batCmd.Parameters.AddWithValue("@reportID", reportID);
                        SqlCeDataReader batRdr = batCmd.ExecuteReader();

                        while (batRdr.Read())
                        {
                            //Acquire dynamic values
                            batRdr["parameter_default_id"].ToString();
                            batRdr["parameter_default_value"].ToString();

                            //Resets Scope
                            //Declare Static Parameters
                            foreach (staticParameters cStaticParameter in staticParameterCollection)
                            {
                                // Static values are set again before each batch default, as in the
                                // row rounds.
                                if (cStaticParameter.staticParameterType == "DiscreteValue")
                                {
                                    if (cStaticParameter.staticParameterOptional == "Yes" && string.IsNullOrWhiteSpace(cStaticParameter.staticParameterValue1) && cStaticParameter.staticParameterValues.Length == 0)
                                    {
                                        report.ParameterFields[cStaticParameter.staticParameterName].CurrentValues.IsNoValue = true;
                                    }
                                    else
                                    {
                                        if (string.IsNullOrWhiteSpace(cStaticParameter.staticParameterSubreport))
                                        {
                                            if (cStaticParameter.staticParameterMultiple == "1")
                                            {
                                                report.SetParameterValue(cStaticParameter.staticParameterName, cStaticParameter.staticParameterValues);
                                            }
                                            else
                                            {
                                                report.SetParameterValue(cStaticParameter.staticParameterName, timeConvert.findDynamicValue(cStaticParameter.staticParameterValue1));
                                            }
                                        }
                                        else
                                        {
                                            if (cStaticParameter.staticParameterMultiple == "1")
                                            {
                                                report.SetParameterValue(cStaticParameter.staticParameterName, cStaticParameter.staticParameterValues, cStaticParameter.staticParameterSubreport);
                                            }
                                            else
                                            {
                                                report.SetParameterValue(cStaticParameter.staticParameterName, timeConvert.findDynamicValue(cStaticParameter.staticParameterValue1), cStaticParameter.staticParameterSubreport);
                                            }
                                        }
                                    }
                                }
                                else if (cStaticParameter.staticParameterType == "RangeValue")
                                {
                                    prvalue.StartValue = timeConvert.findDynamicValue(cStaticParameter.staticParameterValue1);
                                    prvalue.EndValue = timeConvert.findDynamicValue(cStaticParameter.staticParameterValue2);

                                    if (string.IsNullOrWhiteSpace(cStaticParameter.staticParameterSubreport))
                                    {
                                        report.SetParameterValue(cStaticParameter.staticParameterName, prvalue);

                                    }
                                    else
                                    {
                                        report.SetParameterValue(cStaticParameter.staticParameterName, prvalue, cStaticParameter.staticParameterSubreport);
                                    }
                                }
                            }

                            // Every occurrence of the matched "[batch]" text in value1 is replaced
                            // by the default value; for example, "[batch]" with default "West"
                            // gives "West". Only DiscreteValue parameters are then set from it,
                            // and multi-value parameters again pass their stored values.
                            string cutValue1 = cParameter.DFparameterValue1.Replace(batchPMatch.Value, batRdr["parameter_default_value"].ToString());

                            if (cParameter.DFparameterType == "DiscreteValue")
                            {
                                if (string.IsNullOrWhiteSpace(cParameter.DFparameterSubreport))
                                {
                                    if (cParameter.DFparameterMultiple == "1")
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, cParameter.DFparameterValues);
                                    }
                                    else
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, timeConvert.findDynamicValue(cutValue1));
                                    }
                                }
                                else
                                {
                                    if (cParameter.DFparameterMultiple == "1")
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, cParameter.DFparameterValues, cParameter.DFparameterSubreport);
                                    }
                                    else
                                    {
                                        report.SetParameterValue(cParameter.DFparameterName, timeConvert.findDynamicValue(cutValue1), cParameter.DFparameterSubreport);
                                    }
                                }
                            }

                            /* Determine if any records from query */
                            int recordCount = report.Rows.Count;
                            // Blank-file suppression is checked for each batch default, after its
                            // value has been set.
                            if ((recordCount == 0 && suppressBlankFile == 0) || recordCount > 0)
                            {
                                /* Declare Variables */
                                string directoryName = "";

                                /* Run File Export for Each References */

                                #region "File Export Configuration"
                                /* **************************************** FILE EXPORT LOGIC STARTS HERE *************************************** */
                                SqlCeCommand expCmd = new SqlCeCommand("SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID", conn);
                                expCmd.Parameters.AddWithValue("@reportID", reportID);
                                SqlCeDataReader expRdr = expCmd.ExecuteReader();

                                while (expRdr.Read())
                                {
                                    string directoryID = expRdr["export_directory_id"].ToString();
                                    directoryName = expRdr["export_directory_path"].ToString();
                                    string directoryEmail = expRdr["export_allow_email"].ToString();
                                    string directoryType = expRdr["export_file_type"].ToString();
                                    string directoryServerId = expRdr["file_server_id"].ToString();
                                    int.TryParse(directoryEmail, out int directoryEmailValue);

                                    /* Export Options */
                                    SqlCeCommand optCmd = new SqlCeCommand("SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", conn);
                                    optCmd.Parameters.AddWithValue("@directoryID", directoryID);
                                    SqlCeDataReader optRdr = optCmd.ExecuteReader();
                                    string optType = "";
                                    string optDbPassword = "";
                                    string optDbUserPassword = "";
                                    bool optAllowPrint = false;
                                    bool optAllowAssemble = false;
                                    bool optAllowAnnotation = false;
                                    string optDbDelimeter = "";
                                    string optDbSeparator = "";
                                    bool optDbSeparatorTab = false;
                                    string optDbExportMode = "";
                                    string optDbExportReport = "";
                                    string optDbExportGroupName = "";

                                    while (optRdr.Read())
                                    {
                                        optType = optRdr["export_option_type"].ToString();
                                        string optName = optRdr["export_option_item"].ToString();
                                        string optValue = optRdr["export_option_value"].ToString();

                                        if (optType == "PDF")
                                        {
                                            if (optName == "PDFPassword") { optDbPassword = optValue; }
                                            if (optName == "PDFUserPassword") { optDbUserPassword = optValue; }
                                            if (optName == "PDFAllowPrint") { optAllowPrint = optValue == "1"; }
                                            if (optName == "PDFAllowAssemble") { optAllowAssemble = optValue == "1"; }
                                            if (optName == "PDFAllowAnnotation") { optAllowAnnotation = optValue == "1"; }
                                        }

                                        if (optType == "CSV")
                                        {
                                            if (optName == "CSVDelimeter") { optDbDelimeter = optValue; }
                                            if (optName == "CSVSeparator") { optDbSeparator = optValue; }
                                            if (optName == "CSVSeparatorTab") { optDbSeparatorTab = optValue == "1"; }
                                            if (optName == "CSVExportMode") { optDbExportMode = optValue; }
                                            if (optName == "CSVExportReport") { optDbExportReport = optValue; }
                                            if (optName == "CSVExportGroup") { optDbExportGroupName = optValue; }
                                        }
                                    }
                                    optRdr.Close();

                                    //Convert Directory Name to File Name
                                    FileInfo fileInfo = new FileInfo(directoryName);
                                    string fileExtension = fileInfo.Extension;
                                    string  fileName = "";

                                    /* Super Detect Dynamic Placeholders */
                                    MatchCollection fileNameMatches = Regex.Matches(directoryName, @"\[batch\]", RegexOptions.IgnoreCase);
                                    // In batch rounds the placeholder in the path and in both PDF
                                    // passwords is "[batch]", found regardless of case, and each
                                    // occurrence is replaced by the default value. In the path,
                                    // the same invalid file-name characters are removed first:
                                    // "C:\Out\Sales_[batch].pdf" with default "North/East" becomes
                                    // "C:\Out\Sales_NorthEast.pdf".
                                    MatchCollection passwordMatches = Regex.Matches(optDbPassword, @"\[batch\]", RegexOptions.IgnoreCase);
                                    MatchCollection userPasswordMatches = Regex.Matches(optDbUserPassword, @"\[batch\]", RegexOptions.IgnoreCase);

                                    /* Replace Each Match with Value from Batch Default */
                                    fileName = directoryName;

                                    foreach (Match fileNameMatch in fileNameMatches)
                                    {
                                        Regex rgx = new Regex("[\\\\/:*?\"<>|]");
                                        string cleanupText = rgx.Replace(batRdr["parameter_default_value"].ToString(), "");

                                        fileName = fileName.Replace(fileNameMatch.Value, cleanupText);
                                    }

                                    foreach (Match passwordMatch in passwordMatches)
                                    {
                                        optDbPassword = optDbPassword.Replace(passwordMatch.Value, batRdr["parameter_default_value"].ToString());
                                    }

                                    foreach (Match userPasswordMatch in userPasswordMatches)
                                    {
                                        optDbUserPassword = optDbUserPassword.Replace(userPasswordMatch.Value, batRdr["parameter_default_value"].ToString());
                                    }

                                    //Check for Dynamic Placeholders
                                    if (fileName != "")
                                    {
                                        // Each batch default's export path is recorded separately,
                                        // so the email can carry one attachment per default.
                                        exportedFiles.Add(new KeyValuePair<string, int>(timeConvert.findDynamicText(fileName), directoryEmailValue));
                                    }

                                    //Export Crystal Report to File
                                    context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Exporting File(s)";

                                    ExportMethods batchExportMethod = new ExportMethods();

                                    //Override Type if User Does Not Declare Wildcard
                                    directoryType = (string.IsNullOrWhiteSpace(directoryType)) ? fileExtension.TrimStart('.').ToUpperInvariant() : directoryType;
                                    string fileNamePath = "";

                                    switch (optType)
                                    {
                                        case "PDF":
                                            fileNamePath = batchExportMethod.ExportFile(directoryType, fileName, report, optDbPassword, optDbUserPassword, optAllowPrint, optAllowAssemble, optAllowAnnotation, null, null, false, null, null, null);
                                            break;
                                        case "CSV":
                                            fileNamePath = batchExportMethod.ExportFile(directoryType, fileName, report, null, null, false, false, false, optDbDelimeter, optDbSeparator, optDbSeparatorTab, optDbExportMode, optDbExportReport, optDbExportGroupName);
                                            break;
                                        default:
                                            fileNamePath = batchExportMethod.ExportFile(directoryType, fileName, report, null, null, false, false, false, null, null, false, null, null, null);
                                            break;
                                    }

                                    /* Check for Upload Switch */
                                    if (!string.IsNullOrEmpty(directoryServerId))
                                    {
                                        batchExportMethod.UploadFile(fileNamePath, directoryServerId);
                                    }
                                }
                                expRdr.Close();

                                context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Sending to Printer(s)";
                                ExportMethods runPrintJobs = new ExportMethods();
                                // Printing runs once per batch default, after all of that
                                // default's directories have been exported.
                                runPrintJobs.RunPrintJobs(reportID, conn, report);

                                /* **************************************** FILE EXPORT LOGIC ENDS HERE *************************************** */
                                #endregion
                            }
                        }
                        batRdr.Close();

                        /* Export Configuration - END */
                    }
                }

                /* **************************************** EXPORT TO EMAIL LOGIC STARTS HERE *************************************** */
                //Fork Execution Logic
                int recordCount2 = report.Rows.Count;
                // Email is decided once per run, after all export rounds, using Rows.Count of the
                // report with the values applied last. With zero rows, the email is sent only when
                // report_suppress_blank_email is 0.
                if ((recordCount2 == 0 && suppressBlankEmail == 0) || recordCount2 > 0)
                {
                    #region "Email Configuration & Execution"
                    //Send Email With Attachment
                    SqlCeCommand smtpCmd = new SqlCeCommand("SELECT config_item, config_value FROM CONFIG WHERE config_item LIKE 'SMTP_%'", conn);
                    smtpCmd.Parameters.AddWithValue("@reportID", reportID);
                    // SMTP settings come from CONFIG rows whose item begins with SMTP_; the switch
                    // below reads the server, port, username and password by exact item name.
                    SqlCeDataReader smtpRdr = smtpCmd.ExecuteReader();

                    SqlCeCommand emailCmd = new SqlCeCommand("SELECT TOP (1) * FROM EMAIL WHERE report_id=@reportID", conn);
                    emailCmd.Parameters.AddWithValue("@reportID", reportID);
                    SqlCeDataReader emailRdr = emailCmd.ExecuteReader();

                    // Defaults for a missing setting row are an empty server, username and
                    // password, and port 0. An SMTP_Port value that does not parse also leaves the
                    // port at 0.
                    string smtpServer = "";
                    int smtpPort = 0;
                    string smtpUsername = "";
                    string smtpPassword = "";

                    while (smtpRdr.Read())
                    {
                        string config_item = smtpRdr["config_item"].ToString();
                        string config_value = smtpRdr["config_value"].ToString();

                        switch (config_item)
                        {
                            case "SMTP_Server":
                                smtpServer = config_value;
                                break;

                            case "SMTP_Port":
                                _ = int.TryParse(config_value, out smtpPort);
                                break;

                            case "SMTP_SSL":
                                if (config_value == "1") { }
                                break;

                            case "SMTP_HTML":
                                if (config_value == "1") { }
                                break;

                            case "SMTP_Username":
                                smtpUsername = config_value;
                                break;

                            case "SMTP_Password":
                                smtpPassword = config_value;
                                break;
                        }
                    }
                    smtpRdr.Close();

                    // TOP (1) allows at most one EMAIL row per report, so one message per run.
                    while (emailRdr.Read())
                    {
                        emailRdr["email_name"].ToString();
                        string email_from = emailRdr["email_from"].ToString();
                        string email_to = emailRdr["email_to"].ToString();
                        string email_cc = emailRdr["email_cc"].ToString();
                        string email_bcc = emailRdr["email_bcc"].ToString();
                        string email_subject = emailRdr["email_subject"].ToString();
                        string email_message = emailRdr["email_message"].ToString();

                        // A message is built only when the server and sender are non-blank and at
                        // least one of To, Cc or Bcc has text.
                        if (!string.IsNullOrWhiteSpace(smtpPort.ToString()) && !string.IsNullOrWhiteSpace(smtpServer) && !string.IsNullOrWhiteSpace(email_from))
                        {
                            if (!string.IsNullOrWhiteSpace(email_to) || !string.IsNullOrWhiteSpace(email_cc) || !string.IsNullOrWhiteSpace(email_bcc))
                            {
                                Smtp smtp = new Smtp();

                                SmtpServer SMTP;

                                /* Server Trimming */
                                smtpServer = smtpServer.Trim();

                                // Authentication is used only when both the username and the
                                // password are set; if either is blank, the server is added
                                // without credentials.
                                if (string.IsNullOrWhiteSpace(smtpUsername) || string.IsNullOrWhiteSpace(smtpPassword))
                                {
                                    SMTP = new SmtpServer(smtpServer);
                                }
                                else
                                {
                                    SMTP = new SmtpServer(smtpServer, smtpUsername, smtpPassword);
                                }

                                // A port of 0 from a missing setting is assigned as it is. The
                                // next line turns on MailBee's global port and SSL autodetection,
                                // which applies to all MailBee use in the process.
                                SMTP.Port = smtpPort;

                                /* MailBee SMTP Port Increase in Security Protocol */
                                MailBee.Global.AutodetectPortAndSslMode = true;

                                smtp.SmtpServers.Add(SMTP);

                                smtp.From.AsString = email_from;

                                //To:
                                //If comma, process as whole
                                //Else tokenize
                                if (email_to.Contains(','))
                                {
                                    // A comma anywhere in To sends the whole To, Cc and Bcc
                                    // strings each as a single Add call. Without a comma, each
                                    // field is split on semicolons and empty entries are dropped,
                                    // so two addresses separated by ";;" add two To recipients. In
                                    // that case Cc and Bcc are split on semicolons even if they
                                    // contain commas.
                                    smtp.To.Add(email_to);

                                    if (!string.IsNullOrEmpty(email_cc) && !string.IsNullOrWhiteSpace(email_cc))
                                    {
                                        smtp.Cc.Add(email_cc);
                                    }

                                    if (!string.IsNullOrEmpty(email_bcc) && !string.IsNullOrWhiteSpace(email_bcc))
                                    {
                                        smtp.Bcc.Add(email_bcc);
                                    }
                                }
                                else
                                {
                                    /* Split */
                                    string[] email_to_array = email_to.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                                    string[] email_cc_array = email_cc.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                                    string[] email_bcc_array = email_bcc.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                                    /* Add Elements */
                                    foreach (string email in email_to_array)
                                    {
                                        smtp.To.Add(email);
                                    }

                                    foreach (string email in email_cc_array)
                                    {
                                        smtp.Cc.Add(email);
                                    }

                                    foreach (string email in email_bcc_array)
                                    {
                                        smtp.Bcc.Add(email);
                                    }
                                }

                                smtp.Subject = email_subject;
                                smtp.BodyHtmlText = email_message;

                                //Keep as HTML
                                smtp.Message.ImportRelatedFiles(MailBee.Mime.ImportRelatedFilesOptions.ImportFromUris);

                                /* Attach File(s) - loop through store, hard attached condition*/
                                foreach (KeyValuePair<string, int> entry in exportedFiles)
                                {
                                    // Every file recorded during the run with email flag 1 is
                                    // attached, from every directory and every row or batch round.
                                    // A file that cannot be attached is logged and skipped, and
                                    // the message is still sent.
                                    if (entry.Value == 1)
                                    {
                                        string exportedFile = entry.Key;

                                        try
                                        {
                                            if (!File.Exists(entry.Key))
                                            {
                                                string path = System.IO.Path.GetDirectoryName(entry.Key);
                                                string fileName = System.IO.Path.GetFileName(entry.Key);
                                                // When the recorded path does not exist, the file is
                                                // looked for in a subfolder named after the .rpt
                                                // file. A recorded "C:\Out\Sales.pdf" with report
                                                // file "C:\Reports\Monthly.rpt" becomes
                                                // "C:\Out\Monthly\Sales.pdf".
                                                exportedFile = path + "\\" + System.IO.Path.GetFileNameWithoutExtension(report.FilePath) + "\\" + fileName;
                                            }

                                            smtp.AddAttachment(exportedFile);
                                        }
                                        catch (Exception e)
                                        {
                                            Logger.Error(string.Format("Mail HTML File Error:" + e.Message, new object[0]));
                                        }
                                    }
                                }

                                context.JobDetail.JobDataMap["jobProgress"] = $"{reportName}: Sending Email";

                                // Send failures are not caught here. They fall through to the
                                // handlers at the end, so the last-run stamp and the SUCCESS
                                // status below are skipped for that run.
                                smtp.Send();

                                //Cleanup objects
                                smtp.Dispose();
                            }
                        }
                    }
                    emailRdr.Close();
                    #endregion
                }
                /* EXPORT TO EMAIL FUNCTION LOGIC ENDS HERE */

                string postParsed = System.DateTime.Now.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);

                //Handle Report Information Update
                SqlCeCommand upCmd = new SqlCeCommand("UPDATE REPORT SET report_last_run=@reportLastRun WHERE report_id=@reportID", conn);
                // report_last_run is stored from its own DateTime.Now, passed as a typed
                // parameter. postParsed, formatted in the invariant culture as month/day/year with
                // a 12-hour time and AM or PM, is used only in the debug log.
                upCmd.Parameters.AddWithValue("@reportID", reportID);
                upCmd.Parameters.AddWithValue("@reportLastRun", DateTime.Now);

                //Add Last Export Flag
                context.JobDetail.JobDataMap["jobExported"] = "1";

                Logger.Debug("Updating Report Last Run: {0}", postParsed.ToString());
                upCmd.ExecuteNonQuery();

                //Call JobComplete in Callback with ReportID
                _callbacks.ForEach(delegate (ICrystalDeliveryProcessCallback clientCallback)
                {
                    // jobExported was set to "1" just above, so each registered client gets the
                    // last run time, formatted in the service's current culture, followed by a
                    // SUCCESS status.
                    if (context.JobDetail.JobDataMap["jobExported"].ToString() == "1")
                    {
                        clientCallback.ReportLastRun(reportID, System.DateTime.Now.ToString());
                        clientCallback.ReportLastStatus(reportID, "SUCCESS", "Job is complete");
                    }
                });
            }
            //Add Async/Callback For Invalid Servers/Shares
            catch (WebException exW)
            {
                // A WebException from any step is logged, and its response is closed if one came
                // back. No status is pushed to clients for it.
                Logger.Error("Execute: WebException for Report {0}.  Error Details: {1}", context.JobDetail.Key.ToString(), exW);
                exW.Response?.Close();
            }
            catch (TimeoutException exT)
            {
                // TimeoutExceptions are only logged; no status is pushed to clients.
                Logger.Error("Execute: Client Disconnected for Report {0}.  Error Details {1}", context.JobDetail.Key.ToString(), exT);
            }
            catch (Exception ex)
            {
                // Every other failure is logged with the job key and message, then pushed to each
                // client as FAILED with the exception message. The finally block below still runs
                // even if a callback throws here.
                Logger.Error("Execute: Error for Report {0}.  Error Details {1}", context.JobDetail.Key.ToString(), ex.Message.ToString());

                _callbacks.ForEach(delegate (ICrystalDeliveryProcessCallback clientCallback)
                {
                    clientCallback.ReportLastStatus(reportID, "FAILED", ex.Message.ToString());
                });
            }
            finally
            {
                //Process End Close Database Connection, also when the run failed
                conn?.Close();
                // The ReportDocument is closed and disposed after the connection is closed, so the
                // loaded report is released in every outcome, including the failures caught above.
                report?.Close();
                report?.Dispose();
            }
        }

        //WCF HOST
        public void OpenHost()
        {
            // Adds metadata support if the configuration has not already provided a
            // ServiceMetadataBehavior, then adds a MEX endpoint on a local named pipe so tools can
            // read the contract. The service endpoints themselves come from configuration. Any
            // failure opening the host is logged, and the service carries on with its scheduler
            // running but no client access.
            try
            {
                //Add a MEX endpoint
                //Support Service Discovery without Knowing Configuration or Hardcoding
                ServiceMetadataBehavior metadataBehavior = host.Description.Behaviors.Find<ServiceMetadataBehavior>();

                if (metadataBehavior == null)
                {
                    metadataBehavior = new ServiceMetadataBehavior();
                    host.Description.Behaviors.Add(metadataBehavior);
                }

                _ = host.AddServiceEndpoint(
                   typeof(IMetadataExchange),
                    MetadataExchangeBindings.CreateMexNamedPipeBinding(),
                    "net.pipe://localhost/CrystalDelivery/mex"
                );

                // Clients connect at the endpoint of the service element in
                // CrystalDeliveryService.exe.config (net.tcp on localhost, security mode None).

                //Open Host Channel
                host.Open();

                // Logs every endpoint address, including the MEX pipe, joined with commas.
                Logger.Info("{0} Started", string.Join(", ", host.Description.Endpoints.Select(endpoint => endpoint.Address.ToString())));
            }
            catch (Exception ex)
            {
                Logger.Error("OpenHost: {0}", ex.Message.ToString());
            }
        }

        #region "Service Launch Section"
        //Let's Start
        public void Start()
        {
            // Order matters: the schedule loads first, so by the time clients can connect through
            // OpenHost, the triggers they pause, resume or reschedule already exist.
            Logger.Info("SERVICE STARTED");

            //Start Scheduler
            InitiateSchedule();

            //Start WCF Host
            OpenHost();
        }

        //Quick Way to Stop WCF Services
        public void Stop()
        {
            //Host Into the Sunset
            Logger.Info("SERVICE STOPPED");
            // Closes only the WCF host and does not shut down the Quartz scheduler, whose thread
            // runs in the background. host is null afterwards, so this instance cannot reopen it.
            host.Close();
            host = null;
        }
        #endregion
    }
}
