namespace WebAuditReport.ColumnSelection {

    public partial class ColumnSelectionCtrl {

        protected global::System.Web.UI.HtmlControls.HtmlSelect HiddenColumns;

        protected global::System.Web.UI.HtmlControls.HtmlSelect VisibleColumns;
    }
}
