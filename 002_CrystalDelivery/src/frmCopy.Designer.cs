namespace CrystalDelivery
{
    partial class frmCopy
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
            this.lblCopies = new System.Windows.Forms.Label();
            this.nudCopies = new System.Windows.Forms.NumericUpDown();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudCopies)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCopies
            // 
            this.lblCopies.AutoSize = true;
            this.lblCopies.Location = new System.Drawing.Point(12, 16);
            this.lblCopies.Name = "lblCopies";
            this.lblCopies.Text = "Number of copies:";
            // 
            // nudCopies
            // 
            this.nudCopies.Location = new System.Drawing.Point(130, 13);
            this.nudCopies.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudCopies.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudCopies.Name = "nudCopies";
            this.nudCopies.Size = new System.Drawing.Size(70, 20);
            this.nudCopies.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(44, 50);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(75, 25);
            this.btnCopy.Text = "Copy";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(125, 50);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmCopy
            // 
            this.AcceptButton = this.btnCopy;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(220, 88);
            this.Controls.Add(this.lblCopies);
            this.Controls.Add(this.nudCopies);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCopy";
            this.ShowInTaskbar = false;
            this.Text = "Copy Report";
            ((System.ComponentModel.ISupportInitialize)(this.nudCopies)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblCopies;
        private System.Windows.Forms.NumericUpDown nudCopies;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnCancel;
    }
}
