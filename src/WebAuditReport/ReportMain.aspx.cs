using System;
using System.Web.UI.HtmlControls;

namespace WebAuditReport
{
    /// <summary>
    /// The report page of one window (searchId): the grid of the chosen repository's events.
    /// </summary>
    public class ReportMain : AuditPage
    {
        protected HtmlForm form1;
        protected ReportCtrl.ReportCtrl rptctrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            rptctrl.RepositoryName = param.SelAuditRepository;
        }

        /// <summary>
        /// The style of the top (chart) or left (filters) pane: the size WS.SetReportPaneSizes
        /// stored for this window, or not shown while that pane is hidden.
        /// </summary>
        protected string PaneStyle(bool top)
        {
            if (top)
                return ReportUI.TopPaneHidden ? "display:none" : "height:" + ReportUI.TopPaneHeight + "px";
            return ReportUI.LeftPaneHidden ? "display:none" : "width:" + ReportUI.LeftPaneWidth + "px";
        }

        /// <summary>
        /// Sends the report as a zip named after the repository, split into parts when it has
        /// more rows than one part holds.
        /// </summary>
        public void DownloadCSV(object sender, EventArgs e)
        {
            rptctrl.Export(param.SelAuditRepository, rptctrl.RecordCount >= rptctrl.SplitRowSize);
        }
    }
}
