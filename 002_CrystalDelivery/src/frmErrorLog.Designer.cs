namespace CrystalDelivery
{
    partial class frmErrorLog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmErrorLog));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.colTestID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTestValue = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colTestEnd = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTestID,
            this.colTestValue,
            this.colTestEnd});
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridView1_CellValidating);
            this.dataGridView1.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView1_EditingControlShowing);
            // 
            // colTestID
            // 
            resources.ApplyResources(this.colTestID, "colTestID");
            this.colTestID.Name = "colTestID";
            // 
            // colTestValue
            // 
            this.colTestValue.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            resources.ApplyResources(this.colTestValue, "colTestValue");
            this.colTestValue.Items.AddRange(new object[] {
            "Default Value 1",
            "Default Value 2",
            "Default Value 3",
            "Default Value 4"});
            this.colTestValue.Name = "colTestValue";
            // 
            // colTestEnd
            // 
            resources.ApplyResources(this.colTestEnd, "colTestEnd");
            this.colTestEnd.Name = "colTestEnd";
            // 
            // frmErrorLog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "frmErrorLog";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTestID;
        private System.Windows.Forms.DataGridViewComboBoxColumn colTestValue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colTestEnd;
    }
}
