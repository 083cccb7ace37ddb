/*
 * Keeps the pane layout for each report in session state, with one instance per report GUID.
 */
using System.Web.SessionState;

namespace WebAuditReport
{
    internal class ReportUI
    {
        public static ReportUI GetInstance(string reportGuid, HttpSessionState Session)
        {
            ReportUI ui = (ReportUI)Session[reportGuid + "_reportUI"];
            if (ui == null)
            {
                // The key is the GUID plus "_reportUI", and the first access stores a default
                // instance, so the result is never null.
                Session[reportGuid + "_reportUI"] = ui = new ReportUI();
            }

            return ui;
        }

        public int TopPaneHeight = 305;
        public int LeftPaneWidth = 300;
        public bool TopPaneHidden = false;
        public bool LeftPaneHidden = false;
    }

}
