// Stand-in for DevExpress.Utils (and its Design and Drawing parts): the small shared types the
// desktop app and the other stand-in controls use.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True = 0,
        False = 1,
        Default = 2
    }

    public enum FormatType
    {
        None,
        Numeric,
        DateTime,
        Custom
    }

    /// <summary>The kind of values a grid column shows; the grid shows each value's own text.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
    }

    /// <summary>The mouse event arguments a grid view passes to its Click and DoubleClick handlers.</summary>
    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }
    }

    public class AppearanceOptions
    {
        private bool useForeColor;

        internal event EventHandler Changed;

        public bool UseForeColor
        {
            get { return useForeColor; }
            set { useForeColor = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    /// <summary>A control's look; the fore colour counts once Options.UseForeColor is on.</summary>
    public class AppearanceObject
    {
        private Color foreColor;

        public AppearanceObject()
        {
            Options.Changed += (sender, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        internal event EventHandler Changed;

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }
}

namespace DevExpress.Utils.Design
{
    /// <summary>Supplies colours for drawing SVG images; the placeholder art uses none.</summary>
    public interface ISvgPaletteProvider
    {
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Drawing helper handed to custom-draw handlers; draws on the cell's Graphics.</summary>
    public class GraphicsCache
    {
        private readonly Graphics graphics;

        public GraphicsCache(Graphics graphics)
        {
            this.graphics = graphics;
        }

        /// <summary>Draws the image at its pixel size with its top-left corner at the point.</summary>
        public void DrawImage(Image image, Point point)
        {
            graphics.DrawImage(image, new Rectangle(point, image.Size));
        }
    }
}
