using System;
using System.Globalization;

namespace WebAuditReport.TimezoneConverter
{
    /// <summary>
    /// The time zone in which one report window shows its times. The audit data is stored in UTC.
    /// TimezoneDisplayMode is the choice of the time zone picker (WS.SetSelectedTimeChoice):
    /// <list type="bullet">
    /// <item>0: UTC (the default); times are shown as stored.</item>
    /// <item>1: the browser's time zone, BrowserTimezoneOffset hours east of UTC as the page
    /// last reported it (WS.SetBrowserTimezoneOffset); a fixed offset, without daylight saving
    /// rules.</item>
    /// <item>2: the server's local time zone (TimeZoneInfo.Local), with its daylight saving
    /// rules.</item>
    /// </list>
    /// Any other value is taken as UTC.
    /// </summary>
    [Serializable]
    public class TimezoneSettings
    {
        public int TimezoneDisplayMode = 0;

        /// <summary>
        /// Hours east of UTC, may be fractional: 5.5 for UTC+05:30, -5 for UTC-05:00. The charts
        /// also use it for their SQL time buckets whatever the mode is.
        /// </summary>
        public double BrowserTimezoneOffset = 0.0;
    }

    /// <summary>
    /// Converts between UTC and the display time zone of a TimezoneSettings, and names that zone.
    /// The Kind of a DateTime passed in is ignored; results have DateTimeKind.Unspecified and
    /// callers set the Kind they need.
    /// </summary>
    public static class TimeZoneHelper
    {
        private const int ModeUTC = 0;
        private const int ModeBrowser = 1;
        private const int ModeServer = 2;

        /// <summary>
        /// UTC to display time. Results beyond the DateTime range are clamped to
        /// DateTime.MinValue or DateTime.MaxValue, so unset values (MinValue) pass through.
        /// </summary>
        public static DateTime ConvertUTCToDisplay(TimezoneSettings s, DateTime utc)
        {
            utc = DateTime.SpecifyKind(utc, DateTimeKind.Utc);
            switch (Mode(s))
            {
                case ModeBrowser:
                    return Shift(utc, BrowserOffset(s));
                case ModeServer:
                    return Shift(utc, TimeZoneInfo.Local.GetUtcOffset(utc));
                default:
                    return Shift(utc, TimeSpan.Zero);
            }
        }

        /// <summary>
        /// Display time to UTC, the inverse of ConvertUTCToDisplay. For the server zone a time
        /// that occurs twice or not at all around a daylight saving change takes the standard
        /// offset.
        /// </summary>
        public static DateTime ConvertDisplayToUTC(TimezoneSettings s, DateTime display)
        {
            display = DateTime.SpecifyKind(display, DateTimeKind.Unspecified);
            switch (Mode(s))
            {
                case ModeBrowser:
                    return Shift(display, BrowserOffset(s).Negate());
                case ModeServer:
                    return Shift(display, TimeZoneInfo.Local.GetUtcOffset(display).Negate());
                default:
                    return display;
            }
        }

        /// <summary>
        /// Long label, e.g. "Coordinated Universal Time (UTC)", "Browser time (UTC+05:30)" or the
        /// server zone's display name with its current offset, e.g. "CET (UTC+01:00)".
        /// </summary>
        public static string GetTZDisplayString(TimezoneSettings s)
        {
            switch (Mode(s))
            {
                case ModeBrowser:
                    return "Browser time (" + FormatOffset(BrowserOffset(s)) + ")";
                case ModeServer:
                    // Windows names carry the offset, e.g. "(UTC+01:00) Amsterdam, Berlin, ...";
                    // Mono may give only "CET", which gets the current offset appended.
                    string name = TimeZoneInfo.Local.DisplayName;
                    string offset = FormatOffset(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow));
                    if (string.IsNullOrEmpty(name))
                    {
                        name = "Server time (" + offset + ")";
                    }
                    else if (name.IndexOf("UTC", StringComparison.Ordinal) < 0
                        && name.IndexOf("GMT", StringComparison.Ordinal) < 0)
                    {
                        name = name + " (" + offset + ")";
                    }
                    return name.Replace("\"", "").Replace("'", "");
                default:
                    return "Coordinated Universal Time (UTC)";
            }
        }

        /// <summary>
        /// Short label: "UTC", or the current offset of the browser or server zone, e.g.
        /// "UTC+05:30".
        /// </summary>
        public static string GetTZShortDisplayString(TimezoneSettings s)
        {
            switch (Mode(s))
            {
                case ModeBrowser:
                    return FormatOffset(BrowserOffset(s));
                case ModeServer:
                    return FormatOffset(TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow));
                default:
                    return "UTC";
            }
        }

        private static int Mode(TimezoneSettings s)
        {
            return s == null ? ModeUTC : s.TimezoneDisplayMode;
        }

        /// <summary>
        /// The browser offset rounded to whole minutes.
        /// </summary>
        private static TimeSpan BrowserOffset(TimezoneSettings s)
        {
            return TimeSpan.FromMinutes(Math.Round(s.BrowserTimezoneOffset * 60.0));
        }

        /// <summary>
        /// "UTC+05:30", "UTC-08:00", "UTC+00:00".
        /// </summary>
        private static string FormatOffset(TimeSpan offset)
        {
            TimeSpan abs = offset.Duration();
            return string.Format(CultureInfo.InvariantCulture, "UTC{0}{1:00}:{2:00}",
                offset < TimeSpan.Zero ? "-" : "+", (int)abs.TotalHours, abs.Minutes);
        }

        private static DateTime Shift(DateTime t, TimeSpan offset)
        {
            long ticks = t.Ticks + offset.Ticks;
            if (ticks < DateTime.MinValue.Ticks)
            {
                ticks = DateTime.MinValue.Ticks;
            }
            else if (ticks > DateTime.MaxValue.Ticks)
            {
                ticks = DateTime.MaxValue.Ticks;
            }
            return new DateTime(ticks, DateTimeKind.Unspecified);
        }
    }
}
