namespace CrystalDelivery
{
    /// <summary>
    /// The program's own settings, kept in its config file (applicationSettings of app.config).
    /// </summary>
    class AppSettings
    {
        /// <summary>
        /// Reads the settings from the config file afresh, so the connection string every form
        /// uses is the one the config file holds at start.
        /// </summary>
        public void Load()
        {
            Properties.Settings.Default.Reload();
        }
    }
}
