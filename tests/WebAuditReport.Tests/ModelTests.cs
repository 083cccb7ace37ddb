/*
 * Checks conversion between UTC and the display zone in each display mode, and the display filters
 * that format field values for the CSV and the report.
 */
using System;
using WebAuditReport;
using WebAuditReport.TimezoneConverter;
using Xunit;

namespace WebAuditReport.Tests
{
    public class ModelTests
    {
        [Fact]
        public void TimesConvertBothWaysInEachDisplayMode()
        {
            var utc = new DateTime(2026, 3, 2, 12, 30, 0);
            // Mode 1 adds the browser offset in hours, so 12:30 UTC plus 5.5 is 18:00; converting
            // back subtracts it.
            var browser = new TimezoneSettings { TimezoneDisplayMode = 1, BrowserTimezoneOffset = 5.5 };
            Assert.Equal(new DateTime(2026, 3, 2, 18, 0, 0), TimeZoneHelper.ConvertUTCToDisplay(browser, utc));
            Assert.Equal(utc, TimeZoneHelper.ConvertDisplayToUTC(browser, new DateTime(2026, 3, 2, 18, 0, 0, DateTimeKind.Utc)));
            Assert.Equal("UTC+05:30", TimeZoneHelper.GetTZShortDisplayString(browser));

            var utcMode = new TimezoneSettings { TimezoneDisplayMode = 0, BrowserTimezoneOffset = -5 };
            // Mode 0 ignores the browser offset and leaves times unchanged.
            Assert.Equal(utc, TimeZoneHelper.ConvertUTCToDisplay(utcMode, utc));
            Assert.Equal(utc, TimeZoneHelper.ConvertDisplayToUTC(utcMode, utc));

            var server = new TimezoneSettings { TimezoneDisplayMode = 2 };
            // Mode 2 converts through the machine's local zone, so the expected value is computed
            // the same way.
            DateTime local = TimeZoneInfo.ConvertTimeFromUtc(utc, TimeZoneInfo.Local);
            Assert.Equal(local, TimeZoneHelper.ConvertUTCToDisplay(server, utc));
            Assert.Equal(utc, TimeZoneHelper.ConvertDisplayToUTC(server, local));
        }

        [Fact]
        public void DisplayFiltersFormatTheFieldsThatUseThem()
        {
            var p = WebSession.NewReport("filters", "Corporate");
            var dfm = p.DataDescriptor.dfm;
            p.TimezoneSettings.TimezoneDisplayMode = 1;
            p.TimezoneSettings.BrowserTimezoneOffset = -5;

            Assert.Equal("Logon", dfm.FindFromID("event_type").DisplayFilter.FormatForCSV(p, 1));
            // The time filter moves to the display zone, so 08:00 UTC at -5 hours shows as 03:00.
            Assert.Equal(new DateTime(2026, 1, 5, 3, 0, 0), dfm.FindFromID("event_time").DisplayFilter.FormatForReport(p, new DateTime(2026, 1, 5, 8, 0, 0)));
            Assert.Equal("abc;defg", dfm.FindFromID("prop_data").DisplayFilter.FormatForCSV(p, "3:abc;4:defg;"));
            // The mask filter writes hex, showing 31 as 1F, which is the reverse of the ALL_ON
            // criterion's parsing.
            Assert.Equal("1F", dfm.FindFromID("access_mask").DisplayFilter.FormatForCSV(p, 31));
            // A field without a filter has a null DisplayFilter, so callers must check for it
            // before formatting.
            Assert.Null(dfm.FindFromID("trustee").DisplayFilter);
            var auth = (AuthenticationEventSubTypeFilter)dfm.FindFromID("auth_type").DisplayFilter;
            Assert.Equal("Removed from group", auth.FormatForCSVForAuthSubType(p, 1, "10"));
        }
    }
}
