/*
 * An empty page with a form and no load logic.
 */
using System;

namespace WebAuditReport.CriteriaModifyDlg
{
    public class PlaceHolder : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e) {}
    }
}
