/*
 * Reports whether a string is a valid Quartz cron expression, returning true or false.
 */
using System;
using Quartz;

namespace ZaldaRix
{
    public class DalrefenQuartz
    {
        public bool IsValidSchedule(String schedule)
        {
            return CronExpression.IsValidExpression(schedule);
        }
    }
}
