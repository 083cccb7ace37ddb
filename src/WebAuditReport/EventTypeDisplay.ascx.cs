using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebAuditReport
{
    public partial class EventTypeDisplay : System.Web.UI.UserControl
    {
        private string m_eventValue;

        public string eventValue
        {
            set
            {
                m_eventValue = value;
            }
            get
            {
                return m_eventValue;
            }
        }

        /// <summary>
        /// Shows the UI name of the event type held in eventValue. Null or non-numeric input leaves
        /// the label as it was. A number outside 0..AUDITEVT_MAX blanks the label. A valid number
        /// with no registered info shows the enum member name.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            int eventValInt;

            String result = "";

            // convert the event type to an integer so we can see if it is valid
            try
            {
                eventValInt = int.Parse(eventValue);
            }
            catch (Exception)
            {
                // not a valid integer - leave the label as it is
                return;
            }

            // is it a valid event?
            if (eventValInt >= 0 && eventValInt <= (int)EventType.AUDITEVT_MAX)
            {
                WebAuditReport.EventType eventVal = (WebAuditReport.EventType)eventValInt;
                // The hosting page must be an AuditPage; on any other page this cast throws.
                WebAuditReport.EventTypeInfo evtTypeInfo = ((WebAuditReport.AuditPage)(this.Page)).param.DataDescriptor.em.FindEventType(eventVal);
                
                // look for it in our EventManager and list the name being used in the UI
                if (evtTypeInfo != null)
                {
                    result = evtTypeInfo.name;
                }
                else
                {
                    result = eventVal.ToString();
                }
            }
            
            // if it is not a valid event enumeration, the label is left empty
            innerLabel.Text = result;
         }
    }
}
