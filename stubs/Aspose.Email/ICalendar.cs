// Stand-in for Aspose.Email (not served by any registry): a recurrence rule in iCalendar text
// (an optional DTSTART line and an RRULE with FREQ, INTERVAL, COUNT and UNTIL) and the dates it
// yields. Only the members that QuadeRio calls are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Aspose.iCalendar
{
    public class DateCollection : List<DateTime>
    {
    }

    public class RecurrencePattern
    {
        private readonly string text;

        public RecurrencePattern(string text)
        {
            this.text = text;
        }

        private string Part(string name)
        {
            Match match = Regex.Match(text, "(?:^|[;:\\s])" + name + "[=:]([^;\\r\\n]+)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value.Trim() : null;
        }

        private static DateTime ParseDate(string value)
        {
            return DateTime.ParseExact(value.TrimEnd('Z'), new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        /// <summary>The occurrences from the rule's start that fall between start and end.</summary>
        public DateCollection GenerateOccurrences(DateTime start, DateTime end)
        {
            string freq = Part("FREQ");
            if (freq == null)
                throw new FormatException("The recurrence rule has no FREQ.");
            int interval = Part("INTERVAL") == null ? 1 : int.Parse(Part("INTERVAL"));
            int count = Part("COUNT") == null ? int.MaxValue : int.Parse(Part("COUNT"));
            DateTime until = Part("UNTIL") == null ? DateTime.MaxValue : ParseDate(Part("UNTIL"));
            DateTime first = Part("DTSTART") == null ? start : ParseDate(Part("DTSTART"));
            DateCollection dates = new DateCollection();
            for (int n = 0; n < count; n++)
            {
                DateTime date;
                switch (freq.ToUpperInvariant())
                {
                    case "DAILY": date = first.AddDays(n * interval); break;
                    case "WEEKLY": date = first.AddDays(7 * n * interval); break;
                    case "MONTHLY": date = first.AddMonths(n * interval); break;
                    case "YEARLY": date = first.AddYears(n * interval); break;
                    default: throw new FormatException("Unknown FREQ " + freq);
                }
                if (date > end || date > until)
                    break;
                if (date >= start)
                    dates.Add(date);
            }
            return dates;
        }
    }
}
