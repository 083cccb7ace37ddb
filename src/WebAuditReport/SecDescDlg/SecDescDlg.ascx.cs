/*
 * Declares a dialog, a literal, a panel and a button for a user control whose load handler does
 * nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAuditReport.SecDescDlg
{
    public class SecDescDlg : System.Web.UI.UserControl
    {
        protected ComponentArt.Web.UI.Dialog sdDlg;
        protected Literal Literal1;
        protected Panel cntPanel;
        protected Button clBttn;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
