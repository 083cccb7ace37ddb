/*
 * Serves a GIF icon for a trustee, chosen from query-string values. trusteeType selects the LF or
 * the domain icon set, isUser selects user or group, and isDisabled matters only for domain users.
 * An unknown trusteeType writes nothing and leaves an empty response. A missing icon file falls
 * back to Noimage.gif.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace Obnevio.WebAccess {
    public partial class TrusteeIcon : System.Web.UI.Page {
        private string TRUSTEE_ICON_PATH = "~/images/icons";

        // LF Trustee types
        private const string TRUSTEE_LF = "TRUSTEE_LF";
        private const string TRUSTEE_DOMAIN = "TRUSTEE_DOMAIN";

        protected void Page_Load(object sender, EventArgs e) {

            string file_path = null;
            string trusteeType = Request.QueryString["trusteeType"];
            string isUserStr = Request.QueryString["isUser"];
            string isDisabledStr = Request.QueryString["isDisabled"];
            // Convert.ToBoolean gives false for a missing value and otherwise accepts only "true"
            // or "false" text. Any other isUser value throws here, while a bad isDisabled is
            // caught below and stays false.
            bool bIsUser = Convert.ToBoolean(isUserStr);
            bool bDisabled = false;
            try {
                bDisabled = Convert.ToBoolean(isDisabledStr);
            } catch (Exception) {
            }

            if (trusteeType == TRUSTEE_LF && bIsUser) {
                file_path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, "lfuser.gif");

            } else if (trusteeType == TRUSTEE_LF && !bIsUser) {
                file_path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, "lfgroup.gif");

            } else if (trusteeType == TRUSTEE_DOMAIN && bIsUser) {
                if (!bDisabled) {
                    file_path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, "user.gif");
                } else {
                    file_path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, "user_disabled.gif");
                }
            } else if (trusteeType == TRUSTEE_DOMAIN && !bIsUser) {
                file_path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, "group.gif");

            } else {
                file_path = null;
            }

            if (!string.IsNullOrEmpty(file_path)) {
                Response.ContentType = "image/gif";
                try {
                    Response.WriteFile(file_path);
                } catch (FileNotFoundException) {
                    Response.WriteFile(string.Format("{0}/Noimage.gif", TRUSTEE_ICON_PATH));
                }
            }
        }
    }
}
