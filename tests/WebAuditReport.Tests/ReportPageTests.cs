/*
 * Exercises the report page served by the running application over HTTP, through a session whose
 * cookies persist between requests. Each test opens a report from the start page and then
 * requests, or posts back to, the page it was redirected to. The rendered HTML is checked with
 * substring and regular-expression matches, and one test raises a dialog's load event directly.
 */
using System;
using System.Text.RegularExpressions;
using Obnevio;
using Xunit;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// The report page as the running application serves it: the grid's sorted heading and the
    /// skinned dialogs.
    /// </summary>
    public class ReportPageTests
    {
        private static string OpenReport(HostSession session)
        {
            // The start page redirects to the report page, whose address carries the new search
            // id.
            string html = session.Get("Default.aspx?repository=Corporate");
            Assert.Contains("ReportMain.aspx?searchId=", session.Address.ToString());
            return html;
        }

        [Fact]
        public void SortedHeadingShowsItsArrowAndFlipsIt()
        {
            var session = new HostSession();
            OpenReport(session);
            // Takes the last path segment with its query, so later requests stay relative to the
            // page.
            string page = session.Address.PathAndQuery.Substring(session.Address.PathAndQuery.LastIndexOf('/') + 1);
            // These are grid callback parameters for a sort on page 0; %24 encodes the $ in the
            // grid's id, and the sort expression is appended.
            string sort = page + "&cagrid=rptctrl%24ReportGrid&caaction=sort&capage=0&caarg=";

            // Sorting ascending gives the sorted heading the ASC template and leaves the others
            // plain; sorting descending switches it.
            string grid = session.Get(sort + "event_time%20ASC");
            Assert.Contains("data-f=\"event_time\" data-ct=\"HeaderTemplateASC\"", grid);
            Assert.Contains("data-f=\"trustee\" data-ct=\"HeaderTemplate\"", grid);
            grid = session.Get(sort + "event_time%20DESC");
            Assert.Contains("data-f=\"event_time\" data-ct=\"HeaderTemplateDESC\"", grid);
        }

        [Fact]
        public void DialogsHoldTheirOwnContentInTheSkinAcrossPostbacks()
        {
            var session = new HostSession();
            string html = OpenReport(session);

            // the skin's header with the dialog's title, its close calling the dialog's client object
            Assert.Contains("<b>About</b> <a href=\"#\" onclick=\"about_Dialog1.close(); return false;\">x</a>", html);
            // the dialog's own content inside the skin's content element
            Assert.Matches(@"<div id=""about_Dialog1_content""[^>]*>((?!</div>)[\s\S])*Version 1\.0\.0\.0", html);
            Assert.Contains("<option value=\"EXAMPLE\">EXAMPLE</option>", html);

            // the trustee dialog's domain list is filled on the first load only: it comes back from view state
            var form = HostSession.HiddenFields(html);
            // All hidden fields, view state included, are posted back with a Refresh event, as the
            // page's form would send them.
            form["rptctrl$PostBackEvent"] = "Refresh";
            html = session.Post(session.Address.PathAndQuery.Substring(session.Address.PathAndQuery.LastIndexOf('/') + 1), form);
            Assert.Contains("<option value=\"EXAMPLE\">EXAMPLE</option>", html);
        }

        [Fact]
        public void DialogRaisesItsLoadEvent()
        {
            var dialog = new DialogEx();
            bool loaded = false;
            dialog.Load += delegate { loaded = true; };
            // OnLoad is protected on Control, so it is invoked by reflection.
            typeof(System.Web.UI.Control).GetMethod("OnLoad", WebSession.Hidden).Invoke(dialog, new object[] { EventArgs.Empty });
            Assert.True(loaded);
        }

        [Fact]
        public void DatePickerKeepsThePickedDateAcrossAPostback()
        {
            var session = new HostSession();
            OpenReport(session);
            // The filter page takes the same query, and so the same search id.
            string filters = "CriteriaModify.aspx?" + session.Address.Query.TrimStart('?');
            var form = HostSession.HiddenFields(session.Get(filters));
            form["criteriaOperandInputCtrl1$dateRange$rangeType"] = "RadioRange";
            form["criteriaOperandInputCtrl1$dateRange$DateTimePick1$PickerCalendar"] = "2026-03-02";
            string html = session.Post(filters, form);
            // After the postback, the picker's input still holds the posted date.
            Assert.Matches(@"id=""criteriaOperandInputCtrl1_dateRange_DateTimePick1_PickerCalendar""[^>]*value=""2026-03-02""", html);
        }
    }
}
