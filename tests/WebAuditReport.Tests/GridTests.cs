/*
 * Checks the report grid's row order and its column order and widths. Reports are made under a
 * guid, and the grid and column levels are built in code. The sort test reads every row, the bind
 * test invokes the control's private paging method with a grid wired in, and the column test
 * applies the column display state to a hand-made level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AuditRemoting;
using ComponentArt.Web.UI;
using WebAuditReport;
using Xunit;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// The rules the report grid rests on: the sort of its rows and the order and widths of its
    /// columns.
    /// </summary>
    public class GridTests
    {
        [Fact]
        public void RowsFollowThePrimaryThenTheSecondarySort()
        {
            OverallReportParams p = WebSession.NewReport("grid-sort", "Corporate");
            p.PrimarySortColumn = "trustee";
            p.PrimarySortDir = "ASC";
            p.SecondarySortColumn = "event_time";
            p.SecondarySortDir = "DESC";

            // Page 1 with page size 0 returns every matching row, here 56.
            DataTable rows = Client.GetReportingObject().GetReport(p.getRemotableOverallReportParams(), "Corporate", 1, 0, 0);
            Assert.Equal(56, rows.Rows.Count);
            for (int i = 1; i < rows.Rows.Count; i++)
            {
                // Trustees must run in ordinal ascending order, and rows with the same trustee
                // must have non-increasing times, which is the secondary DESC sort.
                int byTrustee = string.CompareOrdinal((string)rows.Rows[i - 1]["trustee"], (string)rows.Rows[i]["trustee"]);
                Assert.True(byTrustee <= 0);
                if (byTrustee == 0)
                    Assert.True((DateTime)rows.Rows[i - 1]["event_time"] >= (DateTime)rows.Rows[i]["event_time"]);
            }
        }

        [Fact]
        public void GridBindsThePageWindowWithHeadingsAndWidthsOfTheFields()
        {
            OverallReportParams p = WebSession.NewReport("grid-bind", "Corporate");
            ReportMain page = WebSession.NewPage<ReportMain>("grid-bind");
            var ctrl = new ReportCtrl.ReportCtrl { Page = page, RepositoryName = "Corporate" };
            // The grid's paging drives the bind: 56 records at 25 per page with page index 2
            // leaves rows 51 to 56, which is six rows.
            var grid = new Grid { PageSize = 25, RecordCount = 56, CurrentPageIndex = 2, Sort = "trustee DESC" };
            WebSession.Set(ctrl.GetType(), ctrl, "page", page);
            WebSession.Set(ctrl.GetType(), ctrl, "ReportGrid", grid);

            var rows = (DataTable)typeof(ReportCtrl.ReportCtrl).GetMethod("BuildPagedTable", WebSession.Hidden).Invoke(ctrl, null);
            Assert.Equal(6, rows.Rows.Count);
            // Binding copies the grid's sort column into the report's primary sort.
            Assert.Equal("trustee", p.PrimarySortColumn);
            foreach (DataRow row in rows.Rows)
                Assert.Equal("EXAMPLE\\alice", (string)row["trustee"]);
            var headings = new List<string>();
            foreach (GridColumn column in grid.Levels[0].Columns)
                if (column.DataField != "cur_rank_")
                    headings.Add(column.HeadingText + ":" + column.Width);
            Assert.Equal(new[] { "Event type:190", "Time:150", "User:140" }, headings.ToArray());
        }

        [Fact]
        public void ColumnStateOrdersAndSizesTheGridColumns()
        {
            OverallReportParams p = WebSession.NewReport("grid-columns", "Corporate");
            var ws = new WS();
            var level = new GridLevel();
            foreach (string id in new[] { "event_type", "event_time", "trustee", "cur_rank_" })
                level.Columns.Add(new GridColumn { DataField = id, Width = 50 });

            p.columnDisplayState.ShowColumns(new[] { "event_type", "event_time", "trustee" });
            Assert.True(ws.ReorderColumns("grid-columns", new[] { "trustee", "event_type", "event_time" }));
            Assert.True(ws.ResizeColumn("grid-columns", "event_type", 120, 15));
            ws.HideColumn("grid-columns", "event_time");

            // The level holds event_type, event_time, trustee and cur_rank_ at indexes 0 to 3; the
            // order trustee, event_type, with event_time hidden, gives 2,0, and the rank column is
            // not listed.
            Assert.Equal("2,0", p.columnDisplayState.ToGridColumnDisplayOrder(level.Columns));
            p.columnDisplayState.SetGridColumnWidths(level.Columns);
            // The stored width is the two resize arguments added together, 120 plus 15, which is
            // 135; trustee keeps the level's width of 50.
            Assert.Equal(135, (int)level.Columns["event_type"].Width);
            Assert.Equal(50, (int)level.Columns["trustee"].Width);
        }
    }
}
