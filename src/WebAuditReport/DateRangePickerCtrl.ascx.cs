/*
 * Code-behind for a control that sets default dates on its two date-time pickers and can hide its
 * whole panel through DisplayCtrl.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAuditReport
{
    public partial class DateRangePickerCtrl : System.Web.UI.UserControl
    {
        private bool m_displayCtrl = true;
        public bool DisplayCtrl
        {
            get { return m_displayCtrl; }
            set { m_displayCtrl = value; }

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The pickers default to the last 14 days; they take it on the first load only.
            this.DateTimePick1.InitialDate = DateTime.Now.AddDays(-14);
            this.DateTimePick2.InitialDate = DateTime.Now;

            // When DisplayCtrl is false the panel is still rendered but hidden with display:none,
            // so its fields stay in the page.
            OuterPanel.Style.Add("display", DisplayCtrl ? "" : "none");
        }
    }
}
