using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

// A template that should stand on its own, for reuse through pages in this application
namespace Dlg_Templates.Gray
{
    /// <summary>
    /// Has no server-side behaviour, and Page_Load does nothing.
    /// </summary>
    public class DlgContent : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
