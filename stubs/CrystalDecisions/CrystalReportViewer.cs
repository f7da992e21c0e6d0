// Stand-in for the report engine's Windows Forms viewer (CrystalDecisions.Windows.Forms): a
// read-only text box that shows the text of the report given as ReportSource.
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly TextBox text = new TextBox
        {
            Dock = DockStyle.Fill,
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            Font = new Font(FontFamily.GenericMonospace, 9)
        };
        private object reportSource;

        public CrystalReportViewer()
        {
            Controls.Add(text);
        }

        public int ActiveViewIndex { get; set; }

        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                var report = value as ReportDocument;
                text.Text = report == null ? "" : string.Join("\r\n", report.TextLines());
            }
        }
    }
}
