namespace CrystalDelivery
{
    partial class frmSettings
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettings));
            SpiceLogic.HtmlEditorControl.Domain.DesignTime.DictionaryFileInfo dictionaryFileInfo1 = new SpiceLogic.HtmlEditorControl.Domain.DesignTime.DictionaryFileInfo();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.winFormHtmlEditor1 = new SpiceLogic.WinHTMLEditor.WinForm.WinFormHtmlEditor();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tcSettings = new System.Windows.Forms.TabControl();
            this.tpSchedule = new System.Windows.Forms.TabPage();
            this.lblHash = new System.Windows.Forms.Label();
            this.lblFileChange = new System.Windows.Forms.Label();
            this.lblScheduleDesc = new System.Windows.Forms.Label();
            this.gbExportInterval = new System.Windows.Forms.GroupBox();
            this.lblNextRunTimes = new System.Windows.Forms.Label();
            this.lblCronTest = new System.Windows.Forms.Label();
            this.lblDayofWeek = new System.Windows.Forms.Label();
            this.lblMonth = new System.Windows.Forms.Label();
            this.lblDayofMonth = new System.Windows.Forms.Label();
            this.lblHour = new System.Windows.Forms.Label();
            this.lblMinute = new System.Windows.Forms.Label();
            this.lbDayofWeek = new System.Windows.Forms.ListBox();
            this.lbMonth = new System.Windows.Forms.ListBox();
            this.lbDayofMonth = new System.Windows.Forms.ListBox();
            this.lbHour = new System.Windows.Forms.ListBox();
            this.lbMinute = new System.Windows.Forms.ListBox();
            this.lblCronDescriptor = new System.Windows.Forms.Label();
            this.gbCronFormat = new System.Windows.Forms.GroupBox();
            this.lblCronValidate = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.lblCronFormat = new System.Windows.Forms.Label();
            this.txtCronFormat = new System.Windows.Forms.TextBox();
            this.gbLastExport = new System.Windows.Forms.GroupBox();
            this.lblTest = new System.Windows.Forms.Label();
            this.lblLastExport = new System.Windows.Forms.Label();
            this.gbReportInfo = new System.Windows.Forms.GroupBox();
            this.cbSuppressMail = new System.Windows.Forms.CheckBox();
            this.cbSuppressFiles = new System.Windows.Forms.CheckBox();
            this.lblReportName = new System.Windows.Forms.Label();
            this.txtReportName = new System.Windows.Forms.TextBox();
            this.cbAllowExport = new System.Windows.Forms.CheckBox();
            this.lblReportDescription = new System.Windows.Forms.Label();
            this.txtReportDescription = new System.Windows.Forms.TextBox();
            this.txtSourceReport = new System.Windows.Forms.TextBox();
            this.btnSourceReport = new System.Windows.Forms.Button();
            this.tpData = new System.Windows.Forms.TabPage();
            this.btnClosePreview = new System.Windows.Forms.Button();
            this.gbDataFields = new System.Windows.Forms.GroupBox();
            this.tvDataFields = new System.Windows.Forms.TreeView();
            this.gbDatasource = new System.Windows.Forms.GroupBox();
            this.lblConnectionStatus = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnConnect = new System.Windows.Forms.Button();
            this.cbDSN = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.gbData = new System.Windows.Forms.GroupBox();
            this.cbTable = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.gbConditions = new System.Windows.Forms.GroupBox();
            this.txtSQL = new System.Windows.Forms.TextBox();
            this.btnRun = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.dgvConditions = new System.Windows.Forms.DataGridView();
            this.Where = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbOr = new System.Windows.Forms.RadioButton();
            this.rbAnd = new System.Windows.Forms.RadioButton();
            this.cbValues = new System.Windows.Forms.ComboBox();
            this.cbOperators = new System.Windows.Forms.ComboBox();
            this.cbFields = new System.Windows.Forms.ComboBox();
            this.lblAlphaMessage = new System.Windows.Forms.Label();
            this.panelDynamic = new System.Windows.Forms.Panel();
            this.dgvPreview = new System.Windows.Forms.DataGridView();
            this.tpParameters = new System.Windows.Forms.TabPage();
            this.gbBatchValues = new System.Windows.Forms.GroupBox();
            this.btnRemoveBatch = new System.Windows.Forms.Button();
            this.btnAddBatch = new System.Windows.Forms.Button();
            this.txtBatchValue = new System.Windows.Forms.TextBox();
            this.lbBatchValues = new System.Windows.Forms.ListBox();
            this.btnUseBatch = new System.Windows.Forms.Button();
            this.gbDatabaseFields = new System.Windows.Forms.GroupBox();
            this.lblDataField = new System.Windows.Forms.Label();
            this.tvDataFieldsP = new System.Windows.Forms.TreeView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.gbDynamicValue = new System.Windows.Forms.GroupBox();
            this.btnValEnd = new System.Windows.Forms.Button();
            this.btnValStart = new System.Windows.Forms.Button();
            this.txtOffsetValue = new System.Windows.Forms.TextBox();
            this.lblOffsetValue = new System.Windows.Forms.Label();
            this.cbxDynamicType = new System.Windows.Forms.ComboBox();
            this.lblDynamicType = new System.Windows.Forms.Label();
            this.dgvParameterList = new System.Windows.Forms.DataGridView();
            this.colParameterID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStart = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colEnd = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colOptional = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValueType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpConnections = new System.Windows.Forms.TabPage();
            this.gridConnections = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColDatabaseName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColServerName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColUserID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColPassword = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColIntegratedSecurity = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.btnTestConnections = new System.Windows.Forms.Button();
            this.tpExportDirectory = new System.Windows.Forms.TabPage();
            this.btnExport = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tvDataFieldsE = new System.Windows.Forms.TreeView();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnDeleteFolder = new System.Windows.Forms.Button();
            this.btnSelectFolder = new System.Windows.Forms.Button();
            this.dgvExportDirectories = new System.Windows.Forms.DataGridView();
            this.colDirectoryID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExportDirectory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEmailFile = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tpExportPrinter = new System.Windows.Forms.TabPage();
            this.dgvPrinter = new System.Windows.Forms.DataGridView();
            this.colID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrintersAvailable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCopies = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrientation = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCollate = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tpExportEmail = new System.Windows.Forms.TabPage();
            this.lblEmailEnabled = new DevExpress.XtraEditors.LabelControl();
            this.layoutPanelEmail = new System.Windows.Forms.TableLayoutPanel();
            this.txtEmailFromDE = new DevExpress.XtraEditors.TextEdit();
            this.lblFrom = new System.Windows.Forms.Label();
            this.lblBCC = new System.Windows.Forms.Label();
            this.tokenEditEmailTo = new DevExpress.XtraEditors.TokenEdit();
            this.lblCC = new System.Windows.Forms.Label();
            this.lblTo = new System.Windows.Forms.Label();
            this.lblEmailSubject = new System.Windows.Forms.Label();
            this.tokenEditEmailBCC = new DevExpress.XtraEditors.TokenEdit();
            this.tokenEditEmailCC = new DevExpress.XtraEditors.TokenEdit();
            this.txtEmailSubjectDE = new DevExpress.XtraEditors.TextEdit();
            this.lblEmailName = new System.Windows.Forms.Label();
            this.txtEmailName = new System.Windows.Forms.TextBox();
            this.ofdSourceReport = new System.Windows.Forms.OpenFileDialog();
            this.sfdSelectFolder = new System.Windows.Forms.SaveFileDialog();
            this.winFormHtmlEditor1.Toolbar1.SuspendLayout();
            this.winFormHtmlEditor1.Toolbar2.SuspendLayout();
            this.winFormHtmlEditor1.SuspendLayout();
            this.tcSettings.SuspendLayout();
            this.tpSchedule.SuspendLayout();
            this.gbExportInterval.SuspendLayout();
            this.gbCronFormat.SuspendLayout();
            this.gbLastExport.SuspendLayout();
            this.gbReportInfo.SuspendLayout();
            this.tpData.SuspendLayout();
            this.gbDataFields.SuspendLayout();
            this.gbDatasource.SuspendLayout();
            this.gbData.SuspendLayout();
            this.gbConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConditions)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelDynamic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).BeginInit();
            this.tpParameters.SuspendLayout();
            this.gbBatchValues.SuspendLayout();
            this.gbDatabaseFields.SuspendLayout();
            this.gbDynamicValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameterList)).BeginInit();
            this.tpConnections.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            this.tpExportDirectory.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExportDirectories)).BeginInit();
            this.tpExportPrinter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrinter)).BeginInit();
            this.tpExportEmail.SuspendLayout();
            this.layoutPanelEmail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEmailFromDE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tokenEditEmailTo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tokenEditEmailBCC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tokenEditEmailCC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEmailSubjectDE.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // winFormHtmlEditor1
            // 
            resources.ApplyResources(this.winFormHtmlEditor1, "winFormHtmlEditor1");
            this.winFormHtmlEditor1.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.winFormHtmlEditor1.BodyStyle = "FONT-SIZE: 10pt; FONT-FAMILY: Arial; COLOR: black";
            this.winFormHtmlEditor1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.winFormHtmlEditor1.BtnAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnAlignCenter, "winFormHtmlEditor1.BtnAlignCenter");
            this.winFormHtmlEditor1.BtnAlignCenter.Name = "_factoryBtnAlignCenter";
            this.winFormHtmlEditor1.BtnAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnAlignLeft, "winFormHtmlEditor1.BtnAlignLeft");
            this.winFormHtmlEditor1.BtnAlignLeft.Name = "_factoryBtnAlignLeft";
            this.winFormHtmlEditor1.BtnAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnAlignRight, "winFormHtmlEditor1.BtnAlignRight");
            this.winFormHtmlEditor1.BtnAlignRight.Name = "_factoryBtnAlignRight";
            this.winFormHtmlEditor1.BtnBodyStyle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnBodyStyle, "winFormHtmlEditor1.BtnBodyStyle");
            this.winFormHtmlEditor1.BtnBodyStyle.Name = "_factoryBtnBodyStyle";
            this.winFormHtmlEditor1.BtnBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnBold, "winFormHtmlEditor1.BtnBold");
            this.winFormHtmlEditor1.BtnBold.Name = "_factoryBtnBold";
            this.winFormHtmlEditor1.BtnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnCopy, "winFormHtmlEditor1.BtnCopy");
            this.winFormHtmlEditor1.BtnCopy.Name = "_factoryBtnCopy";
            this.winFormHtmlEditor1.BtnCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnCut, "winFormHtmlEditor1.BtnCut");
            this.winFormHtmlEditor1.BtnCut.Name = "_factoryBtnCut";
            this.winFormHtmlEditor1.BtnFontColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnFontColor, "winFormHtmlEditor1.BtnFontColor");
            this.winFormHtmlEditor1.BtnFontColor.Name = "_factoryBtnFontColor";
            this.winFormHtmlEditor1.BtnFormatRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnFormatRedo, "winFormHtmlEditor1.BtnFormatRedo");
            this.winFormHtmlEditor1.BtnFormatRedo.Name = "_factoryBtnRedo";
            this.winFormHtmlEditor1.BtnFormatReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnFormatReset, "winFormHtmlEditor1.BtnFormatReset");
            this.winFormHtmlEditor1.BtnFormatReset.Name = "_factoryBtnFormatReset";
            this.winFormHtmlEditor1.BtnFormatUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnFormatUndo, "winFormHtmlEditor1.BtnFormatUndo");
            this.winFormHtmlEditor1.BtnFormatUndo.Name = "_factoryBtnUndo";
            this.winFormHtmlEditor1.BtnHighlightColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnHighlightColor, "winFormHtmlEditor1.BtnHighlightColor");
            this.winFormHtmlEditor1.BtnHighlightColor.Name = "_factoryBtnHighlightColor";
            this.winFormHtmlEditor1.BtnHorizontalRule.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnHorizontalRule, "winFormHtmlEditor1.BtnHorizontalRule");
            this.winFormHtmlEditor1.BtnHorizontalRule.Name = "_factoryBtnHorizontalRule";
            this.winFormHtmlEditor1.BtnHyperlink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnHyperlink, "winFormHtmlEditor1.BtnHyperlink");
            this.winFormHtmlEditor1.BtnHyperlink.Name = "_factoryBtnHyperlink";
            this.winFormHtmlEditor1.BtnImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnImage, "winFormHtmlEditor1.BtnImage");
            this.winFormHtmlEditor1.BtnImage.Name = "_factoryBtnImage";
            this.winFormHtmlEditor1.BtnIndent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnIndent, "winFormHtmlEditor1.BtnIndent");
            this.winFormHtmlEditor1.BtnIndent.Name = "_factoryBtnIndent";
            this.winFormHtmlEditor1.BtnInsertYouTubeVideo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnInsertYouTubeVideo, "winFormHtmlEditor1.BtnInsertYouTubeVideo");
            this.winFormHtmlEditor1.BtnInsertYouTubeVideo.Name = "_factoryBtnInsertYouTubeVideo";
            this.winFormHtmlEditor1.BtnItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnItalic, "winFormHtmlEditor1.BtnItalic");
            this.winFormHtmlEditor1.BtnItalic.Name = "_factoryBtnItalic";
            this.winFormHtmlEditor1.BtnNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnNew, "winFormHtmlEditor1.BtnNew");
            this.winFormHtmlEditor1.BtnNew.Name = "_factoryBtnNew";
            this.winFormHtmlEditor1.BtnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnOpen, "winFormHtmlEditor1.BtnOpen");
            this.winFormHtmlEditor1.BtnOpen.Name = "_factoryBtnOpen";
            this.winFormHtmlEditor1.BtnOrderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnOrderedList, "winFormHtmlEditor1.BtnOrderedList");
            this.winFormHtmlEditor1.BtnOrderedList.Name = "_factoryBtnOrderedList";
            this.winFormHtmlEditor1.BtnOutdent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnOutdent, "winFormHtmlEditor1.BtnOutdent");
            this.winFormHtmlEditor1.BtnOutdent.Name = "_factoryBtnOutdent";
            this.winFormHtmlEditor1.BtnPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnPaste, "winFormHtmlEditor1.BtnPaste");
            this.winFormHtmlEditor1.BtnPaste.Name = "_factoryBtnPaste";
            this.winFormHtmlEditor1.BtnPasteFromMSWord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnPasteFromMSWord, "winFormHtmlEditor1.BtnPasteFromMSWord");
            this.winFormHtmlEditor1.BtnPasteFromMSWord.Name = "_factoryBtnPasteFromMSWord";
            this.winFormHtmlEditor1.BtnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnPrint, "winFormHtmlEditor1.BtnPrint");
            this.winFormHtmlEditor1.BtnPrint.Name = "_factoryBtnPrint";
            this.winFormHtmlEditor1.BtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnSave, "winFormHtmlEditor1.BtnSave");
            this.winFormHtmlEditor1.BtnSave.Name = "_factoryBtnSave";
            this.winFormHtmlEditor1.BtnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnSearch, "winFormHtmlEditor1.BtnSearch");
            this.winFormHtmlEditor1.BtnSearch.Name = "_factoryBtnSearch";
            this.winFormHtmlEditor1.BtnSpellCheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnSpellCheck, "winFormHtmlEditor1.BtnSpellCheck");
            this.winFormHtmlEditor1.BtnSpellCheck.Name = "_factoryBtnSpellCheck";
            this.winFormHtmlEditor1.BtnStrikeThrough.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnStrikeThrough, "winFormHtmlEditor1.BtnStrikeThrough");
            this.winFormHtmlEditor1.BtnStrikeThrough.Name = "_factoryBtnStrikeThrough";
            this.winFormHtmlEditor1.BtnSubscript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnSubscript, "winFormHtmlEditor1.BtnSubscript");
            this.winFormHtmlEditor1.BtnSubscript.Name = "_factoryBtnSubscript";
            this.winFormHtmlEditor1.BtnSuperScript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnSuperScript, "winFormHtmlEditor1.BtnSuperScript");
            this.winFormHtmlEditor1.BtnSuperScript.Name = "_factoryBtnSuperScript";
            this.winFormHtmlEditor1.BtnSymbol.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnSymbol, "winFormHtmlEditor1.BtnSymbol");
            this.winFormHtmlEditor1.BtnSymbol.Name = "_factoryBtnSymbol";
            this.winFormHtmlEditor1.BtnTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnTable, "winFormHtmlEditor1.BtnTable");
            this.winFormHtmlEditor1.BtnTable.Name = "_factoryBtnTable";
            this.winFormHtmlEditor1.BtnUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnUnderline, "winFormHtmlEditor1.BtnUnderline");
            this.winFormHtmlEditor1.BtnUnderline.Name = "_factoryBtnUnderline";
            this.winFormHtmlEditor1.BtnUnOrderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.winFormHtmlEditor1.BtnUnOrderedList, "winFormHtmlEditor1.BtnUnOrderedList");
            this.winFormHtmlEditor1.BtnUnOrderedList.Name = "_factoryBtnUnOrderedList";
            this.winFormHtmlEditor1.CmbFontName.AddSystemFonts = true;
            this.winFormHtmlEditor1.CmbFontName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.winFormHtmlEditor1.CmbFontName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            resources.ApplyResources(this.winFormHtmlEditor1.CmbFontName, "winFormHtmlEditor1.CmbFontName");
            this.winFormHtmlEditor1.CmbFontName.Name = "_factoryCmbFontName";
            this.winFormHtmlEditor1.CmbFontSize.Name = "_factoryCmbFontSize";
            resources.ApplyResources(this.winFormHtmlEditor1.CmbFontSize, "winFormHtmlEditor1.CmbFontSize");
            this.winFormHtmlEditor1.CmbTitleInsert.Name = "_factoryCmbTitleInsert";
            resources.ApplyResources(this.winFormHtmlEditor1.CmbTitleInsert, "winFormHtmlEditor1.CmbTitleInsert");
            this.layoutPanelEmail.SetColumnSpan(this.winFormHtmlEditor1, 2);
            this.winFormHtmlEditor1.Controls.Add(this.toolStrip1);
            this.winFormHtmlEditor1.DefaultFontFamily = "Arial";
            this.winFormHtmlEditor1.DefaultFontSizeInPt = "10pt";
            this.winFormHtmlEditor1.DocumentHtml = resources.GetString("winFormHtmlEditor1.DocumentHtml");
            this.winFormHtmlEditor1.EditorContextMenuStrip = null;
            this.winFormHtmlEditor1.HeaderStyleContentElementID = "page_style";
            this.winFormHtmlEditor1.HorizontalScroll = null;
            this.winFormHtmlEditor1.Name = "winFormHtmlEditor1";
            this.winFormHtmlEditor1.Options.ContinueSameStyleAfterEnterKey = true;
            this.winFormHtmlEditor1.Options.ConvertFileUrlsToLocalPaths = true;
            this.winFormHtmlEditor1.Options.CustomDOCTYPE = null;
            this.winFormHtmlEditor1.Options.DefaultHtmlType = SpiceLogic.HtmlEditorControl.Domain.BOs.HtmlContentTypes.CompleteHtmlDocument;
            this.winFormHtmlEditor1.Options.FooterTagNavigatorFont = null;
            this.winFormHtmlEditor1.Options.FooterTagNavigatorTextColor = System.Drawing.Color.Teal;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.ConnectionMode = SpiceLogic.HtmlEditorControl.Domain.BOs.UserOptions.FTPSettings.ConnectionModes.Passive;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.Host = null;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.Password = null;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.Port = null;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.RemoteFolderPath = null;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.Timeout = 4000;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.UrlOfTheRemoteFolderPath = null;
            this.winFormHtmlEditor1.Options.FTPSettingsForRemoteResources.UserName = null;
            this.winFormHtmlEditor1.Options.PasteImageFromClipboardBehavior = SpiceLogic.HtmlEditorControl.Domain.BOs.UserOptions.UserOption.ImageStorage.KeepInClipboard;
            this.winFormHtmlEditor1.SpellCheckOptions.CurlyUnderlineImageFilePath = null;
            dictionaryFileInfo1.AffixFilePath = null;
            dictionaryFileInfo1.DictionaryFilePath = null;
            dictionaryFileInfo1.EnableUserDictionary = true;
            dictionaryFileInfo1.UserDictionaryFilePath = null;
            this.winFormHtmlEditor1.SpellCheckOptions.DictionaryFile = dictionaryFileInfo1;
            this.winFormHtmlEditor1.SpellCheckOptions.FireInlineSpellCheckingOnKeyStroke = true;
            this.winFormHtmlEditor1.SpellCheckOptions.NHunspellDllFolderPath = null;
            this.winFormHtmlEditor1.SpellCheckOptions.WaitAlertMessage = "Searching next misspelled word..... (please wait)";
            this.winFormHtmlEditor1.TlstrpSeparator1.Name = "_toolStripSeparator1";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator1, "winFormHtmlEditor1.TlstrpSeparator1");
            this.winFormHtmlEditor1.TlstrpSeparator2.Name = "_toolStripSeparator2";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator2, "winFormHtmlEditor1.TlstrpSeparator2");
            this.winFormHtmlEditor1.TlstrpSeparator3.Name = "_toolStripSeparator3";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator3, "winFormHtmlEditor1.TlstrpSeparator3");
            this.winFormHtmlEditor1.TlstrpSeparator4.Name = "_toolStripSeparator4";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator4, "winFormHtmlEditor1.TlstrpSeparator4");
            this.winFormHtmlEditor1.TlstrpSeparator5.Name = "_toolStripSeparator5";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator5, "winFormHtmlEditor1.TlstrpSeparator5");
            this.winFormHtmlEditor1.TlstrpSeparator6.Name = "_toolStripSeparator6";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator6, "winFormHtmlEditor1.TlstrpSeparator6");
            this.winFormHtmlEditor1.TlstrpSeparator7.Name = "_toolStripSeparator7";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator7, "winFormHtmlEditor1.TlstrpSeparator7");
            this.winFormHtmlEditor1.TlstrpSeparator8.Name = "_toolStripSeparator8";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator8, "winFormHtmlEditor1.TlstrpSeparator8");
            this.winFormHtmlEditor1.TlstrpSeparator9.Name = "_toolStripSeparator9";
            resources.ApplyResources(this.winFormHtmlEditor1.TlstrpSeparator9, "winFormHtmlEditor1.TlstrpSeparator9");
            this.winFormHtmlEditor1.Toolbar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.winFormHtmlEditor1.BtnNew,
            this.winFormHtmlEditor1.BtnOpen,
            this.winFormHtmlEditor1.BtnSave,
            this.winFormHtmlEditor1.TlstrpSeparator1,
            this.winFormHtmlEditor1.CmbFontName,
            this.winFormHtmlEditor1.CmbFontSize,
            this.winFormHtmlEditor1.TlstrpSeparator2,
            this.winFormHtmlEditor1.BtnCut,
            this.winFormHtmlEditor1.BtnCopy,
            this.winFormHtmlEditor1.BtnPaste,
            this.winFormHtmlEditor1.BtnPasteFromMSWord,
            this.winFormHtmlEditor1.TlstrpSeparator3,
            this.winFormHtmlEditor1.BtnBold,
            this.winFormHtmlEditor1.BtnItalic,
            this.winFormHtmlEditor1.BtnUnderline,
            this.winFormHtmlEditor1.TlstrpSeparator4,
            this.winFormHtmlEditor1.BtnFormatReset,
            this.winFormHtmlEditor1.BtnFormatUndo,
            this.winFormHtmlEditor1.BtnFormatRedo,
            this.winFormHtmlEditor1.BtnPrint,
            this.winFormHtmlEditor1.BtnSpellCheck,
            this.winFormHtmlEditor1.BtnSearch});
            resources.ApplyResources(this.winFormHtmlEditor1.Toolbar1, "winFormHtmlEditor1.WinFormHtmlEditor_Toolbar1");
            this.winFormHtmlEditor1.Toolbar1.Name = "WinFormHtmlEditor_Toolbar1";
            this.winFormHtmlEditor1.Toolbar2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.winFormHtmlEditor1.CmbTitleInsert,
            this.winFormHtmlEditor1.BtnHighlightColor,
            this.winFormHtmlEditor1.BtnFontColor,
            this.winFormHtmlEditor1.TlstrpSeparator5,
            this.winFormHtmlEditor1.BtnHyperlink,
            this.winFormHtmlEditor1.BtnImage,
            this.winFormHtmlEditor1.BtnInsertYouTubeVideo,
            this.winFormHtmlEditor1.BtnTable,
            this.winFormHtmlEditor1.BtnSymbol,
            this.winFormHtmlEditor1.BtnHorizontalRule,
            this.winFormHtmlEditor1.TlstrpSeparator6,
            this.winFormHtmlEditor1.BtnOrderedList,
            this.winFormHtmlEditor1.BtnUnOrderedList,
            this.winFormHtmlEditor1.TlstrpSeparator7,
            this.winFormHtmlEditor1.BtnAlignLeft,
            this.winFormHtmlEditor1.BtnAlignCenter,
            this.winFormHtmlEditor1.BtnAlignRight,
            this.winFormHtmlEditor1.TlstrpSeparator8,
            this.winFormHtmlEditor1.BtnOutdent,
            this.winFormHtmlEditor1.BtnIndent,
            this.winFormHtmlEditor1.TlstrpSeparator9,
            this.winFormHtmlEditor1.BtnStrikeThrough,
            this.winFormHtmlEditor1.BtnSuperScript,
            this.winFormHtmlEditor1.BtnSubscript,
            this.winFormHtmlEditor1.BtnBodyStyle});
            resources.ApplyResources(this.winFormHtmlEditor1.Toolbar2, "winFormHtmlEditor1.WinFormHtmlEditor_Toolbar2");
            this.winFormHtmlEditor1.Toolbar2.Name = "WinFormHtmlEditor_Toolbar2";
            this.winFormHtmlEditor1.ToolbarContextMenuStrip = null;
            resources.ApplyResources(this.winFormHtmlEditor1.ToolbarFooter, "winFormHtmlEditor1.WinFormHtmlEditor_ToolbarFooter");
            this.winFormHtmlEditor1.ToolbarFooter.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.winFormHtmlEditor1.ToolbarFooter.Name = "WinFormHtmlEditor_ToolbarFooter";
            this.winFormHtmlEditor1.ToolbarFooter.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.winFormHtmlEditor1.VerticalScroll = null;
            this.winFormHtmlEditor1.z__ignore = false;
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // tcSettings
            // 
            this.tcSettings.Controls.Add(this.tpSchedule);
            this.tcSettings.Controls.Add(this.tpData);
            this.tcSettings.Controls.Add(this.tpParameters);
            this.tcSettings.Controls.Add(this.tpConnections);
            this.tcSettings.Controls.Add(this.tpExportDirectory);
            this.tcSettings.Controls.Add(this.tpExportPrinter);
            this.tcSettings.Controls.Add(this.tpExportEmail);
            resources.ApplyResources(this.tcSettings, "tcSettings");
            this.tcSettings.Name = "tcSettings";
            this.tcSettings.SelectedIndex = 0;
            this.tcSettings.Click += new System.EventHandler(this.tcSettings_Click);
            // 
            // tpSchedule
            // 
            this.tpSchedule.Controls.Add(this.lblHash);
            this.tpSchedule.Controls.Add(this.lblFileChange);
            this.tpSchedule.Controls.Add(this.lblScheduleDesc);
            this.tpSchedule.Controls.Add(this.gbExportInterval);
            this.tpSchedule.Controls.Add(this.lblCronDescriptor);
            this.tpSchedule.Controls.Add(this.gbCronFormat);
            this.tpSchedule.Controls.Add(this.gbLastExport);
            this.tpSchedule.Controls.Add(this.gbReportInfo);
            resources.ApplyResources(this.tpSchedule, "tpSchedule");
            this.tpSchedule.Name = "tpSchedule";
            this.tpSchedule.UseVisualStyleBackColor = true;
            // 
            // lblHash
            // 
            resources.ApplyResources(this.lblHash, "lblHash");
            this.lblHash.ForeColor = System.Drawing.Color.Maroon;
            this.lblHash.Name = "lblHash";
            // 
            // lblFileChange
            // 
            resources.ApplyResources(this.lblFileChange, "lblFileChange");
            this.lblFileChange.ForeColor = System.Drawing.Color.Maroon;
            this.lblFileChange.Name = "lblFileChange";
            // 
            // lblScheduleDesc
            // 
            resources.ApplyResources(this.lblScheduleDesc, "lblScheduleDesc");
            this.lblScheduleDesc.Name = "lblScheduleDesc";
            // 
            // gbExportInterval
            // 
            this.gbExportInterval.Controls.Add(this.lblNextRunTimes);
            this.gbExportInterval.Controls.Add(this.lblCronTest);
            this.gbExportInterval.Controls.Add(this.lblDayofWeek);
            this.gbExportInterval.Controls.Add(this.lblMonth);
            this.gbExportInterval.Controls.Add(this.lblDayofMonth);
            this.gbExportInterval.Controls.Add(this.lblHour);
            this.gbExportInterval.Controls.Add(this.lblMinute);
            this.gbExportInterval.Controls.Add(this.lbDayofWeek);
            this.gbExportInterval.Controls.Add(this.lbMonth);
            this.gbExportInterval.Controls.Add(this.lbDayofMonth);
            this.gbExportInterval.Controls.Add(this.lbHour);
            this.gbExportInterval.Controls.Add(this.lbMinute);
            resources.ApplyResources(this.gbExportInterval, "gbExportInterval");
            this.gbExportInterval.Name = "gbExportInterval";
            this.gbExportInterval.TabStop = false;
            // 
            // lblNextRunTimes
            // 
            resources.ApplyResources(this.lblNextRunTimes, "lblNextRunTimes");
            this.lblNextRunTimes.Name = "lblNextRunTimes";
            // 
            // lblCronTest
            // 
            resources.ApplyResources(this.lblCronTest, "lblCronTest");
            this.lblCronTest.Name = "lblCronTest";
            // 
            // lblDayofWeek
            // 
            resources.ApplyResources(this.lblDayofWeek, "lblDayofWeek");
            this.lblDayofWeek.Name = "lblDayofWeek";
            // 
            // lblMonth
            // 
            resources.ApplyResources(this.lblMonth, "lblMonth");
            this.lblMonth.Name = "lblMonth";
            // 
            // lblDayofMonth
            // 
            resources.ApplyResources(this.lblDayofMonth, "lblDayofMonth");
            this.lblDayofMonth.Name = "lblDayofMonth";
            // 
            // lblHour
            // 
            resources.ApplyResources(this.lblHour, "lblHour");
            this.lblHour.Name = "lblHour";
            // 
            // lblMinute
            // 
            resources.ApplyResources(this.lblMinute, "lblMinute");
            this.lblMinute.Name = "lblMinute";
            // 
            // lbDayofWeek
            // 
            this.lbDayofWeek.FormattingEnabled = true;
            resources.ApplyResources(this.lbDayofWeek, "lbDayofWeek");
            this.lbDayofWeek.Name = "lbDayofWeek";
            this.lbDayofWeek.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbDayofWeek.SelectedIndexChanged += new System.EventHandler(this.lbDayofWeek_SelectedIndexChanged);
            // 
            // lbMonth
            // 
            this.lbMonth.FormattingEnabled = true;
            resources.ApplyResources(this.lbMonth, "lbMonth");
            this.lbMonth.Name = "lbMonth";
            this.lbMonth.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbMonth.SelectedIndexChanged += new System.EventHandler(this.lbMonth_SelectedIndexChanged);
            // 
            // lbDayofMonth
            // 
            this.lbDayofMonth.FormattingEnabled = true;
            resources.ApplyResources(this.lbDayofMonth, "lbDayofMonth");
            this.lbDayofMonth.Name = "lbDayofMonth";
            this.lbDayofMonth.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbDayofMonth.SelectedIndexChanged += new System.EventHandler(this.lbDayofMonth_SelectedIndexChanged);
            // 
            // lbHour
            // 
            this.lbHour.FormattingEnabled = true;
            resources.ApplyResources(this.lbHour, "lbHour");
            this.lbHour.Name = "lbHour";
            this.lbHour.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbHour.SelectedIndexChanged += new System.EventHandler(this.lbHour_SelectedIndexChanged);
            // 
            // lbMinute
            // 
            this.lbMinute.FormattingEnabled = true;
            resources.ApplyResources(this.lbMinute, "lbMinute");
            this.lbMinute.Name = "lbMinute";
            this.lbMinute.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbMinute.SelectedIndexChanged += new System.EventHandler(this.lbMinute_SelectedIndexChanged);
            // 
            // lblCronDescriptor
            // 
            this.lblCronDescriptor.AutoEllipsis = true;
            this.lblCronDescriptor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblCronDescriptor, "lblCronDescriptor");
            this.lblCronDescriptor.Name = "lblCronDescriptor";
            this.lblCronDescriptor.Click += new System.EventHandler(this.lblCronDescriptor_Click);
            // 
            // gbCronFormat
            // 
            this.gbCronFormat.Controls.Add(this.lblCronValidate);
            this.gbCronFormat.Controls.Add(this.label1);
            this.gbCronFormat.Controls.Add(this.btnTest);
            this.gbCronFormat.Controls.Add(this.lblCronFormat);
            this.gbCronFormat.Controls.Add(this.txtCronFormat);
            resources.ApplyResources(this.gbCronFormat, "gbCronFormat");
            this.gbCronFormat.Name = "gbCronFormat";
            this.gbCronFormat.TabStop = false;
            // 
            // lblCronValidate
            // 
            resources.ApplyResources(this.lblCronValidate, "lblCronValidate");
            this.lblCronValidate.Name = "lblCronValidate";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnCronValidate_Click);
            // 
            // lblCronFormat
            // 
            resources.ApplyResources(this.lblCronFormat, "lblCronFormat");
            this.lblCronFormat.Name = "lblCronFormat";
            // 
            // txtCronFormat
            // 
            this.txtCronFormat.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            resources.ApplyResources(this.txtCronFormat, "txtCronFormat");
            this.txtCronFormat.Name = "txtCronFormat";
            this.txtCronFormat.Leave += new System.EventHandler(this.txtCronFormat_Leave);
            // 
            // gbLastExport
            // 
            this.gbLastExport.Controls.Add(this.lblTest);
            this.gbLastExport.Controls.Add(this.lblLastExport);
            resources.ApplyResources(this.gbLastExport, "gbLastExport");
            this.gbLastExport.Name = "gbLastExport";
            this.gbLastExport.TabStop = false;
            // 
            // lblTest
            // 
            resources.ApplyResources(this.lblTest, "lblTest");
            this.lblTest.Name = "lblTest";
            // 
            // lblLastExport
            // 
            resources.ApplyResources(this.lblLastExport, "lblLastExport");
            this.lblLastExport.Name = "lblLastExport";
            // 
            // gbReportInfo
            // 
            this.gbReportInfo.Controls.Add(this.cbSuppressMail);
            this.gbReportInfo.Controls.Add(this.cbSuppressFiles);
            this.gbReportInfo.Controls.Add(this.lblReportName);
            this.gbReportInfo.Controls.Add(this.txtReportName);
            this.gbReportInfo.Controls.Add(this.cbAllowExport);
            this.gbReportInfo.Controls.Add(this.lblReportDescription);
            this.gbReportInfo.Controls.Add(this.txtReportDescription);
            this.gbReportInfo.Controls.Add(this.txtSourceReport);
            this.gbReportInfo.Controls.Add(this.btnSourceReport);
            resources.ApplyResources(this.gbReportInfo, "gbReportInfo");
            this.gbReportInfo.Name = "gbReportInfo";
            this.gbReportInfo.TabStop = false;
            // 
            // cbSuppressMail
            // 
            resources.ApplyResources(this.cbSuppressMail, "cbSuppressMail");
            this.cbSuppressMail.Checked = true;
            this.cbSuppressMail.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSuppressMail.Name = "cbSuppressMail";
            this.cbSuppressMail.UseVisualStyleBackColor = true;
            // 
            // cbSuppressFiles
            // 
            resources.ApplyResources(this.cbSuppressFiles, "cbSuppressFiles");
            this.cbSuppressFiles.Checked = true;
            this.cbSuppressFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSuppressFiles.Name = "cbSuppressFiles";
            this.cbSuppressFiles.UseVisualStyleBackColor = true;
            // 
            // lblReportName
            // 
            resources.ApplyResources(this.lblReportName, "lblReportName");
            this.lblReportName.Name = "lblReportName";
            // 
            // txtReportName
            // 
            resources.ApplyResources(this.txtReportName, "txtReportName");
            this.txtReportName.Name = "txtReportName";
            // 
            // cbAllowExport
            // 
            resources.ApplyResources(this.cbAllowExport, "cbAllowExport");
            this.cbAllowExport.Name = "cbAllowExport";
            this.cbAllowExport.UseVisualStyleBackColor = true;
            // 
            // lblReportDescription
            // 
            resources.ApplyResources(this.lblReportDescription, "lblReportDescription");
            this.lblReportDescription.Name = "lblReportDescription";
            // 
            // txtReportDescription
            // 
            resources.ApplyResources(this.txtReportDescription, "txtReportDescription");
            this.txtReportDescription.Name = "txtReportDescription";
            // 
            // txtSourceReport
            // 
            resources.ApplyResources(this.txtSourceReport, "txtSourceReport");
            this.txtSourceReport.Name = "txtSourceReport";
            this.txtSourceReport.Leave += new System.EventHandler(this.txtSourceReport_Leave);
            // 
            // btnSourceReport
            // 
            resources.ApplyResources(this.btnSourceReport, "btnSourceReport");
            this.btnSourceReport.Name = "btnSourceReport";
            this.btnSourceReport.UseVisualStyleBackColor = true;
            this.btnSourceReport.Click += new System.EventHandler(this.btnSourceReport_Click);
            // 
            // tpData
            // 
            this.tpData.Controls.Add(this.btnClosePreview);
            this.tpData.Controls.Add(this.gbDataFields);
            this.tpData.Controls.Add(this.gbDatasource);
            this.tpData.Controls.Add(this.gbData);
            this.tpData.Controls.Add(this.lblAlphaMessage);
            this.tpData.Controls.Add(this.panelDynamic);
            resources.ApplyResources(this.tpData, "tpData");
            this.tpData.Name = "tpData";
            this.tpData.UseVisualStyleBackColor = true;
            // 
            // btnClosePreview
            // 
            resources.ApplyResources(this.btnClosePreview, "btnClosePreview");
            this.btnClosePreview.Name = "btnClosePreview";
            this.btnClosePreview.UseVisualStyleBackColor = true;
            this.btnClosePreview.Click += new System.EventHandler(this.btnClosePreview_Click);
            // 
            // gbDataFields
            // 
            this.gbDataFields.Controls.Add(this.tvDataFields);
            resources.ApplyResources(this.gbDataFields, "gbDataFields");
            this.gbDataFields.Name = "gbDataFields";
            this.gbDataFields.TabStop = false;
            // 
            // tvDataFields
            // 
            this.tvDataFields.AllowDrop = true;
            resources.ApplyResources(this.tvDataFields, "tvDataFields");
            this.tvDataFields.Name = "tvDataFields";
            this.tvDataFields.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tvDataFields.Nodes")))});
            // 
            // gbDatasource
            // 
            this.gbDatasource.Controls.Add(this.lblConnectionStatus);
            this.gbDatasource.Controls.Add(this.label3);
            this.gbDatasource.Controls.Add(this.btnConnect);
            this.gbDatasource.Controls.Add(this.cbDSN);
            this.gbDatasource.Controls.Add(this.label5);
            this.gbDatasource.Controls.Add(this.txtUsername);
            this.gbDatasource.Controls.Add(this.txtPassword);
            this.gbDatasource.Controls.Add(this.label4);
            resources.ApplyResources(this.gbDatasource, "gbDatasource");
            this.gbDatasource.Name = "gbDatasource";
            this.gbDatasource.TabStop = false;
            // 
            // lblConnectionStatus
            // 
            resources.ApplyResources(this.lblConnectionStatus, "lblConnectionStatus");
            this.lblConnectionStatus.Name = "lblConnectionStatus";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnConnect
            // 
            resources.ApplyResources(this.btnConnect, "btnConnect");
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // cbDSN
            // 
            this.cbDSN.FormattingEnabled = true;
            resources.ApplyResources(this.cbDSN, "cbDSN");
            this.cbDSN.Name = "cbDSN";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtUsername
            // 
            resources.ApplyResources(this.txtUsername, "txtUsername");
            this.txtUsername.Name = "txtUsername";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // gbData
            // 
            this.gbData.Controls.Add(this.cbTable);
            this.gbData.Controls.Add(this.label7);
            this.gbData.Controls.Add(this.gbConditions);
            resources.ApplyResources(this.gbData, "gbData");
            this.gbData.Name = "gbData";
            this.gbData.TabStop = false;
            // 
            // cbTable
            // 
            this.cbTable.FormattingEnabled = true;
            resources.ApplyResources(this.cbTable, "cbTable");
            this.cbTable.Name = "cbTable";
            this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_SelectedIndexChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // gbConditions
            // 
            this.gbConditions.BackColor = System.Drawing.Color.Transparent;
            this.gbConditions.Controls.Add(this.txtSQL);
            this.gbConditions.Controls.Add(this.btnRun);
            this.gbConditions.Controls.Add(this.label11);
            this.gbConditions.Controls.Add(this.btnRemove);
            this.gbConditions.Controls.Add(this.btnAdd);
            this.gbConditions.Controls.Add(this.label10);
            this.gbConditions.Controls.Add(this.label9);
            this.gbConditions.Controls.Add(this.label8);
            this.gbConditions.Controls.Add(this.dgvConditions);
            this.gbConditions.Controls.Add(this.panel1);
            this.gbConditions.Controls.Add(this.cbValues);
            this.gbConditions.Controls.Add(this.cbOperators);
            this.gbConditions.Controls.Add(this.cbFields);
            resources.ApplyResources(this.gbConditions, "gbConditions");
            this.gbConditions.Name = "gbConditions";
            this.gbConditions.TabStop = false;
            // 
            // txtSQL
            // 
            resources.ApplyResources(this.txtSQL, "txtSQL");
            this.txtSQL.Name = "txtSQL";
            this.txtSQL.Click += new System.EventHandler(this.txtSQL_Click);
            // 
            // btnRun
            // 
            resources.ApplyResources(this.btnRun, "btnRun");
            this.btnRun.Name = "btnRun";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // dgvConditions
            // 
            this.dgvConditions.AllowUserToAddRows = false;
            this.dgvConditions.AllowUserToDeleteRows = false;
            this.dgvConditions.AllowUserToResizeColumns = false;
            this.dgvConditions.AllowUserToResizeRows = false;
            this.dgvConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Where});
            this.dgvConditions.EnableHeadersVisualStyles = false;
            resources.ApplyResources(this.dgvConditions, "dgvConditions");
            this.dgvConditions.MultiSelect = false;
            this.dgvConditions.Name = "dgvConditions";
            this.dgvConditions.ReadOnly = true;
            this.dgvConditions.RowHeadersVisible = false;
            this.dgvConditions.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvConditions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // Where
            // 
            this.Where.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Where, "Where");
            this.Where.Name = "Where";
            this.Where.ReadOnly = true;
            this.Where.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Where.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbOr);
            this.panel1.Controls.Add(this.rbAnd);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // rbOr
            // 
            resources.ApplyResources(this.rbOr, "rbOr");
            this.rbOr.Name = "rbOr";
            this.rbOr.UseVisualStyleBackColor = true;
            // 
            // rbAnd
            // 
            resources.ApplyResources(this.rbAnd, "rbAnd");
            this.rbAnd.Checked = true;
            this.rbAnd.Name = "rbAnd";
            this.rbAnd.TabStop = true;
            this.rbAnd.UseVisualStyleBackColor = true;
            // 
            // cbValues
            // 
            this.cbValues.FormattingEnabled = true;
            resources.ApplyResources(this.cbValues, "cbValues");
            this.cbValues.Name = "cbValues";
            // 
            // cbOperators
            // 
            this.cbOperators.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperators.DropDownWidth = 145;
            this.cbOperators.FormattingEnabled = true;
            this.cbOperators.Items.AddRange(new object[] {
            resources.GetString("cbOperators.Items"),
            resources.GetString("cbOperators.Items1"),
            resources.GetString("cbOperators.Items2"),
            resources.GetString("cbOperators.Items3"),
            resources.GetString("cbOperators.Items4"),
            resources.GetString("cbOperators.Items5"),
            resources.GetString("cbOperators.Items6"),
            resources.GetString("cbOperators.Items7"),
            resources.GetString("cbOperators.Items8"),
            resources.GetString("cbOperators.Items9"),
            resources.GetString("cbOperators.Items10"),
            resources.GetString("cbOperators.Items11"),
            resources.GetString("cbOperators.Items12"),
            resources.GetString("cbOperators.Items13"),
            resources.GetString("cbOperators.Items14"),
            resources.GetString("cbOperators.Items15")});
            resources.ApplyResources(this.cbOperators, "cbOperators");
            this.cbOperators.Name = "cbOperators";
            // 
            // cbFields
            // 
            this.cbFields.FormattingEnabled = true;
            resources.ApplyResources(this.cbFields, "cbFields");
            this.cbFields.Name = "cbFields";
            // 
            // lblAlphaMessage
            // 
            resources.ApplyResources(this.lblAlphaMessage, "lblAlphaMessage");
            this.lblAlphaMessage.Name = "lblAlphaMessage";
            // 
            // panelDynamic
            // 
            this.panelDynamic.Controls.Add(this.dgvPreview);
            resources.ApplyResources(this.panelDynamic, "panelDynamic");
            this.panelDynamic.Name = "panelDynamic";
            // 
            // dgvPreview
            // 
            this.dgvPreview.AllowUserToAddRows = false;
            this.dgvPreview.AllowUserToDeleteRows = false;
            this.dgvPreview.AllowUserToResizeRows = false;
            this.dgvPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgvPreview, "dgvPreview");
            this.dgvPreview.Name = "dgvPreview";
            this.dgvPreview.ReadOnly = true;
            this.dgvPreview.RowHeadersVisible = false;
            this.dgvPreview.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvPreview_DataError);
            // 
            // tpParameters
            // 
            this.tpParameters.Controls.Add(this.gbBatchValues);
            this.tpParameters.Controls.Add(this.gbDatabaseFields);
            this.tpParameters.Controls.Add(this.tableLayoutPanel1);
            this.tpParameters.Controls.Add(this.button1);
            this.tpParameters.Controls.Add(this.gbDynamicValue);
            this.tpParameters.Controls.Add(this.dgvParameterList);
            resources.ApplyResources(this.tpParameters, "tpParameters");
            this.tpParameters.Name = "tpParameters";
            this.tpParameters.UseVisualStyleBackColor = true;
            // 
            // gbBatchValues
            // 
            this.gbBatchValues.Controls.Add(this.btnRemoveBatch);
            this.gbBatchValues.Controls.Add(this.btnAddBatch);
            this.gbBatchValues.Controls.Add(this.txtBatchValue);
            this.gbBatchValues.Controls.Add(this.lbBatchValues);
            this.gbBatchValues.Controls.Add(this.btnUseBatch);
            resources.ApplyResources(this.gbBatchValues, "gbBatchValues");
            this.gbBatchValues.Name = "gbBatchValues";
            this.gbBatchValues.TabStop = false;
            // 
            // btnRemoveBatch
            // 
            resources.ApplyResources(this.btnRemoveBatch, "btnRemoveBatch");
            this.btnRemoveBatch.Name = "btnRemoveBatch";
            this.btnRemoveBatch.UseVisualStyleBackColor = true;
            this.btnRemoveBatch.Click += new System.EventHandler(this.btnRemoveBatch_Click);
            // 
            // btnAddBatch
            // 
            resources.ApplyResources(this.btnAddBatch, "btnAddBatch");
            this.btnAddBatch.Name = "btnAddBatch";
            this.btnAddBatch.UseVisualStyleBackColor = true;
            this.btnAddBatch.Click += new System.EventHandler(this.btnAddBatch_Click);
            // 
            // txtBatchValue
            // 
            resources.ApplyResources(this.txtBatchValue, "txtBatchValue");
            this.txtBatchValue.Name = "txtBatchValue";
            // 
            // lbBatchValues
            // 
            this.lbBatchValues.FormattingEnabled = true;
            resources.ApplyResources(this.lbBatchValues, "lbBatchValues");
            this.lbBatchValues.Name = "lbBatchValues";
            // 
            // btnUseBatch
            // 
            resources.ApplyResources(this.btnUseBatch, "btnUseBatch");
            this.btnUseBatch.Name = "btnUseBatch";
            this.btnUseBatch.UseVisualStyleBackColor = true;
            this.btnUseBatch.Click += new System.EventHandler(this.btnUseBatch_Click);
            // 
            // gbDatabaseFields
            // 
            this.gbDatabaseFields.Controls.Add(this.lblDataField);
            this.gbDatabaseFields.Controls.Add(this.tvDataFieldsP);
            resources.ApplyResources(this.gbDatabaseFields, "gbDatabaseFields");
            this.gbDatabaseFields.Name = "gbDatabaseFields";
            this.gbDatabaseFields.TabStop = false;
            // 
            // lblDataField
            // 
            resources.ApplyResources(this.lblDataField, "lblDataField");
            this.lblDataField.Name = "lblDataField";
            // 
            // tvDataFieldsP
            // 
            resources.ApplyResources(this.tvDataFieldsP, "tvDataFieldsP");
            this.tvDataFieldsP.Name = "tvDataFieldsP";
            this.tvDataFieldsP.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tvDataFieldsP.Nodes")))});
            this.tvDataFieldsP.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvDataFieldsP_ItemDrag);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // gbDynamicValue
            // 
            this.gbDynamicValue.Controls.Add(this.btnValEnd);
            this.gbDynamicValue.Controls.Add(this.btnValStart);
            this.gbDynamicValue.Controls.Add(this.txtOffsetValue);
            this.gbDynamicValue.Controls.Add(this.lblOffsetValue);
            this.gbDynamicValue.Controls.Add(this.cbxDynamicType);
            this.gbDynamicValue.Controls.Add(this.lblDynamicType);
            resources.ApplyResources(this.gbDynamicValue, "gbDynamicValue");
            this.gbDynamicValue.Name = "gbDynamicValue";
            this.gbDynamicValue.TabStop = false;
            // 
            // btnValEnd
            // 
            resources.ApplyResources(this.btnValEnd, "btnValEnd");
            this.btnValEnd.Name = "btnValEnd";
            this.btnValEnd.UseVisualStyleBackColor = true;
            this.btnValEnd.Click += new System.EventHandler(this.btnValEnd_Click);
            // 
            // btnValStart
            // 
            this.btnValStart.Cursor = System.Windows.Forms.Cursors.SizeAll;
            resources.ApplyResources(this.btnValStart, "btnValStart");
            this.btnValStart.Name = "btnValStart";
            this.btnValStart.UseVisualStyleBackColor = true;
            this.btnValStart.Click += new System.EventHandler(this.btnValStart_Click);
            // 
            // txtOffsetValue
            // 
            resources.ApplyResources(this.txtOffsetValue, "txtOffsetValue");
            this.txtOffsetValue.Name = "txtOffsetValue";
            // 
            // lblOffsetValue
            // 
            resources.ApplyResources(this.lblOffsetValue, "lblOffsetValue");
            this.lblOffsetValue.Name = "lblOffsetValue";
            // 
            // cbxDynamicType
            // 
            this.cbxDynamicType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDynamicType.FormattingEnabled = true;
            this.cbxDynamicType.Items.AddRange(new object[] {
            resources.GetString("cbxDynamicType.Items"),
            resources.GetString("cbxDynamicType.Items1"),
            resources.GetString("cbxDynamicType.Items2"),
            resources.GetString("cbxDynamicType.Items3"),
            resources.GetString("cbxDynamicType.Items4"),
            resources.GetString("cbxDynamicType.Items5"),
            resources.GetString("cbxDynamicType.Items6"),
            resources.GetString("cbxDynamicType.Items7"),
            resources.GetString("cbxDynamicType.Items8"),
            resources.GetString("cbxDynamicType.Items9"),
            resources.GetString("cbxDynamicType.Items10"),
            resources.GetString("cbxDynamicType.Items11"),
            resources.GetString("cbxDynamicType.Items12"),
            resources.GetString("cbxDynamicType.Items13")});
            resources.ApplyResources(this.cbxDynamicType, "cbxDynamicType");
            this.cbxDynamicType.Name = "cbxDynamicType";
            // 
            // lblDynamicType
            // 
            resources.ApplyResources(this.lblDynamicType, "lblDynamicType");
            this.lblDynamicType.Name = "lblDynamicType";
            // 
            // dgvParameterList
            // 
            this.dgvParameterList.AllowDrop = true;
            this.dgvParameterList.AllowUserToAddRows = false;
            this.dgvParameterList.AllowUserToDeleteRows = false;
            this.dgvParameterList.AllowUserToResizeRows = false;
            this.dgvParameterList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvParameterList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvParameterList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvParameterList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colParameterID,
            this.colType,
            this.colName,
            this.colStart,
            this.colEnd,
            this.colOptional,
            this.colValueType});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvParameterList.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvParameterList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            resources.ApplyResources(this.dgvParameterList, "dgvParameterList");
            this.dgvParameterList.MultiSelect = false;
            this.dgvParameterList.Name = "dgvParameterList";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvParameterList.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvParameterList.RowHeadersVisible = false;
            this.dgvParameterList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvParameterList.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvParameterList_CellFormatting);
            this.dgvParameterList.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvParameterList_CellValidating);
            this.dgvParameterList.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvParameterList_DataError);
            this.dgvParameterList.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvParameterList_EditingControlShowing);
            this.dgvParameterList.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgvParameterList_DragDrop);
            this.dgvParameterList.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgvParameterList_DragEnter);
            // 
            // colParameterID
            // 
            resources.ApplyResources(this.colParameterID, "colParameterID");
            this.colParameterID.MaxInputLength = 8;
            this.colParameterID.Name = "colParameterID";
            // 
            // colType
            // 
            this.colType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colType, "colType");
            this.colType.MaxInputLength = 100;
            this.colType.Name = "colType";
            this.colType.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.FillWeight = 109.6927F;
            resources.ApplyResources(this.colName, "colName");
            this.colName.MaxInputLength = 100;
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colStart
            // 
            this.colStart.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colStart.FillWeight = 109.6927F;
            resources.ApplyResources(this.colStart, "colStart");
            this.colStart.Name = "colStart";
            this.colStart.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colStart.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colEnd
            // 
            this.colEnd.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colEnd.FillWeight = 109.6927F;
            resources.ApplyResources(this.colEnd, "colEnd");
            this.colEnd.Name = "colEnd";
            this.colEnd.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colEnd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colOptional
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colOptional.DefaultCellStyle = dataGridViewCellStyle4;
            this.colOptional.FillWeight = 70.92199F;
            resources.ApplyResources(this.colOptional, "colOptional");
            this.colOptional.MaxInputLength = 3;
            this.colOptional.Name = "colOptional";
            this.colOptional.ReadOnly = true;
            // 
            // colValueType
            // 
            resources.ApplyResources(this.colValueType, "colValueType");
            this.colValueType.Name = "colValueType";
            this.colValueType.ReadOnly = true;
            // 
            // tpConnections
            // 
            this.tpConnections.Controls.Add(this.gridConnections);
            this.tpConnections.Controls.Add(this.btnTestConnections);
            resources.ApplyResources(this.tpConnections, "tpConnections");
            this.tpConnections.Name = "tpConnections";
            this.tpConnections.UseVisualStyleBackColor = true;
            // 
            // gridConnections
            // 
            resources.ApplyResources(this.gridConnections, "gridConnections");
            this.gridConnections.MainView = this.gridView1;
            this.gridConnections.Name = "gridConnections";
            this.gridConnections.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.repositoryItemTextEdit1});
            this.gridConnections.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColID,
            this.gridColDatabaseName,
            this.gridColServerName,
            this.gridColUserID,
            this.gridColPassword,
            this.gridColIntegratedSecurity});
            this.gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView1.GridControl = this.gridConnections;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsView.EnableAppearanceOddRow = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView1_CellValueChanging);
            this.gridView1.RowUpdated += new DevExpress.XtraGrid.Views.Base.RowObjectEventHandler(this.gridView1_RowUpdated);
            this.gridView1.Click += new System.EventHandler(this.gridView1_Click);
            // 
            // gridColID
            // 
            resources.ApplyResources(this.gridColID, "gridColID");
            this.gridColID.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gridColID.FieldName = "connection_id";
            this.gridColID.Name = "gridColID";
            this.gridColID.OptionsColumn.AllowEdit = false;
            // 
            // gridColDatabaseName
            // 
            resources.ApplyResources(this.gridColDatabaseName, "gridColDatabaseName");
            this.gridColDatabaseName.FieldName = "connection_db";
            this.gridColDatabaseName.Name = "gridColDatabaseName";
            this.gridColDatabaseName.OptionsColumn.AllowEdit = false;
            // 
            // gridColServerName
            // 
            resources.ApplyResources(this.gridColServerName, "gridColServerName");
            this.gridColServerName.FieldName = "connection_server";
            this.gridColServerName.Name = "gridColServerName";
            // 
            // gridColUserID
            // 
            resources.ApplyResources(this.gridColUserID, "gridColUserID");
            this.gridColUserID.FieldName = "connection_username";
            this.gridColUserID.Name = "gridColUserID";
            // 
            // gridColPassword
            // 
            resources.ApplyResources(this.gridColPassword, "gridColPassword");
            this.gridColPassword.FieldName = "connection_password";
            this.gridColPassword.Name = "gridColPassword";
            // 
            // gridColIntegratedSecurity
            // 
            resources.ApplyResources(this.gridColIntegratedSecurity, "gridColIntegratedSecurity");
            this.gridColIntegratedSecurity.FieldName = "connection_integratedsecurity";
            this.gridColIntegratedSecurity.Name = "gridColIntegratedSecurity";
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            this.repositoryItemCheckEdit1.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.CheckBox;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.ValueChecked = 1;
            this.repositoryItemCheckEdit1.ValueUnchecked = 0;
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.UseSystemPasswordChar = true;
            // 
            // btnTestConnections
            // 
            resources.ApplyResources(this.btnTestConnections, "btnTestConnections");
            this.btnTestConnections.Name = "btnTestConnections";
            this.btnTestConnections.UseVisualStyleBackColor = true;
            this.btnTestConnections.Click += new System.EventHandler(this.btnTestConnections_Click);
            // 
            // tpExportDirectory
            // 
            this.tpExportDirectory.Controls.Add(this.btnExport);
            this.tpExportDirectory.Controls.Add(this.groupBox1);
            this.tpExportDirectory.Controls.Add(this.tableLayoutPanel2);
            this.tpExportDirectory.Controls.Add(this.btnDeleteFolder);
            this.tpExportDirectory.Controls.Add(this.btnSelectFolder);
            this.tpExportDirectory.Controls.Add(this.dgvExportDirectories);
            resources.ApplyResources(this.tpExportDirectory, "tpExportDirectory");
            this.tpExportDirectory.Name = "tpExportDirectory";
            this.tpExportDirectory.UseVisualStyleBackColor = true;
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.tvDataFieldsE);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tvDataFieldsE
            // 
            resources.ApplyResources(this.tvDataFieldsE, "tvDataFieldsE");
            this.tvDataFieldsE.Name = "tvDataFieldsE";
            this.tvDataFieldsE.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tvDataFieldsE.Nodes")))});
            this.tvDataFieldsE.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvDataFieldsE_ItemDrag);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnDeleteFolder
            // 
            resources.ApplyResources(this.btnDeleteFolder, "btnDeleteFolder");
            this.btnDeleteFolder.Name = "btnDeleteFolder";
            this.btnDeleteFolder.UseVisualStyleBackColor = true;
            this.btnDeleteFolder.Click += new System.EventHandler(this.btnDeleteFolder_Click);
            // 
            // btnSelectFolder
            // 
            resources.ApplyResources(this.btnSelectFolder, "btnSelectFolder");
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // dgvExportDirectories
            // 
            this.dgvExportDirectories.AllowUserToAddRows = false;
            this.dgvExportDirectories.AllowUserToDeleteRows = false;
            this.dgvExportDirectories.AllowUserToResizeColumns = false;
            this.dgvExportDirectories.AllowUserToResizeRows = false;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvExportDirectories.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dgvExportDirectories.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvExportDirectories.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDirectoryID,
            this.colExportDirectory,
            this.colEmailFile});
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvExportDirectories.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.dgvExportDirectories, "dgvExportDirectories");
            this.dgvExportDirectories.Name = "dgvExportDirectories";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvExportDirectories.RowHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgvExportDirectories.RowHeadersVisible = false;
            this.dgvExportDirectories.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvExportDirectories.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvExportDirectories.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // colDirectoryID
            // 
            resources.ApplyResources(this.colDirectoryID, "colDirectoryID");
            this.colDirectoryID.MaxInputLength = 8;
            this.colDirectoryID.Name = "colDirectoryID";
            this.colDirectoryID.ReadOnly = true;
            // 
            // colExportDirectory
            // 
            this.colExportDirectory.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colExportDirectory, "colExportDirectory");
            this.colExportDirectory.MaxInputLength = 1000;
            this.colExportDirectory.Name = "colExportDirectory";
            this.colExportDirectory.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colEmailFile
            // 
            this.colEmailFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colEmailFile.FillWeight = 149.2386F;
            resources.ApplyResources(this.colEmailFile, "colEmailFile");
            this.colEmailFile.Name = "colEmailFile";
            // 
            // tpExportPrinter
            // 
            this.tpExportPrinter.Controls.Add(this.dgvPrinter);
            resources.ApplyResources(this.tpExportPrinter, "tpExportPrinter");
            this.tpExportPrinter.Name = "tpExportPrinter";
            this.tpExportPrinter.UseVisualStyleBackColor = true;
            // 
            // dgvPrinter
            // 
            this.dgvPrinter.AllowUserToAddRows = false;
            this.dgvPrinter.AllowUserToDeleteRows = false;
            this.dgvPrinter.AllowUserToResizeRows = false;
            this.dgvPrinter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPrinter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colID,
            this.colPrintersAvailable,
            this.colCopies,
            this.colOrientation,
            this.colCollate});
            this.dgvPrinter.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            resources.ApplyResources(this.dgvPrinter, "dgvPrinter");
            this.dgvPrinter.Name = "dgvPrinter";
            this.dgvPrinter.RowHeadersVisible = false;
            // 
            // colID
            // 
            resources.ApplyResources(this.colID, "colID");
            this.colID.Name = "colID";
            this.colID.ReadOnly = true;
            // 
            // colPrintersAvailable
            // 
            this.colPrintersAvailable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colPrintersAvailable, "colPrintersAvailable");
            this.colPrintersAvailable.Name = "colPrintersAvailable";
            this.colPrintersAvailable.ReadOnly = true;
            // 
            // colCopies
            // 
            resources.ApplyResources(this.colCopies, "colCopies");
            this.colCopies.Name = "colCopies";
            // 
            // colOrientation
            // 
            resources.ApplyResources(this.colOrientation, "colOrientation");
            this.colOrientation.Items.AddRange(new object[] {
            "Portrait",
            "Landscape"});
            this.colOrientation.Name = "colOrientation";
            // 
            // colCollate
            // 
            resources.ApplyResources(this.colCollate, "colCollate");
            this.colCollate.Items.AddRange(new object[] {
            "No",
            "Yes"});
            this.colCollate.Name = "colCollate";
            // 
            // tpExportEmail
            // 
            this.tpExportEmail.Controls.Add(this.lblEmailEnabled);
            this.tpExportEmail.Controls.Add(this.layoutPanelEmail);
            this.tpExportEmail.Controls.Add(this.lblEmailName);
            this.tpExportEmail.Controls.Add(this.txtEmailName);
            resources.ApplyResources(this.tpExportEmail, "tpExportEmail");
            this.tpExportEmail.Name = "tpExportEmail";
            this.tpExportEmail.UseVisualStyleBackColor = true;
            // 
            // lblEmailEnabled
            // 
            this.lblEmailEnabled.Appearance.ForeColor = System.Drawing.Color.Red;
            this.lblEmailEnabled.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblEmailEnabled, "lblEmailEnabled");
            this.lblEmailEnabled.Name = "lblEmailEnabled";
            // 
            // layoutPanelEmail
            // 
            resources.ApplyResources(this.layoutPanelEmail, "layoutPanelEmail");
            this.layoutPanelEmail.Controls.Add(this.winFormHtmlEditor1, 1, 5);
            this.layoutPanelEmail.Controls.Add(this.txtEmailFromDE, 1, 0);
            this.layoutPanelEmail.Controls.Add(this.lblFrom, 0, 0);
            this.layoutPanelEmail.Controls.Add(this.lblBCC, 0, 3);
            this.layoutPanelEmail.Controls.Add(this.tokenEditEmailTo, 1, 1);
            this.layoutPanelEmail.Controls.Add(this.lblCC, 0, 2);
            this.layoutPanelEmail.Controls.Add(this.lblTo, 0, 1);
            this.layoutPanelEmail.Controls.Add(this.lblEmailSubject, 0, 4);
            this.layoutPanelEmail.Controls.Add(this.tokenEditEmailBCC, 1, 3);
            this.layoutPanelEmail.Controls.Add(this.tokenEditEmailCC, 1, 2);
            this.layoutPanelEmail.Controls.Add(this.txtEmailSubjectDE, 1, 4);
            this.layoutPanelEmail.Name = "layoutPanelEmail";
            // 
            // txtEmailFromDE
            // 
            resources.ApplyResources(this.txtEmailFromDE, "txtEmailFromDE");
            this.txtEmailFromDE.Name = "txtEmailFromDE";
            this.txtEmailFromDE.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtEmailFromDE.Properties.LookAndFeel.SkinName = "The Bezier";
            this.txtEmailFromDE.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.txtEmailFromDE.Properties.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            // 
            // lblFrom
            // 
            resources.ApplyResources(this.lblFrom, "lblFrom");
            this.lblFrom.Name = "lblFrom";
            // 
            // lblBCC
            // 
            resources.ApplyResources(this.lblBCC, "lblBCC");
            this.lblBCC.Name = "lblBCC";
            // 
            // tokenEditEmailTo
            // 
            this.tokenEditEmailTo.AllowDrop = true;
            resources.ApplyResources(this.tokenEditEmailTo, "tokenEditEmailTo");
            this.tokenEditEmailTo.Name = "tokenEditEmailTo";
            this.tokenEditEmailTo.Properties.AutoHeightMode = DevExpress.XtraEditors.TokenEditAutoHeightMode.RestrictedExpand;
            this.tokenEditEmailTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.tokenEditEmailTo.Properties.DropDownShowMode = DevExpress.XtraEditors.TokenEditDropDownShowMode.Outlook;
            this.tokenEditEmailTo.Properties.EditMode = DevExpress.XtraEditors.TokenEditMode.Manual;
            this.tokenEditEmailTo.Properties.EditValueSeparatorChar = ';';
            this.tokenEditEmailTo.Properties.LookAndFeel.SkinName = "The Bezier";
            this.tokenEditEmailTo.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tokenEditEmailTo.Properties.MaxExpandLines = 3;
            this.tokenEditEmailTo.Properties.Separators.AddRange(new string[] {
            ",",
            ";"});
            this.tokenEditEmailTo.Properties.TokenGlyphLocation = DevExpress.XtraEditors.TokenEditGlyphLocation.After;
            this.tokenEditEmailTo.ValidateToken += new DevExpress.XtraEditors.TokenEditValidateTokenEventHandler(this.tokenEditEmailTo_ValidateToken);
            this.tokenEditEmailTo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tokenEditEmailTo_KeyDown);
            // 
            // lblCC
            // 
            resources.ApplyResources(this.lblCC, "lblCC");
            this.lblCC.Name = "lblCC";
            // 
            // lblTo
            // 
            resources.ApplyResources(this.lblTo, "lblTo");
            this.lblTo.Name = "lblTo";
            // 
            // lblEmailSubject
            // 
            resources.ApplyResources(this.lblEmailSubject, "lblEmailSubject");
            this.lblEmailSubject.Name = "lblEmailSubject";
            // 
            // tokenEditEmailBCC
            // 
            this.tokenEditEmailBCC.AllowDrop = true;
            resources.ApplyResources(this.tokenEditEmailBCC, "tokenEditEmailBCC");
            this.tokenEditEmailBCC.Name = "tokenEditEmailBCC";
            this.tokenEditEmailBCC.Properties.AutoHeightMode = DevExpress.XtraEditors.TokenEditAutoHeightMode.RestrictedExpand;
            this.tokenEditEmailBCC.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.tokenEditEmailBCC.Properties.DropDownShowMode = DevExpress.XtraEditors.TokenEditDropDownShowMode.Outlook;
            this.tokenEditEmailBCC.Properties.EditMode = DevExpress.XtraEditors.TokenEditMode.Manual;
            this.tokenEditEmailBCC.Properties.EditValueSeparatorChar = ';';
            this.tokenEditEmailBCC.Properties.LookAndFeel.SkinName = "The Bezier";
            this.tokenEditEmailBCC.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tokenEditEmailBCC.Properties.MaxExpandLines = 3;
            this.tokenEditEmailBCC.Properties.Separators.AddRange(new string[] {
            ",",
            ";"});
            this.tokenEditEmailBCC.Properties.TokenGlyphLocation = DevExpress.XtraEditors.TokenEditGlyphLocation.After;
            this.tokenEditEmailBCC.ValidateToken += new DevExpress.XtraEditors.TokenEditValidateTokenEventHandler(this.tokenEditEmailBCC_ValidateToken);
            this.tokenEditEmailBCC.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tokenEditEmailBCC_KeyDown);
            // 
            // tokenEditEmailCC
            // 
            this.tokenEditEmailCC.AllowDrop = true;
            resources.ApplyResources(this.tokenEditEmailCC, "tokenEditEmailCC");
            this.tokenEditEmailCC.Name = "tokenEditEmailCC";
            this.tokenEditEmailCC.Properties.AutoHeightMode = DevExpress.XtraEditors.TokenEditAutoHeightMode.RestrictedExpand;
            this.tokenEditEmailCC.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.tokenEditEmailCC.Properties.DropDownShowMode = DevExpress.XtraEditors.TokenEditDropDownShowMode.Outlook;
            this.tokenEditEmailCC.Properties.EditMode = DevExpress.XtraEditors.TokenEditMode.Manual;
            this.tokenEditEmailCC.Properties.EditValueSeparatorChar = ';';
            this.tokenEditEmailCC.Properties.LookAndFeel.SkinName = "The Bezier";
            this.tokenEditEmailCC.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tokenEditEmailCC.Properties.MaxExpandLines = 3;
            this.tokenEditEmailCC.Properties.Separators.AddRange(new string[] {
            ",",
            ";"});
            this.tokenEditEmailCC.Properties.TokenGlyphLocation = DevExpress.XtraEditors.TokenEditGlyphLocation.After;
            this.tokenEditEmailCC.ValidateToken += new DevExpress.XtraEditors.TokenEditValidateTokenEventHandler(this.tokenEditEmailCC_ValidateToken);
            this.tokenEditEmailCC.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tokenEditEmailCC_KeyDown);
            // 
            // txtEmailSubjectDE
            // 
            resources.ApplyResources(this.txtEmailSubjectDE, "txtEmailSubjectDE");
            this.txtEmailSubjectDE.Name = "txtEmailSubjectDE";
            this.txtEmailSubjectDE.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtEmailSubjectDE.Properties.LookAndFeel.SkinName = "The Bezier";
            this.txtEmailSubjectDE.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.txtEmailSubjectDE.Properties.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            // 
            // lblEmailName
            // 
            resources.ApplyResources(this.lblEmailName, "lblEmailName");
            this.lblEmailName.Name = "lblEmailName";
            // 
            // txtEmailName
            // 
            resources.ApplyResources(this.txtEmailName, "txtEmailName");
            this.txtEmailName.Name = "txtEmailName";
            // 
            // ofdSourceReport
            // 
            this.ofdSourceReport.FileName = "openFileDialog1";
            resources.ApplyResources(this.ofdSourceReport, "ofdSourceReport");
            // 
            // sfdSelectFolder
            // 
            resources.ApplyResources(this.sfdSelectFolder, "sfdSelectFolder");
            // 
            // frmSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSettings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSettings_FormClosing);
            this.Load += new System.EventHandler(this.frmSettings_Load);
            this.winFormHtmlEditor1.Toolbar1.ResumeLayout(false);
            this.winFormHtmlEditor1.Toolbar1.PerformLayout();
            this.winFormHtmlEditor1.Toolbar2.ResumeLayout(false);
            this.winFormHtmlEditor1.Toolbar2.PerformLayout();
            this.winFormHtmlEditor1.ResumeLayout(false);
            this.winFormHtmlEditor1.PerformLayout();
            this.tcSettings.ResumeLayout(false);
            this.tpSchedule.ResumeLayout(false);
            this.tpSchedule.PerformLayout();
            this.gbExportInterval.ResumeLayout(false);
            this.gbExportInterval.PerformLayout();
            this.gbCronFormat.ResumeLayout(false);
            this.gbCronFormat.PerformLayout();
            this.gbLastExport.ResumeLayout(false);
            this.gbLastExport.PerformLayout();
            this.gbReportInfo.ResumeLayout(false);
            this.gbReportInfo.PerformLayout();
            this.tpData.ResumeLayout(false);
            this.tpData.PerformLayout();
            this.gbDataFields.ResumeLayout(false);
            this.gbDatasource.ResumeLayout(false);
            this.gbDatasource.PerformLayout();
            this.gbData.ResumeLayout(false);
            this.gbData.PerformLayout();
            this.gbConditions.ResumeLayout(false);
            this.gbConditions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConditions)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelDynamic.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).EndInit();
            this.tpParameters.ResumeLayout(false);
            this.gbBatchValues.ResumeLayout(false);
            this.gbBatchValues.PerformLayout();
            this.gbDatabaseFields.ResumeLayout(false);
            this.gbDatabaseFields.PerformLayout();
            this.gbDynamicValue.ResumeLayout(false);
            this.gbDynamicValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameterList)).EndInit();
            this.tpConnections.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            this.tpExportDirectory.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExportDirectories)).EndInit();
            this.tpExportPrinter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrinter)).EndInit();
            this.tpExportEmail.ResumeLayout(false);
            this.tpExportEmail.PerformLayout();
            this.layoutPanelEmail.ResumeLayout(false);
            this.layoutPanelEmail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEmailFromDE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tokenEditEmailTo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tokenEditEmailBCC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tokenEditEmailCC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEmailSubjectDE.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }    
}
