namespace WebAuditReport {

    public partial class ReportInfoDlg {

        protected global::ComponentArt.Web.UI.Dialog DialogReportInfo;

        protected global::System.Web.UI.WebControls.TextBox ReportName;
    }
}
