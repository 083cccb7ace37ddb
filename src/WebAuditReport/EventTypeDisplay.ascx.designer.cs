namespace WebAuditReport
{
    public partial class EventTypeDisplay
    {
        protected global::System.Web.UI.WebControls.Label innerLabel;
    }
}
