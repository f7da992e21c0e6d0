// Stand-in for CronExpressionDescriptor's ExpressionDescriptor: describes a Quartz cron string
// (seconds, minutes, hours, day of month, month, day of week, optional year) in English.
// It reads "*", "?", lists, ranges, steps, month and weekday names, and the day forms
// L, L-n, nW, LW, nL and n#k. Text that is not such a string throws a FormatException;
// blank text gives an empty description.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CronExpressionDescriptor
{
    public static class ExpressionDescriptor
    {
        private const int Second = 0, Minute = 1, Hour = 2, DayOfMonth = 3, Month = 4, DayOfWeek = 5, Year = 6;

        private static readonly string[] FieldNames = { "seconds", "minutes", "hours", "day of month", "month", "day of week", "year" };
        /// <summary>
        /// Day of week runs from 1 to 7 here, with 1 as Sunday, since Name reads DayNames[value -
        /// 1], so a "0" throws. The CronExpressionDescriptor library by default counts Sunday as 0.
        /// </summary>
        private static readonly int[] Minimum = { 0, 0, 0, 1, 1, 1, 1970 };
        private static readonly int[] Maximum = { 59, 59, 23, 31, 12, 7, 2099 };
        private static readonly string[] MonthAbbreviations = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
        private static readonly string[] DayAbbreviations = { "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT" };
        private static readonly string[] Ordinals = { "first", "second", "third", "fourth", "fifth" };

        private enum Kind { Every, Value, Range, Step, Last, LastOffset, NearestWeekday, LastWeekday, NthDay, LastDay }

        private sealed class Part
        {
            public Kind Kind;
            public int Start;
            public int End;
            public int Increment;
            public bool FromEvery;
        }

        public static string GetDescription(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return "";
            }

            string[] fields = expression.Trim().ToUpperInvariant().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than six fields throws here. The CronExpressionDescriptor library also accepts
            // and describes five-field expressions, which start at minutes and have no seconds.
            if (fields.Length < 6 || fields.Length > 7)
            {
                throw new FormatException("'" + expression + "' is not a cron expression: it needs 6 or 7 fields, seconds first.");
            }

            var parts = new List<Part>[7];
            for (int i = 0; i < 7; i++)
            {
                parts[i] = i < fields.Length ? ParseField(fields[i], i) : new List<Part> { new Part { Kind = Kind.Every } };
            }

            var phrases = new List<string> { DescribeTime(parts) };
            phrases.Add(DescribeDayOfMonth(parts[DayOfMonth]));
            phrases.Add(DescribeDayOfWeek(parts[DayOfWeek]));
            phrases.Add(DescribeSimple(parts[Month], Month, "only in ", "every {0} months", ", starting in "));
            phrases.Add(DescribeSimple(parts[Year], Year, "only in ", "every {0} years", ", starting in "));

            string description = string.Join(", ", phrases.Where(p => p.Length > 0));
            return char.ToUpperInvariant(description[0]) + description.Substring(1);
        }

        private static List<Part> ParseField(string text, int field)
        {
            var parts = new List<Part>();
            if (text == "?")
            {
                if (field != DayOfMonth && field != DayOfWeek)
                {
                    throw Invalid(text, field);
                }
                parts.Add(new Part { Kind = Kind.Every });
                return parts;
            }

            foreach (string item in text.Split(','))
            {
                parts.Add(ParsePart(item, field));
            }
            if (parts.Count > 1 && parts.Any(p => p.Kind == Kind.Every))
            {
                throw Invalid(text, field);
            }
            return parts;
        }

        private static Part ParsePart(string item, int field)
        {
            if (item == "*")
            {
                return new Part { Kind = Kind.Every };
            }
            if (field == DayOfMonth)
            {
                if (item == "L")
                {
                    return new Part { Kind = Kind.Last };
                }
                if (item == "LW")
                {
                    return new Part { Kind = Kind.LastWeekday };
                }
                if (item.StartsWith("L-"))
                {
                    return new Part { Kind = Kind.LastOffset, Start = Number(item.Substring(2), 1, 30, item, field) };
                }
                if (item.EndsWith("W"))
                {
                    return new Part { Kind = Kind.NearestWeekday, Start = Value(item.Substring(0, item.Length - 1), field, item) };
                }
            }
            if (field == DayOfWeek)
            {
                if (item == "L")
                {
                    return new Part { Kind = Kind.Value, Start = 7 };
                }
                if (item.Length > 1 && item.EndsWith("L"))
                {
                    return new Part { Kind = Kind.LastDay, Start = Value(item.Substring(0, item.Length - 1), field, item) };
                }
                int hash = item.IndexOf('#');
                if (hash > 0)
                {
                    return new Part { Kind = Kind.NthDay, Start = Value(item.Substring(0, hash), field, item), Increment = Number(item.Substring(hash + 1), 1, 5, item, field) };
                }
            }

            int slash = item.IndexOf('/');
            if (slash >= 0)
            {
                Part start = ParsePart(item.Substring(0, slash), field);
                if (start.Kind != Kind.Every && start.Kind != Kind.Value && start.Kind != Kind.Range)
                {
                    throw Invalid(item, field);
                }
                return new Part
                {
                    Kind = Kind.Step,
                    FromEvery = start.Kind == Kind.Every,
                    Start = start.Kind == Kind.Every ? Minimum[field] : start.Start,
                    End = start.Kind == Kind.Range ? start.End : -1,
                    Increment = Number(item.Substring(slash + 1), 1, Maximum[field] + 1, item, field)
                };
            }

            int dash = item.IndexOf('-');
            if (dash > 0)
            {
                return new Part { Kind = Kind.Range, Start = Value(item.Substring(0, dash), field, item), End = Value(item.Substring(dash + 1), field, item) };
            }
            return new Part { Kind = Kind.Value, Start = Value(item, field, item) };
        }

        private static int Value(string text, int field, string item)
        {
            int index = field == Month ? Array.IndexOf(MonthAbbreviations, text) : field == DayOfWeek ? Array.IndexOf(DayAbbreviations, text) : -1;
            if (index >= 0)
            {
                return index + 1;
            }
            return Number(text, Minimum[field], Maximum[field], item, field);
        }

        private static int Number(string text, int minimum, int maximum, string item, int field)
        {
            if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out int value) || value < minimum || value > maximum)
            {
                throw Invalid(item, field);
            }
            return value;
        }

        private static FormatException Invalid(string item, int field)
        {
            return new FormatException("'" + item + "' is not valid in the " + FieldNames[field] + " field of a cron expression.");
        }

        private static string DescribeTime(List<Part>[] parts)
        {
            List<Part> seconds = parts[Second], minutes = parts[Minute], hours = parts[Hour];
            bool plainTimes = seconds.Count == 1 && seconds[0].Kind == Kind.Value
                && minutes.All(p => p.Kind == Kind.Value) && hours.All(p => p.Kind == Kind.Value)
                && minutes.Count * hours.Count <= 12;
            if (plainTimes)
            {
                var times = from h in hours from m in minutes orderby h.Start, m.Start
                            select new DateTime(2000, 1, 1, h.Start, m.Start, seconds[0].Start);
                string format = seconds[0].Start == 0 ? "h:mm tt" : "h:mm:ss tt";
                return "at " + JoinList(times.Select(t => t.ToString(format, CultureInfo.InvariantCulture)).ToList());
            }

            bool onTheMinute = seconds.Count == 1 && seconds[0].Kind == Kind.Value && seconds[0].Start == 0;
            var phrases = new List<string>();
            if (!onTheMinute)
            {
                phrases.Add(DescribeUnit(seconds, Second, "second", "minute"));
            }
            if (!(minutes[0].Kind == Kind.Every && phrases.Count > 0))
            {
                phrases.Add(minutes.Count == 1 && minutes[0].Kind == Kind.Value && minutes[0].Start == 0 && onTheMinute
                    ? "at the start of " + (hours[0].Kind == Kind.Every ? "every hour" : "the hour")
                    : DescribeUnit(minutes, Minute, "minute", "hour"));
            }
            phrases.Add(DescribeHours(hours));
            return string.Join(", ", phrases.Where(p => p.Length > 0));
        }

        private static string DescribeUnit(List<Part> parts, int field, string unit, string of)
        {
            if (parts.Count == 1)
            {
                Part part = parts[0];
                switch (part.Kind)
                {
                    case Kind.Every:
                        return "every " + unit;
                    case Kind.Value:
                        return "at " + Plural(part.Start, unit) + " past the " + of;
                    case Kind.Range:
                        return "every " + unit + " from " + part.Start + " through " + Plural(part.End, unit) + " past the " + of;
                    case Kind.Step:
                        string every = "every " + Plural(part.Increment, unit);
                        if (part.End >= 0)
                        {
                            return every + ", from " + part.Start + " through " + Plural(part.End, unit) + " past the " + of;
                        }
                        return part.FromEvery || part.Start == 0 ? every : every + ", starting at " + Plural(part.Start, unit) + " past the " + of;
                }
            }
            return "at " + unit + "s " + JoinList(parts.Select(p => DescribeItem(p, field)).ToList()) + " past the " + of;
        }

        private static string DescribeHours(List<Part> hours)
        {
            if (hours.Count == 1)
            {
                Part part = hours[0];
                switch (part.Kind)
                {
                    case Kind.Every:
                        return "";
                    case Kind.Value:
                        return "between " + Clock(part.Start, 0) + " and " + Clock(part.Start, 59);
                    case Kind.Range:
                        return "between " + Clock(part.Start, 0) + " and " + Clock(part.End, 59);
                    case Kind.Step:
                        string every = "every " + Plural(part.Increment, "hour");
                        if (part.End >= 0)
                        {
                            return every + ", between " + Clock(part.Start, 0) + " and " + Clock(part.End, 59);
                        }
                        return part.FromEvery || part.Start == 0 ? every : every + ", starting at " + Clock(part.Start, 0);
                }
            }
            return "during the hours " + JoinList(hours.Select(p => DescribeItem(p, Hour)).ToList());
        }

        private static string DescribeDayOfMonth(List<Part> parts)
        {
            if (parts.Count == 1)
            {
                Part part = parts[0];
                switch (part.Kind)
                {
                    case Kind.Every:
                        return "";
                    case Kind.Value:
                        return "on day " + part.Start + " of the month";
                    case Kind.Range:
                        return "between day " + part.Start + " and " + part.End + " of the month";
                    case Kind.Step:
                        string every = "every " + Plural(part.Increment, "day");
                        if (part.End >= 0)
                        {
                            return every + ", between day " + part.Start + " and " + part.End + " of the month";
                        }
                        return part.FromEvery || part.Start == 1 ? every : every + ", starting on day " + part.Start + " of the month";
                }
            }
            if (parts.All(p => p.Kind == Kind.Value || p.Kind == Kind.Range))
            {
                return "on days " + JoinList(parts.Select(p => DescribeItem(p, DayOfMonth)).ToList()) + " of the month";
            }
            return "on " + JoinList(parts.Select(p => DescribeItem(p, DayOfMonth)).ToList());
        }

        private static string DescribeDayOfWeek(List<Part> parts)
        {
            if (parts.Count == 1 && parts[0].Kind == Kind.Every)
            {
                return "";
            }
            if (parts.Count == 1 && parts[0].Kind == Kind.Range)
            {
                return DescribeItem(parts[0], DayOfWeek);
            }
            if (parts.Count == 1 && parts[0].Kind == Kind.Step)
            {
                return DescribeSimple(parts, DayOfWeek, "", "every {0} days of the week", ", starting on ");
            }
            bool onlyDays = parts.All(p => p.Kind == Kind.Value || p.Kind == Kind.Range);
            return (onlyDays ? "only on " : "on ") + JoinList(parts.Select(p => DescribeItem(p, DayOfWeek)).ToList());
        }

        /// <summary>Month and year: names or numbers, with "only in" before a plain list.</summary>
        private static string DescribeSimple(List<Part> parts, int field, string listPrefix, string everyFormat, string startingAt)
        {
            if (parts.Count == 1 && parts[0].Kind == Kind.Every)
            {
                return "";
            }
            if (parts.Count == 1 && parts[0].Kind == Kind.Range)
            {
                return DescribeItem(parts[0], field);
            }
            if (parts.Count == 1 && parts[0].Kind == Kind.Step)
            {
                Part part = parts[0];
                string every = string.Format(CultureInfo.InvariantCulture, everyFormat, part.Increment);
                if (part.End >= 0)
                {
                    return every + ", " + Name(part.Start, field) + " through " + Name(part.End, field);
                }
                return part.FromEvery ? every : every + startingAt + Name(part.Start, field);
            }
            return listPrefix + JoinList(parts.Select(p => DescribeItem(p, field)).ToList());
        }

        /// <summary>One element of a list, e.g. "Monday through Friday" or "every 2 hours starting at 8 AM".</summary>
        private static string DescribeItem(Part part, int field)
        {
            switch (part.Kind)
            {
                case Kind.Value:
                    return Name(part.Start, field);
                case Kind.Range:
                    return Name(part.Start, field) + " through " + Name(part.End, field);
                case Kind.Step:
                    string every = "every " + part.Increment + " starting at " + Name(part.Start, field);
                    return part.End >= 0 ? every + " through " + Name(part.End, field) : every;
                case Kind.Last:
                    return "the last day of the month";
                case Kind.LastOffset:
                    return Plural(part.Start, "day") + " before the last day of the month";
                case Kind.NearestWeekday:
                    return "the weekday nearest day " + part.Start + " of the month";
                case Kind.LastWeekday:
                    return "the last weekday of the month";
                case Kind.NthDay:
                    return "the " + Ordinals[part.Increment - 1] + " " + Name(part.Start, field) + " of the month";
                case Kind.LastDay:
                    return "the last " + Name(part.Start, field) + " of the month";
                default:
                    return "every " + FieldNames[field];
            }
        }

        private static string Name(int value, int field)
        {
            switch (field)
            {
                case Hour:
                    return new DateTime(2000, 1, 1, value, 0, 0).ToString("h tt", CultureInfo.InvariantCulture);
                case Month:
                    return CultureInfo.InvariantCulture.DateTimeFormat.MonthNames[value - 1];
                case DayOfWeek:
                    return CultureInfo.InvariantCulture.DateTimeFormat.DayNames[value - 1];
                default:
                    return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static string Clock(int hour, int minute)
        {
            return new DateTime(2000, 1, 1, hour, minute, 0).ToString("h:mm tt", CultureInfo.InvariantCulture);
        }

        private static string Plural(int count, string unit)
        {
            return count + " " + unit + (count == 1 ? "" : "s");
        }

        private static string JoinList(List<string> items)
        {
            if (items.Count == 1)
            {
                return items[0];
            }
            return string.Join(", ", items.Take(items.Count - 1)) + " and " + items[items.Count - 1];
        }
    }
}
