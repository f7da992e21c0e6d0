// Stand-in for NCrontab.Advanced's CronStringFormat: which fields a cron string holds.
namespace NCrontab.Advanced.Enumerations
{
    public enum CronStringFormat
    {
        Default = 0,
        WithSeconds = 1
    }
}
