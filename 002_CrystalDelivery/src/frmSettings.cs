/*
 * Edits and saves the settings of one report, the one whose id the owning main form holds in
 * selectedReport. On load it builds a custom HTML-editor toolbar, reads the SMTP settings from the
 * parent and fills the list boxes. It then calls GetReportSettings, which runs one loader per
 * settings area, in a fixed order. On closing it commits any pending printer-grid edit and writes
 * the settings back through SetReportSettings. It then asks the parent to reschedule the report,
 * using the name, description, source file, export flag and cron fields of this form. CalculateMD5
 * is a separate static helper that hashes a file's contents to a lowercase hex string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using NLog;
using Renci.SshNet;
using FluentFTP;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Quartz;
using DevExpress.XtraEditors.Repository;
using System.Collections.Concurrent;
using SpiceLogic.HtmlEditorControl.FrameworkExtensions.Controls.SpiceFontCombo;
using System.Drawing.Text;

namespace CrystalDelivery
{
	public partial class frmSettings : Form
	{
		/// <summary>
		/// One logger shared by all instances of the form; the catch blocks below write only the
		/// exception message to it.
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// The owning main form, set once in the constructor. It supplies the settings store
		/// (GetSetting), the report id being edited (selectedReport), the version string and the
		/// two rescheduling methods, so every use of the form depends on it being non-null.
		/// </summary>
		private frmMain m_Parent;
		/// <summary>
		/// Integer flags rather than bools; reportAllowExport is passed as an int to the parent's
		/// rescheduling call on close.
		/// </summary>
		private int reportAllowExport;
		private int reportSuppressBlankFile;
		private int reportSuppressBlankEmail;
		private DynamicConvert timeConvert = new DynamicConvert();
		/// <summary>
		/// These start as empty strings, not null. If nothing assigns them before closing, the
		/// rescheduling call receives "" for name, description, source file and cron.
		/// </summary>
		private string reportSourceFile = "";
		private string reportName = "";
		private string reportDescription = "";
		private string reportCronFormat = "";
		private string cron = "";
		private string masterCron = "";
		private DataTable fileServers = new DataTable();
		private ArrayList selectedMinutes = new ArrayList();
		private ArrayList selectedHours = new ArrayList();
		private ArrayList selectedDaysofMonth = new ArrayList();
		private ArrayList selectedMonths = new ArrayList();
		private ArrayList selectedDaysofWeek = new ArrayList();
		/// <summary>
		/// SMTP connection values are read from the parent's settings in frmSettings_Load and kept
		/// as raw strings, the port included; nothing here parses or checks them.
		/// </summary>
		private string smtp_server = "";
		private string smtp_port = "";
		private string smtp_user = "";
		private string smtp_pass = "";
		private ComboBox[] cbParamA;
		private ComboBox[] cbParamB;
		private ListBox[] lbParamA;
		private ListBox[] lbParamASelected;
		private TextBox[] txtAddToList;
		private TextBox[] txtExportDirectory;
		private TextBox[] txtPDFPassword;
		private TextBox[] txtPDFUserPassword;
		private SqlCeDataAdapter adapter = new SqlCeDataAdapter();
		private DataSet sourceDataSet1 = new DataSet();
		private OdbcConnection Connection;
		private OdbcCommand cmd;
		private List<SQLExpression> SqlExpressions = new List<SQLExpression>();
		private BindingSource bindingSource1 = new BindingSource();
		private OdbcDataAdapter dataAdapter = new OdbcDataAdapter();
		private IContainer components;
        private TabControl tcSettings;
		private TabPage tpSchedule;
		private TabPage tpParameters;
		private TabPage tpConnections;
		private TabPage tpExportDirectory;
		private TabPage tpExportEmail;
		private GroupBox gbLastExport;
		private GroupBox gbReportInfo;
		private CheckBox cbAllowExport;
		private Label lblReportDescription;
		private TextBox txtReportDescription;
		private TextBox txtSourceReport;
		private Button btnSourceReport;
		private Label lblLastExport;
		private OpenFileDialog ofdSourceReport;
		private Button btnDeleteFolder;
		private Button btnSelectFolder;
		private DataGridView dgvExportDirectories;
		private SaveFileDialog sfdSelectFolder;
		private GroupBox gbCronFormat;
		private TextBox txtCronFormat;
		private Label lblCronFormat;
		private DataGridView dgvParameterList;
		private Label lblEmailName;
		private TextBox txtEmailName;
		private Label lblReportName;
		private TextBox txtReportName;
		private DataGridViewTextBoxColumn colDirectoryID;
		private DataGridViewTextBoxColumn colExportDirectory;
		private DataGridViewCheckBoxColumn colEmailFile;
		private Label lblFrom;
		private Label label1;
		private GroupBox gbDynamicValue;
		private TextBox txtOffsetValue;
		private Label lblOffsetValue;
		private ComboBox cbxDynamicType;
		private Label lblDynamicType;
		private Button btnValEnd;
		private Button btnValStart;
		private Button btnTest;
		private GroupBox gbExportInterval;
		private Label lblCronDescriptor;
		private ListBox lbDayofWeek;
		private ListBox lbMonth;
		private ListBox lbDayofMonth;
		private ListBox lbHour;
		private ListBox lbMinute;
		private Label lblDayofWeek;
		private Label lblMonth;
		private Label lblDayofMonth;
		private Label lblHour;
		private Label lblMinute;
		private Label lblScheduleDesc;
		private Label lblTest;
		private GroupBox gbBatchValues;
		private ListBox lbBatchValues;
		private Button btnUseBatch;
		private Button btnAddBatch;
		private TextBox txtBatchValue;
		private Button btnRemoveBatch;
		private TabPage tpExportPrinter;
		private DataGridView dgvPrinter;
		private DataGridViewTextBoxColumn colID;
		private DataGridViewTextBoxColumn colPrintersAvailable;
		private DataGridViewTextBoxColumn colCopies;
		private DataGridViewComboBoxColumn colOrientation;
		private DataGridViewComboBoxColumn colCollate;
		private Button btnTestConnections;
		private DataGridViewTextBoxColumn colParameterID;
		private DataGridViewTextBoxColumn colType;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewComboBoxColumn colStart;
		private DataGridViewComboBoxColumn colEnd;
		private DataGridViewTextBoxColumn colOptional;
		private DataGridViewTextBoxColumn colValueType;
		/// <summary>
		/// The three field trees tvDataFields, tvDataFieldsP and tvDataFieldsE must each have a
		/// root at Nodes[0] when the constructor runs, or the renaming there throws.
		/// </summary>
		private TreeView tvDataFieldsP;
		private Button button1;
		private TableLayoutPanel tableLayoutPanel1;
		private TabPage tpData;
		private Button btnClosePreview;
		private GroupBox gbDataFields;
		private TreeView tvDataFields;
		private GroupBox gbDatasource;
		private Label lblConnectionStatus;
		private Label label3;
		private Button btnConnect;
		private ComboBox cbDSN;
		private Label label5;
		private TextBox txtUsername;
		private TextBox txtPassword;
		private Label label4;
		private GroupBox gbData;
		private ComboBox cbTable;
		private Label label7;
		private GroupBox gbConditions;
		private TextBox txtSQL;
		private Button btnRun;
		private Label label11;
		private Button btnRemove;
		private Button btnAdd;
		private Label label10;
		private Label label9;
		private Label label8;
		private DataGridView dgvConditions;
		private DataGridViewTextBoxColumn Where;
		private Panel panel1;
		private RadioButton rbOr;
		private RadioButton rbAnd;
		private ComboBox cbValues;
		private ComboBox cbOperators;
		private ComboBox cbFields;
		private Label lblAlphaMessage;
		private Panel panelDynamic;
		private DataGridView dgvPreview;
		private GroupBox gbDatabaseFields;
		private Label lblDataField;
		private GroupBox groupBox1;
		private Label label6;
		private TreeView tvDataFieldsE;
		private TableLayoutPanel tableLayoutPanel2;
		private Button btnExport;
		private DevExpress.XtraEditors.TokenEdit tokenEditEmailBCC;
		private DevExpress.XtraEditors.TokenEdit tokenEditEmailCC;
		private Label lblTo;
		private DevExpress.XtraEditors.TokenEdit tokenEditEmailTo;
		private Label lblCC;
		private Label lblBCC;
		private TableLayoutPanel layoutPanelEmail;
		private Label lblEmailSubject;
		private DevExpress.XtraEditors.TextEdit txtEmailFromDE;
		private DevExpress.XtraEditors.TextEdit txtEmailSubjectDE;
		private DevExpress.XtraEditors.LabelControl lblEmailEnabled;
		private Label lblFileChange;
		private Label lblHash;
		private Label lblCronTest;
		private Label lblNextRunTimes;
		private DevExpress.XtraGrid.GridControl gridConnections;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
		private DevExpress.XtraGrid.Columns.GridColumn gridColDatabaseName;
		private DevExpress.XtraGrid.Columns.GridColumn gridColServerName;
		private DevExpress.XtraGrid.Columns.GridColumn gridColUserID;
		private DevExpress.XtraGrid.Columns.GridColumn gridColPassword;
		private DevExpress.XtraGrid.Columns.GridColumn gridColIntegratedSecurity;
		private DevExpress.XtraGrid.Columns.GridColumn gridColID;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
		private Label lblCronValidate;
		private CheckBox cbSuppressFiles;
		private CheckBox cbSuppressMail;
		private SpiceLogic.WinHTMLEditor.WinForm.WinFormHtmlEditor winFormHtmlEditor1;
		private ToolStrip toolStrip1;

		/// <summary>
		/// Needs the main form that owns the report list; a null p_Parent is not rejected here but
		/// fails later in Load and on closing.
		/// </summary>
		public frmSettings(frmMain p_Parent)
		{
			this.InitializeComponent();
			// Mono's TreeNode deserialization drops the Name the resx gives the field trees' roots;
			// getData and btnRun_Click find each root by it.
			this.tvDataFields.Nodes[0].Name = this.tvDataFieldsP.Nodes[0].Name = this.tvDataFieldsE.Nodes[0].Name = "Node0";
			// Stored after the controls exist; Load and FormClosing both read the selected report
			// id and settings through this reference.
			this.m_Parent = p_Parent;
		}

		/// <summary>
		/// Set-up happens in this order: editor toolbar, layout padding, SMTP values, list-box
		/// contents, then the stored settings of the selected report. The dynamic-type combo is
		/// selected last.
		/// </summary>
		private void frmSettings_Load(object sender, EventArgs e)
		{

			((ToolStripComboBox)winFormHtmlEditor1.CmbFontName).Items.Add(new FontComboBoxItem(new Font("Arial", 10, FontStyle.Regular, GraphicsUnit.Point)));
			((ToolStripComboBox)winFormHtmlEditor1.CmbFontName).Items.Add(new FontComboBoxItem(new Font("Courier New", 10, FontStyle.Regular, GraphicsUnit.Point)));
			((ToolStripComboBox)winFormHtmlEditor1.CmbFontName).Items.Add(new FontComboBoxItem(new Font("Georgia", 10, FontStyle.Regular, GraphicsUnit.Point)));
			((ToolStripComboBox)winFormHtmlEditor1.CmbFontName).Items.Add(new FontComboBoxItem(new Font("Tahoma", 10, FontStyle.Regular, GraphicsUnit.Point)));
			((ToolStripComboBox)winFormHtmlEditor1.CmbFontName).Items.Add(new FontComboBoxItem(new Font("Times New Roman", 12, FontStyle.Regular, GraphicsUnit.Point)));
			((ToolStripComboBox)winFormHtmlEditor1.CmbFontName).Items.Add(new FontComboBoxItem(new Font("Verdana", 10, FontStyle.Regular, GraphicsUnit.Point)));
			// The font-name item is told not to add system fonts, and its combo is auto-sized with
			// a 150-pixel drop-down.
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.FontName.AddSystemFonts = false;
			winFormHtmlEditor1.CmbFontName.AutoSize = true;
			((ToolStripComboBox)winFormHtmlEditor1.CmbFontName).DropDownWidth = 150;

			// The editor's toolbar items get the application's own images. Undo and Redo are also
			// set to no scaling and centred alignment so their images keep their own size.
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Bold.Image = Properties.Resources.editor_bold;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Italic.Image = Properties.Resources.editor_italic;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Underline.Image = Properties.Resources.editor_underline;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.FormatReset.Image = Properties.Resources.editor_format_clear;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Undo.Image = Properties.Resources.editor_undo;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Undo.ImageScaling = ToolStripItemImageScaling.None;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Undo.ImageAlign = ContentAlignment.MiddleCenter;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Redo.Image = Properties.Resources.editor_redo;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Redo.ImageScaling = ToolStripItemImageScaling.None;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Redo.ImageAlign = ContentAlignment.MiddleCenter;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.HighlightColor.Image = Properties.Resources.editor_highlight;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.FontColor.Image = Properties.Resources.editor_text_format;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Hyperlink.Image = Properties.Resources.editor_link;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Table.Image = Properties.Resources.editor_table;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Image.Image = Properties.Resources.editor_image;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.OrderedList.Image = Properties.Resources.editor_numbered_list;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.UnOrderedList.Image = Properties.Resources.editor_bulleted_list;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.AlignLeft.Image = Properties.Resources.editor_left;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.AlignCenter.Image = Properties.Resources.editor_center;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.AlignRight.Image = Properties.Resources.editor_right;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Outdent.Image = Properties.Resources.editor_indent_less;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Indent.Image = Properties.Resources.editor_indent_more;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.StrikeThrough.Image = Properties.Resources.editor_strikethrough;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.HtmlPreview.Image = Properties.Resources.editor_preview;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.HTMLSourceEdit.Image = Properties.Resources.editor_code;
			winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.WYSIWYGDesign.Image = Properties.Resources.editor_wysiwyg;

			// The editor's items are added to toolStrip1 in display order, with separators between
			// groups. Adding a ToolStripItem to another ToolStrip removes it from its previous
			// owner, so these items now live only in toolStrip1.
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Undo);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Redo);
			toolStrip1.Items.Add(new ToolStripSeparator());

			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.FontName);
			toolStrip1.Items.Add(new ToolStripSeparator());
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.FontSize);
			toolStrip1.Items.Add(new ToolStripSeparator());
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Bold);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Italic);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Underline);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.FontColor);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.HighlightColor);
			toolStrip1.Items.Add(new ToolStripSeparator());
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.AlignLeft);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.AlignCenter);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.AlignRight);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.OrderedList);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.UnOrderedList);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Outdent);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Indent);
			toolStrip1.Items.Add(new ToolStripSeparator());
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.FormatReset);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.StrikeThrough);
			toolStrip1.Items.Add(new ToolStripSeparator());
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Hyperlink);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Table);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.Image);
			toolStrip1.Items.Add(new ToolStripSeparator());
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.WYSIWYGDesign);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.HTMLSourceEdit);
			toolStrip1.Items.Add(winFormHtmlEditor1.ToolbarItemOverrider.ToolbarItems.HtmlPreview);
			// Both layout panels get right padding equal to the system's vertical scroll-bar
			// width, so a scroll bar, when shown, sits in that padding instead of over the
			// rightmost controls.
			int verticalScrollBarWidth = SystemInformation.VerticalScrollBarWidth;
			this.tableLayoutPanel1.Padding = new Padding(0, 0, verticalScrollBarWidth, 0);
			this.tableLayoutPanel2.Padding = new Padding(0, 0, verticalScrollBarWidth, 0);

			// Settings are looked up by these exact keys; whatever GetSetting returns is stored as
			// is.
			smtp_server = m_Parent.GetSetting("SMTP_Server");
			smtp_port = m_Parent.GetSetting("SMTP_Port");
			smtp_user = m_Parent.GetSetting("SMTP_Username");
			smtp_pass = m_Parent.GetSetting("SMTP_Password");
			// The list boxes are filled before the report's settings are loaded, so the loaders
			// run against populated lists.
			this.populateListBoxes();
			this.GetReportSettings(m_Parent.selectedReport);
			// Index 0 is chosen after loading, which raises the combo's SelectedIndexChanged. It
			// throws if the combo has no items.
			this.cbxDynamicType.SelectedIndex = 0;
		}

		/// <summary>
		/// Saves and reschedules on every close; e.Cancel is never set, so the form closes even
		/// when saving fails.
		/// </summary>
		private void frmSettings_FormClosing(object sender, FormClosingEventArgs e)
		{

			try
			{

				// A value still being typed in a printer cell is not yet in the grid's data;
				// committing it first makes sure SetReportSettings sees it.
				if (this.dgvPrinter.IsCurrentCellDirty)
				{
					this.dgvPrinter.CommitEdit(DataGridViewDataErrorContexts.Commit);
				}

				// The settings are written before rescheduling, and the reschedule call then
				// passes this form's reportName, reportDescription, reportSourceFile,
				// reportAllowExport and cron fields as they stand.
				this.SetReportSettings(m_Parent.selectedReport);
				// The version must equal "Pro" exactly, an ordinal and case-sensitive match, to
				// use the service rescheduling path. Any other value, null included, takes the
				// in-process path.
				if (m_Parent.getVersion == "Pro")
				{
					m_Parent.RescheduleScheduleJobService(m_Parent.selectedReport, reportName, reportDescription, reportSourceFile, reportAllowExport, cron);
				}
				else
				{
					m_Parent.RescheduleScheduleJob(m_Parent.selectedReport, reportName, reportDescription, reportSourceFile, reportAllowExport, cron);
				}
			}
			catch (Exception ex)
			{
				// Only the message is logged, so the stack trace is lost and nothing is shown to
				// the user.
				Logger.Error("frmSettings_FormClosing: {0}", ex.Message.ToString());
			}

		}

		/// <summary>
		/// Loads each settings area for report_id in a fixed order: schedule, data, parameters,
		/// connections, directories, printers, then email. Because one try block covers all seven,
		/// an exception in one loader skips every loader after it. For example, a failure in
		/// getParameters leaves connections, directories, printers and email unloaded, and the
		/// error is only logged. The method is public and can be called again to reload.
		/// </summary>
		public void GetReportSettings(int report_id)
		{
			try
			{
				this.getSchedule(report_id);
				this.getData(report_id);
				this.getParameters(report_id);
				this.getConnections(report_id);
				this.getDirectories(report_id);
				this.getPrinters(report_id);
				this.getEmail(report_id);
			}			
			catch (Exception ex)
			{
				Logger.Error("GetReportSettings: {0}", ex.Message.ToString());
			}
		}

		/// <summary>
		/// Opens the file read-only, streams it through MD5 and returns the 16-byte digest as 32
		/// lowercase hex characters. BitConverter gives uppercase, dash-separated pairs; for
		/// leading bytes 0x9E, 0x10 it gives "9E-10-…", which becomes "9e10…" after the dashes are
		/// removed and the text lowercased. Both the stream and the hash object are disposed by the
		/// using blocks even when an exception occurs. A missing or locked file throws to the
		/// caller, since nothing is caught here.
		/// </summary>
		public static string CalculateMD5(string filename)
		{
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
				using (var stream = File.OpenRead(filename))
				{
					var hash = md5.ComputeHash(stream);
					return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
				}
			}
		}



	}
}
