/*
 * Pins down small parsing and ordering rules by running the program's own code on short inputs and
 * comparing exact results. The rules cover splitting serialized property data, adding chart counts
 * per value, moving a column, listing LIKE filters on property data, and unpacking serialized
 * field data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using WebAuditReport;
using WebAuditReport.ChartControl;
using Xunit;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// Slips that gave wrong results, each through the code that the program runs.
    /// </summary>
    public class FaultTests
    {
        [Fact]
        public void PropDataParserSplitsAfterEachSeparator()
        {
            // A number and colon give the length of the next piece, so 3:a;b;c takes a;b whole and
            // then c; without prefixes, pieces split at each semicolon.
            Assert.Equal(new[] { "a;b", "c" }, PropDataParser.Parse("3:a;b;c"));
            Assert.Equal(new[] { "a", "b" }, PropDataParser.Parse("a;b"));
            Assert.Equal(new[] { "abc", "defg" }, PropDataParser.Parse("3:abc;4:defg"));
            // A closing semicolon leaves no empty last piece.
            Assert.Equal(new[] { "a", "b" }, PropDataParser.Parse("a;b;"));
            Assert.Equal(new[] { "abc" }, PropDataParser.Parse("3:abc;"));
        }

        [Fact]
        public void SplitterAddsTheCountsOfARepeatedValue()
        {
            // The chart's split rows ("3:abc;4:defg", 5) and ("3:abc", 2).
            var data = new List<Datum>
            {
                new Datum("abc", "s", 5), new Datum("defg", "s", 5), new Datum("abc", "s", 2)
            };
            // abc comes twice in one series, so its counts add to 5 plus 2, which is 7; defg keeps
            // its 5.
            Assert.Equal(new[] { 7, 5 }, new DataSplitter(data, null, null).GetSeriesValues(0));
        }

        [Fact]
        public void MovingAColumnRightPutsItJustBeforeTheTarget()
        {
            OverallReportParams p = WebSession.NewReport("fault-move", "Corporate");
            p.columnDisplayState.Clear();
            p.columnDisplayState.ShowColumns(new[] { "event_time", "trustee", "event_type" });
            Assert.True(new WS().MoveColumn("fault-move", "event_time", "event_type"));
            // Moving event_time onto event_type puts it just before event_type and after trustee.
            Assert.Equal(new[] { "trustee", "event_time", "event_type" }, p.columnDisplayState.GetColumnOrder());
        }

        [Fact]
        public void PropDataLikeFiltersWithEmptyPiecesAreListed()
        {
            WebSession.NewReport("fault-like", "Corporate");
            var ws = new WS();
            string[] values = { "%", "", "%a%;" };
            for (int i = 0; i < values.Length; i++)
            {
                Assert.True(ws.ModifyConstraints("fault-like", "add", "prop_data", CriterionType.LIKE, i + 1, values[i], false));
            }
            ArrayList filters = ws.GetAllConstraints("fault-like");
            string json = new JavaScriptSerializer().Serialize(filters);
            // The three operands are listed as one filter whose JSON holds an empty value and the
            // value a;.
            Assert.Single(filters);
            Assert.Contains("\"val\":\"\",", json);
            Assert.Contains("\"val\":\"a;\"", json);
        }

        [Fact]
        public void SerializedFieldDataDropsTheTerminatingSemicolon()
        {
            // The closing semicolon is dropped and the pieces are joined with one; input without
            // that semicolon gives the same text.
            Assert.Equal("a;b", StringUtil.ExtractSerializedFieldData("3:a;b;"));
            Assert.Equal("abc;defg", StringUtil.ExtractSerializedFieldData("3:abc;4:defg;"));
            Assert.Equal("abc;defg", StringUtil.ExtractSerializedFieldData("3:abc;4:defg"));
        }
    }
}
