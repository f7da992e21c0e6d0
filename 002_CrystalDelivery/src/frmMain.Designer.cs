namespace CrystalDelivery
{
    partial class frmMain
    {
        /// <summary>
        /// The main window's layout: menu, toolbar, report grid and status strip, the tray icon and
        /// the background workers. The fields are declared in frmMain.cs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.msMainMenu = new System.Windows.Forms.MenuStrip();
            this.programToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mailSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileUploaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.twilioSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backupRestoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.errorLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oDBC32BitAdministratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.servicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startWithWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendToTrayOnStartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useParametersForViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.askBeforeEmailSendToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printReportOnExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.turnOffScheduleOnFailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.confirmParametersOnExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckForUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.configureUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.crystalReportsVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.websiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.singleCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multipleCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIconShow = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIconExit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainTools = new System.Windows.Forms.ToolStrip();
            this.tsbSchedule = new System.Windows.Forms.ToolStripButton();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tspCopyMult = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbExport = new System.Windows.Forms.ToolStripButton();
            this.tsbView = new System.Windows.Forms.ToolStripButton();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbConfigureEmail = new System.Windows.Forms.ToolStripButton();
            this.tsbFTP = new System.Windows.Forms.ToolStripButton();
            this.tsbToTray = new System.Windows.Forms.ToolStripButton();
            this.tsbDeliveryMode = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsslExportStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDropDownServiceStatus = new System.Windows.Forms.ToolStripDropDownButton();
            this.gridReport = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColReportName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColExportInterval = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColLastExport = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColIsEnabled = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStatusText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.ofdSelectReport = new System.Windows.Forms.OpenFileDialog();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.notifyIconContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.bgwImport = new System.ComponentModel.BackgroundWorker();
            this.bgwExport = new System.ComponentModel.BackgroundWorker();
            this.timerIcon = new System.Windows.Forms.Timer(this.components);
            this.msMainMenu.SuspendLayout();
            this.tsMainTools.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.notifyIconContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // msMainMenu
            // 
            this.msMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.programToolStripMenuItem,
            this.reportToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.msMainMenu.Location = new System.Drawing.Point(0, 0);
            this.msMainMenu.Name = "msMainMenu";
            this.msMainMenu.Size = new System.Drawing.Size(1000, 24);
            this.msMainMenu.TabIndex = 0;
            // 
            // programToolStripMenuItem
            // 
            this.programToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mailSettingsToolStripMenuItem,
            this.fileUploaToolStripMenuItem,
            this.twilioSettingsToolStripMenuItem,
            this.backupRestoreToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.programToolStripMenuItem.Name = "programToolStripMenuItem";
            this.programToolStripMenuItem.Text = "&Program";
            // 
            // reportToolStripMenuItem
            // 
            this.reportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.errorLogToolStripMenuItem});
            this.reportToolStripMenuItem.Name = "reportToolStripMenuItem";
            this.reportToolStripMenuItem.Text = "&Report";
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.oDBC32BitAdministratorToolStripMenuItem,
            this.servicesToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startWithWindowsToolStripMenuItem,
            this.sendToTrayOnStartToolStripMenuItem,
            this.useParametersForViewToolStripMenuItem,
            this.askBeforeEmailSendToolStripMenuItem,
            this.printReportOnExportToolStripMenuItem,
            this.turnOffScheduleOnFailToolStripMenuItem,
            this.confirmParametersOnExportToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Text = "&Options";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.registerToolStripMenuItem,
            this.mnuCheckForUpdates,
            this.configureUpdatesToolStripMenuItem,
            this.crystalReportsVersionToolStripMenuItem,
            this.websiteToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // mailSettingsToolStripMenuItem
            // 
            this.mailSettingsToolStripMenuItem.Name = "mailSettingsToolStripMenuItem";
            this.mailSettingsToolStripMenuItem.Text = "Mail Settings";
            this.mailSettingsToolStripMenuItem.Click += new System.EventHandler(this.mailSettingsToolStripMenuItem_Click);
            // 
            // fileUploaToolStripMenuItem
            // 
            this.fileUploaToolStripMenuItem.Name = "fileUploaToolStripMenuItem";
            this.fileUploaToolStripMenuItem.Text = "File Upload Servers";
            this.fileUploaToolStripMenuItem.Click += new System.EventHandler(this.fileUploaToolStripMenuItem_Click);
            // 
            // twilioSettingsToolStripMenuItem
            // 
            this.twilioSettingsToolStripMenuItem.Name = "twilioSettingsToolStripMenuItem";
            this.twilioSettingsToolStripMenuItem.Text = "Twilio Settings";
            this.twilioSettingsToolStripMenuItem.Visible = false;
            // 
            // backupRestoreToolStripMenuItem
            // 
            this.backupRestoreToolStripMenuItem.Name = "backupRestoreToolStripMenuItem";
            this.backupRestoreToolStripMenuItem.Text = "Backup / Restore";
            this.backupRestoreToolStripMenuItem.Click += new System.EventHandler(this.backupRestoreToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // errorLogToolStripMenuItem
            // 
            this.errorLogToolStripMenuItem.Name = "errorLogToolStripMenuItem";
            this.errorLogToolStripMenuItem.Text = "Error Log";
            this.errorLogToolStripMenuItem.Click += new System.EventHandler(this.errorLogToolStripMenuItem_Click);
            // 
            // oDBC32BitAdministratorToolStripMenuItem
            // 
            this.oDBC32BitAdministratorToolStripMenuItem.Name = "oDBC32BitAdministratorToolStripMenuItem";
            this.oDBC32BitAdministratorToolStripMenuItem.Text = "ODBC 32-Bit Administrator";
            this.oDBC32BitAdministratorToolStripMenuItem.Click += new System.EventHandler(this.oDBC32BitAdministratorToolStripMenuItem1_Click);
            // 
            // servicesToolStripMenuItem
            // 
            this.servicesToolStripMenuItem.Name = "servicesToolStripMenuItem";
            this.servicesToolStripMenuItem.Text = "Services";
            this.servicesToolStripMenuItem.Visible = false;
            this.servicesToolStripMenuItem.Click += new System.EventHandler(this.servicesToolStripMenuItem_Click);
            // 
            // startWithWindowsToolStripMenuItem
            // 
            this.startWithWindowsToolStripMenuItem.Name = "startWithWindowsToolStripMenuItem";
            this.startWithWindowsToolStripMenuItem.Text = "Start with Windows";
            this.startWithWindowsToolStripMenuItem.Click += new System.EventHandler(this.startWithWindowsToolStripMenuItem_Click);
            // 
            // sendToTrayOnStartToolStripMenuItem
            // 
            this.sendToTrayOnStartToolStripMenuItem.Name = "sendToTrayOnStartToolStripMenuItem";
            this.sendToTrayOnStartToolStripMenuItem.Text = "Send to Tray on Start";
            this.sendToTrayOnStartToolStripMenuItem.Click += new System.EventHandler(this.sendToTrayOnStartToolStripMenuItem_Click);
            // 
            // useParametersForViewToolStripMenuItem
            // 
            this.useParametersForViewToolStripMenuItem.Name = "useParametersForViewToolStripMenuItem";
            this.useParametersForViewToolStripMenuItem.Text = "Use Parameters for View";
            this.useParametersForViewToolStripMenuItem.Click += new System.EventHandler(this.useParametersForViewToolStripMenuItem_Click);
            // 
            // askBeforeEmailSendToolStripMenuItem
            // 
            this.askBeforeEmailSendToolStripMenuItem.Name = "askBeforeEmailSendToolStripMenuItem";
            this.askBeforeEmailSendToolStripMenuItem.Text = "Ask before E-mail Send";
            this.askBeforeEmailSendToolStripMenuItem.Click += new System.EventHandler(this.askBeforeEmailSendToolStripMenuItem_Click);
            // 
            // printReportOnExportToolStripMenuItem
            // 
            this.printReportOnExportToolStripMenuItem.Name = "printReportOnExportToolStripMenuItem";
            this.printReportOnExportToolStripMenuItem.Text = "Print Report on Export";
            this.printReportOnExportToolStripMenuItem.Click += new System.EventHandler(this.printReportOnExportToolStripMenuItem_Click);
            // 
            // turnOffScheduleOnFailToolStripMenuItem
            // 
            this.turnOffScheduleOnFailToolStripMenuItem.Name = "turnOffScheduleOnFailToolStripMenuItem";
            this.turnOffScheduleOnFailToolStripMenuItem.Text = "Turn off Schedule on Fail";
            this.turnOffScheduleOnFailToolStripMenuItem.Click += new System.EventHandler(this.turnOffScheduleOnFailToolStripMenuItem_Click);
            // 
            // confirmParametersOnExportToolStripMenuItem
            // 
            this.confirmParametersOnExportToolStripMenuItem.Name = "confirmParametersOnExportToolStripMenuItem";
            this.confirmParametersOnExportToolStripMenuItem.Text = "Confirm Parameters on Export";
            this.confirmParametersOnExportToolStripMenuItem.Click += new System.EventHandler(this.confirmParametersOnExportToolStripMenuItem_Click);
            // 
            // registerToolStripMenuItem
            // 
            this.registerToolStripMenuItem.Name = "registerToolStripMenuItem";
            this.registerToolStripMenuItem.Text = "Register";
            this.registerToolStripMenuItem.Click += new System.EventHandler(this.registerToolStripMenuItem_Click);
            // 
            // mnuCheckForUpdates
            // 
            this.mnuCheckForUpdates.Name = "mnuCheckForUpdates";
            this.mnuCheckForUpdates.Text = "Check for Updates";
            this.mnuCheckForUpdates.Click += new System.EventHandler(this.mnuCheckForUpdates_Click);
            // 
            // configureUpdatesToolStripMenuItem
            // 
            this.configureUpdatesToolStripMenuItem.Name = "configureUpdatesToolStripMenuItem";
            this.configureUpdatesToolStripMenuItem.Text = "Configure Updates";
            this.configureUpdatesToolStripMenuItem.Click += new System.EventHandler(this.configureUpdatesToolStripMenuItem_Click);
            // 
            // crystalReportsVersionToolStripMenuItem
            // 
            this.crystalReportsVersionToolStripMenuItem.Name = "crystalReportsVersionToolStripMenuItem";
            this.crystalReportsVersionToolStripMenuItem.Text = "Crystal Reports Version";
            this.crystalReportsVersionToolStripMenuItem.Click += new System.EventHandler(this.crystalReportsVersionToolStripMenuItem_Click);
            // 
            // websiteToolStripMenuItem
            // 
            this.websiteToolStripMenuItem.Name = "websiteToolStripMenuItem";
            this.websiteToolStripMenuItem.Text = "Website";
            this.websiteToolStripMenuItem.Click += new System.EventHandler(this.websiteToolStripMenuItem_Click);
            // 
            // singleCopyToolStripMenuItem
            // 
            this.singleCopyToolStripMenuItem.Name = "singleCopyToolStripMenuItem";
            this.singleCopyToolStripMenuItem.Text = "Single Copy";
            this.singleCopyToolStripMenuItem.Click += new System.EventHandler(this.singleCopyToolStripMenuItem_Click);
            // 
            // multipleCopyToolStripMenuItem
            // 
            this.multipleCopyToolStripMenuItem.Name = "multipleCopyToolStripMenuItem";
            this.multipleCopyToolStripMenuItem.Text = "Multiple Copies...";
            this.multipleCopyToolStripMenuItem.Click += new System.EventHandler(this.multipleCopyToolStripMenuItem_Click);
            // 
            // notifyIconShow
            // 
            this.notifyIconShow.Name = "notifyIconShow";
            this.notifyIconShow.Text = "Show";
            this.notifyIconShow.Click += new System.EventHandler(this.notifyIconShow_Click);
            // 
            // notifyIconExit
            // 
            this.notifyIconExit.Name = "notifyIconExit";
            this.notifyIconExit.Text = "Exit";
            this.notifyIconExit.Click += new System.EventHandler(this.notifyIconExit_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // tsMainTools
            // 
            this.tsMainTools.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tsMainTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSchedule,
            this.tsbCopy,
            this.tspCopyMult,
            this.tsbDelete,
            this.tsbExport,
            this.tsbView,
            this.tsbPrint,
            this.toolStripSeparator2,
            this.tsbConfigureEmail,
            this.tsbFTP,
            this.tsbToTray,
            this.tsbDeliveryMode});
            this.tsMainTools.Location = new System.Drawing.Point(0, 24);
            this.tsMainTools.Name = "tsMainTools";
            this.tsMainTools.Size = new System.Drawing.Size(1000, 47);
            this.tsMainTools.TabIndex = 1;
            // 
            // tsbSchedule
            // 
            this.tsbSchedule.Name = "tsbSchedule";
            this.tsbSchedule.Image = global::CrystalDelivery.Properties.Resources.Schedule;
            this.tsbSchedule.Text = "Schedule";
            this.tsbSchedule.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbSchedule.ToolTipText = "Add a report from a report file";
            this.tsbSchedule.Click += new System.EventHandler(this.tsbSchedule_Click);
            // 
            // tsbCopy
            // 
            this.tsbCopy.Name = "tsbCopy";
            this.tsbCopy.Image = global::CrystalDelivery.Properties.Resources.flat_COPY;
            this.tsbCopy.Text = "Copy";
            this.tsbCopy.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbCopy.ToolTipText = "Copy the selected reports";
            this.tsbCopy.Click += new System.EventHandler(this.tsbCopy_Click);
            // 
            // tspCopyMult
            // 
            this.tspCopyMult.Name = "tspCopyMult";
            this.tspCopyMult.Image = global::CrystalDelivery.Properties.Resources.Copy;
            this.tspCopyMult.Text = "Copies";
            this.tspCopyMult.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tspCopyMult.ToolTipText = "Make one or several copies of the selected reports";
            this.tspCopyMult.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.singleCopyToolStripMenuItem,
            this.multipleCopyToolStripMenuItem});
            // 
            // tsbDelete
            // 
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Image = global::CrystalDelivery.Properties.Resources.flat_DELETE;
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbDelete.ToolTipText = "Delete the selected reports";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // tsbExport
            // 
            this.tsbExport.Name = "tsbExport";
            this.tsbExport.Image = global::CrystalDelivery.Properties.Resources.flat_EXPORT;
            this.tsbExport.Text = "Export";
            this.tsbExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbExport.ToolTipText = "Export the selected reports now";
            this.tsbExport.Click += new System.EventHandler(this.tsbExport_Click);
            // 
            // tsbView
            // 
            this.tsbView.Name = "tsbView";
            this.tsbView.Image = global::CrystalDelivery.Properties.Resources.flat_VIEW;
            this.tsbView.Text = "View";
            this.tsbView.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbView.ToolTipText = "View the selected reports";
            this.tsbView.Click += new System.EventHandler(this.tsbView_Click);
            // 
            // tsbPrint
            // 
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Image = global::CrystalDelivery.Properties.Resources.flat_PRINT;
            this.tsbPrint.Text = "Print";
            this.tsbPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbPrint.ToolTipText = "Print";
            this.tsbPrint.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // tsbConfigureEmail
            // 
            this.tsbConfigureEmail.Name = "tsbConfigureEmail";
            this.tsbConfigureEmail.Image = global::CrystalDelivery.Properties.Resources.email;
            this.tsbConfigureEmail.Text = "E-mail";
            this.tsbConfigureEmail.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbConfigureEmail.ToolTipText = "Mail settings";
            this.tsbConfigureEmail.Click += new System.EventHandler(this.tsbConfigureEmail_Click);
            // 
            // tsbFTP
            // 
            this.tsbFTP.Name = "tsbFTP";
            this.tsbFTP.Image = global::CrystalDelivery.Properties.Resources.uploading;
            this.tsbFTP.Text = "FTP";
            this.tsbFTP.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbFTP.ToolTipText = "File upload servers";
            this.tsbFTP.Click += new System.EventHandler(this.tsbFTP_Click);
            // 
            // tsbToTray
            // 
            this.tsbToTray.Name = "tsbToTray";
            this.tsbToTray.Image = global::CrystalDelivery.Properties.Resources.flat_TOTRAY;
            this.tsbToTray.Text = "To Tray";
            this.tsbToTray.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbToTray.ToolTipText = "Send to the notification area";
            this.tsbToTray.Click += new System.EventHandler(this.tsbToTray_Click);
            // 
            // tsbDeliveryMode
            // 
            this.tsbDeliveryMode.Name = "tsbDeliveryMode";
            this.tsbDeliveryMode.Text = "Delivery Mode";
            this.tsbDeliveryMode.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbDeliveryMode.ToolTipText = "Delivery mode";
            this.tsbDeliveryMode.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbDeliveryMode.Checked = true;
            this.tsbDeliveryMode.CheckOnClick = true;
            this.tsbDeliveryMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbDeliveryMode.Click += new System.EventHandler(this.tsbDeliveryMode_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslExportStatus,
            this.toolStripDropDownServiceStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 538);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1000, 22);
            this.statusStrip1.TabIndex = 3;
            // 
            // tsslExportStatus
            // 
            this.tsslExportStatus.Name = "tsslExportStatus";
            this.tsslExportStatus.Spring = true;
            this.tsslExportStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsslExportStatus.Visible = false;
            // 
            // toolStripDropDownServiceStatus
            // 
            this.toolStripDropDownServiceStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripDropDownServiceStatus.Name = "toolStripDropDownServiceStatus";
            this.toolStripDropDownServiceStatus.Text = "Schedule Service";
            this.toolStripDropDownServiceStatus.Visible = false;
            this.toolStripDropDownServiceStatus.Click += new System.EventHandler(this.toolStripDropDownServiceStatus_Click);
            // 
            // gridReport
            // 
            this.gridReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridReport.Location = new System.Drawing.Point(0, 71);
            this.gridReport.MainView = this.gridView1;
            this.gridReport.Name = "gridReport";
            this.gridReport.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.gridReport.Size = new System.Drawing.Size(1000, 467);
            this.gridReport.TabIndex = 2;
            this.gridReport.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColStatus,
            this.gridColID,
            this.gridColReportName,
            this.gridColDescription,
            this.gridColExportInterval,
            this.gridColLastExport,
            this.gridColIsEnabled,
            this.gridColStatusText});
            this.gridView1.GridControl = this.gridReport;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            this.gridView1.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView1_CellValueChanging);
            this.gridView1.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gridView1_CustomUnboundColumnData);
            this.gridView1.DoubleClick += new System.EventHandler(this.gridView1_DoubleClick);
            // 
            // gridColStatus
            // 
            this.gridColStatus.Caption = "Status";
            this.gridColStatus.FieldName = "Status";
            this.gridColStatus.Name = "gridColStatus";
            this.gridColStatus.OptionsColumn.AllowEdit = false;
            this.gridColStatus.Visible = true;
            this.gridColStatus.VisibleIndex = 0;
            this.gridColStatus.Width = 40;
            // 
            // gridColID
            // 
            this.gridColID.Caption = "ID";
            this.gridColID.FieldName = "report_id";
            this.gridColID.Name = "gridColID";
            this.gridColID.OptionsColumn.AllowEdit = false;
            this.gridColID.Visible = true;
            this.gridColID.VisibleIndex = 1;
            this.gridColID.Width = 45;
            // 
            // gridColReportName
            // 
            this.gridColReportName.Caption = "Report Name";
            this.gridColReportName.FieldName = "report_name";
            this.gridColReportName.Name = "gridColReportName";
            this.gridColReportName.OptionsColumn.AllowEdit = false;
            this.gridColReportName.Visible = true;
            this.gridColReportName.VisibleIndex = 2;
            this.gridColReportName.Width = 200;
            // 
            // gridColDescription
            // 
            this.gridColDescription.Caption = "Description";
            this.gridColDescription.FieldName = "report_description";
            this.gridColDescription.Name = "gridColDescription";
            this.gridColDescription.OptionsColumn.AllowEdit = false;
            this.gridColDescription.Visible = true;
            this.gridColDescription.VisibleIndex = 3;
            this.gridColDescription.Width = 220;
            // 
            // gridColExportInterval
            // 
            this.gridColExportInterval.Caption = "Schedule";
            this.gridColExportInterval.FieldName = "exportInterval";
            this.gridColExportInterval.Name = "gridColExportInterval";
            this.gridColExportInterval.OptionsColumn.AllowEdit = false;
            this.gridColExportInterval.Visible = true;
            this.gridColExportInterval.VisibleIndex = 4;
            this.gridColExportInterval.Width = 260;
            // 
            // gridColLastExport
            // 
            this.gridColLastExport.Caption = "Last Export";
            this.gridColLastExport.FieldName = "report_last_run";
            this.gridColLastExport.Name = "gridColLastExport";
            this.gridColLastExport.OptionsColumn.AllowEdit = false;
            this.gridColLastExport.Visible = true;
            this.gridColLastExport.VisibleIndex = 5;
            this.gridColLastExport.Width = 140;
            // 
            // gridColIsEnabled
            // 
            this.gridColIsEnabled.Caption = "Enabled";
            this.gridColIsEnabled.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColIsEnabled.FieldName = "IsEnabled";
            this.gridColIsEnabled.Name = "gridColIsEnabled";
            this.gridColIsEnabled.Visible = true;
            this.gridColIsEnabled.VisibleIndex = 6;
            this.gridColIsEnabled.Width = 60;
            // 
            // gridColStatusText
            // 
            this.gridColStatusText.Caption = "Status Message";
            this.gridColStatusText.FieldName = "status_text";
            this.gridColStatusText.Name = "gridColStatusText";
            this.gridColStatusText.OptionsColumn.AllowEdit = false;
            this.gridColStatusText.Visible = true;
            this.gridColStatusText.VisibleIndex = 7;
            this.gridColStatusText.Width = 300;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.CheckedChanged += new System.EventHandler(this.repositoryItemCheckEdit1_CheckedChanged);
            this.repositoryItemCheckEdit1.QueryValueByCheckState += new DevExpress.XtraEditors.Controls.QueryValueByCheckStateEventHandler(this.repositoryItemCheckEdit1_QueryValueByCheckState);
            this.repositoryItemCheckEdit1.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemCheckEdit1_EditValueChanging);
            // 
            // ofdSelectReport
            // 
            this.ofdSelectReport.Filter = "Crystal Reports (*.rpt)|*.rpt|All files (*.*)|*.*";
            this.ofdSelectReport.Title = "Select a report to schedule";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(24, 24);
            this.imageList.Images.Add(global::CrystalDelivery.Properties.Resources.greencircle);
            this.imageList.Images.Add(global::CrystalDelivery.Properties.Resources.redcircle);
            this.tsbDeliveryMode.Image = this.imageList.Images[0];
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.notifyIconContextMenuStrip;
            this.notifyIcon.Icon = global::CrystalDelivery.Properties.Resources.Clock;
            this.notifyIcon.Text = "Crystal Delivery";
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // notifyIconContextMenuStrip
            // 
            this.notifyIconContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.notifyIconShow,
            this.notifyIconExit});
            this.notifyIconContextMenuStrip.Name = "notifyIconContextMenuStrip";
            // 
            // bgwImport
            // 
            this.bgwImport.WorkerSupportsCancellation = true;
            this.bgwImport.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwImport_DoWork);
            this.bgwImport.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwImport_RunWorkerCompleted);
            // 
            // bgwExport
            // 
            this.bgwExport.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwExport_DoWork);
            this.bgwExport.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwExport_RunWorkerCompleted);
            // 
            // timerIcon
            // 
            this.timerIcon.Enabled = true;
            this.timerIcon.Interval = 100;
            this.timerIcon.Tick += new System.EventHandler(this.timerIcon_Tick);
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(1000, 560);
            this.Controls.Add(this.gridReport);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tsMainTools);
            this.Controls.Add(this.msMainMenu);
            this.Icon = global::CrystalDelivery.Properties.Resources.Clock;
            this.MainMenuStrip = this.msMainMenu;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Crystal Delivery";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.msMainMenu.ResumeLayout(false);
            this.msMainMenu.PerformLayout();
            this.tsMainTools.ResumeLayout(false);
            this.tsMainTools.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.notifyIconContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
