// Stand-in for DevExpress.XtraLayout, as far as the settings dialog's code names it: a layout
// control (a panel) whose focus helper tells the selected layout item.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public class LayoutControlGroup : Component
    {
    }

    public class LayoutControlItem : Component
    {
        public LayoutControlGroup Parent { get; set; }
    }

    public class LayoutFocusHelper
    {
        public object SelectedComponent { get; set; }
    }

    public class LayoutControl : Panel
    {
        public LayoutFocusHelper FocusHelper { get; } = new LayoutFocusHelper();
    }
}
