/*
 * Markup children are parsed into ChildControls, which returns the placeholder's control
 * collection, so they render inside the placeholder.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAuditReport
{
    [ParseChildren(true, "ChildControls")]
    public partial class TipBox : System.Web.UI.UserControl
    {
        public ControlCollection ChildControls
        {
            get 
            {
                return ChildPlaceHolder.Controls;
            }
        }
    }
}
