namespace WebAuditReport {

    public partial class DateTimePickerCtrl {

        protected global::ComponentArt.Web.UI.Calendar PickerCalendar;

        protected global::System.Web.UI.WebControls.TextBox TimePicker1;

        protected global::AjaxControlToolkit.MaskedEditExtender MaskedTimePicker1;

        protected global::AjaxControlToolkit.MaskedEditValidator TimePicker1Validator;

        protected global::ComponentArt.Web.UI.Calendar DisplayCalendar;
    }
}
