namespace WebAuditReport.TimezonePickerDlg
{
    public partial class TimezonePickerDlg
    {
        protected global::ComponentArt.Web.UI.Dialog tzDlg;

        protected global::System.Web.UI.WebControls.Literal Literal1;

        protected global::WebAuditReport.TimezonePickerCtrl.TimezonePickerCtrl timePicker;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton OkButton;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton CancelButton;
    }
}
