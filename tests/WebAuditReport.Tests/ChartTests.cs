/*
 * Each test seeds a report under its own guid with WebSession.NewReport, optionally narrows it
 * through WS.ModifyConstraints, and then calls ChartControl.RenderChart with the four strings its
 * callback receives: x field, series field, time unit as an integer, and style index. The test
 * then reads back what RenderChart left on the WebChart stub: the bottom x-axis labels and each
 * series' point values. NewChart stands in for page setup. It creates the page without a
 * constructor, gives it only the hidden report-guid field, creates every Control-typed field of
 * the control by reflection and fills both dropdowns, so RenderChart and OnLoad find their
 * children.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ComponentArt.Charting;
using WebAuditReport.ChartControl;
using Xunit;
using Chart = WebAuditReport.ChartControl.ChartControl;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// The chart through RenderChart, as its callback runs it, on the seeded Corporate repository.
    /// </summary>
    public class ChartTests
    {
        /// <summary>
        /// Style indexes follow the order in which the names are added to StyleSelect below
        /// (Cylinder, Line, Rectangle).
        /// </summary>
        private const int Cylinder = 0, Line = 1, Rectangle = 2;
        private const BindingFlags Fields = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The control with its view's children on the report page of guid.</summary>
        private static Chart NewChart(string guid)
        {
            // Mono's Page constructor would read web.config
            var page = (AuditPage)FormatterServices.GetUninitializedObject(typeof(AuditPage));
            // No constructor ran, so every other AuditPage field keeps its default; the control
            // reaches the report only through this guid.
            typeof(AuditPage).GetField("m_reportGuidControl", Fields).SetValue(page, new HiddenField { Value = guid });
            var chart = new Chart { Page = page };
            // HtmlGenericControl fields get a "div". Every other control type must have a public
            // parameterless constructor for Activator.CreateInstance.
            foreach (FieldInfo f in typeof(Chart).GetFields(Fields))
                if (typeof(Control).IsAssignableFrom(f.FieldType))
                    f.SetValue(chart, f.FieldType == typeof(HtmlGenericControl) ? new HtmlGenericControl("div") : Activator.CreateInstance(f.FieldType));
            // Items are the DateTimeUnit names in declaration order; Draw passes the unit's
            // integer value, not its name.
            Get<DropDownList>(chart, "DateTimeUnitSelector").Items.AddRange(Enum.GetNames(typeof(DateTimeUnit)).Select(n => new ListItem(n)).ToArray());
            foreach (string n in "Cylinder Line Rectangle".Split(' '))
                Get<DropDownList>(chart, "StyleSelect").Items.Add(n);
            return chart;
        }

        private static T Get<T>(Chart chart, string field)
        {
            return (T)typeof(Chart).GetField(field, Fields).GetValue(chart);
        }

        private static WebChart Draw(string guid, string x, string series, DateTimeUnit unit, int style)
        {
            Chart chart = NewChart(guid);
            // The fourth string is the style index; RenderChart returns false only when nothing
            // matches (see the no-result test).
            Assert.True(chart.RenderChart(new[] { x, series, ((int)unit).ToString(), style.ToString() }));
            return Get<WebChart>(chart, "WebChart1");
        }

        private static string[] Labels(WebChart c)
        {
            // This is the bottom annotation that WebChart.DataBind builds from the "x" values, so
            // labels and points share one order.
            return c.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].Labels.Select(l => l.Text).ToArray();
        }

        /// <summary>"" for a hidden (zero) point.</summary>
        private static string[] Counts(WebChart c, int series)
        {
            // "y" is a boxed double, so 4.0 prints as "4".
            return c.Series[series].DataPoints.Select(d => d.Visible ? d.Parameter("y").ToString() : "").ToArray();
        }

        /// <summary>Events 15 to last (15-18: domain authentication on 2 March).</summary>
        private static OverallReportParams AuthEvents(string guid, int last)
        {
            OverallReportParams p = WebSession.NewReport(guid, "Corporate");
            var ws = new WS();
            // With the LESS_EQUAL constraint below, event_id is limited to 15..last inclusive,
            // e.g. 15..22 gives 8 events.
            ws.ModifyConstraints(guid, "add", "event_id", CriterionType.GREATER_EQUAL, 1, "15", false);
            ws.ModifyConstraints(guid, "add", "event_id", CriterionType.LESS_EQUAL, 1, last.ToString(), false);
            return p;
        }

        [Fact]
        public void CountsByAFieldWithAndWithoutASeries()
        {
            AuthEvents("chart-field", 22);
            WebChart c = Draw("chart-field", "event_type", "", DateTimeUnit.Day, Cylinder);
            Assert.Equal(new[] { "Domain authentication", "Domain account association", "Group membership change" }, Labels(c));
            // 4 + 2 + 2 = 8, one count for each event from 15 to 22.
            Assert.Equal(new[] { "4", "2", "2" }, Counts(c, 0));

            // With "success" as the series field, the series are named by its values. A trustee
            // with no event in a series shows an empty cell, so each column still sums to the
            // first test's 8 (4+2+1+1).
            c = Draw("chart-field", "trustee", "success", DateTimeUnit.Day, Rectangle);
            Assert.Equal(new[] { "admin", "EXAMPLE\\alice", "EXAMPLE\\bob", "EXAMPLE\\carol" }, Labels(c));
            Assert.Equal(new[] { "1", "0" }, c.Series.Select(s => s.Name));
            Assert.Equal(new[] { "4", "2", "", "1" }, Counts(c, 0));
            Assert.Equal(new[] { "", "", "1", "" }, Counts(c, 1));
        }

        [Fact]
        public void TimeBucketsAreInTheBrowserZoneWithEmptyBucketsAsZero()
        {
            // An offset of -9 shifts 08:05 UTC to 23:05 on 1 March. The buckets are then 23:00,
            // 00:00, 01:00, three empty hours and 05:00 (14:20 UTC), which gives seven counts.
            AuthEvents("chart-hours", 18).TimezoneSettings.BrowserTimezoneOffset = -9;
            // 08:05, 09:15, 10:40, 14:20 UTC on 2 March
            WebChart c = Draw("chart-hours", "event_time", "", DateTimeUnit.Hour, Line);
            Assert.Equal(new DateTime(2026, 3, 1, 23, 0, 0).ToString(), Labels(c)[0]);
            Assert.Equal(new[] { "1", "1", "1", "", "", "", "1" }, Counts(c, 0));
            // The empty cell is a hidden point whose y is still 0.0, not a missing value.
            Assert.Equal(0.0, c.Series[0].DataPoints[3].Parameter("y"));
            Assert.Equal("Line2D", c.MainStyle);

            c = Draw("chart-hours", "event_time", "", DateTimeUnit.Day, Line);
            // In the browser zone, one event falls on 1 March and three fall on 2 March.
            Assert.Equal(new[] { "1", "3" }, Counts(c, 0));
        }

        [Fact]
        public void DaysMergeIntoWeeksMonthsAndYears()
        {
            WebSession.NewReport("chart-merge", "Corporate");
            WebChart c = Draw("chart-merge", "event_time", "success", DateTimeUnit.Month, Cylinder);
            Assert.Equal(new[] { "January", "February", "March", "April", "May", "June" }, Labels(c));
            // The series sum to 53 + 3 = 56, the single yearly count below.
            Assert.Equal(new[] { "9", "7", "25", "5", "5", "2" }, Counts(c, 0));
            Assert.Equal(new[] { "", "", "2", "", "", "1" }, Counts(c, 1));

            c = Draw("chart-merge", "event_time", "", DateTimeUnit.Week, Cylinder);
            // The fifth week has no events and still gets a (hidden) point.
            Assert.Equal(new[] { "1", "4", "1", "3", "" }, Counts(c, 0).Take(5));

            // a single x value: the line falls back to rectangles
            c = Draw("chart-merge", "event_time", "", DateTimeUnit.Year, Line);
            Assert.Equal(new[] { "2026" }, Labels(c));
            Assert.Equal(new[] { "56" }, Counts(c, 0));
            Assert.Equal("Rectangle", c.MainStyle);
        }

        [Fact]
        public void AuthTypeLabelsComeFromEventTypeAndSubtype()
        {
            AuthEvents("chart-auth", 22);
            WebChart c = Draw("chart-auth", "auth_type", "", DateTimeUnit.Day, Rectangle);
            // sub-type 0 of event types 5 and 10
            Assert.Contains("Access granted", Labels(c));
            Assert.Contains("Added to group", Labels(c));
            // Each of the eight events 15..22 gives its own auth-type label, so every count is 1.
            Assert.Equal(Enumerable.Repeat("1", 8), Counts(c, 0));
        }

        [Fact]
        public void PropDataValuesAreCountedByItem()
        {
            WebSession.NewReport("chart-prop", "Corporate");
            WebChart c = Draw("chart-prop", "prop_data", "", DateTimeUnit.Day, Rectangle);
            Assert.Equal(new[] { "", "2026-03-15", "abc", "defg", "Invoices", "Pending", "Smith", "Yes" }, Labels(c));
            Assert.Equal(new[] { "53", "1", "1", "1", "1", "1", "1", "1" }, Counts(c, 0));
        }

        [Fact]
        public void NothingMatchingShowsTheNoResultMessage()
        {
            WebSession.NewReport("chart-none", "Corporate");
            new WS().ModifyConstraints("chart-none", "add", "trustee", CriterionType.LIKE_NAME, 1, "nobody%", false);
            Chart chart = NewChart("chart-none");
            // The strings are x "event_time", no series, unit 1 and style 1; on no match the
            // message is shown and the chart hidden.
            Assert.False(chart.RenderChart(new[] { "event_time", "", "1", "1" }));
            Assert.True(Get<HtmlGenericControl>(chart, "NoResultMsg").Visible);
            Assert.False(Get<WebChart>(chart, "WebChart1").Visible);
        }

        [Fact]
        public void SavedPreferencesAreDrawnWhenThePageLoads()
        {
            WebSession.NewReport("chart-prefs", "Corporate");
            // Preferences use the same four-string form as RenderChart; style 1 is why StyleSelect
            // must read "Line" after load.
            new WS().StoreChartPreferences("chart-prefs", new[] { "success", "", "1", "1" });
            Chart chart = NewChart("chart-prefs");
            // OnLoad is protected, so it is reached by reflection; it reads the stored preferences
            // and draws the chart.
            typeof(Chart).GetMethod("OnLoad", Fields).Invoke(chart, new object[] { EventArgs.Empty });
            Assert.Equal("Line", Get<DropDownList>(chart, "StyleSelect").SelectedValue);
            // 3 + 53 = 56, the year's total split by success.
            Assert.Equal(new[] { "3", "53" }, Counts(Get<WebChart>(chart, "WebChart1"), 0));
        }
    }
}
