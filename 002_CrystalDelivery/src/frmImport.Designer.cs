namespace CrystalDelivery
{
    partial class frmImport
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
            this.lblMessage = new System.Windows.Forms.Label();
            this.pbImport = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 15);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(336, 20);
            this.lblMessage.Text = "Importing Report";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbImport
            // 
            this.pbImport.Location = new System.Drawing.Point(12, 45);
            this.pbImport.MarqueeAnimationSpeed = 30;
            this.pbImport.Name = "pbImport";
            this.pbImport.Size = new System.Drawing.Size(336, 18);
            this.pbImport.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // frmImport
            // 
            this.ClientSize = new System.Drawing.Size(360, 96);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pbImport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmImport";
            this.ShowInTaskbar = false;
            this.Text = "Crystal Delivery";
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ProgressBar pbImport;
    }
}
