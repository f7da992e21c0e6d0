namespace CrystalDelivery
{
    /// <summary>
    /// One item of the schedule pickers: Value is the cron field token, Text the label shown. The
    /// list boxes bind to these property names (DisplayMember "Text", ValueMember "Value").
    /// </summary>
    public class ListData
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }
}
