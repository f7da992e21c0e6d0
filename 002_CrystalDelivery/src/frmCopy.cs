using System;
using System.Windows.Forms;

namespace CrystalDelivery
{
    /// <summary>
    /// Asks how many copies of one report to make and hands the number to frmMain.copyReport.
    /// </summary>
    public partial class frmCopy : Form
    {
        private frmMain m_Parent;
        private int reportID;

        public frmCopy(frmMain parent, int reportID)
        {
            InitializeComponent();
            m_Parent = parent;
            this.reportID = reportID;
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            m_Parent.copyReport(reportID, (int)nudCopies.Value);
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
