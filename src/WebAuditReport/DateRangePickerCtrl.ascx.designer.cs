namespace WebAuditReport
{
    public partial class DateRangePickerCtrl
    {
        protected global::System.Web.UI.WebControls.Panel OuterPanel;
        protected global::System.Web.UI.WebControls.RadioButton RadioRange;
        protected global::System.Web.UI.WebControls.RadioButton RadioBeginning;
        protected global::System.Web.UI.WebControls.RadioButton RadioEnding;
        protected global::System.Web.UI.WebControls.RadioButton RadioAge;
        protected DateTimePickerCtrl DateTimePick1;
        protected DateTimePickerCtrl DateTimePick2;
        protected global::System.Web.UI.WebControls.TextBox AgeTextBox;
    }
}
