namespace WebAuditReport
{
    public partial class About
    {
        protected global::ComponentArt.Web.UI.Dialog Dialog1;

        protected global::System.Web.UI.WebControls.Literal Literal1;

        protected global::System.Web.UI.HtmlControls.HtmlButton OkButton;
    }
}
