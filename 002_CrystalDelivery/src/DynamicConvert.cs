using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace CrystalDelivery
{
    /// <summary>
    /// Resolves the dynamic parts the user stores: the date tokens of export paths and remote folder
    /// names (the list of frmDynamicExportTime), and the relative dates of parameter values (the
    /// "&lt;type&gt;:&lt;offset&gt;" text that frmDynamicDate and frmSettings build). Compiled into the
    /// desktop app and the service.
    /// </summary>
    public class DynamicConvert
    {
        /// <summary>
        /// Each "[token]" becomes DateTime.Now formatted with the token, as the previews of
        /// frmDynamicExportTime show it. Tokens are case-sensitive: [MM] is the month, [mm] the minute.
        /// </summary>
        private static readonly string[] DateTokens = { "yyyy", "MM", "dd", "HH", "hh", "mm", "ss", "tt", "G", "D", "T", "t", "f", "F", "g", "r", "s", "u", "U" };

        /// <summary>
        /// The relative date types, in the order of the cbxDynamicType lists. The offset counts
        /// days for Today, hours for Now, and otherwise the unit the name gives: "Month:-1" is a
        /// month ago, "Start of Month:-1" the first day of last month, "End of Week:0" the last day
        /// of this week (weeks start on the culture's first day of the week).
        /// </summary>
        public static readonly string[] DynamicTypes =
        {
            "Today", "Now", "Week", "Month", "Quarter", "Year",
            "Start of Week", "End of Week", "Start of Month", "End of Month",
            "Start of Quarter", "End of Quarter", "Start of Year", "End of Year"
        };

        /// <summary>Characters a file or folder name cannot hold.</summary>
        private static readonly Regex InvalidNameCharacters = new Regex("[\\\\/:*?\"<>|]");

        public string findDynamicText(string text)
        {
            return ReplaceDateTokens(text, value => value);
        }

        /// <summary>
        /// The same for a remote folder name: the values put in for the tokens lose the characters
        /// a folder name cannot hold, so "[G]" gives one folder and not a path.
        /// </summary>
        public string findDynamicTextFolder(string text)
        {
            return ReplaceDateTokens(text, value => InvalidNameCharacters.Replace(value, ""));
        }

        /// <summary>
        /// A stored "&lt;type&gt;:&lt;whole number&gt;" of one of the DynamicTypes becomes that date,
        /// written "yyyy-MM-dd" ("yyyy-MM-dd HH:mm:ss" for Now); any other text is returned
        /// unchanged, which frmSettings compares with its input to tell literals from relative dates.
        /// </summary>
        public string findDynamicValue(string value)
        {
            int colon = value == null ? -1 : value.LastIndexOf(':');
            int offset;
            if (colon < 0 || !int.TryParse(value.Substring(colon + 1), NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out offset))
            {
                return value;
            }
            string type = DynamicTypes.FirstOrDefault(t => string.Equals(t, value.Substring(0, colon).Trim(), StringComparison.OrdinalIgnoreCase));
            DateTime now = DateTime.Now;
            DateTime today = now.Date;
            int weekShift = ((int)today.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
            Func<DateTime> week = () => today.AddDays(7 * offset - weekShift);
            Func<DateTime> month = () => new DateTime(today.Year, today.Month, 1).AddMonths(offset);
            Func<DateTime> quarter = () => new DateTime(today.Year, 3 * ((today.Month - 1) / 3) + 1, 1).AddMonths(3 * offset);
            Func<DateTime> year = () => new DateTime(today.Year, 1, 1).AddYears(offset);
            DateTime date;
            switch (type)
            {
                case "Now": return now.AddHours(offset).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case "Today": date = today.AddDays(offset); break;
                case "Week": date = today.AddDays(7 * offset); break;
                case "Month": date = today.AddMonths(offset); break;
                case "Quarter": date = today.AddMonths(3 * offset); break;
                case "Year": date = today.AddYears(offset); break;
                case "Start of Week": date = week(); break;
                case "End of Week": date = week().AddDays(6); break;
                case "Start of Month": date = month(); break;
                case "End of Month": date = month().AddMonths(1).AddDays(-1); break;
                case "Start of Quarter": date = quarter(); break;
                case "End of Quarter": date = quarter().AddMonths(3).AddDays(-1); break;
                case "Start of Year": date = year(); break;
                case "End of Year": date = year().AddYears(1).AddDays(-1); break;
                default: return value;
            }
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static string ReplaceDateTokens(string text, Func<string, string> clean)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            DateTime now = DateTime.Now;
            foreach (string token in DateTokens)
            {
                string placeholder = "[" + token + "]";
                if (text.Contains(placeholder))
                {
                    text = text.Replace(placeholder, clean(now.ToString(token)));
                }
            }
            return text;
        }
    }
}
