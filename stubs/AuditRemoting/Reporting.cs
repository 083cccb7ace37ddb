// Stands in for the audit server's remoting library (in-process, PostgreSQL): the report grid,
// CSV export, printable report and chart queries over the project's own SQL.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace AuditRemoting
{
    /// <summary>The reporting object (IReporting of the real server).</summary>
    public class ReportingObject
    {
        /// <summary>
        /// Page pageIndex (1-based) of pageSize rows (0 = all) of the paged derived table, in
        /// Cur_Rank_ order; numRows > 0 caps the rank.
        /// </summary>
        public DataTable GetReport(RemotableOverallReportParams p, string repositoryName, int pageIndex, int pageSize, int numRows)
        {
            if (p == null || string.IsNullOrEmpty(p.SqlPagedDerivedTable))
            {
                return new DataTable("report");
            }
            long first = 1;
            long last = long.MaxValue;
            if (pageSize > 0)
            {
                first = (long)(Math.Max(pageIndex, 1) - 1) * pageSize + 1;
                last = first + pageSize - 1;
            }
            if (numRows > 0)
            {
                last = Math.Min(last, numRows);
            }

            using (NpgsqlConnection connection = AuditDatabase.Open(AuditDatabase.RepositoryOf(p, repositoryName)))
            using (NpgsqlCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM (" + AuditDatabase.Compose(command, p, p.SqlPagedDerivedTable)
                    + ") page WHERE Cur_Rank_ BETWEEN @row_first AND @row_last ORDER BY Cur_Rank_";
                command.Parameters.AddWithValue("row_first", first);
                command.Parameters.AddWithValue("row_last", last);
                return AuditDatabase.ReadTable(command, false);
            }
        }

        /// <summary>The number of events matching the selection and criteria.</summary>
        public int GetRecordCount(RemotableOverallReportParams p, string repositoryName)
        {
            if (p == null || string.IsNullOrEmpty(p.SqlSelectCount))
            {
                return 0;
            }
            using (NpgsqlConnection connection = AuditDatabase.Open(AuditDatabase.RepositoryOf(p, repositoryName)))
            using (NpgsqlCommand command = connection.CreateCommand())
            {
                command.CommandText = AuditDatabase.Compose(command, p, p.SqlSelectCount);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>All matching rows in Cur_Rank_ order, without the cur_rank_ column.</summary>
        public DataTable ExportToCSV(RemotableOverallReportParams p, string repositoryName)
        {
            return p == null ? null : AllRows(p, repositoryName);
        }

        internal static DataTable AllRows(RemotableOverallReportParams p, string repositoryName)
        {
            if (string.IsNullOrEmpty(p.SqlPagedDerivedTable))
            {
                return new DataTable("report");
            }
            using (NpgsqlConnection connection = AuditDatabase.Open(AuditDatabase.RepositoryOf(p, repositoryName)))
            using (NpgsqlCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM (" + AuditDatabase.Compose(command, p, p.SqlPagedDerivedTable)
                    + ") page ORDER BY Cur_Rank_";
                return AuditDatabase.ReadTable(command, true);
            }
        }
    }

    public class PrintableReportObject
    {
        /// <summary>All matching rows of p.RepositoryName, as ExportToCSV; null without parameters.</summary>
        public DataTable GetPrintableReport(RemotableOverallReportParams p)
        {
            return p == null ? null : ReportingObject.AllRows(p, p.RepositoryName);
        }
    }

    public class ChartControlObject
    {
        /// <summary>
        /// Event counts grouped by a time expression of the project's (XAxis is a DateTime) and
        /// optionally by a series field with its NULL default.
        /// </summary>
        public List<RemotableDatum> QueryData(RemotableOverallReportParams p, string xAxisSqlExpr,
            RemotableDataField series, string seriesDefault)
        {
            if (string.IsNullOrEmpty(xAxisSqlExpr))
            {
                return new List<RemotableDatum>();
            }
            return Query(p, "CAST((" + xAxisSqlExpr + ") AS timestamp)", null, series, seriesDefault);
        }

        /// <summary>Event counts grouped by an x field and optionally a series field, NULLs replaced by the defaults.</summary>
        public List<RemotableDatum> QueryData(RemotableOverallReportParams p, RemotableDataField xAxis,
            RemotableDataField series, string xDefault, string seriesDefault)
        {
            if (xAxis == null)
            {
                return new List<RemotableDatum>();
            }
            return Query(p, AuditDatabase.WithDefault(AuditDatabase.Column(xAxis), xDefault), xAxis, series, seriesDefault);
        }

        private static List<RemotableDatum> Query(RemotableOverallReportParams p, string x, RemotableDataField xField,
            RemotableDataField series, string seriesDefault)
        {
            List<RemotableDatum> result = new List<RemotableDatum>();
            if (p == null || string.IsNullOrEmpty(p.SqlSelectCount))
            {
                return result;
            }
            int from = p.SqlSelectCount.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
            if (from < 0)
            {
                throw new ArgumentException("SqlSelectCount has no FROM clause.");
            }

            using (NpgsqlConnection connection = AuditDatabase.Open(AuditDatabase.RepositoryOf(p, null)))
            using (NpgsqlCommand command = connection.CreateCommand())
            {
                string select = "SELECT " + x + " AS x_";
                if (series != null)
                {
                    select += ", " + AuditDatabase.WithDefault(AuditDatabase.Column(series), seriesDefault) + " AS s_";
                }
                command.CommandText = select + ", COUNT(*) AS n_"
                    + AuditDatabase.Compose(command, p, p.SqlSelectCount.Substring(from), xField, series)
                    + (series == null ? " GROUP BY 1 ORDER BY 1" : " GROUP BY 1, 2 ORDER BY 1, 2");
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(new RemotableDatum(
                            reader.GetValue(0),
                            series == null ? null : reader.GetValue(1),
                            Convert.ToInt32(reader.GetValue(reader.FieldCount - 1))));
                    }
                }
            }
            return result;
        }
    }
}
