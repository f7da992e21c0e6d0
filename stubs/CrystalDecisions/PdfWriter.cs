// Part of the report engine stand-in: writes lines of text as a minimal valid PDF (Courier,
// Letter pages of 60 lines), so that PDF tools such as PDFsharp can open and protect the export.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    internal static class PdfWriter
    {
        private const int LinesPerPage = 60;

        internal static byte[] Write(List<string> lines)
        {
            var pages = new List<List<string>>();
            for (int i = 0; i == 0 || i < lines.Count; i += LinesPerPage)
            {
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());
            }

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content for each page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, n) => (4 + 2 * n) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>"
            };
            foreach (List<string> page in pages)
            {
                int number = objects.Count + 1;
                var content = new StringBuilder("BT /F1 10 Tf 12 TL 40 750 Td\n");
                foreach (string line in page)
                {
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                }
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (number + 1) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            using (var stream = new MemoryStream())
            {
                var offsets = new List<long>();
                Write(stream, latin1, "%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(stream.Position);
                    Write(stream, latin1, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
                }
                long xref = stream.Position;
                var trailer = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (long offset in offsets)
                {
                    trailer.Append(offset.ToString("D10")).Append(" 00000 n \n");
                }
                trailer.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                Write(stream, latin1, trailer.ToString());
                return stream.ToArray();
            }
        }

        private static void Write(Stream stream, Encoding encoding, string text)
        {
            byte[] bytes = encoding.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Characters outside Latin-1 become '?'; tabs become spaces.</summary>
        private static string Escape(string line)
        {
            var text = new StringBuilder();
            foreach (char c in line.Replace("\t", "    "))
            {
                if (c == '\\' || c == '(' || c == ')')
                {
                    text.Append('\\');
                }
                text.Append(c > 255 || c < 32 ? '?' : c);
            }
            return text.ToString();
        }
    }
}
