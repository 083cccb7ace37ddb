/*
 * Holds one window's report settings and turns them into the object the audit server receives. The
 * constructor derives the descriptor, event selection and criteria from the repository name, and
 * those stay fixed for the life of the object. Sort, paging and chart fields are plain settings
 * the pages set directly. getRemotableOverallReportParams gathers SQL from the event selection and
 * the criteria into a fresh parameter dictionary on each call.
 */
using System;
using System.Collections.Generic;
using WebAuditReport.classes;
using WebAuditReport.TimezoneConverter;

namespace WebAuditReport
{
    /// <summary>
    /// All report settings of one browser window for one audit repository: the event and column
    /// selection, criteria, time zone, column layout, sort, page size and chart preferences.
    /// </summary>
    public class OverallReportParams
    {
        public readonly string SelAuditRepository;
        public readonly DBDataDescriptor DataDescriptor;
        public WholeEventSelection options;
        public WholeCriteria criteria;
        public TimezoneSettings TimezoneSettings = new TimezoneSettings();
        public ReportGridColumnState columnDisplayState = new ReportGridColumnState();
        public List<Interval> selectedIntervals = new List<Interval>();
        public List<User> selectedUsers = new List<User>();
        public List<User> filteredUsers = new List<User>();
        /// <summary>
        /// When set, getRemotableOverallReportParams uses these columns instead of the current
        /// selection; when null, the selection's columns are used.
        /// </summary>
        public List<DataField> postbackSelectedCols;

        public string PrimarySortColumn;
        public string PrimarySortDir;
        public string SecondarySortColumn;
        public string SecondarySortDir;
        public int PageSize = 25;
        public bool ShowHidden;

        public string ChartXAxisSelection;
        public string ChartSeriesSelection;
        public int ChartTimeUnitSelection;
        public int ChartStyleSelection;

        /// <summary>
        /// Only the x-axis selection is checked; the other chart fields may still hold their
        /// defaults.
        /// </summary>
        public bool HasChartPreferences
        {
            get { return ChartXAxisSelection != null; }
        }

        public OverallReportParams(string repository)
        {
            SelAuditRepository = repository;
            DataDescriptor = DBDataDescriptor.GetDescriptor(repository);
            options = new WholeEventSelection(this);
            // The descriptor must be loaded first, because the criteria are built from its field
            // map.
            criteria = new WholeCriteria(DataDescriptor.dfm);
        }

        /// <summary>
        /// What the audit server needs of this report. The grid's columns are those of the last
        /// full bind, so paging and sorting keep them until the next update.
        /// </summary>
        public AuditRemoting.RemotableOverallReportParams getRemotableOverallReportParams()
        {
            AuditRemoting.RemotableOverallReportParams p = new AuditRemoting.RemotableOverallReportParams();
            List<DataField> cols = postbackSelectedCols ?? options.GetAllSelectedColumns();
            p.RepositoryName = SelAuditRepository;
            p.EventSelection = options.getRemotableWholeEventSelection();
            p.SqlSelect = options.GetSqlSelect();
            p.SqlSelectCount = options.GetSqlSelectCount();
            // With no columns the paged derived table is empty. A sort is descending only for
            // exactly "DESC", so "desc" or null sorts ascending.
            p.SqlPagedDerivedTable = cols.Count == 0 ? string.Empty : options.GetSqlSelectCustomPagedDerivedTable(cols,
                PrimarySortColumn, PrimarySortDir == "DESC", SecondarySortColumn, SecondarySortDir == "DESC");
            // A new dictionary on each call, because the criteria renderers name each parameter
            // paramN from the dictionary's current count (the first added is param1), so a reused
            // dictionary would shift the numbering.
            p.CriteriaParameters = new Dictionary<string, object>();
            List<DataField> used = new List<DataField>();
            p.CriteriaSql = criteria.GetSqlClause(p.CriteriaParameters, selectedUsers, filteredUsers, used);
            p.CriteriaFields = used.ConvertAll<AuditRemoting.RemotableDataField>(delegate(DataField df) { return df.getRemotableDataField(); });
            p.PrimarySortColumn = PrimarySortColumn;
            p.PrimarySortDir = PrimarySortDir;
            p.SecondarySortColumn = SecondarySortColumn;
            p.SecondarySortDir = SecondarySortDir;
            return p;
        }
    }
}
