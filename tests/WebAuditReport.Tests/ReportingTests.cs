/*
 * Runs reports through the program's reporting object, using parameters from a report made under a
 * guid. The tests check record counts, paging, sort order and trustee filtering. The last test
 * sets the request's user to see which repositories each user may open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;
using System.Web;
using AuditRemoting;
using WebAuditReport;
using Xunit;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// Reports of the audit database stand-in through the project's own SQL and criteria.
    /// </summary>
    public class ReportingTests
    {
        private static OverallReportParams LogonsAndLogoffs(string guid)
        {
            OverallReportParams p = WebSession.NewReport(guid, "Corporate");
            var ws = new WS();
            // The logon event is selected by its name from the event map, and logoff by its key.
            ws.SetSelectedEventByEventName(guid, true, p.DataDescriptor.em.FindEventType(EventType.AUDITEVT_LOGON).name);
            ws.StoreSelectedEvents(guid, true, new[] { "EventType_AUDITEVT_LOGOFF" });
            return p;
        }

        [Fact]
        public void ReportGivesThePageOfMatchingRowsInSortOrder()
        {
            OverallReportParams p = LogonsAndLogoffs("report-page");
            new WS().ModifyConstraints("report-page", "add", "trustee", CriterionType.LIKE_NAME, 1, "EXAMPLE\\%", false);
            p.PrimarySortColumn = "event_time";
            p.PrimarySortDir = "DESC";

            var reporting = Client.GetReportingObject();
            // Six rows match; at 4 per page, page 1 holds 4 and page 2 the other 2.
            Assert.Equal(6, reporting.GetRecordCount(p.getRemotableOverallReportParams(), "Corporate"));
            DataTable page1 = reporting.GetReport(p.getRemotableOverallReportParams(), "Corporate", 1, 4, 0);
            DataTable page2 = reporting.GetReport(p.getRemotableOverallReportParams(), "Corporate", 2, 4, 0);
            Assert.Equal(4, page1.Rows.Count);
            Assert.Equal(2, page2.Rows.Count);
            var rows = new List<DataRow>();
            foreach (DataTable t in new[] { page1, page2 })
                foreach (DataRow r in t.Rows)
                    rows.Add(r);
            // Rows of both pages are checked as one list, so the descending time order must also
            // hold across the page boundary.
            for (int i = 0; i < rows.Count; i++)
            {
                Assert.StartsWith("EXAMPLE\\", (string)rows[i]["trustee"]);
                Assert.Contains(Convert.ToInt32(rows[i]["event_type"]), new[] { 1, 2 });
                if (i > 0)
                    Assert.True((DateTime)rows[i - 1]["event_time"] >= (DateTime)rows[i]["event_time"]);
            }
            // A page size of 0 returns all six rows at once.
            Assert.Equal(6, reporting.GetReport(p.getRemotableOverallReportParams(), "Corporate", 1, 0, 0).Rows.Count);
        }

        [Fact]
        public void DomainGroupTrusteeFilterTakesTheGroupsMembers()
        {
            OverallReportParams p = LogonsAndLogoffs("report-group");
            // Trustee type G marks the entry as a group, and the rows returned belong to the
            // group's members.
            var group = new ClientTrusteeInfoObj { trusteeName = "EXAMPLE\\Auditors", trusteeType = "G" };
            Assert.True(new WS().ModifyTrusteeConstraints("report-group", "add", "trustee", CriterionType.LIKE_TRUSTEE, 0, new[] { group }, false));

            DataTable rows = Client.GetReportingObject().GetReport(p.getRemotableOverallReportParams(), "Corporate", 1, 0, 0);
            Assert.NotEmpty(rows.Rows);
            foreach (DataRow r in rows.Rows)
                Assert.Contains((string)r["trustee"], new[] { "EXAMPLE\\alice", "EXAMPLE\\bob" });
        }

        [Fact]
        public void RepositoriesFollowAllowedAndDeniedTrustees()
        {
            WebSession.Start("");
            Assert.Equal(new[] { "Corporate", "Legal" }, Visible(null));
            Assert.Equal(new[] { "Corporate", "Legal" }, Visible("EXAMPLE\\alice", "EXAMPLE\\Auditors"));
            // Legal denies the group Auditors before bob himself
            Assert.Equal(new[] { "Corporate" }, Visible("EXAMPLE\\bob", "EXAMPLE\\Auditors"));
            // Two users in the same group see different repositories, so rules for single users
            // count as well as group rules.
            Assert.Equal(new[] { "Legal" }, Visible("EXAMPLE\\dave", "EXAMPLE\\Clerks"));
            Assert.Empty(Visible("EXAMPLE\\carol", "EXAMPLE\\Clerks"));
        }

        private static string[] Visible(string user, params string[] groups)
        {
            // Without a user, the principal has an empty name and no roles; with one, the roles
            // are the groups plus the user's own name.
            HttpContext.Current.User = user == null
                ? new GenericPrincipal(new GenericIdentity(""), new string[0])
                : new GenericPrincipal(new GenericIdentity(user), new List<string>(groups) { user }.ToArray());
            string testedName;
            List<string> repositories = RemotingInterface.GetRepositoriesForCurrentUser(out testedName);
            // Sorting makes the comparison independent of the order in which repositories are
            // returned.
            repositories.Sort();
            return repositories.ToArray();
        }
    }
}
