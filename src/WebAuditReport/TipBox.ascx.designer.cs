namespace WebAuditReport
{
    public partial class TipBox
    {
        protected global::System.Web.UI.WebControls.PlaceHolder ChildPlaceHolder;
    }
}
