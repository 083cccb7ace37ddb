/*
 * Builds a report through the web service calls on one window's session and saves it. It then
 * rebuilds a fresh window the way the start page does and loads the saved definition into it. The
 * reloaded report is compared with the original on its generated SQL, parameters, sorting, paging,
 * column layout, date interval and trustee filter. Ownership is checked by listing and reopening
 * the report as a second user, for both a private and a shared report. Each test uses its own
 * window guid and a report name made unique per run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.SessionState;
using AuditRemoting;
using WebAuditReport.Report;
using Xunit;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// Saved reports as WS.SaveReport stores them (with the owner it would pass) and the start
    /// page reopens them.
    /// </summary>
    public class SavedReportTests
    {
        private const string Alice = @"EXAMPLE\alice";
        private const string Bob = @"EXAMPLE\bob";

        /// <summary>
        /// Appends the first eight hex digits of a fresh GUID (the "N" format has no hyphens), e.g.
        /// "weekly 3f2a9c1b", so a name saved in an earlier run doesn't make Save_Report refuse the
        /// new one as taken.
        /// </summary>
        private static string Unique(string name)
        {
            return name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// As Default.aspx?repository=..&amp;report=.. does: AuditPage.LoadResetSearchParams for a
        /// new window, then the saved definition; null when the user may not open it.
        /// </summary>
        private static OverallReportParams Reopen(string guid, string name, string user)
        {
            HttpSessionState session = WebSession.Start("repository=Corporate");
            ReportState.Reset(guid, session);
            OverallReportParams p = ReportState.Get(guid, session).Params;
            // Clears the default column selection that a new window gets, so the reloaded columns
            // come from the saved report alone; NewReport does the opposite and selects them.
            p.options[0].UnselectAllAutoSelectedColumns();
            // Load_Report fills p in place; its false result becomes null, which the tests expect
            // for a user who may not open the report and for a name never saved.
            return ReportManager.Load_Report(name, user, p) ? p : null;
        }

        [Fact]
        public void SavedReportListsForItsOwnerAndReopensWithItsSettings()
        {
            OverallReportParams p = WebSession.NewReport("saved-src", "Corporate");
            var ws = new WS();
            ws.StoreSelectedEvents("saved-src", true, new[] { "EventType_AUDITEVT_LOGON", "EventType_AUDITEVT_LOGOFF" });
            // A LIKE filter on trustee names with uid 7, then a not-equal filter on the second
            // user by name; after reopening, that user must come back as an UNKNOWN-typed filtered
            // user with the same id.
            ws.ModifyConstraints("saved-src", "add", "trustee", CriterionType.LIKE_NAME, 7, "EXAMPLE\\%", false);
            ws.ModifyTrusteeConstraintsByName("saved-src", "add", "trustee", CriterionType.NOT_EQUAL_TO_TRUSTEE, 0, Bob, false);
            var range = new ClientDateRangeObj { rangeType = "BEGINNING" };
            range.startTimeObj.isDateValid = range.startTimeObj.isTimeValid = true;
            range.startTimeObj.datetime = range.startTimeObj.date = new DateTime(2026, 2, 1, 0, 0, 0, DateTimeKind.Utc);
            // Uid 42 must reappear on the reopened report's single interval, paired with its
            // column as "42 event_time".
            ws.ModifyDateRangeConstraints("saved-src", "add", "event_time", "IN_DATE_RANGE", 42, range);
            p.PrimarySortColumn = "event_time";
            p.PrimarySortDir = "DESC";
            p.PageSize = 10;
            p.columnDisplayState.ShowColumns(new[] { "event_type", "event_time", "trustee" });
            p.columnDisplayState.SetColumnWidth("trustee", 200);

            string name = Unique("Alice logons");
            // The second argument false saves the report as private; the other test passes true
            // and expects the report to list for another user.
            Assert.True(ReportManager.Save_Report(name, false, p, Alice));
            Assert.Contains(new KeyValuePair<string, string>(name, "Corporate"), ReportManager.Get_Report_List(Alice));
            Assert.DoesNotContain(ReportManager.Get_Report_List(Bob), r => r.Key == name);
            // A private report is hidden from the second user's list, and it can't be reopened by
            // that user either.
            Assert.Null(Reopen("saved-bob", name, Bob));

            OverallReportParams q = Reopen("saved-alice", name, Alice);
            // Comparing the remotable forms checks the SQL both windows would send, not just the
            // fields copied by the save.
            RemotableOverallReportParams a = p.getRemotableOverallReportParams(), b = q.getRemotableOverallReportParams();
            Assert.Equal(a.SqlPagedDerivedTable, b.SqlPagedDerivedTable);
            Assert.Equal(a.CriteriaSql, b.CriteriaSql);
            Assert.Equal(a.CriteriaParameters.Values, b.CriteriaParameters.Values);
            // The secondary sort was never set, so both of its entries must stay null after the
            // round trip.
            Assert.Equal(new[] { "event_time", "DESC", null, null }, new[] { q.PrimarySortColumn, q.PrimarySortDir, q.SecondarySortColumn, q.SecondarySortDir });
            Assert.Equal(10, q.PageSize);
            // Columns without a set width serialize as -1; only trustee was given 200.
            Assert.Equal("event_type:-1,event_time:-1,trustee:200", q.columnDisplayState.ToSerializedString());
            Assert.Equal(new[] { "42 event_time" }, q.selectedIntervals.Select(i => i.uid + " " + i.ColumnName));
            Assert.Equal(p.filteredUsers[0].id, q.filteredUsers.Single(u => u.name == Bob && u.type == UserType.UNKNOWN).id);

            // the reopened report finds the same events: logons and logoffs of EXAMPLE users but
            // bob from February on
            var reporting = Client.GetReportingObject();
            // Runs the original's SQL against the audit server; the count must fall in 1..55, and
            // the reopened parameters must give the same count.
            int count = reporting.GetRecordCount(a, "Corporate");
            Assert.InRange(count, 1, 55);
            Assert.Equal(count, reporting.GetRecordCount(b, "Corporate"));
        }

        [Fact]
        public void EmptyIllegalAndTakenNamesAreRefused()
        {
            OverallReportParams p = WebSession.NewReport("saved-names", "Corporate");
            // The name holds spaces, an ampersand and apostrophes, which must be accepted, unlike
            // the characters in the list of bad names below.
            string name = Unique("Shared R&D 'weekly'");
            Assert.True(ReportManager.Save_Report(name, true, p, Alice));
            // Saving the same name again is refused for the same owner, and also for another user,
            // even as a private report.
            Assert.False(ReportManager.Save_Report(name, true, p, Alice));
            Assert.False(ReportManager.Save_Report(name, false, p, Bob));
            // Null, empty, whitespace-only names and names holding any of / \ : * ? " < > | are
            // each refused; the name is the assertion's message, so a failure shows which one was
            // accepted.
            foreach (string bad in new[] { null, "", "   ", "a/b", "a\\b", "a:b", "a*b", "a?b", "a\"b", "a<b", "a>b", "a|b" })
                Assert.False(ReportManager.Save_Report(bad, false, p, Alice), bad);

            // a shared report lists for everyone, once
            Assert.Single(ReportManager.Get_Report_List(Bob), r => r.Key == name);
            // A shared report can be reopened by a user who isn't its owner.
            Assert.NotNull(Reopen("saved-shared", name, Bob));
            Assert.Null(Reopen("saved-none", Unique("never saved"), Alice));
        }
    }
}
