/*
 * OnLoad wires the OK button to close the about dialog on the client. AboutHtml fills the
 * localized about text with the application version.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebAuditReport.Resources;

namespace WebAuditReport
{
    public partial class About : System.Web.UI.UserControl
    {
        public string DialogID
        {
            get
            {
                return Dialog1.ClientID;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            OkButton.Attributes["onclick"] = Dialog1.ClientID + ".close();";
        }

        protected string AboutHtml
        {
            get
            {
                String webAccessVer = _Default.Version;
                String aboutHtml = String.Format(LocalizeStrings.ABOUT_CONTENTS, webAccessVer);
                // Only CRLF pairs become line breaks; a lone "\n" in the resource text is left
                // unchanged.
                return aboutHtml.Replace("\r\n", "<br />");
            }
        }
    }
}
