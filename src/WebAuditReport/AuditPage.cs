using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Text;
using WebAuditReport.ReportCtrl;
using ComponentArt.Web.UI;
using AuditRemoting;
using System.Timers;
using WebAuditReport.TimezoneConverter;

namespace WebAuditReport
{
    /// <summary>
    /// Base page that keys report state by a per-window GUID in a hidden field. Two browser windows
    /// in one session therefore keep separate report settings.
    /// </summary>
    public class AuditPage : Page
    {
        public static string IMG_LFUSER = "icons/lfuser.gif";
        public static string IMG_LFGROUP = "icons/lfgroup.gif";
        public static string IMG_DOMAINUSER = "icons/user.gif";
        public static string IMG_DOMAINGROUP = "icons/group.gif";
        public static string IMG_TICK = "icons/round-tick.jpg";
        public static string IMG_BLANK = "spacer.gif";
        public static string IMG_CRITERION = "flag_none.gif";
        public static string IMG_USEDCRITERION = "flag_red.gif";

        // Unique ID for this page, to support multiple concurrent windows
        private System.Web.UI.WebControls.HiddenField m_reportGuidControl;

        public ReportState ReportState
        {
            // Valid only after Page_Init has created the hidden field. Before that, ReportGuid
            // dereferences null.
            get { return WebAuditReport.ReportState.Get(ReportGuid, Session); }
        }

        internal ReportUI ReportUI
        {
            get { return WebAuditReport.ReportUI.GetInstance(ReportGuid, Session); }
        }

        public OverallReportParams param
        {
            get
            {
                return ReportState.Params;
            }
        }

        /// <summary>
        /// Accessor function for unique hidden form control containing a UUID
        /// for this page.
        /// </summary>
        public string ReportGuid
        {
            get { return m_reportGuidControl.Value; }
        }

        /// <summary>
        /// Create the report UUID hidden form control
        /// </summary>
        protected virtual void Page_Init(Object sender, EventArgs e)
        {
            // Recreated on every request with the same ID so ASP.NET restores the posted Value.
            // Only a first, non-postback request assigns it.
            m_reportGuidControl = new HiddenField();
            m_reportGuidControl.ID = "ReportGuidControl";
            this.Form.Controls.Add(m_reportGuidControl);
            if (!IsPostBack && !IsCallback)
            {
                // A searchId in the query string reattaches to existing report state. Otherwise a
                // new GUID starts a fresh one.
                string id = Request.QueryString["searchId"];
                if (null == id)
                    id = System.Guid.NewGuid().ToString();
                m_reportGuidControl.Value = id;
            }
        }


        /// <summary>
        /// We need to call this every time we come in to make sure
        /// the stored parameters are set in cache
        /// </summary>
        public void ResetSearchParams()
        {
            WebAuditReport.ReportState.Reset(ReportGuid, Session);
            // When options is non-null, it must hold at least one element.
            if (ReportState.Params.options != null)
                ReportState.Params.options[0].SelectAllAutoSelectedColumns();
        }

        /// <summary>
        /// Same as ResetSearchParams except that auto-selected columns are unselected.
        /// </summary>
        public void LoadResetSearchParams()
        {
            WebAuditReport.ReportState.Reset(ReportGuid, Session);
            if (ReportState.Params.options != null)
                ReportState.Params.options[0].UnselectAllAutoSelectedColumns();
        }

        protected string JSEncode(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
                sb.AppendFormat("\\u{0:x4}", (int)c);
            return sb.ToString();
        }

        /// <summary>
        /// Falls back to the invariant-culture value of the same resource when the localized help
        /// path is not on disk.
        /// </summary>
        public static string GetLocalHelpUrl(System.Web.HttpServerUtility server)
        {
            // Return the relative path to the help file if it exists
            string relativeHelpDir = Resources.LocalizeStrings.HELP_LINK_LOCAL_DIRECTORY;
            if (File.Exists(server.MapPath(relativeHelpDir)))
                return relativeHelpDir;
            return new System.Resources.ResourceManager("Resources.LocalizeStrings", System.Reflection.Assembly.Load("App_GlobalResources")).GetString(
                "HELP_LINK_LOCAL_DIRECTORY", System.Globalization.CultureInfo.InvariantCulture);
        }

        protected string LocalHelpUrl
        {
            get { return GetLocalHelpUrl(Server); }
        }

        /// <summary>
        /// A date range criterion's operand in the words of the date range picker: event_time,
        /// startdate and enddate ranges are kept in UTC and shown in the display time zone.
        /// </summary>
        protected string DescribeInterval(string column, string serialized)
        {
            Interval interval = Interval.Deserialize(serialized);
            if (interval.dro.rangeType == "BYAGE")
                return string.Format("within the last {0} day(s)", interval.dro.ageInDays);
            bool zoned = column == "event_time" || column == "startdate" || column == "enddate";
            DateTime start = zoned ? TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, interval.start) : interval.start;
            DateTime end = zoned ? TimeZoneHelper.ConvertUTCToDisplay(param.TimezoneSettings, interval.end) : interval.end;
            if (interval.dro.rangeType == "BEGINNING")
                return "beginning from " + start;
            if (interval.dro.rangeType == "ENDING")
                return "ending on " + end;
            return string.Format("in between {0} and {1}", start, end);
        }
    }
}
