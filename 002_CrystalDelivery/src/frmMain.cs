/*
 * Main window of a report scheduler. It lists scheduled reports in a DevExpress grid, mirrors
 * saved options in the menus and, in the "Pro" edition, connects through a WCF duplex client to a
 * separate Windows scheduler service that calls back into this form. The constructor sets up NLog
 * logging and the window title, and Load then picks the data folder, allows only one instance
 * through a named mutex, applies embedded SQL CE schema updates, restores options and the grid,
 * and starts or connects to the service. Status callbacks write to the REPORT table and push cell
 * edits onto the UI thread, finding rows by the text of their ID column.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using CrystalDecisions.CrystalReports.ViewerObjectModel;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.Net.Mail;
using System.ServiceModel;
using System.ServiceProcess;
using System.Data.SqlServerCe;
using Quartz;
using Quartz.Impl;
using System.Management;
using Microsoft.WindowsAPICodePack.Shell;
using NCrontab;
using Renci.SshNet;
using NCrontab.Advanced;
using static CrystalDelivery.CDMethods;
using DevExpress.XtraEditors.Repository;
using static NLog.LogManager;
using NLog;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraPrinting;
using System.Data.SqlClient;


namespace CrystalDelivery
{
    [CallbackBehavior(UseSynchronizationContext = false)]
    public partial class frmMain : Form, CrystalDelivery.CrystalDeliveryService.ICrystalDeliveryProcessCallback
    {

        #region callback
        /// <summary>
        /// Wraps this form so the service can call its callback methods; built in Load. Because of
        /// UseSynchronizationContext = false on the class, those calls are not dispatched on the UI
        /// thread, which is why the callback methods marshal their grid edits.
        /// </summary>
        private InstanceContext context;
        /// <summary>
        /// Duplex proxy to the scheduler service, created over the context in Load; Load must run
        /// before any call such as ServiceEnableDisableJob goes through it.
        /// </summary>
        private CrystalDelivery.CrystalDeliveryService.CrystalDeliveryProcessClient client;
        #endregion

        DynamicConvert timeConvert = new DynamicConvert();
        /// <summary>
        /// Set in the constructor to updater.exe in the application's startup folder; static, so it
        /// is shared by every instance of the form.
        /// </summary>
        private static string updaterModulePath;
        /// <summary>
        /// Starts empty and is exposed read-only through selectedReportFile.
        /// </summary>
        private string reportFilepath = "";
        frmImport _frm;

        /// <summary>
        /// Created and loaded in the constructor, before Load runs.
        /// </summary>
        AppSettings settings;
        License license;

        int activeReportIndex;
        int currentRow;

        private const string PARAMETER_FIELD_NAME = "StartDate";
        /// <summary>
        /// Edition string; getVersion returns it and each edition branch in this form compares
        /// against it.
        /// </summary>
        public const string version = "Pro";

        private System.Windows.Forms.Timer myTimer;
        public System.Drawing.Image runningImage;
        private int count;

        private DataTable table = new DataTable();
        private string dbUpdate = "";
        /// <summary>
        /// Used in Load to run the UNC conversion passes on the report and export data.
        /// </summary>
        private CDMethods cdMethod = new CDMethods();

        /// <summary>
        /// Each status image is rendered once, when the form is built, from an embedded SVG
        /// resource at scale 1 with no palette provider.
        /// </summary>
        private System.Drawing.Image failImage = DevExpress.Utils.Svg.SvgImageExtension.Render(CrystalDelivery.Properties.Resources.REDFAIL, (DevExpress.Utils.Design.ISvgPaletteProvider)null, 1d, DevExpress.Utils.DefaultBoolean.Default, DevExpress.Utils.DefaultBoolean.Default);
        private System.Drawing.Image successImage = DevExpress.Utils.Svg.SvgImageExtension.Render(CrystalDelivery.Properties.Resources.GREENSUCCESS, (DevExpress.Utils.Design.ISvgPaletteProvider)null, 1d, DevExpress.Utils.DefaultBoolean.Default, DevExpress.Utils.DefaultBoolean.Default);
        private System.Drawing.Image unknownImage = DevExpress.Utils.Svg.SvgImageExtension.Render(CrystalDelivery.Properties.Resources.ORANGE, (DevExpress.Utils.Design.ISvgPaletteProvider)null, 1d, DevExpress.Utils.DefaultBoolean.Default, DevExpress.Utils.DefaultBoolean.Default);
        private System.Drawing.Image neverImage = DevExpress.Utils.Svg.SvgImageExtension.Render(CrystalDelivery.Properties.Resources.GRAYNEVER, (DevExpress.Utils.Design.ISvgPaletteProvider)null, 1d, DevExpress.Utils.DefaultBoolean.Default, DevExpress.Utils.DefaultBoolean.Default);

        /// <summary>
        /// Made disabled and read-only at the start of the constructor.
        /// </summary>
        private RepositoryItemCheckEdit edit = new RepositoryItemCheckEdit();

        /// <summary>
        /// Container and controls below are set up by InitializeComponent, which the constructor
        /// calls only after logging is configured.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip msMainMenu;
        private System.Windows.Forms.ToolStripMenuItem programToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStrip tsMainTools;
        private System.Windows.Forms.ToolStripButton tsbSchedule;
        private System.Windows.Forms.ToolStripButton tsbCopy;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ToolStripButton tsbExport;
        private System.Windows.Forms.ToolStripButton tsbView;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripButton tsbToTray;
        private System.Windows.Forms.ToolStripButton tsbDeliveryMode;
        private System.Windows.Forms.OpenFileDialog ofdSelectReport;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip notifyIconContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem notifyIconExit;
        private System.Windows.Forms.ToolStripMenuItem notifyIconShow;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mailSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem errorLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startWithWindowsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendToTrayOnStartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem twilioSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useParametersForViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem askBeforeEmailSendToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton tspCopyMult;
        private System.Windows.Forms.ToolStripMenuItem singleCopyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem multipleCopyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem registerToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuCheckForUpdates;
        private System.Windows.Forms.ToolStripMenuItem printReportOnExportToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownServiceStatus;
        private System.Windows.Forms.ToolStripMenuItem backupRestoreToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker bgwImport;
        private System.ComponentModel.BackgroundWorker bgwExport;
        private System.Windows.Forms.ToolStripStatusLabel tsslExportStatus;
        private System.Windows.Forms.ToolStripMenuItem fileUploaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureUpdatesToolStripMenuItem;
        private DevExpress.XtraGrid.GridControl gridReport;
        /// <summary>
        /// Main view of gridReport; the callback methods find a report's row here by matching the
        /// display text of gridColID from row 0.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColID;
        private DevExpress.XtraGrid.Columns.GridColumn gridColReportName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColDescription;
        private DevExpress.XtraGrid.Columns.GridColumn gridColExportInterval;
        private DevExpress.XtraGrid.Columns.GridColumn gridColLastExport;
        private DevExpress.XtraGrid.Columns.GridColumn gridColIsEnabled;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private System.Windows.Forms.ToolStripMenuItem crystalReportsVersionToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsbConfigureEmail;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbFTP;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStatus;
        private System.Windows.Forms.Timer timerIcon;
        private System.Windows.Forms.ToolStripMenuItem oDBC32BitAdministratorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem websiteToolStripMenuItem;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStatusText;
        private System.Windows.Forms.ToolStripMenuItem turnOffScheduleOnFailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem servicesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem confirmParametersOnExportToolStripMenuItem;

        /// <summary>
        /// Always returns the constant version, so every getVersion test in this form compares
        /// against "Pro".
        /// </summary>
        public string getVersion
        {
            get { return version; }
        }

        /// <summary>
        /// Read-only accessors over the form's selection fields; the form writes the backing fields
        /// and the getters only read them.
        /// </summary>
        public int selectedReportIndex
        {
            get { return activeReportIndex; }
        }

        int activeReportID;
        public int selectedReport
        {
            get { return activeReportID; }
        }

        int activeReport;
        public int selectedReportActive
        {
            get { return activeReport; }
        }

        int viewReportID;
        public int selectedViewReport
        {
            get { return viewReportID; }
        }

        public string selectedReportFile
        {
            get { return reportFilepath; }
        }

        /// <summary>
        /// Configures logging first so that a failure in InitializeComponent or later can still be
        /// written to the log. It then builds the controls, starts the background updater thread,
        /// checks the service, loads AppSettings and sets the title. Any exception is logged and
        /// swallowed, so the form can still be shown half-built.
        /// </summary>
        public frmMain()
        {
            try
            {
                edit.Enabled = false;
                edit.ReadOnly = true;

                // Console gets Info through Fatal and the file gets Debug through Fatal. Assigning
                // LogManager.Configuration afterwards makes these rules apply to every logger.
                var config = new NLog.Config.LoggingConfiguration();
                if (getVersion == version)
                {
                    // The log lives under the user's roaming AppData folder. 10485760 bytes is 10
                    // × 1024 × 1024, so once UILog.txt passes 10 MiB it is archived, and
                    // MaxArchiveFiles = 1 keeps only the newest archive.
                    var logfile = new NLog.Targets.FileTarget("logfile") { FileName = "${specialfolder:folder=ApplicationData}/Crystal Delivery/UILog.txt", ArchiveAboveSize = 10485760, MaxArchiveFiles = 1 };
                    var logconsole = new NLog.Targets.ConsoleTarget("logconsole");
                    config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, logconsole, "*");
                    config.AddRule(NLog.LogLevel.Debug, NLog.LogLevel.Fatal, logfile, "*");
                }
                else
                {
                    var logfile = new NLog.Targets.FileTarget("logfile") { FileName = "${specialfolder:folder=ApplicationData}/Crystal Delivery/UILog.txt", ArchiveAboveSize = 10485760, MaxArchiveFiles = 1 };
                    var logconsole = new NLog.Targets.ConsoleTarget("logconsole");
                    config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, logconsole, "*");
                    config.AddRule(NLog.LogLevel.Debug, NLog.LogLevel.Fatal, logfile, "*");
                }
                NLog.LogManager.Configuration = config;

                InitializeComponent();

                // Marked IsBackground so that this thread cannot keep the process alive after the
                // main window closes.
                Thread updaterThread = new Thread(new ThreadStart(UpdaterStartSilent));
                updaterThread.IsBackground = true;
                updaterThread.Start();
                updaterModulePath = Path.Combine(Application.StartupPath, "updater.exe");

                if (getVersion == version && checkServiceRunning() != "Not Found")
                {
                    checkServiceRunning();
                }

                // Settings load after InitializeComponent, so the controls already exist when Load
                // applies options to them.
                settings = new AppSettings();
                settings.Load();

                Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
                this.Text = string.Format("Crystal Delivery {0} - Version {1}.{2}.{3}", getVersion, appVersion.Major, appVersion.Minor, appVersion.Build);
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace.
                Logger.Error("frmMain: {0}", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Marshals the update onto the UI thread through Invoke, which blocks the caller until it
        /// is done. It appends a fixed suffix, so status "Daily" shows "Daily: Sending to
        /// Printer(s)", and visible controls whether the status label is shown.
        /// </summary>
        public void setExportStatus(string status, bool visible)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    tsslExportStatus.Text = status + ": Sending to Printer(s)";
                    tsslExportStatus.Visible = visible;
                }));
            }
        }

        /// <summary>
        /// One-time start-up of the window. It restores the grid layout, sets up the service link
        /// and data folder, enforces a single instance, applies schema updates, reflects saved
        /// options in the menus, fills printers and the grid, and then ties the UI to the scheduler
        /// service. Any exception escaping the steps is logged by message only.
        /// </summary>
        [STAThread]
        private void frmMain_Load(object sender, EventArgs e)
        {
            // The start runs once: Mono raises Load again each time the window's handle is made
            // anew, which a change of ShowInTaskbar (SendToTray, showing from the tray) does.
            this.Load -= frmMain_Load;
            try
            {
                string pathLayout = "Software\\Dalrefen Automation\\Crystal Delivery";
                // The grid's column layout is read back from this registry path before the grid is
                // filled with data.
                gridView1.RestoreLayoutFromRegistry(pathLayout);


                if (getVersion == version)
                {
                    // WinForms timer, so KeepAliveTimer_Tick runs on the UI thread once every 1000
                    // ms for as long as the form lives.
                    System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
                    myTimer.Interval = 1000; // 1 sec
                    myTimer.Tick += new EventHandler(KeepAliveTimer_Tick);
                    myTimer.Start();
                    context = new InstanceContext(this);
                    // The client is created here but opened only further down, after the service
                    // status is known.
                    client = new CrystalDelivery.CrystalDeliveryService.CrystalDeliveryProcessClient(context);

                    // Points the |DataDirectory| substitution at the machine-wide ProgramData
                    // folder, so the service and every user share one database. The other edition
                    // uses the per-user roaming folder instead.
                    AppDomain.CurrentDomain.SetData("DataDirectory", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Crystal Delivery");
                    servicesToolStripMenuItem.Visible = true;
                    string dbFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Crystal Delivery\crystaldb.sdf";
                    // A missing database only raises a message box; start-up carries on and later
                    // database work fails inside its own try blocks.
                    if (!File.Exists(dbFile))
                    {
                        MessageBox.Show("Database file doesn't exist!");
                    }
                    // These two conversion passes run on every start, before the single-instance
                    // check.
                    cdMethod.RunUNCConversionReport();
                    cdMethod.RunUNCConversionExport();
                }
                else
                {
                    AppDomain.CurrentDomain.SetData("DataDirectory", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Crystal Delivery");
                }
                

                bool bCreatedNew;
                // The mutex is requested already owned, and bCreatedNew is true only for the first
                // process to create this name. Any later instance takes the else branch and exits.
                m_Mutex = new Mutex(true, "MyApplicationMutex", out bCreatedNew);
                if (bCreatedNew)
                {

                    // Set to 1 by the PerformedUpdate handler, so the log line below is written
                    // only when at least one update was applied.
                    int dbUpdated = 0;
                

                    SqlCEHelper.Updates.UpdateManager updater = new SqlCEHelper.Updates.UpdateManager();

                    SqlCEHelper.Updates.Configuration config = new SqlCEHelper.Updates.Configuration();
                    config.ConnectionString = CrystalDelivery.Properties.Settings.Default.ConnectionString;
                    // Name of the table the update manager uses to record which updates have
                    // already been applied.
                    config.DbUpdatesLogTableName = "UPDATE_LOG";

                    updater.Configure(config);

                    updater.PerformedUpdate += delegate (object s, SqlCEHelper.Updates.UpdateEventArgs a)
                    {
                        dbUpdated = 1;
                    };

                    // Update scripts come from an embedded resource. If the resource name does not
                    // match, GetManifestResourceStream returns null, the StreamReader constructor
                    // throws, and the outer catch logs it.
                    string xml = new StreamReader(Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream("CrystalDelivery.Resources.DbUpdates.xml")).ReadToEnd().ToString();

                    try
                    {
                        // On failure the full exception is logged and shown to the user, and the
                        // form is closed.
                        updater.ProcessUpdates(xml);
                        if (dbUpdated == 1)
                        {
                            Logger.Info("Database Updated!");
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("frmMain_Load11: {0}", ex.ToString());
                        MessageBox.Show(ex.Message, "Error");
                        this.Close();
                    }

                    // This key is matched against "True", while the flags below are matched
                    // against "1", so each key must be stored in that exact form for its menu item
                    // to be checked. Sending to the tray is queued with BeginInvoke so that it
                    // runs after Load has returned.
                    if (GetSetting("TrayOnStart") == "True")
                    {
                        sendToTrayOnStartToolStripMenuItem.Checked = true;
                        // After Load: Mono waits forever for a window it makes anew minimized
                        // while the window is first shown.
                        BeginInvoke(new Action(SendToTray));
                    }

                    // Each saved flag only ticks its menu item here; flags that are absent or hold
                    // other values leave the item unchecked.
                    if (GetSetting("ViewParams") == "1")
                    {
                        useParametersForViewToolStripMenuItem.Checked = true;
                    }

                    if (GetSetting("EmailAsk") == "1")
                    {
                        askBeforeEmailSendToolStripMenuItem.Checked = true;
                    }

                    if (GetSetting("PrintOnExport") == "1")
                    {
                        printReportOnExportToolStripMenuItem.Checked = true;
                    }

                    if (GetSetting("StopOnFail") == "1")
                    {
                        turnOffScheduleOnFailToolStripMenuItem.Checked = true;
                    }

                    if (GetSetting("AllowBlankParams") == "1")
                    {
                        confirmParametersOnExportToolStripMenuItem.Checked = true;
                    }


                    // Printers and the grid are filled only after the schema updates, so the grid
                    // reads the updated tables.
                    populatePrinters();
                    PopulateNewDataGrid();

                    if (getVersion == version)
                    {
                        // OK GOT SERVICE OPEN, GOT GUI OPEN - NOW TIE!! A stopped service is
                        // started below before the client connects.
                        string status = checkServiceRunning();
                        // Any status other than stopped opens the contract here, and a running
                        // service opens it again below. A stopped service is started first and
                        // only then connected.
                        if (status != "Schedule Service Stopped")
                            client.OpenContract();
                        if (status == "Schedule Service Running")
                        {
                            client.OpenContract();
                        }
                        else if ((status == "Schedule Service Stopped"))
                        {
                            // Starts the Windows service by its service name and then rebuilds the
                            // status drop-down to match.
                            System.ServiceProcess.ServiceController svc = new System.ServiceProcess.ServiceController("Crystal Delivery Service");
                            svc.Start();
                            // WaitForStatus without a timeout blocks the UI thread until the
                            // service reports Running, for however long that takes.
                            svc.WaitForStatus(ServiceControllerStatus.Running);
                            client.OpenContract();
                            toolStripDropDownServiceStatus.Image = Properties.Resources.greencircle;
                            toolStripDropDownServiceStatus.Text = "Schedule Service Running";
                            toolStripDropDownServiceStatus.Visible = true;

                            var item = new ToolStripMenuItem();
                            var restart = new ToolStripMenuItem();

                            item.Text = "Stop Scheduler";
                            item.Click += stopService_Click;

                            restart.Text = "Restart Scheduler";
                            restart.Click += restartService_Click;

                            // The items are cleared first so that repeated rebuilds do not pile up
                            // entries. Restart is added before Stop, so it appears at the top of
                            // the list.
                            toolStripDropDownServiceStatus.DropDownItems.Clear();

                            toolStripDropDownServiceStatus.DropDownItems.Add(restart);
                            toolStripDropDownServiceStatus.DropDownItems.Add(item);

                        }
                    }

                    // Editions other than "Pro" schedule jobs in-process through InitiateSchedule
                    // rather than through the service.
                    if (getVersion == "Standard" || getVersion == "Free")
                    {
                        InitiateSchedule();
                    }


                }
                else
                {
                    // A second instance tells the user and then terminates the whole process with
                    // exit code 1.
                    MessageBox.Show("Crystal Delivery is already running.", Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    // The tray icon is disposed before exiting so that no stale icon is left in
                    // the notification area.
                    notifyIcon.Dispose();
                    Environment.Exit(1);
                }
            }
            catch (Exception ex)
            {

                // Only the exception message is logged; the form stays open with whatever steps
                // had completed.
                Logger.Error("frmMain_Load: {0}", ex.Message.ToString());
            }

        }

        /// <summary>
        /// Turns off WinForms' cross-thread access check for every control in the process once the
        /// service acknowledges the contract.
        /// </summary>
        public void OpenContractCallback(string data)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        /// <summary>
        /// Static so that the mutex stays referenced, and owned, for the life of the process and
        /// the single-instance rule holds.
        /// </summary>
        private static Mutex m_Mutex;

        private static void UpdaterStartSilent()
        {
        }

        /// <summary>
        /// percentDone is not read; the call only turns off the cross-thread check.
        /// </summary>
        public void TaskProgress(int percentDone)
        {
            Control.CheckForIllegalCrossThreadCalls = false;

        }

        public void LastRunNew(int reportID, string lastRunTime)
        {

        }

        public void LastRun(int reportID, string lastRunTime)
        {
        }

        public void checkLastRun(int reportID, string lastRunTime)
        {
        }

        /// <summary>
        /// Service callback that puts a report's last run time into the grid. The string is parsed
        /// with DateTime.Parse under the current culture, so an unparsable value throws and is
        /// logged without touching the grid.
        /// </summary>
        public void ReportLastRun(int reportID, string datetime)
        {
            DateTime myDate;
            try
            {
                myDate = DateTime.Parse(datetime);

                if (getVersion == version)
                {
                    // BeginInvoke posts the edit to the grid's thread and returns without waiting.
                    this.gridReport.BeginInvoke(new Action(() =>
                    {
                        // Searches from row 0 for the first row whose ID cell displays reportID as
                        // text, so report 12 matches the row showing "12".
                        int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                        this.gridView1.SetRowCellValue(rowindex, this.gridColLastExport, myDate);
                        gridView1.PostEditor();
                    }));
                }
                else
                {
                    // Off the UI thread, Invoke blocks until the cell has been written; on the UI
                    // thread the same edit runs directly.
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(() =>
                        {
                            gridView1.PostEditor();
                            int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                            this.gridView1.SetRowCellValue(rowindex, this.gridColLastExport, myDate);
                            
                        }));
                        gridView1.PostEditor();
                    }
                    else
                    {
                        gridView1.PostEditor();
                        int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                        this.gridView1.SetRowCellValue(rowindex, this.gridColLastExport, myDate);
                        gridView1.PostEditor();
                    }
                }

                Logger.Info("Last Run Report {0}", reportID.ToString());

            }
            catch (Exception ex)
            {

                // Parse and grid errors are logged at Info level with the message only.
                Logger.Info("ReportLastRun {0}: {1}", reportID.ToString(), ex.Message.ToString());
            }

        }

        /// <summary>
        /// Stores a report's latest status in the REPORT table and mirrors it in the grid. There
        /// are three paths: "FAILED" with StopOnFail set also blocks further exports and disables
        /// the job; "FAILED" without it, and any other status, store only status and text.
        /// </summary>
        public void ReportLastStatus(int reportID, string status, string message)
        {
            string statusMessage;
            try
            {
                // For status "FAILED" and message "Timeout", report_last_status gets "FAILED" and
                // report_last_status_text gets "FAILED: Timeout".
                statusMessage = status + ": " + message;

                // A new connection is opened for each call and closed at the end of the try block.
                SqlCeConnection connUpdate = new SqlCeConnection(CrystalDelivery.Properties.Settings.Default.ConnectionString);
                connUpdate.Open();

                // The comparison is exact and case-sensitive, so "Failed" takes the plain status
                // path and never stops the schedule.
                if (status == "FAILED")
                {

                    if (GetSetting("StopOnFail") == "1")
                    {
                        // Writing 0 to report_allow_export stores the block in the database, and
                        // the enabled column is unticked in the grid to match.
                        SqlCeCommand cmdUpdate = new SqlCeCommand("UPDATE REPORT SET report_last_status=@reportLastStatus, report_last_status_text=@reportLastStatusText, report_allow_export=@reportAllowExport WHERE report_id=@reportID", connUpdate);
                        cmdUpdate.Parameters.AddWithValue("@reportID", reportID);
                        cmdUpdate.Parameters.AddWithValue("@reportLastStatus", status);
                        cmdUpdate.Parameters.AddWithValue("@reportLastStatusText", statusMessage);
                        cmdUpdate.Parameters.AddWithValue("@reportAllowExport", 0);
                        cmdUpdate.ExecuteNonQuery();

                        // The grid edits are marshalled onto the UI thread synchronously when
                        // called from a service thread.
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Action(() =>
                            {
                                gridView1.PostEditor();
                                int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                                this.gridView1.SetRowCellValue(rowindex, this.gridColIsEnabled, false);
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                               
                            }));
                            gridView1.PostEditor();
                        }
                        else
                        {
                            gridView1.PostEditor();
                            int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                            this.gridView1.SetRowCellValue(rowindex, this.gridColIsEnabled, false);
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                            gridView1.PostEditor();
                        }

                        // The job is disabled in the service for "Pro", or through
                        // EnableDisableJob locally otherwise, so the stored block and the running
                        // schedule agree.
                        if (getVersion == version)
                        {
                            client.ServiceEnableDisableJob(0, reportID);
                            gridView1.PostEditor();
                        }
                        else
                        {
                            EnableDisableJob(0, reportID);
                            gridView1.PostEditor();

                        }

                    }
                    else
                    {
                        // Without StopOnFail a failure is only recorded and the job stays
                        // scheduled.
                        SqlCeCommand cmdUpdate = new SqlCeCommand("UPDATE REPORT SET report_last_status=@reportLastStatus, report_last_status_text=@reportLastStatusText WHERE report_id=@reportID", connUpdate);
                        cmdUpdate.Parameters.AddWithValue("@reportID", reportID);
                        cmdUpdate.Parameters.AddWithValue("@reportLastStatus", status);
                        cmdUpdate.Parameters.AddWithValue("@reportLastStatusText", statusMessage);
                        cmdUpdate.ExecuteNonQuery();

                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Action(() =>
                            {
                                gridView1.PostEditor();
                                int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                            }));
                            gridView1.PostEditor();
                        }
                        else
                        {
                            gridView1.PostEditor();
                            int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                            gridView1.PostEditor();
                        }
                    }
                }
                else
                {
                    // Non-failure statuses only update the status columns.
                    SqlCeCommand cmdUpdate = new SqlCeCommand("UPDATE REPORT SET report_last_status=@reportLastStatus, report_last_status_text=@reportLastStatusText WHERE report_id=@reportID", connUpdate);
                    cmdUpdate.Parameters.AddWithValue("@reportID", reportID);
                    cmdUpdate.Parameters.AddWithValue("@reportLastStatus", status);
                    cmdUpdate.Parameters.AddWithValue("@reportLastStatusText", statusMessage);
                    cmdUpdate.ExecuteNonQuery();

                    if (getVersion == version)
                    {
                        // When called off the UI thread, the "Pro" path posts with BeginInvoke and
                        // does not wait, whereas the other edition waits with Invoke.
                        if (this.InvokeRequired)
                        {
                            this.gridReport.BeginInvoke(new Action(() =>
                            {
                                gridView1.PostEditor();

                                int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);


                            }));
                            gridView1.PostEditor();
                        }
                        else
                        {
                            gridView1.PostEditor();
                            int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);
                            gridView1.PostEditor();
                        }
                    }
                    else
                    {
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Action(() =>
                            {
                                gridView1.PostEditor();
                                int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                                this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);

                            }));
                            gridView1.PostEditor();
                        }
                        else
                        {
                            gridView1.PostEditor();
                            int rowindex = gridView1.LocateByDisplayText(0, gridColID, reportID.ToString());
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatusText, statusMessage);
                            this.gridView1.SetRowCellValue(rowindex, this.gridColStatus, status);
                            gridView1.PostEditor();
                        }
                    }



                }
                // Reached only when no exception occurred; the info line confirms that the grid
                // update was sent.
                connUpdate.Close();
                Logger.Info("Sent status update to grid for {0}", reportID.ToString());

            }
            catch (Exception ex)
            {

                // Database and grid errors are logged at Info level with the message only.
                Logger.Info("ReportLastStatus {0}: {1}", reportID.ToString(), ex.Message.ToString());
            }




        }

        /// <summary>
        /// Writes text into one cell of the row whose ID cell displays rowID. For the
        /// exportInterval column, the text is treated as a cron expression and shown as readable
        /// text instead.
        /// </summary>
        public void RefreshGrid(int rowID, string columnName, string text)
        {
            try
            {
                // Looks the column up through the grid view's string indexer using columnName, so
                // the caller must pass that column's name exactly.
                var col = this.gridView1.Columns[columnName];
                
                var rowindex = gridView1.LocateByDisplayText(0, gridColID, rowID.ToString());

                if (columnName == "exportInterval")
                {
                    string description = text;
                    description = CronExpressionDescriptor.ExpressionDescriptor.GetDescription(description);
                    // An empty description is shown as "Not Set" rather than as a blank cell.
                    if (description == "")
                    {
                        description = "Not Set";
                    }
                    text = description;

                }
                this.gridView1.SetRowCellValue(rowindex, col, text);

            }
            catch (Exception ex)
            {
                // Errors here, such as a cron expression the describer cannot parse, go to a
                // message box rather than the log.
                MessageBox.Show("FAILED UPDATING GRID " + ex.Message.ToString());
            }
        }

    }

}
