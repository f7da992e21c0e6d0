namespace CrystalDelivery
{
    /// <summary>
    /// One export file type of the destination pickers: Name is shown, Value is what
    /// EXPORT_DIRECTORY.export_file_type stores. The combo boxes bind to these property names.
    /// </summary>
    public class ExportType
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
