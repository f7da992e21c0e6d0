// Stand-in for DevExpress.Utils.Svg: an SVG image loaded from a resource stream (a resx file
// reference creates it through its Stream constructor). The app's SVG art is a blank placeholder,
// so rendering gives a transparent bitmap of the image's declared size.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using DevExpress.Utils.Design;

namespace DevExpress.Utils.Svg
{
    public class SvgImage
    {
        private const double DefaultSize = 16;

        /// <summary>Reads the size from the root svg element's width and height, or else its viewBox.</summary>
        public SvgImage(Stream stream)
        {
            Width = DefaultSize;
            Height = DefaultSize;
            if (stream.CanSeek && stream.Length == 0)
            {
                return;
            }
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
            {
                reader.MoveToContent();
                string[] viewBox = (reader.GetAttribute("viewBox") ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                Width = Length(reader.GetAttribute("width")) ?? (viewBox.Length == 4 ? Length(viewBox[2]) : null) ?? DefaultSize;
                Height = Length(reader.GetAttribute("height")) ?? (viewBox.Length == 4 ? Length(viewBox[3]) : null) ?? DefaultSize;
            }
        }

        internal double Width { get; private set; }

        internal double Height { get; private set; }

        public Image Render(ISvgPaletteProvider palette, double scaleFactor, DefaultBoolean disabled, DefaultBoolean highQuality)
        {
            return SvgImageExtension.Render(this, palette, scaleFactor, disabled, highQuality);
        }

        private static double? Length(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            double value;
            return double.TryParse(text.Replace("px", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value > 0 ? value : (double?)null;
        }
    }

    public static class SvgImageExtension
    {
        /// <summary>A new bitmap of the image's size times scaleFactor; the caller owns it.</summary>
        public static Image Render(SvgImage image, ISvgPaletteProvider palette, double scaleFactor, DefaultBoolean disabled, DefaultBoolean highQuality)
        {
            int width = Math.Max(1, (int)Math.Round(image.Width * scaleFactor));
            int height = Math.Max(1, (int)Math.Round(image.Height * scaleFactor));
            return new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }
    }
}
