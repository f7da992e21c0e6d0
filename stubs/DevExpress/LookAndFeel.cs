// Stand-in for DevExpress.LookAndFeel: the skin settings the designer code assigns. The stand-in
// controls draw with the plain WinForms look, so these are kept but change nothing.
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }

        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}
