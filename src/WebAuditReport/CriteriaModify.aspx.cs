/*
 * Rebuilds the filter tree on each load from the criteria held in the page's param, skipping any
 * criterion whose definition reports it unused. Page_Init runs the base initialization first and
 * then marks the response as cacheable on the server only.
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
    public class CriteriaModify : AuditPage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ColumnSelectorCtrl columnSelectorCtrl1;
        protected CriteriaSelectorCtrl criteriaSelectorCtrl1;
        protected CriteriaOperandInputCtrl criteriaOperandInputCtrl1;
        protected ComponentArt.Web.UI.TreeView filterTree;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The filters in use: a node per criterion ("<column>|<predicate>") holding a node per
            // operand (its id), the ids the WS calls take. Date ranges get Edit | Delete, the
            // others the tree's RemoveTemplate.
            new LocalizedDateRangeTemplate(filterTree, "DateRangeTemplate");
            foreach (CriterionSet cset in param.criteria.csets)
                foreach (Criterion crit in cset)
                    if (crit.InUse)
                    {
                        ComponentArt.Web.UI.TreeViewNode node = new ComponentArt.Web.UI.TreeViewNode();
                        // The node id joins the set's field id and the criterion type's name with
                        // a pipe. For example, field id "F" gives "F|" followed by that name.
                        node.ID = cset.FieldID + "|" + crit.CriterionType;
                        node.Text = cset.FieldName + " " + lString.localize(crit.Name);
                        // This is decided once per criterion set. Every operand of a DATETIME
                        // column is shown through DescribeInterval with the date template. All
                        // other operands show their raw text with the remove template.
                        bool dates = cset.FieldType == DataFieldType.DATETIME;
                        foreach (Operand op in crit.Operands)
                        {
                            ComponentArt.Web.UI.TreeViewNode item = new ComponentArt.Web.UI.TreeViewNode();
                            item.ID = op.id.ToString();
                            item.Text = dates ? DescribeInterval(cset.FieldID, op.val) : op.val;
                            item.ClientTemplateId = dates ? "DateRangeTemplate" : "RemoveTemplate";
                            node.Nodes.Add(item);
                        }
                        // An in-use criterion whose operand list is empty is still added, as a
                        // node without children.
                        filterTree.Nodes.Add(node);
                    }
        }

        protected override void Page_Init(object sender, EventArgs e)
        {
            base.Page_Init(sender, e);
            // HttpCacheability.Server keeps the output cached on the server while telling clients
            // not to cache it.
            Response.Cache.SetCacheability(HttpCacheability.Server);
        }
    }
}
