using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAuditReport
{
    public class CriteriaModify : AuditPage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ColumnSelectorCtrl columnSelectorCtrl1;
        protected CriteriaSelectorCtrl criteriaSelectorCtrl1;
        protected CriteriaOperandInputCtrl criteriaOperandInputCtrl1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Page page = this.Page;
        }

        protected override void Page_Init(object sender, EventArgs e)
        {
            base.Page_Init(sender, e);
            // Cacheability is set during Init, after the base AuditPage initialisation has run.
            Response.Cache.SetCacheability(HttpCacheability.Server);
        }
    }
}
