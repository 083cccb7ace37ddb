/*
 * Defines a tree-view client template that shows a date item's text with localized Edit and Delete
 * links beneath it. The parameterless constructor builds the markup, and the second constructor
 * names the template and registers it with a TreeView.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ComponentArt.Web.UI;
using System.Web.UI.HtmlControls;

namespace WebAuditReport
{
    public class LocalizedDateRangeTemplate : ClientTemplate
    {
        public LocalizedDateRangeTemplate()
        {
            string editdatestr = "<table><tr><td>";
            string datestr = "<div>## DataItem.get_text() ##</div>";

            // The onclick handlers receive the parent node id and the item id, both filled in per
            // item by the ## expressions. The link label itself is localized once, when the
            // template is built.
            string editstr = "<a class=\"editlink\" onclick=\"OnEditDate('##DataItem.get_parentNode().get_id()##', '##DataItem.get_id()##')\">" + lString.localize("EDIT") + "</a>";
            string deletestr = "<a class=\"editlink\" onclick=\"OnDeleteDate('##DataItem.get_parentNode().get_id()##', '##DataItem.get_id()##')\">" + lString.localize("DELETE") + "</a>";

            editdatestr += datestr + "</td></tr>";
            editdatestr += "<tr><td>" + editstr + "|" + deletestr + "</td></tr></table>";

            this.Controls.Add(new LiteralControl(editdatestr));
            
        }

        /// <summary>
        /// Constructor for edit template
        /// </summary>
        public LocalizedDateRangeTemplate(ComponentArt.Web.UI.TreeView tv, string id) : this()
        {

            this.ID = id;
            // The template is added only after its ID is set, so the tree view holds it under that
            // ID.
            tv.ClientTemplates.Add(this);

        }
    }
}
