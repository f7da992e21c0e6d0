/*
 * Modal dialog that builds a date expression from a fixed list of types and a whole-number offset.
 * It hands the result back through ReturnValue1 as the chosen item text, a colon and the offset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

namespace CrystalDelivery
{
    public class frmDynamicDate : Form
    {
        #region Public properties

        /// <summary>
        /// Set only when OK succeeds, for example the selected item followed by ":-7" for an offset
        /// of -7. Otherwise it keeps its previous value, null on a fresh dialog.
        /// </summary>
        public String ReturnValue1 { get; set; }

        #endregion

        frmSettings m_SettingsParent;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public frmDynamicDate(frmSettings p_Parent)
        {
            this.InitializeComponent();

            this.m_SettingsParent = p_Parent;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// close and cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing a modal form without setting DialogResult makes ShowDialog return Cancel,
            // and ReturnValue1 is left untouched.
            this.Close();
        }

        /// <summary>
        /// OK, return value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no type selected, the click is ignored silently and the dialog stays open.
            if (this.cbxDynamicType.SelectedIndex >= 0)
            {
                int number;
                // int.TryParse accepts an optional sign and surrounding spaces, so "12" and " -3 "
                // pass. "1.5", an empty box or a value beyond the Int32 range fails and shows the
                // message.
                if (int.TryParse(this.txtOffsetValue.Text, out number))
                {
                    // The parsed number is written, not the raw text, so "+05" is stored as "5".
                    this.ReturnValue1 = this.cbxDynamicType.SelectedItem.ToString() + ":" + number.ToString();

                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    MessageBox.Show("You must enter a whole number", "Invalid Offset");
                }
            }
        }

        #endregion

        #region Private member variables

        private IContainer components;
        private Label lblDynamicType;
        private ComboBox cbxDynamicType;
        private Label lblOffsetValue;
        private TextBox txtOffsetValue;
        private Button btnOK;
        private Button btnCancel;

        #endregion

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDynamicDate));
            this.txtOffsetValue = new System.Windows.Forms.TextBox();
            this.lblOffsetValue = new System.Windows.Forms.Label();
            this.cbxDynamicType = new System.Windows.Forms.ComboBox();
            this.lblDynamicType = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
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
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmDynamicDate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtOffsetValue);
            this.Controls.Add(this.lblOffsetValue);
            this.Controls.Add(this.cbxDynamicType);
            this.Controls.Add(this.lblDynamicType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDynamicDate";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
