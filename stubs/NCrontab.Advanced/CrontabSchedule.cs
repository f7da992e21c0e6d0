// Stand-in for NCrontab.Advanced's CrontabSchedule: parses a cron string and lists its next
// occurrences by handing on to the NCrontab package. Only the members the desktop app calls.
using System;
using System.Collections.Generic;
using NCrontab.Advanced.Enumerations;

namespace NCrontab.Advanced
{
    public class CrontabSchedule
    {
        private readonly NCrontab.CrontabSchedule schedule;

        private CrontabSchedule(NCrontab.CrontabSchedule schedule)
        {
            this.schedule = schedule;
        }

        /// <summary>
        /// WithSeconds takes six fields with the seconds first; Standard takes the classic five.
        /// Invalid text throws the NCrontab package's CrontabException.
        /// </summary>
        public static CrontabSchedule Parse(string cron, CronStringFormat format = CronStringFormat.Default)
        {
            var options = new NCrontab.CrontabSchedule.ParseOptions
            {
                IncludingSeconds = format == CronStringFormat.WithSeconds
            };
            return new CrontabSchedule(NCrontab.CrontabSchedule.Parse(cron, options));
        }

        /// <summary>The occurrences after baseTime and before endTime, in order.</summary>
        public IEnumerable<DateTime> GetNextOccurrences(DateTime baseTime, DateTime endTime)
        {
            return schedule.GetNextOccurrences(baseTime, endTime);
        }
    }
}
