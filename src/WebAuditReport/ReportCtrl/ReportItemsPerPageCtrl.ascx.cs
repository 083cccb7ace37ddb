/*
 * Ties the items-per-page dropdown to the report parameters. On the first load it shows the stored
 * PageSize, and on a postback it writes the selected value back into PageSize.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAuditReport.ReportCtrl
{
    public class ReportItemsPerPageCtrl : System.Web.UI.UserControl
    {
        protected DropDownList ItemsPerPage;

        protected void Page_Load(object sender, EventArgs e)
        {
            AuditPage ap = (AuditPage)Page;
            if (!IsPostBack)
            {
                // The "All" item is added after the markup items, so it is the last item, and a
                // PageSize of 0 selects it.
                ItemsPerPage.Items.Add(new ListItem(Resources.LocalizeStrings.ALL, "0"));
                if (0 == ap.param.PageSize)
                    ItemsPerPage.SelectedIndex = ItemsPerPage.Items.Count - 1;
                else
                    ItemsPerPage.SelectedValue = ap.param.PageSize.ToString();
            }
            else
            {
                // The selected value is parsed as is, and "All" stores 0.
                ap.param.PageSize = int.Parse(ItemsPerPage.SelectedValue);
            }
        }

        protected void ItemsPerPage_SelectedIndexChanged(object sender, EventArgs e)
        { }
    }
}
