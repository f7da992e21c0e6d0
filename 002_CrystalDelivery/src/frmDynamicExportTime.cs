/*
 * Modal dialog that lets the user pick one date or time placeholder token, such as [yyyy] or [G],
 * and returns it through ReturnValue1. On load it builds a list of ExportType entries. Each Name
 * shows the token, a sample of the current time rendered with that same format string and
 * sometimes a description, and each Value is the bare token. The combo box is bound to that list,
 * so it displays Name while SelectedValue yields Value. OK copies the selected token out and
 * closes with an OK result; Cancel closes without setting one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using ZaldaRix;
using NLog;

namespace CrystalDelivery
{
    public class frmDynamicExportTime : Form
    {
        #region Public properties

        public String ReturnValue1 { get; set; }

        #endregion

        #region Constructors

        public frmDynamicExportTime()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Binding row for the combo box: Name is the display text and Value is the token returned.
        /// Both are referenced by property name in the DisplayMember and ValueMember strings, so
        /// renaming either property means changing those strings too.
        /// </summary>
        public class ExportType
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Load the actions into the comboboxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmDynamicExportTime_Load(object sender, EventArgs e)
        {
            // DateTime.Now is read afresh for every entry, so samples built across a second
            // boundary can differ by one second.
            List<ExportType> exportTypes = new List<ExportType>() ;

            // The text inside each pair of brackets is the same string passed to ToString, so the
            // sample shows exactly what that format produces now. For example, [MM] shows a
            // two-digit month such as 03.
            exportTypes.Add(new ExportType() { Name = "[yyyy] - " + DateTime.Now.ToString("yyyy") + " - (4 digit year)", Value = "[yyyy]" });
            exportTypes.Add(new ExportType() { Name = "[MM] - " + DateTime.Now.ToString("MM") + " - (2 digit month)", Value = "[MM]" });
            exportTypes.Add(new ExportType() { Name = "[dd] - " + DateTime.Now.ToString("dd") + " - (2 digit day)", Value = "[dd]" });
            exportTypes.Add(new ExportType() { Name = "[HH] - " + DateTime.Now.ToString("HH") + " - (2 digit hour - 24-hour format)", Value = "[HH]" });
            // HH and hh differ only from noon onward: at 15:00, [HH] shows 15 and [hh] shows 03.
            exportTypes.Add(new ExportType() { Name = "[hh] - " + DateTime.Now.ToString("hh") + " - (2 digit hour - 12-hour format)", Value = "[hh]" });
            exportTypes.Add(new ExportType() { Name = "[mm] - " + DateTime.Now.ToString("mm") + " - (2 digit minute)", Value = "[mm]" });
            exportTypes.Add(new ExportType() { Name = "[ss] - " + DateTime.Now.ToString("ss") + " - (2 digit second)", Value = "[ss]" });
            // tt is the AM/PM designator, and its text comes from the current culture.
            exportTypes.Add(new ExportType() { Name = "[tt] - " + DateTime.Now.ToString("tt"), Value = "[tt]" });
            
            // From here on the tokens are single-letter standard format strings whose output
            // follows the current culture's patterns. [U] also converts the time to universal time
            // before formatting.
            exportTypes.Add(new ExportType() { Name = "[G] - " + DateTime.Now.ToString("G"), Value = "[G]" });
            exportTypes.Add(new ExportType() { Name = "[D] - " + DateTime.Now.ToString("D"), Value = "[D]" });
            exportTypes.Add(new ExportType() { Name = "[T] - " + DateTime.Now.ToString("T"), Value = "[T]" });
            exportTypes.Add(new ExportType() { Name = "[t] - " + DateTime.Now.ToString("t"), Value = "[t]" });
            exportTypes.Add(new ExportType() { Name = "[f] - " + DateTime.Now.ToString("f"), Value = "[f]" });
            exportTypes.Add(new ExportType() { Name = "[F] - " + DateTime.Now.ToString("F"), Value = "[F]" });
            exportTypes.Add(new ExportType() { Name = "[g] - " + DateTime.Now.ToString("g"), Value = "[g]" });
            exportTypes.Add(new ExportType() { Name = "[r] - " + DateTime.Now.ToString("r"), Value = "[r]" });
            exportTypes.Add(new ExportType() { Name = "[s] - " + DateTime.Now.ToString("s"), Value = "[s]" });
            exportTypes.Add(new ExportType() { Name = "[u] - " + DateTime.Now.ToString("u"), Value = "[u]" });
            exportTypes.Add(new ExportType() { Name = "[U] - " + DateTime.Now.ToString("U"), Value = "[U]" });

            // The binding makes the list show each Name and makes SelectedValue return the
            // matching Value string.
            this.cbExportTime.DataSource = exportTypes;
            this.cbExportTime.DisplayMember = "Name";
            this.cbExportTime.ValueMember = "Value";

            // Setting DropDownList here, instead of the designer's default style, blocks typed
            // text, so the result is always one of the listed tokens.
            this.cbExportTime.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Return data and exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.cbExportTime.SelectedIndex >= 0)
            {
                // Only the token is returned, for example "[dd]", never the sample text shown in
                // the list.
                this.ReturnValue1 = this.cbExportTime.SelectedValue.ToString();


                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Do not assign
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // ReturnValue1 is left unset, and because DialogResult is not set, a modal ShowDialog
            // call returns Cancel.
            this.Close();
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Private Member Variables

        private IContainer components;
        private ComboBox cbExportTime;
        private Label label1;
        private Button btnOK;
        private Button btnCancel;

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDynamicExportTime));
            this.cbExportTime = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbExportTime
            // 
            this.cbExportTime.FormattingEnabled = true;
            resources.ApplyResources(this.cbExportTime, "cbExportTime");
            this.cbExportTime.Name = "cbExportTime";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmDynamicExportTime
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbExportTime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDynamicExportTime";
            this.Load += new System.EventHandler(this.frmDynamicExportTime_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    #endregion
}
