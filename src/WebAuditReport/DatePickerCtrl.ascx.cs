/*
 * Date picker built on two ComponentArt calendars. On each load both calendars take the current
 * culture. The display calendar gets its navigation images, a script hook for selection changes
 * and a pop-up anchor. On the first load both calendars start at InitialDate.
 */
namespace WebAuditReport {
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class DateTimePickerCtrl : System.Web.UI.UserControl {

        #region Public Properties
        /// <summary>
        /// Evaluated when the control is created, so unless a value is set, the picker starts at
        /// the server's current time for that request.
        /// </summary>
        DateTime m_initialDate = DateTime.Now;
        string m_dateLabel = "Date:";

        public DateTime InitialDate {
            get { return m_initialDate; }
            set { m_initialDate = value; }
        }
        string m_timeLabel = "Time:";

        public string DateLabel {
            get { return m_dateLabel; }
            set { m_dateLabel = value; }
        }

        public string TimeLabel {
            get { return m_timeLabel; }
            set { m_timeLabel = value; }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e) {
            int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
            DisplayCalendar.CultureId = lcid;
            PickerCalendar.CultureId = lcid;

            //set them all to be nice 1 pixel gifs with html characters
            DisplayCalendar.PrevImageUrl = string.Format("cal_Month{0}.gif" ,lString.htmlLeft);
            DisplayCalendar.NextImageUrl = string.Format("cal_Month{0}.gif" , lString.htmlRight);

            // The hook's name is built from the client ID, for example "Picker1_OnDateChange" for
            // client ID "Picker1". Page script must define a function with that name.
            DisplayCalendar.ClientEvents.SelectionChanged = new ComponentArt.Web.UI.ClientEvent(string.Format("{0}_{1}", this.ClientID, "OnDateChange"  ));

            // The markup needs an element with this ID for the pop-up to expand from.
            DisplayCalendar.PopUpExpandControlId = this.ClientID + "_outerdiv";

            // On the first load only, so a postback keeps the date the user picked.
            if (!IsPostBack) {
                PickerCalendar.SelectedDate = InitialDate;
                PickerCalendar.VisibleDate = InitialDate;

                DisplayCalendar.SelectedDate = InitialDate;
                DisplayCalendar.VisibleDate = InitialDate;     
            }
        }
    }
}
