namespace CrystalDelivery
{
    /// <summary>
    /// One value picked for a multi-value parameter: what is shown, the value sent, where it came
    /// from ("AvailableListBox" or "Custom") and its kind ("Discrete").
    /// </summary>
    public class SelectedListBoxData
    {
        public string DisplayMember { get; set; }
        public string DisplayValue { get; set; }
        public string Source { get; set; }
        public string Type { get; set; }
    }
}
