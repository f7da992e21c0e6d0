// Stand-in for the report engine's shared export and logon types (CrystalDecisions.Shared): the
// options the programs fill in before ReportDocument.Export, and the connection details they
// apply to a report's data sources.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        NoFormat,
        CrystalReport,
        RPTR,
        PortableDocFormat,
        CharacterSeparatedValues,
        TabSeperatedText,
        Text,
        Excel,
        ExcelRecord,
        ExcelWorkbook,
        WordForWindows,
        RichText,
        EditableRTF,
        Xml,
        HTML32,
        HTML40
    }

    public enum ExportDestinationType
    {
        NoDestination,
        DiskFile
    }

    public enum CsvExportMode
    {
        Standard,
        Legacy
    }

    public enum CsvExportSectionsOption
    {
        Export,
        DoNotExport,
        ExportIsolated
    }

    public interface IFormatOptions
    {
    }

    public interface IDestinationOptions
    {
    }

    public class DiskFileDestinationOptions : IDestinationOptions
    {
        public string DiskFileName { get; set; }
    }

    public class HTMLFormatOptions : IFormatOptions
    {
        public string HTMLBaseFolderName { get; set; }

        public string HTMLFileName { get; set; }

        public bool HTMLEnableSeparatedPages { get; set; }

        public bool HTMLHasPageNavigator { get; set; }
    }

    /// <summary>
    /// Delimiter is put around every field (none when empty), SeparatorText between fields. The
    /// mode and sections options are kept but change nothing in the stand-in's output.
    /// </summary>
    public class CharacterSeparatedValuesFormatOptions : IFormatOptions
    {
        public string Delimiter { get; set; } = "\"";

        public string SeparatorText { get; set; } = ",";

        public CsvExportMode ExportMode { get; set; } = CsvExportMode.Standard;

        public CsvExportSectionsOption ReportSectionsOption { get; set; } = CsvExportSectionsOption.Export;

        public CsvExportSectionsOption GroupSectionsOption { get; set; } = CsvExportSectionsOption.Export;
    }

    public class ExportOptions
    {
        public ExportDestinationType ExportDestinationType { get; set; }

        public IDestinationOptions ExportDestinationOptions { get; set; }

        public ExportFormatType ExportFormatType { get; set; }

        public IFormatOptions ExportFormatOptions { get; set; }

        public static CharacterSeparatedValuesFormatOptions CreateCharacterSeparatedValuesFormatOptions()
        {
            return new CharacterSeparatedValuesFormatOptions();
        }
    }

    public class ConnectionInfo
    {
        public string ServerName { get; set; } = "";

        public string DatabaseName { get; set; } = "";

        public string UserID { get; set; } = "";

        public string Password { get; set; } = "";

        public bool IntegratedSecurity { get; set; }
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }

    /// <summary>A data source connection of a report, as ReportDocument.DataSourceConnections lists it.</summary>
    public interface IConnectionInfo
    {
        string ServerName { get; }

        string DatabaseName { get; }

        string UserID { get; }

        string Password { get; }

        bool IntegratedSecurity { get; }

        void SetConnection(string server, string database, bool useIntegratedSecurity);

        void SetConnection(string server, string database, string user, string password);
    }
}
