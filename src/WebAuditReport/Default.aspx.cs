using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebAuditReport
{
    /// <summary>
    /// The start page: the repositories the user may see; choosing one starts a report for a
    /// new window.
    /// </summary>
    public class _Default : AuditPage
    {
        protected HtmlForm form1;
        protected Label UserName;
        protected BulletedList RepositoryList;

        public static string Version
        {
            get { return typeof(_Default).Assembly.GetName().Version.ToString(); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["repository"]))
            {
                // A saved report (report=<name>, from the report list) opens with its own settings;
                // without one, or with one the user may not open, the window gets the defaults.
                bool loaded = false;
                if (!string.IsNullOrEmpty(Request.QueryString["report"]))
                {
                    LoadResetSearchParams();
                    loaded = Report.ReportManager.Load_Report(Request.QueryString["report"], User.Identity.Name, param);
                }
                if (!loaded)
                {
                    ResetSearchParams();
                }
                Response.Redirect("ReportMain.aspx?searchId=" + ReportGuid);
            }

            string testedName;
            List<string> repositories = RemotingInterface.GetRepositoriesForCurrentUser(out testedName);
            UserName.Text = Server.HtmlEncode(testedName);
            foreach (string repository in repositories)
                RepositoryList.Items.Add(new ListItem(repository, "Default.aspx?repository=" + Server.UrlEncode(repository)));
        }
    }
}
