namespace CrystalDelivery
{
    partial class frmMailSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMailSettings));
            this.cbHTML = new System.Windows.Forms.CheckBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblSMTPPort = new System.Windows.Forms.Label();
            this.gbSMTPSettings = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.cbSSL = new System.Windows.Forms.CheckBox();
            this.lblSMPTServer = new System.Windows.Forms.Label();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.gbCredentials = new System.Windows.Forms.GroupBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.gbSMTPSettings.SuspendLayout();
            this.gbCredentials.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbHTML
            // 
            resources.ApplyResources(this.cbHTML, "cbHTML");
            this.cbHTML.Checked = true;
            this.cbHTML.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHTML.Name = "cbHTML";
            this.cbHTML.UseVisualStyleBackColor = true;
            // 
            // lblUsername
            // 
            resources.ApplyResources(this.lblUsername, "lblUsername");
            this.lblUsername.Name = "lblUsername";
            // 
            // txtUsername
            // 
            resources.ApplyResources(this.txtUsername, "txtUsername");
            this.txtUsername.Name = "txtUsername";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            // 
            // lblSMTPPort
            // 
            resources.ApplyResources(this.lblSMTPPort, "lblSMTPPort");
            this.lblSMTPPort.Name = "lblSMTPPort";
            // 
            // gbSMTPSettings
            // 
            this.gbSMTPSettings.Controls.Add(this.label2);
            this.gbSMTPSettings.Controls.Add(this.label1);
            this.gbSMTPSettings.Controls.Add(this.cbHTML);
            this.gbSMTPSettings.Controls.Add(this.txtPort);
            this.gbSMTPSettings.Controls.Add(this.cbSSL);
            this.gbSMTPSettings.Controls.Add(this.lblSMPTServer);
            this.gbSMTPSettings.Controls.Add(this.lblSMTPPort);
            this.gbSMTPSettings.Controls.Add(this.txtServer);
            resources.ApplyResources(this.gbSMTPSettings, "gbSMTPSettings");
            this.gbSMTPSettings.Name = "gbSMTPSettings";
            this.gbSMTPSettings.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtPort
            // 
            resources.ApplyResources(this.txtPort, "txtPort");
            this.txtPort.Name = "txtPort";
            // 
            // cbSSL
            // 
            resources.ApplyResources(this.cbSSL, "cbSSL");
            this.cbSSL.Name = "cbSSL";
            this.cbSSL.UseVisualStyleBackColor = true;
            // 
            // lblSMPTServer
            // 
            resources.ApplyResources(this.lblSMPTServer, "lblSMPTServer");
            this.lblSMPTServer.Name = "lblSMPTServer";
            // 
            // txtServer
            // 
            resources.ApplyResources(this.txtServer, "txtServer");
            this.txtServer.Name = "txtServer";
            // 
            // gbCredentials
            // 
            this.gbCredentials.Controls.Add(this.lblUsername);
            this.gbCredentials.Controls.Add(this.txtUsername);
            this.gbCredentials.Controls.Add(this.txtPassword);
            this.gbCredentials.Controls.Add(this.lblPassword);
            resources.ApplyResources(this.gbCredentials, "gbCredentials");
            this.gbCredentials.Name = "gbCredentials";
            this.gbCredentials.TabStop = false;
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmMailSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.gbCredentials);
            this.Controls.Add(this.gbSMTPSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMailSettings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMailSettings_FormClosing);
            this.Load += new System.EventHandler(this.frmMailSettings_Load);
            this.gbSMTPSettings.ResumeLayout(false);
            this.gbSMTPSettings.PerformLayout();
            this.gbCredentials.ResumeLayout(false);
            this.gbCredentials.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox cbHTML;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblSMTPPort;
        private System.Windows.Forms.GroupBox gbSMTPSettings;
        private System.Windows.Forms.Label lblSMPTServer;
        private System.Windows.Forms.TextBox txtServer;
        private System.Windows.Forms.CheckBox cbSSL;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.GroupBox gbCredentials;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
    }
}
