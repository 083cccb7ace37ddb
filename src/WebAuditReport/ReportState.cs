using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace WebAuditReport
{
    /// <summary>
    /// The report settings of one browser window, kept in session under the window's GUID.
    /// </summary>
    public class ReportState
    {
        public readonly OverallReportParams Params;

        private ReportState(OverallReportParams p)
        {
            Params = p;
        }

        private static string Key(string reportGuid)
        {
            return reportGuid + "_reportState";
        }

        /// <summary>
        /// The window's state, created with default settings on first access.
        /// </summary>
        public static ReportState Get(string reportGuid, HttpSessionState session)
        {
            ReportState state = (ReportState)session[Key(reportGuid)];
            if (state == null)
            {
                Reset(reportGuid, session);
                state = (ReportState)session[Key(reportGuid)];
            }
            return state;
        }

        /// <summary>
        /// Whether the session holds the window's state, without creating it.
        /// </summary>
        public static bool Exists(string reportGuid, HttpSessionState session)
        {
            return session[Key(reportGuid)] != null;
        }

        /// <summary>
        /// Stores default settings for the window. The repository is the request's "repository"
        /// parameter, else the window's current one, else the first the user may see.
        /// </summary>
        public static void Reset(string reportGuid, HttpSessionState session)
        {
            string repository = HttpContext.Current.Request.QueryString["repository"];
            ReportState old = (ReportState)session[Key(reportGuid)];
            if (string.IsNullOrEmpty(repository) && old != null)
                repository = old.Params.SelAuditRepository;
            if (string.IsNullOrEmpty(repository))
            {
                string testedName;
                repository = RemotingInterface.GetRepositoriesForCurrentUser(out testedName)[0];
            }
            session[Key(reportGuid)] = new ReportState(new OverallReportParams(repository));
        }
    }
}
