namespace CrystalDeliveryService.Properties
{
    /// <summary>
    /// The service's settings. ConnectionString names the database file in |DataDirectory|, which
    /// InitiateSchedule sets to CommonApplicationData\Crystal Delivery, the desktop app's folder.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [System.Configuration.ApplicationScopedSettingAttribute()]
        [System.Configuration.SpecialSettingAttribute(System.Configuration.SpecialSetting.ConnectionString)]
        [System.Configuration.DefaultSettingValueAttribute("Data Source=|DataDirectory|\\crystaldb.sdf")]
        public string ConnectionString
        {
            get
            {
                return ((string)(this["ConnectionString"]));
            }
        }
    }
}
