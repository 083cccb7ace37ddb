using System;
using System.Collections.Generic;
using System.Web;

namespace WebAuditReport.QueryableDataCtrl
{
    /// <summary>
    /// The audit data the report can query: the columns available for the selected events.
    /// </summary>
    public class QueryableDataCtrl : System.Web.UI.UserControl
    {
        public static string GetListOfQuerableItems(OverallReportParams p)
        {
            List<string> names = new List<string>();
            foreach (DataField df in p.options.GetAllAvailableColumns())
                names.Add(HttpUtility.HtmlEncode(df.Name).Replace(" ", "&nbsp;"));
            return string.Join(", ", names.ToArray());
        }

        public static string GetListOfQuerableItems(AuditPage page)
        {
            return GetListOfQuerableItems(page.param);
        }
    }
}
