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
                            values.Add(Server.HtmlEncode(cset.FieldType == DataFieldType.DATETIME ? DescribeInterval(op.val) : op.val));
                        sb.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", Server.HtmlEncode(cset.FieldName),
                            Server.HtmlEncode(lString.localize(crit.Name)), string.Join(", ", values.ToArray()));
                    }
            return sb.Append("</table>").ToString();
        }

        private string DescribeInterval(string serialized)
        {
            Interval interval = Interval.Deserialize(serialized);
            if (interval.dro.rangeType == "BYAGE")
                return interval.dro.ageInDays.ToString();
            return string.Format("{0} - {1}", interval.start, interval.end);
        }
    }
}
