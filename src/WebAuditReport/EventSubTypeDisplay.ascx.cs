/*
 * Shows an audit event sub-value as text, replacing the raw number with a localized description
 * when the event type and number are known. Page_Load adds a label holding the raw value, then
 * parses both properties and asks the static lookup for a display string.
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
    public partial class EventSubTypeDisplay : System.Web.UI.UserControl
    {
        private String m_eventValue;
        private String m_eventSubValue;

        public String eventValue
        {
            get { return m_eventValue; }
            set {m_eventValue = value;}
        }

        public String eventSubValue
        {
            get { return m_eventSubValue; }
            set { m_eventSubValue = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // If either value is missing, no label is added at all, so the control renders
            // nothing.
            if (String.IsNullOrEmpty(eventValue) || String.IsNullOrEmpty(eventSubValue))
            {
                return;
            }

            EventType et;
            Int32 value;
            Label l = new Label();
            // The raw value goes in first, so it stays visible when the parsing below fails or the
            // lookup has no entry.
            l.Text = eventSubValue;
            this.Controls.Add(l);
            
            try
            {
                // eventValue must be an EventType name or number and eventSubValue an integer;
                // otherwise the raw label is left as it is.
                et = ((EventType)Enum.Parse(typeof(EventType), eventValue));
                value = Int32.Parse(eventSubValue);
            }
            catch (Exception)
            {
                return;
            }

            String sDis = GetAuditSubTypeDisplayString(value, et);
            if (String.IsNullOrEmpty(sDis))
            {
                // do nothing if there is no sub value conversion
            }
            else
            {
                // set label if we can convert it
                l.Text = sDis;
            }
        }

        /// <summary>
        /// Maps a few pairs of event type and sub value to resource strings and returns
        /// String.Empty for every other pair; for example AUDITEVT_WINDOWS_AUTHENTICATION with 2
        /// gives the revoke-grant text, while with 7 it gives an empty string.
        /// </summary>
        public static String GetAuditSubTypeDisplayString(Int32 value, EventType et)
        {
            if (et == EventType.AUDITEVT_CHANGE_GROUP_MEMBERSHIP)
            {
                if (value == 0)
                {
                    return Resources.LocalizeStrings.AUDITEVT_CHANGE_GROUP_MEMBERSHIP_JOIN_GRP;
                }
                else if (value == 1)
                {
                    return Resources.LocalizeStrings.AUDITEVT_CHANGE_GROUP_MEMBERSHIP_LEAVE_GRP;
                }
            }
            else if (et == EventType.AUDITEVT_WIN_ACCT_TRUSTEE_ASSOC)
            {
                // This event type uses the sub values 4 and 5, not 0 and 1.
                if (value == 4)
                {
                    return Resources.LocalizeStrings.AUDITEVT_WIN_ACCT_TRUSTEE_ASSOC_ASSC_WIN_ACCT;
                }
                else if (value == 5)
                {
                    return Resources.LocalizeStrings.AUDITEVT_WIN_ACCT_TRUSTEE_ASSOC_DIS_WIN_ACCT;
                }
            }
            else if (et == EventType.AUDITEVT_WINDOWS_AUTHENTICATION)
            {
                if (value == 0)
                {
                    return Resources.LocalizeStrings.AUDITEVT_WINDOWS_AUTHENTICATION_GRANT;
                }
                else if (value == 1)
                {
                    return Resources.LocalizeStrings.AUDITEVT_WINDOWS_AUTHENTICATION_DENY;
                }
                else if (value == 2)
                {
                    return Resources.LocalizeStrings.AUDITEVT_WINDOWS_AUTHENTICATION_REVOKE_GRANT;
                }
                else if (value == 3)
                {
                    return Resources.LocalizeStrings.AUDITEVT_WINDOWS_AUTHENTICATION_REVOKE_DENY;
                }
            }

            return String.Empty;
        }
    }
}
