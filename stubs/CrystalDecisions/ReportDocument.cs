// Stand-in for the report engine's ReportDocument (CrystalDecisions.CrystalReports.Engine). The
// engine is a renderer, so this is a plain one: Load reads the stand-in's own XML report
// definition (parameter fields, data source connections and tables, subreports, data rows; the
// format is in README.md), Export writes the rows and the applied parameter values in the
// requested format, PrintToPrinter prints the same text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private XElement definition;
        private string title = "";

        public string FilePath { get; private set; } = "";

        /// <summary>The subreport's name; empty for a main report.</summary>
        public string Name { get; private set; } = "";

        public ParameterFields ParameterFields { get; private set; } = new ParameterFields();

        public DataSourceConnections DataSourceConnections { get; private set; } = new DataSourceConnections();

        public Database Database { get; private set; } = new Database();

        public Subreports Subreports { get; private set; } = new Subreports();

        public Rows Rows { get; private set; } = new Rows();

        public DataDefinition DataDefinition => new DataDefinition(this);

        public void Load(string filename)
        {
            XElement root = XDocument.Load(filename).Root;
            if (root == null || root.Name.LocalName != "Report")
            {
                throw new InvalidDataException("Not a report definition: " + filename);
            }
            FilePath = filename;
            Read(root, Path.GetFileNameWithoutExtension(filename));
        }

        /// <summary>Reads the data rows again and forgets the parameter values set so far.</summary>
        public void Refresh()
        {
            if (definition != null)
            {
                Read(definition, title);
            }
        }

        public void SetParameterValue(string name, object val)
        {
            ParameterFields[name].SetCurrentValue(val);
        }

        public void SetParameterValue(string name, object val, string subreport)
        {
            Subreports[subreport].SetParameterValue(name, val);
        }

        /// <summary>
        /// Each format gets only the text from TextLines (or the rows from SeparatedValues for the
        /// separated formats), not the report's layout, unlike the engine, which renders the
        /// designed report into the chosen format.
        /// </summary>
        public void Export(ExportOptions options)
        {
            CheckParameterValues();
            string path;
            var html = options.ExportFormatOptions as HTMLFormatOptions;
            if (options.ExportDestinationType != ExportDestinationType.DiskFile)
            {
                throw new InvalidOperationException("Invalid export destination type.");
            }
            else if (html != null)
            {
                Directory.CreateDirectory(html.HTMLBaseFolderName);
                path = Path.Combine(html.HTMLBaseFolderName, html.HTMLFileName);
            }
            else if (options.ExportDestinationOptions is DiskFileDestinationOptions disk && !string.IsNullOrEmpty(disk.DiskFileName))
            {
                path = disk.DiskFileName;
            }
            else
            {
                throw new InvalidOperationException("The export has no destination file.");
            }

            switch (options.ExportFormatType)
            {
                case ExportFormatType.NoFormat:
                    throw new InvalidOperationException("No export format was given.");
                case ExportFormatType.PortableDocFormat:
                    File.WriteAllBytes(path, PdfWriter.Write(TextLines()));
                    break;
                case ExportFormatType.CharacterSeparatedValues:
                    var csv = options.ExportFormatOptions as CharacterSeparatedValuesFormatOptions ?? new CharacterSeparatedValuesFormatOptions();
                    File.WriteAllText(path, SeparatedValues(csv.Delimiter, csv.SeparatorText));
                    break;
                case ExportFormatType.TabSeperatedText:
                    File.WriteAllText(path, SeparatedValues("", "\t"));
                    break;
                case ExportFormatType.HTML32:
                case ExportFormatType.HTML40:
                    File.WriteAllText(path, "<html><body><pre>" + WebUtility.HtmlEncode(string.Join(Environment.NewLine, TextLines())) + "</pre></body></html>");
                    break;
                default:
                    // Formats without their own case, such as the Excel or Word types, get plain
                    // text lines in this stub, where the engine writes a file in that format.
                    File.WriteAllLines(path, TextLines());
                    break;
            }
        }

        /// <summary>
        /// Prints the report's text on the printer the settings name, in the page settings' orientation.
        /// </summary>
        public void PrintToPrinter(PrinterSettings printerSettings, PageSettings pageSettings, bool reformatReport)
        {
            // reformatReport is ignored here, and only Landscape is taken from pageSettings, so
            // paper size and margins come from the printer's defaults; the engine applies the page
            // settings it is given.
            CheckParameterValues();
            var lines = new Queue<string>(TextLines());
            using (var document = new PrintDocument())
            using (var font = new Font(FontFamily.GenericMonospace, 9))
            {
                document.DocumentName = title;
                document.PrinterSettings = printerSettings;
                document.DefaultPageSettings.Landscape = pageSettings.Landscape;
                document.PrintPage += (sender, e) =>
                {
                    float y = e.MarginBounds.Top;
                    while (lines.Count > 0 && y + font.GetHeight(e.Graphics) <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines.Dequeue(), font, Brushes.Black, e.MarginBounds.Left, y);
                        y += font.GetHeight(e.Graphics);
                    }
                    e.HasMorePages = lines.Count > 0;
                };
                document.Print();
            }
        }

        public void Close()
        {
            definition = null;
        }

        public void Dispose()
        {
            Close();
        }

        private void Read(XElement element, string defaultTitle)
        {
            definition = element;
            title = (string)element.Attribute("title") ?? defaultTitle;
            Name = (string)element.Attribute("name") ?? "";

            ParameterFields = new ParameterFields();
            foreach (XElement p in element.Elements("Parameter"))
            {
                var field = new ParameterField
                {
                    Name = (string)p.Attribute("name"),
                    ReportName = Name,
                    Kind = Parse(p, "kind", DiscreteOrRangeKind.DiscreteValue),
                    ValueType = Parse(p, "valueType", FieldValueType.StringField),
                    Source = Parse(p, "source", ParameterType.ReportParameter),
                    Usage = Parse(p, "usage", ParameterFieldUsage2.InUse | ParameterFieldUsage2.ShowOnPanel),
                    Optional = (bool?)p.Attribute("optional") ?? false,
                    Multiple = (bool?)p.Attribute("multiple") ?? false,
                    AllowEditingDefault = (bool?)p.Attribute("allowEditingDefault") ?? true,
                    Linked = (bool?)p.Attribute("linked") ?? false,
                    EditMask = (string)p.Attribute("editMask"),
                    MinimumValue = (string)p.Attribute("min"),
                    MaximumValue = (string)p.Attribute("max")
                };
                foreach (XElement d in p.Elements("Default"))
                {
                    field.DefaultValues.Add(new ParameterDiscreteValue { Value = d.Value });
                }
                ParameterFields.Add(field);
            }

            DataSourceConnections = new DataSourceConnections();
            Database = new Database();
            foreach (XElement c in element.Elements("Connection"))
            {
                var connection = new DataSourceConnection(c);
                DataSourceConnections.Add(connection);
                foreach (XElement t in c.Elements("Table"))
                {
                    Database.Tables.Add(new Table((string)t.Attribute("name"), connection));
                }
            }

            Rows = new Rows();
            foreach (XElement r in element.Elements("Row"))
            {
                Rows.Add(r.Attributes().Select(a => new KeyValuePair<string, string>(a.Name.LocalName, a.Value)).ToList());
            }

            Subreports = new Subreports();
            foreach (XElement s in element.Elements("Subreport"))
            {
                var subreport = new ReportDocument { FilePath = FilePath };
                subreport.Read(s, (string)s.Attribute("name"));
                Subreports.Add(subreport);
            }
            ParameterFields.SubreportFields = Subreports.Cast<ReportDocument>().SelectMany(r => r.ParameterFields.Cast<ParameterField>());
        }

        private static T Parse<T>(XElement element, string attribute, T defaultValue) where T : struct
        {
            string text = (string)element.Attribute(attribute);
            return string.IsNullOrWhiteSpace(text) ? defaultValue : (T)Enum.Parse(typeof(T), text, true);
        }

        /// <summary>A prompt in use that is neither answered nor optional stops the run, as in the engine.</summary>
        private void CheckParameterValues()
        {
            if (definition == null)
            {
                throw new InvalidOperationException("No report is loaded.");
            }
            foreach (ReportDocument report in new[] { this }.Concat(Subreports.Cast<ReportDocument>()))
            {
                foreach (ParameterField field in report.ParameterFields)
                {
                    if (!field.Linked && field.Usage.HasFlag(ParameterFieldUsage2.InUse) && !field.Optional && field.CurrentValues.Count == 0 && !field.CurrentValues.IsNoValue)
                    {
                        throw new InvalidOperationException("Missing parameter values: " + field.Name);
                    }
                }
            }
        }

        /// <summary>The text of the report: title, data sources, parameter values, then the rows.</summary>
        internal List<string> TextLines()
        {
            var lines = new List<string> { title };
            foreach (ReportDocument report in new[] { this }.Concat(Subreports.Cast<ReportDocument>()))
            {
                string prefix = report == this ? "" : "Subreport " + report.Name + ": ";
                foreach (DataSourceConnection connection in report.DataSourceConnections)
                {
                    lines.Add(prefix + "Data source: " + connection);
                }
                foreach (ParameterField field in report.ParameterFields)
                {
                    lines.Add(prefix + field.Name + ": " + field.CurrentValues);
                }
            }
            lines.Add("");
            lines.Add(string.Join("\t", Rows.Columns));
            lines.AddRange(Rows.Values().Select(values => string.Join("\t", values)));
            return lines;
        }

        /// <summary>
        /// One line of column names, then one line a row; the main report's parameter values follow
        /// the row's columns.
        /// </summary>
        private string SeparatedValues(string delimiter, string separator)
        {
            delimiter = delimiter ?? "";
            List<ParameterField> fields = ParameterFields.Cast<ParameterField>().ToList();
            var text = new StringBuilder();
            Action<IEnumerable<string>> line = values => text.AppendLine(string.Join(separator, values.Select(v => delimiter + v + delimiter)));
            line(Rows.Columns.Concat(fields.Select(f => f.Name)));
            foreach (List<string> values in Rows.Values())
            {
                line(values.Concat(fields.Select(f => f.CurrentValues.ToString())));
            }
            return text.ToString();
        }
    }

    public class Subreports : IEnumerable
    {
        private readonly List<ReportDocument> reports = new List<ReportDocument>();

        public int Count => reports.Count;

        public ReportDocument this[string name]
        {
            get
            {
                ReportDocument report = reports.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
                if (report == null)
                {
                    throw new ArgumentException("Invalid subreport name: " + name);
                }
                return report;
            }
        }

        internal void Add(ReportDocument report)
        {
            reports.Add(report);
        }

        public IEnumerator GetEnumerator()
        {
            return reports.GetEnumerator();
        }
    }

    /// <summary>The report's data rows: each a list of column name and value, in file order.</summary>
    public class Rows
    {
        private readonly List<List<KeyValuePair<string, string>>> rows = new List<List<KeyValuePair<string, string>>>();

        public int Count => rows.Count;

        internal void Add(List<KeyValuePair<string, string>> row)
        {
            rows.Add(row);
        }

        internal List<string> Columns => rows.SelectMany(r => r.Select(c => c.Key)).Distinct().ToList();

        internal IEnumerable<List<string>> Values()
        {
            List<string> columns = Columns;
            return rows.Select(r => columns.Select(c => r.FirstOrDefault(v => v.Key == c).Value ?? "").ToList());
        }
    }

    public class DataSourceConnections : IEnumerable
    {
        private readonly List<IConnectionInfo> connections = new List<IConnectionInfo>();

        public int Count => connections.Count;

        public IConnectionInfo this[int index] => connections[index];

        internal void Add(IConnectionInfo connection)
        {
            connections.Add(connection);
        }

        public IEnumerator GetEnumerator()
        {
            return connections.GetEnumerator();
        }
    }

    internal class DataSourceConnection : IConnectionInfo
    {
        internal DataSourceConnection(XElement connection)
        {
            ServerName = (string)connection.Attribute("server") ?? "";
            DatabaseName = (string)connection.Attribute("database") ?? "";
            UserID = (string)connection.Attribute("user") ?? "";
            Password = (string)connection.Attribute("password") ?? "";
            IntegratedSecurity = (bool?)connection.Attribute("integratedSecurity") ?? false;
        }

        public string ServerName { get; private set; }

        public string DatabaseName { get; private set; }

        public string UserID { get; private set; }

        public string Password { get; private set; }

        public bool IntegratedSecurity { get; private set; }

        public void SetConnection(string server, string database, bool useIntegratedSecurity)
        {
            ServerName = server;
            DatabaseName = database;
            IntegratedSecurity = useIntegratedSecurity;
        }

        public void SetConnection(string server, string database, string user, string password)
        {
            ServerName = server;
            DatabaseName = database;
            UserID = user;
            Password = password;
            IntegratedSecurity = false;
        }

        public override string ToString()
        {
            return ServerName + "/" + DatabaseName + (IntegratedSecurity ? " (integrated security)" : " (user " + UserID + ")");
        }
    }

    public class Database
    {
        public Tables Tables { get; } = new Tables();
    }

    public class Tables : IEnumerable
    {
        private readonly List<Table> tables = new List<Table>();

        internal void Add(Table table)
        {
            tables.Add(table);
        }

        public IEnumerator GetEnumerator()
        {
            return tables.GetEnumerator();
        }
    }

    /// <summary>A table of a data source; its logon is the one of the connection it belongs to.</summary>
    public class Table
    {
        private readonly DataSourceConnection connection;

        internal Table(string name, DataSourceConnection connection)
        {
            Name = name;
            this.connection = connection;
        }

        public string Name { get; }

        public TableLogOnInfo LogOnInfo => new TableLogOnInfo
        {
            ConnectionInfo = new ConnectionInfo
            {
                ServerName = connection.ServerName,
                DatabaseName = connection.DatabaseName,
                UserID = connection.UserID,
                Password = connection.Password,
                IntegratedSecurity = connection.IntegratedSecurity
            }
        };

        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            ConnectionInfo info = logOnInfo.ConnectionInfo;
            if (info.IntegratedSecurity)
            {
                connection.SetConnection(info.ServerName, info.DatabaseName, true);
            }
            else
            {
                connection.SetConnection(info.ServerName, info.DatabaseName, info.UserID, info.Password);
            }
        }
    }

    public class DataDefinition
    {
        private readonly ReportDocument report;

        internal DataDefinition(ReportDocument report)
        {
            this.report = report;
        }

        /// <summary>The main report's parameter fields, then those of each subreport.</summary>
        public ParameterFieldDefinitions ParameterFields
        {
            get
            {
                var fields = new[] { report }.Concat(report.Subreports.Cast<ReportDocument>()).SelectMany(r => r.ParameterFields.Cast<ParameterField>());
                return new ParameterFieldDefinitions(fields.Select(f => new ParameterFieldDefinition(f)).ToList());
            }
        }
    }

    public class ParameterFieldDefinitions : IEnumerable
    {
        private readonly List<ParameterFieldDefinition> definitions;

        internal ParameterFieldDefinitions(List<ParameterFieldDefinition> definitions)
        {
            this.definitions = definitions;
        }

        public int Count => definitions.Count;

        public IEnumerator GetEnumerator()
        {
            return definitions.GetEnumerator();
        }
    }

    /// <summary>What the definition file says of one prompt.</summary>
    public class ParameterFieldDefinition
    {
        private readonly ParameterField parameterField;

        internal ParameterFieldDefinition(ParameterField parameterField)
        {
            this.parameterField = parameterField;
        }

        public string Name => parameterField.Name;

        public string ReportName => parameterField.ReportName;

        public DiscreteOrRangeKind DiscreteOrRangeKind => parameterField.Kind;

        public FieldValueType ValueType => parameterField.ValueType;

        public ParameterType ParameterType => parameterField.Source;

        public ParameterFieldUsage2 ParameterFieldUsage2 => parameterField.Usage;

        public bool IsOptionalPrompt => parameterField.Optional;

        public bool EnableAllowMultipleValue => parameterField.Multiple;

        public bool EnableAllowEditingDefaultValue => parameterField.AllowEditingDefault;

        public bool HasCurrentValue => parameterField.CurrentValues.Count > 0;

        public string EditMask => parameterField.EditMask;

        public object MinimumValue => parameterField.MinimumValue;

        public object MaximumValue => parameterField.MaximumValue;

        public ParameterValues DefaultValues => parameterField.DefaultValues;

        public bool IsLinked()
        {
            return parameterField.Linked;
        }
    }
}
