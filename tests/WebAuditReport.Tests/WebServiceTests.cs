/*
 * Each test opens a new report window with default columns under its own guid and makes WS calls
 * on it. It then checks either the selected and displayed column lists, or the distinct values the
 * audit server returns for one column. The server is queried by running the report's remotable
 * parameters. Filters are read back through GetAllConstraints and a reflected operands list. The
 * error test captures Trace output to check that failures are logged and that changes made before
 * them survive.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AuditRemoting;
using Xunit;
using CT = WebAuditReport.CriterionType;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// The report page's web service calls through WS on a window's session, each checked on its
    /// grid: the columns in order, and the rows the audit server returns.
    /// </summary>
    public class WebServiceTests
    {
        private const string D = "IN_DATE_RANGE";

        private static OverallReportParams Open(string g, out WS ws)
        {
            // Starts a new request and session each time, so no window state carries over from
            // another test.
            OverallReportParams p = WebSession.NewReport(g, "Corporate");
            ws = new WS();
            return p;
        }

        private static object[] Rows(OverallReportParams p, string col)
        {
            var t = Client.GetReportingObject().GetReport(p.getRemotableOverallReportParams(), "Corporate", 1, 0, 0);
            // Values are sorted, then deduplicated, so expectations compare as ordered arrays
            // whatever the row order or repeats.
            return t.Rows.Cast<System.Data.DataRow>().Select(r => r[col]).OrderBy(v => v).Distinct().ToArray();
        }

        private static string Cols(OverallReportParams p)
        {
            // FieldIDs of the selected columns joined by commas, e.g.
            // "event_type,event_time,trustee".
            return string.Join(",", p.options.GetAllSelectedColumns().Select(d => d.FieldID));
        }

        private static string Grid(OverallReportParams p)
        {
            // The display state's column order, keeping only the IDs that are currently selected.
            return string.Join(",", p.columnDisplayState.GetColumnOrder().Where(Cols(p).Split(',').Contains));
        }

        // a display time as the page's script sends it, that wall time in UTC; hour -1: a date
        private static ClientDateTimeObj At(int month, int day, int hour)
        {
            // Math.Max keeps hour -1 valid for the constructor, and isTimeValid false then marks
            // the value as a date only; e.g. At(1, 5, -1) is midnight of that day with no time.
            var t = new DateTime(2026, month, day, Math.Max(hour, 0), 0, 0, DateTimeKind.Utc);
            return new ClientDateTimeObj { isDateValid = true, isTimeValid = hour >= 0, date = t.Date, time = t, datetime = t };
        }

        private static object Operand(WS ws, string g)
        {
            object f = ws.GetAllConstraints(g)[0];
            // GetAllConstraints returns plain objects, so the public operands field is read by
            // reflection; its first entry holds the filter's value (an Operand or a
            // ClientDateRangeObj here).
            return ((ArrayList)f.GetType().GetField("operands").GetValue(f))[0];
        }

        [Fact]
        public void EventCallsChooseTheRowsAndColumns()
        {
            const string g = "ws-events";
            var p = Open(g, out WS ws);
            Assert.True(ws.SetSelectedEventByEventName(g, true, "Domain authentication"));
            // The empty event name in the list is tolerated.
            ws.StoreSelectedEvents(g, true, new[] { "EventType_AUDITEVT_WIN_ACCT_TRUSTEE_ASSOC", "" });
            Assert.Contains("group_name", ws.GetAvailableColumnsForEvents(g));
            // The three default columns followed by the columns specific to the two chosen events.
            Assert.Equal("event_type,event_time,trustee,auth_type,group_name", Cols(p));
            // Event types come back as codes, compared as strings; the two chosen events give two
            // codes.
            Assert.Equal(new object[] { "5", "6" }, Rows(p, "event_type").Select(Convert.ToString));
            // SelectAllEvents returns false here, yet the report widens to all 17 event types in
            // the seeded data.
            Assert.False(ws.SelectAllEvents(g));
            Assert.Equal(17, Rows(p, "event_type").Length);
        }

        [Fact]
        public void ColumnCallsShowHideAndOrderTheColumns()
        {
            const string g = "ws-columns";
            var p = Open(g, out WS ws);
            p.columnDisplayState.ShowColumns(Cols(p).Split(',')); // as the first load does
            ws.StoreSelectedEvents(g, true, new[] { "EventType_AUDITEVT_VIEW_DOCUMENT" });
            ws.StoreSelectedColumns(g, new[] { "event_id", "client_address" }, true);
            // Hiding event_id leaves client_address as the only added column in the grid.
            ws.StoreSelectedColumns(g, new[] { "event_id" }, false);
            Assert.Equal("event_type,event_time,trustee,entry_path,page_part,client_address", Grid(p));
            // client_address moves before event_type, then event_time goes to index 0, giving
            // event_time,client_address,event_type,trustee,entry_path,page_part.
            Assert.True(ws.MoveColumn(g, "client_address", "event_type") && ws.MoveColumnByIndex(g, "event_time", 0));
            // Shows the "|"-separated columns of the first list and hides those of the second; the
            // expected order then starts with the shown columns.
            ws.SetColumnAppearances(g, "trustee|event_type", "page_part|entry_path");
            Assert.Equal("trustee,event_type,event_time,client_address", Grid(p));
            ws.ShowAllSelectedColumns(g);
            // The hidden selected columns come back at the end, event_id among them.
            Assert.EndsWith("client_address,event_id,success,entry_path,entry_id,page_part", Grid(p));
        }

        [Fact]
        public void FilterCallsNarrowTheRowsAndNegatedOnesDropEveryMatch()
        {
            const string g = "ws-filters";
            var p = Open(g, out WS ws);
            // Wraps ModifyConstraints on client_address; "add", "modify" and "remove" address a
            // filter by its uid.
            Func<string, int, string, bool> like = (cmd, id, v) => ws.ModifyConstraints(g, cmd, "client_address", CT.LIKE, id, v, false);
            Assert.True(like("add", 1, "10.0.1.%") && like("add", 2, "10.0.0.2"));
            Assert.True(like("modify", 2, "10.0.0.1%") && like("remove", 1, null));
            Assert.Equal("10.0.0.1%", ((Operand)Operand(ws, g)).val);
            Assert.Equal(new object[] { "admin", "EXAMPLE\\alice", "EXAMPLE\\bob", "jdoe", "msmith" }, Rows(p, "trustee"));

            // Excluding names matching EXAMPLE\% leaves only the repository users among those the
            // address filter kept.
            Assert.True(ws.ModifyTrusteeConstraintsByName(g, "add", "trustee", CT.UNLIKE_NAME, 0, "EXAMPLE\\%", false));
            var users = new[] { new ClientTrusteeInfoObj { trusteeName = "jdoe", trusteeType = "u" },
                new ClientTrusteeInfoObj { trusteeName = "EXAMPLE\\Auditors", trusteeType = "G" } };
            // Excludes jdoe by a trustee filter; the group in the same list removes none of the
            // remaining users.
            Assert.True(ws.ModifyTrusteeConstraints(g, "add", "trustee", CT.NOT_EQUAL_TO_TRUSTEE, 0, users, false));
            Assert.Equal(new object[] { "admin", "msmith" }, Rows(p, "trustee"));
        }

        [Fact]
        public void DateRangesAndTimesFollowTheDisplayZone()
        {
            const string g = "ws-dates";
            var p = Open(g, out WS ws);
            // Time choice 1 with an offset of 2 makes the display zone UTC+02:00, which the short
            // label shows.
            Assert.True(ws.SetSelectedTimeChoice(g, 1) && ws.SetBrowserTimezoneOffset(g, 2));
            Assert.Equal("UTC+02:00", ws.GetTZShortLbl(g));
            // 10:00 to 12:00 of that day, in display time.
            var dro = new ClientDateRangeObj { rangeType = "RANGE", startTimeObj = At(3, 2, 10), endTimeObj = At(3, 2, 12) };
            Assert.True(ws.ModifyDateRangeConstraints(g, "add", "event_time", D, 7, dro));
            Assert.Equal(2, Rows(p, "event_time").Length);
            // The stored start keeps the wall time as sent, not moved by the two-hour offset.
            Assert.Equal(new DateTime(2026, 3, 2, 10, 0, 0), ((ClientDateRangeObj)Operand(ws, g)).startTimeObj.datetime);
            // a date-only end takes the whole day
            dro = new ClientDateRangeObj { rangeType = "ENDING", startTimeObj = At(1, 5, -1) };
            // "modify" with the same uid 7 replaces the earlier range.
            Assert.True(ws.ModifyDateRangeConstraints(g, "modify", "event_time", D, 7, dro));
            Assert.Equal(3, Rows(p, "event_time").Length);
        }

        [Fact]
        public void LayoutChartAndQueryableDataAreKeptForTheWindow()
        {
            const string g = "ws-layout";
            var p = Open(g, out WS ws);
            ws.SetReportPaneSizes(g, 200, 0, false, true);
            var ui = ReportUI.GetInstance(g, System.Web.HttpContext.Current.Session);
            // The left width passed as 0 leaves LeftPaneWidth at 300, while the hidden flag is
            // stored as true.
            Assert.Equal("200 300 True", ui.TopPaneHeight + " " + ui.LeftPaneWidth + " " + ui.LeftPaneHidden);
            ws.StoreChartPreferences(g, new[] { "trustee", "event_type", "1", "2" });
            // The last entry, "2", becomes the chart style.
            Assert.Equal(2, p.ChartStyleSelection);
            // Column labels are joined with ", ", with non-breaking spaces inside each label.
            Assert.StartsWith("Event\u00a0ID, Event\u00a0type, ", ws.getQueryableDataString(g));
        }

        [Fact]
        public void ErrorsAreLoggedAndKeepWhatWasDoneBeforeThem()
        {
            const string g = "ws-errors";
            var p = Open(g, out WS ws);
            var text = new StringWriter();
            var log = new TextWriterTraceListener(text);
            Trace.Listeners.Add(log);
            // The second trustee has type "q", which the call rejects, logging "Unexpected user
            // type.".
            var users = new[] { new ClientTrusteeInfoObj { trusteeName = "jdoe", trusteeType = "u" }, new ClientTrusteeInfoObj { trusteeType = "q" } };
            Assert.Throws<Exception>(() => ws.ModifyTrusteeConstraints(g, "add", "trustee", CT.LIKE_TRUSTEE, 0, users, false));
            // The first trustee, handled before the failure, stays selected.
            Assert.Equal("jdoe", p.selectedUsers.Single().name);
            var dro = new ClientDateRangeObj { rangeType = "ENDING", startTimeObj = At(1, 5, -1) };
            // Adding a range on an unknown column and removing it by uid both return true, and no
            // interval remains afterwards.
            Assert.True(ws.ModifyDateRangeConstraints(g, "add", "no_such_col", D, 9, dro));
            Assert.True(ws.ModifyDateRangeConstraints(g, "remove", "no_such_col", "", 9, null));
            Assert.Empty(p.selectedIntervals);
            // A non-numeric chart entry throws FormatException, which is also written to the
            // trace.
            Assert.Throws<FormatException>(() => ws.StoreChartPreferences(g, new[] { "trustee", "", "x", "0" }));
            // Removed before the checks, so later tests' trace output doesn't go to this writer.
            Trace.Listeners.Remove(log);
            foreach (string error in new[] { "Unexpected user type.", "FormatException" })
                Assert.Contains(error, text.ToString());
        }
    }
}
