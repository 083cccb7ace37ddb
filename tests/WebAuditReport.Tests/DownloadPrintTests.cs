/*
 * Drives the CSV download and the printable report on pages built in the test process. The
 * report's settings are made first, and then the page's private controls are wired in by name. The
 * download's body is captured through the response filter and unpacked as a zip of UTF-16 CSV
 * parts. The printable report's HTML is read from the response writer after its load and
 * child-control steps run in page order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AuditRemoting;
using ComponentArt.Web.UI;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// The download (ReportMain.DownloadCSV) and the printable report. A Page cannot be built
    /// outside a host (its constructor reads the web configuration), so the pages run on an
    /// instance whose request intrinsics and controls are set by hand.
    /// </summary>
    public class DownloadPrintTests
    {
        /// <summary>
        /// Authentication events of EXAMPLE users with subtype and group, in a browser zone.
        /// </summary>
        private static void AuthReport(string guid, double offset)
        {
            // The report is registered under the guid first, so the later calls that take the guid
            // act on it.
            var p = WebSession.NewReport(guid, "Corporate");
            var ws = new WS();
            ws.StoreSelectedEvents(guid, true, new[] { "EventType_AUDITEVT_WINDOWS_AUTHENTICATION",
                "EventType_AUDITEVT_WIN_ACCT_TRUSTEE_ASSOC", "EventType_AUDITEVT_CHANGE_GROUP_MEMBERSHIP" });
            ws.StoreSelectedColumns(guid, new[] { "auth_type", "group_name" }, true);
            ws.ModifyConstraints(guid, "add", "trustee", CriterionType.LIKE_NAME, 1, "EXAMPLE\\%", false);
            ws.SetSelectedTimeChoice(guid, 1);
            // The offset is in hours: 5.5 shows as UTC+05:30, and -5 as UTC-05:00.
            ws.SetBrowserTimezoneOffset(guid, offset);
            p.PrimarySortColumn = "event_time";
        }

        /// <summary>
        /// Each entry of the zip with its lines after the UTF-16 byte order mark; the record count
        /// is what the grid's bind sets.
        /// </summary>
        private static Dictionary<string, string[]> Download(string guid, int splitRowSize)
        {
            var body = new MemoryStream();
            // The response output passes into this stream, so the zip bytes can be read back after
            // the download returns.
            HttpContext.Current.Response.Filter = body;
            ReportMain page = WebSession.NewPage<ReportMain>(guid);
            var ctrl = new ReportCtrl.ReportCtrl { Page = page, RepositoryName = "Corporate" };
            var grid = new Grid();
            // Supplies the record count that the grid's bind would otherwise set, using the same
            // report parameters.
            grid.RecordCount = Client.GetReportingObject().GetRecordCount(page.param.getRemotableOverallReportParams(), "Corporate");
            WebSession.Set(ctrl.GetType(), ctrl, "page", page);
            WebSession.Set(ctrl.GetType(), ctrl, "ReportGrid", grid);
            // This is the number of rows per CSV part; 65000 keeps one file, and small sizes force
            // a split.
            WebSession.Set(ctrl.GetType(), ctrl, "m_SplitRowSize", splitRowSize);
            WebSession.Set(typeof(ReportMain), page, "rptctrl", ctrl);

            page.DownloadCSV(null, null);

            var parts = new Dictionary<string, string[]>();
            // Entries are read in zip order, and that order is what the dictionary's keys are
            // later compared in.
            using (var zip = new ZipInputStream(new MemoryStream(body.ToArray())))
                for (ZipEntry entry = zip.GetNextEntry(); entry != null; entry = zip.GetNextEntry())
                {
                    var part = new MemoryStream();
                    zip.CopyTo(part);
                    byte[] b = part.ToArray();
                    // Each part must start with the UTF-16 little-endian byte order mark; the text
                    // is decoded from the third byte on.
                    Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { b[0], b[1] });
                    // The trailing newline is trimmed first so that splitting leaves no empty last
                    // line.
                    parts[entry.Name] = Encoding.Unicode.GetString(b, 2, b.Length - 2).TrimEnd('\n').Split('\n');
                }
            return parts;
        }

        [Fact]
        public void DownloadZipsTheFilteredReportAsUtf16TabSeparatedCsv()
        {
            AuthReport("dl-csv", 5.5);

            string[] lines = Download("dl-csv", 65000)["Corporate.csv"];

            Assert.Equal("\"Event type\"\t\"Time\"\tTime zone\t\"User\"\t\"Security action\"\t\"Group or account\"", lines[0]);
            Assert.Equal(5, lines.Length);
            // The time is shown at +05:30, so 13:35 here is 08:05 UTC; the expected text uses
            // DateTime's default formatting in the current culture.
            Assert.Equal("\"Domain authentication\"\t\"" + new DateTime(2026, 3, 2, 13, 35, 0)
                + "\"\t\"Browser time (UTC+05:30)\"\t\"EXAMPLE\\alice\"\t\"Access granted\"\t\"\"", lines[1]);
        }

        [Fact]
        public void ReportOfSplitRowSizeRowsOrMoreIsSplitIntoNumberedParts()
        {
            // header and 4 rows fit in 5 lines
            AuthReport("dl-whole", 0);
            // A header and four rows fit in a split size of 5, so one unnumbered file is written.
            Assert.Equal(new[] { "Corporate.csv" }, Download("dl-whole", 5).Keys);

            AuthReport("dl-split", 0);
            // At size 4 the report splits: the first part holds the header and three rows, and the
            // second holds the last row with no header; names carry a six-digit sequence.
            var parts = Download("dl-split", 4);
            Assert.Equal(new[] { "Corporate000001.csv", "Corporate000002.csv" }, parts.Keys);
            Assert.Equal(4, parts["Corporate000001.csv"].Length);
            Assert.StartsWith("\"Event type\"", parts["Corporate000001.csv"][0]);
            Assert.Equal("\"Denial revoked\"", Assert.Single(parts["Corporate000002.csv"]).Split('\t')[4]);
        }

        private static string Print(string guid)
        {
            PrintableReport page = WebSession.NewPage<PrintableReport>(guid);
            // The result table is supplied by hand, and then the hidden load handler and
            // CreateChildControls run in that order.
            WebSession.Set(typeof(PrintableReport), page, "ResultTable", new Table());
            typeof(PrintableReport).GetMethod("Page_Load", WebSession.Hidden).Invoke(page, new object[] { null, EventArgs.Empty });
            typeof(PrintableReport).GetMethod("CreateChildControls", WebSession.Hidden).Invoke(page, null);
            return HttpContext.Current.Response.Output.ToString();
        }

        [Fact]
        public void PrintableReportShowsTheShownColumnsInDisplayOrder()
        {
            AuthReport("print", -5);
            var ws = new WS();
            ws.ReorderColumns("print", new[] { "trustee", "auth_type", "event_time", "event_type", "group_name" });
            // The column is hidden after the reorder, so the printed headings follow the new order
            // without it.
            ws.HideColumn("print", "group_name");
            Func<int, ClientDateTimeObj> march = d => new ClientDateTimeObj { isDateValid = true, isTimeValid = true, datetime = new DateTime(2026, 3, d) };
            // The range is entered in display time; the print shows it as entered, not converted
            // to UTC.
            ws.ModifyDateRangeConstraints("print", "add", "event_time", "IN_DATE_RANGE", 7,
                new ClientDateRangeObj { rangeType = "RANGE", startTimeObj = march(1), endTimeObj = march(8) });

            string html = Print("print");

            Assert.Contains("Time zone: Browser time (UTC-05:00)<br/>", html);
            Assert.Contains("<b>Selected events: </b>Domain authentication, Domain account association, Group membership change<br/>", html);
            // the range as entered, in the display zone
            Assert.Contains("<tr><td>Time</td><td>is in date range</td><td>in between " + new DateTime(2026, 3, 1) + " and " + new DateTime(2026, 3, 8) + "</td></tr>", html);
            Assert.Contains("<tr><td>User</td><td>name is like</td><td>EXAMPLE\\%</td></tr>", html);
            Assert.Contains("<tr><th>User</th><th>Security action</th><th>Time</th><th>Event type</th></tr>", html);
            // The first row has the Alt class, and its 03:05 is 08:05 UTC shifted by -5 hours.
            Assert.Contains("<tr><td class=Alt>EXAMPLE\\alice</td><td class=Alt>Access granted</td><td class=Alt>"
                + new DateTime(2026, 3, 2, 3, 5, 0) + "</td><td class=Alt>Domain authentication</td></tr>", html);
        }

        [Fact]
        public void PrintableReportOfAWindowTheSessionDoesNotHoldIsASessionTimeout()
        {
            // No report was made for this search id, so the page finds no report state.
            var session = WebSession.Start("searchId=print-unknown");
            PrintableReport page = WebSession.NewPage<PrintableReport>(null);

            // Page_Init is declared on the PrintablePage base, so it is looked up there.
            typeof(PrintablePage).GetMethod("Page_Init", WebSession.Hidden).Invoke(page, new object[] { null, EventArgs.Empty });

            Assert.Equal(Resources.LocalizeStrings.SESSION_TIMEOUT, HttpContext.Current.Response.Output.ToString());
            // The unknown id leaves no report state entry in the session.
            Assert.Null(session["print-unknown_reportState"]);
        }
    }
}
