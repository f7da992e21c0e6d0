/*
 * Settings for the update manager: the log table name and the connection string.
 */
namespace SqlCEHelper.Updates
{
    public class Configuration
    {
        public string DbUpdatesLogTableName { get; set; }
        public string ConnectionString { get; set; }
    }
}
