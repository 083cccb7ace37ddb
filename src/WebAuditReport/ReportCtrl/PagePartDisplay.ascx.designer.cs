namespace WebAuditReport.ReportCtrl
{
    public partial class PagePartDisplay
    {
        protected global::System.Web.UI.WebControls.Label PagePartName;
    }
}
