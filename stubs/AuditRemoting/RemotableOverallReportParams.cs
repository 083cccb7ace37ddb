// Stand-in for the audit server's remoting library: the report parameters the web application
// sends with each reporting, export, print and chart request. See README.md, "Stand-ins".
using System;
using System.Collections.Generic;

namespace AuditRemoting
{
    /// <summary>
    /// All the server needs of one report: the project's own SQL (event and column selection,
    /// paged derived table with its Cur_Rank_ column), the criteria's WHERE text with its
    /// "param1", "param2", ... values in the order of the "?" placeholders, sort and repository.
    /// </summary>
    [Serializable]
    public class RemotableOverallReportParams
    {
        public string RepositoryName;
        public RemotableWholeEventSelection EventSelection;
        public string SqlSelect;
        public string SqlSelectCount;
        public string SqlPagedDerivedTable;
        public string CriteriaSql;
        public Dictionary<string, object> CriteriaParameters;
        public List<RemotableDataField> CriteriaFields;
        public string PrimarySortColumn;
        public string PrimarySortDir;
        public string SecondarySortColumn;
        public string SecondarySortDir;
    }
}
