using System;
using System.Collections.Generic;
using System.Text;

namespace WebAuditReport
{
    /// <summary>
    /// Base of the printable report: the selected events and the criteria in use as HTML.
    /// </summary>
    public class PrintablePage : AuditPage
    {
        /// <summary>
        /// A window whose report state is not in the session (expired, or a searchId the session
        /// never opened) gets SESSION_TIMEOUT, as a missing report does, instead of a new default
        /// report.
        /// </summary>
        protected override void Page_Init(Object sender, EventArgs e)
        {
            base.Page_Init(sender, e);
            if (!WebAuditReport.ReportState.Exists(ReportGuid, Session))
            {
                Response.Write(Resources.LocalizeStrings.SESSION_TIMEOUT);
                Response.End();
            }
        }

        public string GetEventList()
        {
            List<string> names = new List<string>();
            foreach (EventTypeInfo et in param.options.GetAllSelectedEvents())
                names.Add(Server.HtmlEncode(et.name));
            return string.Join(", ", names.ToArray());
        }

        public string GetCriteriaHTMLTable()
        {
            StringBuilder sb = new StringBuilder("<table cellpadding=2 cellspacing=0>");
            foreach (CriterionSet cset in param.criteria.csets)
                foreach (Criterion crit in cset)
                    if (crit.InUse)
                    {
                        List<string> values = new List<string>();
                        foreach (Operand op in crit.Operands)
                            values.Add(Server.HtmlEncode(cset.FieldType == DataFieldType.DATETIME ? DescribeInterval(cset.FieldID, op.val) : op.val));
                        sb.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", Server.HtmlEncode(cset.FieldName),
                            Server.HtmlEncode(lString.localize(crit.Name)), string.Join(", ", values.ToArray()));
                    }
            return sb.Append("</table>").ToString();
        }
    }
}
