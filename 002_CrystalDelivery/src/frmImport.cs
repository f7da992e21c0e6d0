using System.Windows.Forms;

namespace CrystalDelivery
{
    /// <summary>
    /// The progress window of a report import: frmMain shows it modeless, bgwImport_DoWork writes
    /// each step into lblMessage and bgwImport_RunWorkerCompleted closes it.
    /// </summary>
    public partial class frmImport : Form
    {
        public frmImport()
        {
            InitializeComponent();
        }
    }
}
