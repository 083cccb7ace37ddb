/*
 * Hosts the column selection control and, on each load, marks the response as already expired so
 * browsers don't show a cached copy.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebAuditReport.ColumnSelection
{
    public partial class ColumnSelectionPage : AuditPage
    {


        protected void Page_Load(object sender, EventArgs e)
        {
            // prevent caching the requested page
            Response.Expires = 0;
        }
    }
}
