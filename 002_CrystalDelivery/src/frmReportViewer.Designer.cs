namespace CrystalDelivery
{
    partial class frmReportViewer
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReportViewer));
            this.CRViewerMain = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // CRViewerMain
            // 
            this.CRViewerMain.ActiveViewIndex = -1;
            this.CRViewerMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CRViewerMain.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.CRViewerMain, "CRViewerMain");
            this.CRViewerMain.Name = "CRViewerMain";
            // 
            // frmReportViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CRViewerMain);
            this.Name = "frmReportViewer";
            this.Load += new System.EventHandler(this.frmReportViewer_Load);
            this.ResumeLayout(false);
        }

        private CrystalDecisions.Windows.Forms.CrystalReportViewer CRViewerMain;
    }
}
