/*
 * Stores a fixed string in application state under "ComponentArtWebUI_AppKey" once at startup,
 * where every request can read it; shutdown does nothing.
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
    public partial class Global1 : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            Application["ComponentArtWebUI_AppKey"] = "COMPONENTART_WEBUI_APP_KEY";
        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
    }
}
