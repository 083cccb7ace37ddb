/*
 * Searches directory users and groups, plus repository users, and returns the matches as a
 * rendered ComponentArt grid in answer to a client callback. Page_Load fills the domain list on
 * the first request and, on every request, wires the callback handler, the client event names and
 * the grid's client templates. The callback handler reads five parameters, rebuilds the userTable
 * field with setupDataTable, lets FillUsers and then FillLFUsers append rows, and binds and
 * renders the grid into the callback output. The table lives only for that callback, so the fill
 * methods depend on setupDataTable having run first.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Resources;
using ComponentArt.Web.UI;
using AuditRemoting;

namespace WebAuditReport.TrusteePickerCtrl
{
    public partial class TrusteePickerCtrl : System.Web.UI.UserControl
    {
        /// <summary>
        /// The page that the icon template's image URL points to; the query string is added by
        /// GetIconScript.
        /// </summary>
        private String m_iconPath = "TrusteeIcon.aspx";
        private String m_repositoryName;
        /// <summary>
        /// Created anew by setupDataTable for each callback; both fill methods call NewRow on it.
        /// </summary>
        private DataTable userTable;

        public String IconPath
        {
            get
            {
                return m_iconPath;
            }
            set
            {
                m_iconPath = value;
            }
        }

        /// <summary>
        /// Passes straight through to the grid, so userGrid must already exist.
        /// </summary>
        public Int32 PageSize
        {
            get
            {
                return userGrid.PageSize;
            }

            set
            {
                userGrid.PageSize = value;
            }
        }

        public String RepositoryName
        {
            get
            {
                return m_repositoryName;
            }
            set
            {
                m_repositoryName = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // On postbacks the list keeps its items from view state, so the domain list is
                // fetched only on the first load.
                DDSearchDomain.DataSource = Client.GetActiveDirectory82().GetDomainList();
                DDSearchDomain.DataBind();
            }

            lString.alignGrid(userGrid);
            // Event handlers do not survive between requests, so the handler is attached on every
            // load, callbacks included.
            userGridCallback.Callback += new CallBack.CallbackEventHandler(userGridCallback_Callback);

            // The page script must define functions with these names; for a client object id of X
            // they are X_beforeCallback and X_callbackComplete.
            userGridCallback.ClientEvents.BeforeCallback = new ClientEvent(
                String.Format("{0}_{1}", userGridCallback.ClientObjectId, "beforeCallback"));

            userGridCallback.ClientEvents.CallbackComplete = new ClientEvent(
                String.Format("{0}_{1}", userGridCallback.ClientObjectId, "callbackComplete"));

            // create the client templates
            ClientTemplate iconTemplate = new ClientTemplate();
            iconTemplate.ID = "IconTemplate";

            StringBuilder template = new StringBuilder();
            template.AppendLine("<table cellspacing=\"0\" cellpadding=\"2\" border=\"0\">");
            template.AppendLine("<tr>");
            // The side names for the padding come from lString rather than being fixed as left and
            // right.
            template.AppendLine("<td style=\"width: 26px; height: 20px; padding-" + 
                lString.htmlLeft + ": 0px; padding-" + lString.htmlRight + ": 4px;\" align=\"center\">");
            // The image URL comes from GetIconScript and is made of client expressions, so each
            // row asks for an icon matching its type, isUser and isDisabled values.
            template.AppendLine(String.Format("<img src=\" {0} \" alt=\"\" /></td>", GetIconScript()));

            template.AppendLine("<td>");
            template.AppendLine("<div style=\"padding-top:4px;text-overflow:clip;overflow:hidden;width:100%;height:14px;\">");
            // Text between ## markers is a client template expression that the grid evaluates in
            // the browser for each row.
            template.AppendLine("## DataItem.GetMember('DisplayName').Value ## ");
            template.Append("(<span dir=\"" + 
                lString.htmlDir + "\">## DataItem.GetMember('LoginName').Value ##</span>)");

            template.AppendLine("</div>");

            template.AppendLine("</td>");
            template.AppendLine("</tr>");
            template.AppendLine("</table>");
            iconTemplate.Text = template.ToString();

            userGrid.ClientTemplates.Add(iconTemplate);

            AddPagerTemplate();
        }

        private void AddPagerTemplate()
        {
            ClientTemplate pagerInfoTemplate = new ClientTemplate();
            pagerInfoTemplate.ID = "PagerInfoTemplate";
            // PAGER_TEXT takes the page number, the page count and the record count; on the first
            // of three pages the number shown is 1, because CurrentPageIndex starts at 0.
            pagerInfoTemplate.Text = String.Format(LocalizeStrings.PAGER_TEXT, "<b>## Parent.CurrentPageIndex + 1 ##</b>",
                "<b>## Parent.PageCount ##</b>", "## Parent.RecordCount ##");

            userGrid.ClientTemplates.Add(pagerInfoTemplate);
            // Makes the grid use this template for its pager information.
            userGrid.PagerInfoClientTemplateId = pagerInfoTemplate.ID;
        }

        /// <summary>
        /// Column names must match the keys written by FillUsers and FillLFUsers and the members
        /// read by the client templates; writing to a column that is not here throws.
        /// </summary>
        private void setupDataTable()
        {
            userTable = new DataTable();
            DataColumn dcat = new DataColumn("TrusteeID", Type.GetType("System.String"));
            DataColumn key = new DataColumn("key", Type.GetType("System.String"));
            DataColumn spath = new DataColumn("Path", Type.GetType("System.String"));
            DataColumn cnpath = new DataColumn("DN", Type.GetType("System.String"));
            DataColumn dn = new DataColumn("DisplayName", Type.GetType("System.String"));
            DataColumn cn = new DataColumn("Name", Type.GetType("System.String"));
            DataColumn ln = new DataColumn("LoginName", Type.GetType("System.String"));
            DataColumn iu = new DataColumn("isUser", typeof(Boolean));
            DataColumn ut = new DataColumn("type", Type.GetType("System.String"));
            DataColumn tty = new DataColumn("trusteeType", Type.GetType("System.String"));
            DataColumn id = new DataColumn("isDisabled", typeof(Boolean));
            userTable.Columns.Add(dcat);
            userTable.Columns.Add(key);
            userTable.Columns.Add(spath);
            userTable.Columns.Add(cnpath);
            userTable.Columns.Add(dn);
            userTable.Columns.Add(cn);
            userTable.Columns.Add(ln);
            userTable.Columns.Add(iu);
            userTable.Columns.Add(ut);
            userTable.Columns.Add(tty);
            userTable.Columns.Add(id);
        }

        // Utility member functions:
        protected String GetIconScript()
        {
            //This allows us to still implement the localization of the String value of the data object.
            return String.Format("{0}?trusteeType={1}&isUser={2}&isDisabled={3}", IconPath,
                "## !!(DataItem.GetMember('type').Value.match(/^[A-Z]$/,'ig')) ? 'TRUSTEE_DOMAIN': 'TRUSTEE_LF' ##",
                "## DataItem.GetMember('isUser').Value ? 'true': 'false' ##",
                "## DataItem.GetMember('isDisabled').Value ? 'true': 'false' ##");
        }

        private String sanitizeSearchString(String input)
        {
            // We sanitize the request to prevent XSS attack. 
            // Note: we cannot use a general sanitization method like sanitize_for_html (in Utilities.cs) here
            // because such method will convert apost to &apos;, in which case the query result would be wrong. 
            // Instead, we remove all occurences of < > and ' in the search string. 
            // Decode first in case that the user input is encoded. 
            String s = System.Web.HttpUtility.UrlDecode(input);

            // For example "%3Cbob's%3E" decodes to "<bob's>" and ends as "bobs"; UrlDecode also
            // turns '+' into a space.
            s = s.Replace("<", "").Replace(">", "").Replace("'", "");

            return s;
        }

        private void userGridCallback_Callback(object sender, CallBackEventArgs e)
        {
            String searchString = null;
            String domainString = null;
            String searchLFUsersString = null;
            Boolean searchLFUsers = false;
            String searchUsersString = null;
            Boolean searchUsers = false;
            String searchGroupsString = null;
            Boolean searchGroups = false;

            // The parameters are, in order: search text, domain, include repository users, include
            // directory users, include groups. Any other count renders nothing. Each flag must be
            // "true" or "false", in any letter case, or Convert.ToBoolean throws.
            if (e.Parameters.Length == 5)
            {
                searchString = sanitizeSearchString(e.Parameters[0]);
                domainString = e.Parameters[1];

                searchLFUsersString = e.Parameters[2];
                searchLFUsers = Convert.ToBoolean(searchLFUsersString);

                searchUsersString = e.Parameters[3];
                searchUsers = Convert.ToBoolean(searchUsersString);

                searchGroupsString = e.Parameters[4];
                searchGroups = Convert.ToBoolean(searchGroupsString);

                // The table must exist before the fill methods run, and directory rows are added
                // before repository rows.
                setupDataTable();
                FillUsers(searchString, domainString, searchUsers, searchGroups);
                FillLFUsers(searchString, searchLFUsers);

                userGrid.AllowEditing = false;
                userGrid.AllowMultipleSelect = false;
                userGrid.DataSource = userTable;
                userGrid.DataBind();
                // Multiple selection is off while binding and turned back on before rendering, so
                // the rendered grid allows it.
                userGrid.AllowMultipleSelect = true;


                // Rendering into e.Output sends the grid HTML back as the callback's response.
                userGrid.RenderControl(e.Output);
            }
        }

        private void FillUsers(String searchString, String domainString, Boolean searchUsers, Boolean searchGroups)
        {
            // If neither users nor groups are wanted, no directory query is made at all.
            if (!searchUsers && !searchGroups)
            {
                // user doesn't want to search users
                return;
            }

            IActiveDirectory ad = Client.GetActiveDirectory82();
            // Each returned dictionary must hold every key read below, and isUser must be a bool,
            // or the lookup or the cast throws.
            List<Dictionary<string, object>> adUserList = ad.SearchByString(domainString, searchUsers, searchGroups, searchString);
            foreach (Dictionary<string, object> adUser in adUserList)
            {
                DataRow dr = userTable.NewRow();
                dr["Path"] = adUser["Path"];
                dr["DN"] = adUser["DN"];
                dr["DisplayName"] = adUser["DisplayName"];
                dr["LoginName"] = adUser["LoginName"];
                dr["TrusteeID"] = adUser["TrusteeID"];
                // Spaces in the id become '#'; for example "A B" gives "A#B".
                dr["key"] = adUser["TrusteeID"].ToString().Replace(' ', '#');
                dr["Name"] = adUser["Name"];
                dr["isUser"] = adUser["isUser"];
                dr["trusteeType"] = (bool)adUser["isUser"] ? "Windows User" : "Windows Group";
                // Directory rows get upper-case "U" or "G", while repository rows get lower-case
                // "u".
                dr["type"] = (bool)adUser["isUser"] ? "U" : "G";
                dr["isDisabled"] = adUser["isDisabled"];
                userTable.Rows.Add(dr);
            }
        }

        private void FillLFUsers(String searchString, Boolean bSearchLFUsers)
        {
            if (!bSearchLFUsers)
            {
                // user doesn't want to search repository users
                return;
            }

            // search for a Obnevio user
            String userGroup = "Users";
            // The fixed "Users" value is passed along with RepositoryName and the search text.
            DataTable lfuserTable = Client.GetTrusteePickerCtrlObject().FillLFUsers(RepositoryName, searchString, userGroup);
            foreach (DataRow ru in lfuserTable.Rows)
            {
                DataRow dr = userTable.NewRow();
                String tr = ru["trustee"] as String;
                // A null or non-string trustee becomes empty and is still added as a row with
                // blank names.
                tr = String.IsNullOrEmpty(tr) ? String.Empty : tr;
                

                // LDAP user search returns domain users, do not add them again after a normal LF user search
                if (!tr.Contains("\\"))
                {
                    dr["Path"] = "";
                    dr["DN"] = "";
                    // LoginName is fixed, so the template shows "(LFUser)" after the display name
                    // for these rows.
                    dr["LoginName"] = "LFUser";
                    dr["Name"] = tr;
                    dr["TrusteeID"] = tr;
                    dr["DisplayName"] = tr;
                    dr["type"] = "u";
                    dr["trusteeType"] = "Obnevio User";
                    dr["isUser"] = true;
                    dr["isDisabled"] = false;
                    userTable.Rows.Add(dr);
                }
            }
        }
    }
}
