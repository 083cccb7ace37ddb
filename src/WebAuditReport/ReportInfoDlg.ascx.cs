namespace WebAuditReport {
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using ComponentArt.Web.UI;

    public partial class ReportInfoDlg : System.Web.UI.UserControl {
        protected void Page_Load(object sender, EventArgs e) {
            // The client handlers are "<ClientID>.onShow" and "<ClientID>.onClose", so the client
            // script must define an object under the control's ClientID.
            DialogReportInfo.ClientEvents.OnShow = new ClientEvent(string.Format("{0}.{1}", ClientID, "onShow"));
            DialogReportInfo.ClientEvents.OnClose = new ClientEvent(string.Format("{0}.{1}", ClientID, "onClose"));
        }
    }

    public static class Global {
        /// <summary>
        /// Shared settings for the whole application; changing them affects every request.
        /// </summary>
        public static bool bPutCommonsOnTop = true;
        public static bool bNoEventChecks = true;
        public static bool bUseCAGroup = true;

        public static string CommonTable = "audit_event";   // table for the common events

        public static string CommonID = "event_id";
        public static string EventTypeCol = "audit_event.event_type"; // Event Type column
        public static string EventTimeCol = "event_time";   // Event Datetime column
        public static string TrusteeCol = "trustee";        // Trustee Column
        public static string CommonGroupID = "COMMON";      // ID for the Common Events group (not from the database)

        public static int DefaultReportColumnWidth = 150;

        private static volatile WebAuditDataSet _ds;     // the dataset
        private static readonly object _dsLock = new object();
        /// <summary>
        /// Loaded on first use from App_Data\webaudit.xml, once, under a lock; it is published only
        /// when fully read, and a failed read leaves it to the next request.
        /// </summary>
        public static WebAuditDataSet ds {      // this will lazy-intialize
            get {
                if (_ds == null) {
                    lock (_dsLock) {
                        if (_ds == null) {
                            InitDS();
                        }
                    }
                }
                return _ds;
            }
        }

        private static string XmlDataSetFile = @"App_Data\webaudit.xml";
        public static string audit_table_path = @"App_Data\audit_tables";    // where the temporary audit tables are stored

        public static string AppPath {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// Marker used in place of spaces, for example "Event Time" becomes "Event__SPACE__Time";
        /// DecodeSpace also turns a literal "__SPACE__" in the input into a space.
        /// </summary>
        public static readonly string SpaceString = "__SPACE__";
        public static string EncodeSpace(string s) {
            return s.Replace(" ", SpaceString);
        }

        public static string DecodeSpace(string s) {
            return s.Replace(SpaceString, " ");
        }

        // startup -- read data from XML file and intialize dataset
        private static void InitDS() {
            WebAuditDataSet ds = new WebAuditDataSet();
            LoadDSFromXml(ds);
            _ds = ds;
        }

        private static string DatasetXmlPath {
            // BaseDirectory ends with a separator, so plain concatenation gives a valid path.
            get { return AppPath + XmlDataSetFile; }
        }

        private static void LoadDSFromXml(WebAuditDataSet ds) {
            ds.ReadXml(DatasetXmlPath);
        }
    }
}
