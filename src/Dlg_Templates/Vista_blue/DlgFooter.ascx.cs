/*
 * Code-behind for a dialog footer user control. Its Page_Load is empty, so the control shows only
 * what its markup declares.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dlg_Templates.Vista_blue
{
    public partial class DlgFooter : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
