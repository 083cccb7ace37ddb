/*
 * A user control that charts report results as counts grouped by a chosen x-axis column, with an
 * optional series column. On load it rebuilds the axis and series drop-downs from the report's
 * columns and sets the help link. On the first request with saved chart preferences it renders at
 * once; later renders come through the callback, which passes the same four strings (x column,
 * series column, time unit, style). RenderChart resolves the columns and sends them down one of
 * two paths: a time path or a plain path. Both paths query counts through the remoting client,
 * convert the rows to Datum lists and split them into series with DataSplitter. They then load the
 * chart and pick its style, margins, width and label thinning. QueryData raises the shared
 * XAxisTitleMaxLength field, which RenderChart reads afterwards for the top margin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ComponentArt.Charting;
using ComponentArt.Web.UI;
using Resources;
using AuditRemoting;

namespace WebAuditReport.ChartControl
{
    public class ChartControl : System.Web.UI.UserControl
    {
        protected HtmlGenericControl ControlPane;
        protected DropDownList XAxisSelect;
        protected DropDownList DateTimeUnitSelector;
        protected DropDownList SeriesSelector;
        protected DropDownList StyleSelect;
        protected HyperLink chartHelpLink;
        protected CallBack ChartRefreshCallback;
        protected HtmlGenericControl NoResultMsg;
        protected WebChart WebChart1;

        /// <summary>
        /// In the event that a label on the x-axis is too long to be displayed 
        /// properly in the view, the label needs to be rotated.  When the label is
        /// rotated, it gets pushed down beyond the view unless we add padding below it.
        /// We calculate the amount of padding to add by multiplying the maximum length of 
        /// any label by XAxisTitlePadding.
        /// </summary>
        private int XAxisTitleMaxLength = 10;
        /// <summary>
        /// QueryData raises XAxisTitleMaxLength to the longest x label seen, and RenderChart adds
        /// this padding to it for the top margin. With no longer label that is 10 + 2 = 12.
        /// </summary>
        private int XAxisTitlePadding = 2;

        /// <summary>
        /// Set by the dir property.
        /// Indicates whether the direction of the session locale is left to right.
        /// </summary>
        private bool m_ltr = true;

        /// <summary>
        /// The integer in args[3] is cast straight to this enum, so the order matters: 0 is
        /// Cylinder, 1 is Line and 2 is Rectangle. OnLoad passes the same integer it uses as
        /// StyleSelect's SelectedIndex, so the drop-down's items must follow this order.
        /// </summary>
        private enum ChartStyle { Cylinder, Line, Rectangle }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs on every request, postbacks included, so the lists always reflect the report's
            // current columns before any saved selection is applied.
            LoadColumns();

            // The handler is attached on each load, so callback requests are served by this page
            // instance.
            ChartRefreshCallback.Callback += new CallBack.CallbackEventHandler(ChartRefreshCallback_Callback);

            // Hidden by default; RenderChart shows it only when a query returns no rows.
            NoResultMsg.Visible = false;

            if (Client.GetConfiguration().UseLocalHelp)
            {
                // The local help URL uses the local format and directory and is prefixed with
                // "../", making it relative to one level above the current page.
                this.chartHelpLink.NavigateUrl = "../" + string.Format(
                    LocalizeStrings.HELP_LINK_LOCAL_FORMAT,
                    LocalizeStrings.HELP_LINK_LOCAL_DIRECTORY,
                    LocalizeStrings.HELP_LINK_CHART);
            }
            else
            {
                this.chartHelpLink.NavigateUrl = string.Format(
                    LocalizeStrings.HELP_LINK_FORMAT,
                    LocalizeStrings.HELP_LINK_DIRECTORY,
                    LocalizeStrings.HELP_LINK_CHART);
            }

            // Saved preferences are applied only on the first request. On postbacks the drop-downs
            // keep what the user chose.
            if (param.HasChartPreferences && !this.IsPostBack)
            {
                XAxisSelect.SelectedValue = param.ChartXAxisSelection;
                SeriesSelector.SelectedValue = param.ChartSeriesSelection;
                // The time unit and style are stored as indexes and turned into strings below, so
                // RenderChart can parse them the same way it parses callback parameters.
                DateTimeUnitSelector.SelectedIndex = param.ChartTimeUnitSelection;
                StyleSelect.SelectedIndex = param.ChartStyleSelection;
                string[] paramStrings =
                {
                    param.ChartXAxisSelection,
                    param.ChartSeriesSelection,
                    param.ChartTimeUnitSelection.ToString(),
                    param.ChartStyleSelection.ToString()
                };
                // Renders with the same argument layout that ChartRefreshCallback sends: x column
                // ID, series column ID, time unit index and style index.
                this.RenderChart(paramStrings);
            }
            
        }

        
        /// <summary>
        /// Shows or hides the whole selector pane; the chart itself is not affected.
        /// </summary>
        public bool ShowControls
        {
            get { return this.ControlPane.Visible; }
            set { this.ControlPane.Visible = value; }
        }

        /// <summary>
        /// populates the y-axis selection drop down box with all the available columns
        /// for this report 
        /// </summary>
        private void LoadColumns()
        {
            // Saved before the lists are cleared, because Items.Clear discards the current
            // selection.
            string oldXAxisValue      = this.XAxisSelect.SelectedValue;
            string oldSeriesSelection = this.SeriesSelector.SelectedValue;

            this.XAxisSelect.Items.Clear();
            this.SeriesSelector.Items.Clear();
            // The blank first entry means "no series". RenderChart treats an empty series column
            // as a single-series chart.
            this.SeriesSelector.Items.Add(new ListItem("", ""));

            // Sort the columns alphabetically
            List<DataField> allCols = this.param.options.GetAllAvailableColumns();
            // Sorts by display name, ignoring case, so "alpha" and "Beta" are listed in that
            // order.
            allCols.Sort((DataField df1, DataField df2) => { return string.Compare(df1.Name, df2.Name, true); });

            foreach (DataField df in allCols)
            {
                if (IsAllowedAxisValue(df.type))
                {
                    this.XAxisSelect.Items.Add(new ListItem(df.Name, df.FieldID));

                    // DATETIME columns are offered on the x axis only. Every other allowed type is
                    // offered for both lists.
                    if (!IsTime(df.type))
                    {
                        this.SeriesSelector.Items.Add(new ListItem(df.Name, df.FieldID));
                    }
                }
            }

            // If the old value is no longer in the list, setting it throws
            // ArgumentOutOfRangeException. The empty catch then leaves the list's default
            // selection in place.
            try
            {
                this.XAxisSelect.SelectedValue = oldXAxisValue;
            }
            catch (ArgumentOutOfRangeException)
            {
            }

            try
            {
                this.SeriesSelector.SelectedValue = oldSeriesSelection;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// Only DATETIME counts as time, and this choice sends RenderChart down the SetTimeSeries
        /// path.
        /// </summary>
        private static bool IsTime(DataFieldType type)
        {
            switch (type)
            {
                case DataFieldType.DATETIME:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Columns of any type other than these five are left out of both drop-downs.
        /// </summary>
        private static bool IsAllowedAxisValue(DataFieldType type)
        {
            switch (type)
            {
                case DataFieldType.NUMERIC:
                case DataFieldType.DATETIME:
                case DataFieldType.STRING:
                case DataFieldType.TRUSTEE:
                case DataFieldType.BOOLEAN:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// This is required to be set for display language 
        /// directionality to be correct
        /// </summary>
        public string dir
        {
            // The setter treats anything other than "ltr", ignoring case, as right-to-left,
            // including null or an empty string.
            get { return this.m_ltr ? "ltr" : "rtl"; }
            set { this.m_ltr = string.Equals(value, "ltr", StringComparison.InvariantCultureIgnoreCase); }
        }

        /// <summary>
        /// Adds data to the chart and formats the chart.
        /// </summary>
        /// <param name="args">An array containing: WebChart1.columnArray[xAxisIndex], 
        /// WebChart1.columnArray[seriesIndex], DateTimeUnitSelector.SelectedIndex, 
        /// and StyleSelect.SelectedValue</param>
        /// <returns>Returns whether the chart has any results</returns>
        internal bool RenderChart(string[] args)
        {
            // args[0] and args[1] are column FieldIDs, not display names.
            string xAxisCol = args[0];
            string seriesCol = args[1];

            if (seriesCol == xAxisCol)
            {
                // In the event that the user chooses the same x-axis and series columns,
                // just ignore the series column and perform a normal linear chart over
                // the x-axis.
                seriesCol = "";
            }

            // args[2] is the numeric value of a DateTimeUnit and args[3] is a ChartStyle index.
            // Both are parsed as integers and cast without a range check.
            DateTimeUnit dateTimeUnit = (DateTimeUnit)Convert.ToInt32(args[2]);
            ChartStyle style = (ChartStyle)int.Parse(args[3]);

            // An unknown x column throws. An unknown non-empty series column throws below.
            DataField xAxisColObject = this.param.DataDescriptor.dfm.FindFromID(xAxisCol);
            if (xAxisColObject == null)
                throw new Exception("Can't find column " + xAxisCol);

            // Stays null when no series is chosen, and the query methods then send no series
            // field.
            DataField seriesColObject = null;
            if (!string.IsNullOrEmpty(seriesCol))
            {
                seriesColObject = this.param.DataDescriptor.dfm.FindFromID(seriesCol);
                if (seriesColObject == null) 
                    throw new Exception("Can't find column " + seriesCol);
            }

            bool hasResults;

            bool isTimeSeries = IsTime(xAxisColObject.type);
            if (isTimeSeries)
            {
                // The style is passed by ref because both series methods may change Line to
                // Rectangle, and the changed style is what gets applied below.
                this.SetTimeSeries(xAxisColObject, seriesColObject, dateTimeUnit, out hasResults, ref style);
            }
            else
            {
                this.SetSeries(xAxisColObject, seriesColObject, out hasResults, ref style);
            }

            // Returning false makes the callback render the no-result message instead of the
            // chart.
            if (!hasResults)
            {
                this.NoResultMsg.Visible = true;
                this.WebChart1.Visible = false;
                return false;
            }

            // SetChartMargins resets all four margins to 10. For non-cylinder styles the top
            // margin is then overwritten below.
            this.SetChartStyle(style);
            SetChartMargins();
            // The top margin for 2D line charts is controlled a bit differently since 
            // we cannot change the bounding rectangle for the set of series...
            if (this.WebChart1.MainStyle != "Cylinder")
            {
                // This must follow the query, since the query is what raises XAxisTitleMaxLength
                // to fit long labels.
                this.WebChart1.View.Margins.Top = XAxisTitleMaxLength + XAxisTitlePadding;
            }

            this.WebChart1.DataBind();
            this.WebChart1.Visible = true;
            this.NoResultMsg.Visible = false;

            // Runs after DataBind, and hides every point whose y value is zero in each bound
            // series.
            this.HideZeroes();

            // Label orientation and thinning are applied only when both X axis annotations exist.
            if (WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"] != null
                && WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Zmax"] != null)
            {
                WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].RotationAngle = 45;
                WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Zmax"].TextOrientation = TextOrientation.VerticalLeftFacing;
                WebChart1.CoordinateSystem.ZAxis.AxisAnnotations["Z@Xmax"].RotationAngle = 90;
                WebChart1.CoordinateSystem.ZAxis.AxisAnnotations["Z@Xmax"].TextOrientation = TextOrientation.VerticalLeftFacing;

                // The following loops remove ticks for overcrowded columns
                if (isTimeSeries && this.WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].Labels.Count > 12)
                {
                    // If more than 12 time values are being displayed, then remove every other one until
                    // there is only between 6-12 on the screen.
                    int i = 1 + WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].Labels.Count / 12;

                    if (m_ltr) // Display language is left to right
                    {
                        // The Ymin and Zmax annotations are blanked at the same index, so their
                        // labels stay in step.
                        for (int ctr = 0; ctr < this.WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].Labels.Count; ctr++)
                        {
                            if (ctr % i != 0)
                            {
                                this.WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].Labels[ctr].Text = "";
                                this.WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Zmax"].Labels[ctr].Text = "";
                            }
                        }
                    }
                    else // Display language is right to left
                    {
                        // Walks from the last label down. The labels to blank are still chosen by
                        // the same ctr % i test on the index.
                        for (int ctr = this.WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].Labels.Count - 1; ctr >= 0; ctr--)
                        {
                            if (ctr % i != 0)
                            {
                                this.WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"].Labels[ctr].Text = "";
                                this.WebChart1.CoordinateSystem.XAxis.AxisAnnotations["X@Zmax"].Labels[ctr].Text = "";
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Hides zero-valued points rather than removing them, so the series keep one entry per x
        /// value.
        /// </summary>
        private void HideZeroes()
        {
            for (int series = 0; series < WebChart1.Series.Count; series++)
            {
                //get the seriesBase from the series collection and cast it to a ComponentArt.Charting.Series
                Series mySeries = (Series)WebChart1.Series[series]; 

                for (int datapoint = 0; datapoint < mySeries.DataPoints.Count; datapoint++)
                {
                    // The "y" parameter holds the counts defined in AddDataToChart as
                    // "<series>:y".
                    if ((double)mySeries.DataPoints[datapoint].Parameter("y") == 0)
                    {
                        mySeries.DataPoints[datapoint].Visible = false;
                    }
                }
            }
        }

        private void SetChartMargins()
        {
            WebChart1.View.Margins.Left = 10;
            WebChart1.View.Margins.Top = 10;
            WebChart1.View.Margins.Right = 10;
            WebChart1.View.Margins.Bottom = 10;
        }

        private void ChartRefreshCallback_Callback(object sender, CallBackEventArgs e)
        {
            // On success the chart's HTML is written into the callback output. Otherwise the
            // no-result message is written instead.
            if (this.RenderChart(e.Parameters))
            {
                //render the chart
                this.WebChart1.RenderControl(e.Output);
                // Queues a full garbage collection on a thread pool thread, so the callback
                // returns without waiting for it.
                ThreadPool.QueueUserWorkItem(o => GC.Collect());
            }
            else
            {
                //select the right message to display
                this.NoResultMsg.RenderControl(e.Output);
            }
        }

        private void SetChartStyle(ChartStyle style)
        {
            // Any value other than Line or Rectangle falls to the default branch and draws
            // cylinders. RenderChart compares the resulting MainStyle with "Cylinder" to choose
            // its margin handling.
            switch (style)
            {
                case ChartStyle.Line:
                    // 2D line graph
                    this.WebChart1.MainStyle = "Line2D";
                    this.WebChart1.View.Kind = ProjectionKind.TwoDimensional;
                    this.WebChart1.CompositionKind = CompositionKind.Merged;
                    break;

                case ChartStyle.Rectangle:
                    // 3D flat graph
                    this.WebChart1.MainStyle = "Rectangle";
                    this.WebChart1.View.Kind = ProjectionKind.TwoDimensional;
                    this.WebChart1.CompositionKind = CompositionKind.Sections;
                    break;
                default:
                    // 3D tube graph
                    this.WebChart1.MainStyle = "Cylinder";
                    this.WebChart1.View.Kind = ProjectionKind.CentralProjection;
                    this.WebChart1.CompositionKind = CompositionKind.Merged;
                    // The legend is hidden only in the cylinder branch. The other branches do not
                    // set its visibility.
                    this.WebChart1.Legend.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Casts the hosting page to AuditPage, so the control works only on such pages; any other
        /// page makes this cast throw.
        /// </summary>
        private OverallReportParams param { get { return ((AuditPage)this.Page).param; } }

        private void SetSeries(DataField xAxisCol, DataField seriesCol, out bool hasResults, ref ChartStyle style)
        {
            List<Datum> data;
            bool isOracle = RemotingInterface.DatabaseIsOracle;
            // An x axis of "auth_type" ignores the user's series choice. It queries with a
            // synthetic NUMERIC "event_type" series instead and then folds that series into the x
            // labels.
            if (xAxisCol.FieldID == "auth_type")
            {
                // param/section types (x axis) have to be displayed into one of the following set as legends: 
                //      event types, event subtypes, auth types
                DataField eventTypeField = new DataField(
                    DataFieldType.NUMERIC,
                    "event_type", // event type
                    "",
                    false,
                    false,
                    false,
                    0,
                    DisplayFilterType.NULL,
                    "",
                    false);
                data = this.ConvertAuthenticationEventSubtype(
                    this.QueryData(xAxisCol, eventTypeField, isOracle),
                    this.param);
            }
            else
            {
                data = QueryData(xAxisCol, seriesCol, isOracle);
            }
            
            // Counts the raw rows before splitting. An empty result still passes through the
            // splitter and the chart setup before RenderChart reports it.
            hasResults = data.Count > 0;

            DataSplitter splitter = new DataSplitter(data, xAxisCol, seriesCol, this.param);

            // A line chart needs at least two x values; with zero or one, the style falls back to
            // Rectangle, and the caller applies that style.
            if (style == ChartStyle.Line && splitter.SeriesValueCount < 2)
            {
                style = ChartStyle.Rectangle;
            }

            this.AddDataToChart(splitter);
            this.AdjustChartWidth(splitter, style);
        }

        /// <summary>
        /// Folds the series into the x axis. Each row with a series value becomes a single-series
        /// Datum whose x label the filter builds from the x value and the subtype string. Rows
        /// without a series keep their x value and count.
        /// </summary>
        private List<Datum> ConvertAuthenticationEventSubtype(List<Datum> data, OverallReportParams param)
        {
            List<Datum> newData = new List<Datum>();
            AuthenticationEventSubTypeFilter filter = new AuthenticationEventSubTypeFilter(DisplayFilterType.AUTH_EVENT_SUBTYPE);
            foreach (Datum datum in data)
            {
                if (datum.Series != null)
                {
                    string eventSubtype = datum.Series.Value.ToString();
                    newData.Add(new Datum(filter.FormatForCSVForAuthSubType(param, datum.XAxis.ToString(), eventSubtype), datum.Value));
                }
                else
                {
                    newData.Add(new Datum(datum.XAxis, datum.Value));
                }
            }
            return newData;
        }

        /// <summary>
        /// Instead of a plain column name, this builds a SQL expression that shifts the timestamp
        /// by the browser's timezone offset in minutes and truncates it to the hour or the day. For
        /// example, an offset of 5.5 hours becomes 330 minutes.
        /// </summary>
        private void SetTimeSeries(DataField xAxisCol, DataField seriesCol, DateTimeUnit dateTimeUnit, out bool hasResults, ref ChartStyle style)
        {
            string xCol;
            bool isOracle = RemotingInterface.DatabaseIsOracle;
            if (dateTimeUnit == DateTimeUnit.Hour)
            {
                // SQL Server style 102 formats the date as yyyy.mm.dd. The hour variant appends
                // the hour and ":00" before converting back to datetime. Any database that is not
                // SQL Server gets the Oracle-syntax expressions.
                if (RemotingInterface.DatabaseIsSQL)
                {
                    xCol = string.Format( @"convert(datetime, convert(nvarchar, DATEADD(mi, {1}, {0}), 102)
                        + ' ' + convert(nvarchar, DATEPART(hh, DATEADD(mi, {1}, {0})))
                        + ':00')", xAxisCol.FieldID, (int)(60.0 * (param.TimezoneSettings.BrowserTimezoneOffset)));
                }
                else
                {
                    // Formats the shifted time down to the hour, appends ":00:00" and parses it
                    // back, so minutes and seconds become zero.
                    xCol = string.Format(@"to_timestamp(to_nchar({0} + INTERVAL '{1}' MINUTE, 'DD-MON-YYYY HH24') || ':00:00', 'DD-MON-YYYY HH24:MI:SS')"
                        , xAxisCol.FieldID
                        , (int)(60.0 * (param.TimezoneSettings.BrowserTimezoneOffset)));
                }
            }
            else
            {
                if (RemotingInterface.DatabaseIsSQL)
                {
                    xCol = string.Format(@"convert(datetime, convert(nvarchar, DATEADD(mi, {1}, {0}), 102))", xAxisCol.FieldID, (int)(60.0 * (param.TimezoneSettings.BrowserTimezoneOffset)));
                }
                else
                {
                    xCol = string.Format(@"to_timestamp(to_nchar({0} + INTERVAL '{1}' MINUTE, 'DD-MON-YYYY'), 'DD-MON-YYYY')"
                        , xAxisCol.FieldID
                        , (int)(60.0 * (param.TimezoneSettings.BrowserTimezoneOffset)));
                }
            }
            
            // Uses the string overload, since the x axis here is an expression, not a field.
            // isOracle affects only the series default literal.
            var data = QueryData(xCol, seriesCol, isOracle);
            hasResults = data.Count > 0;

            // Unlike SetSeries, no report params are given to the splitter. It is marked as a date
            // axis and merges its buckets for the chosen unit before any counts are read from it.
            DataSplitter splitter = new DataSplitter(data, xAxisCol, seriesCol);
            splitter.XAxisIsDate = true;
            splitter.MergeBuckets(dateTimeUnit);

            if (style == ChartStyle.Line && splitter.SeriesValueCount < 2)
            {
                style = ChartStyle.Rectangle;
            }

            this.AddDataToChart(splitter);
            this.AdjustChartWidth(splitter, style);
        }

        private void AddDataToChart(DataSplitter splitter)
        {
            // For right-to-left display the splitter returns the x values in reverse order, and
            // the series values are read after this flag is set.
            splitter.ReverseXAxis = !m_ltr;
            // Every series shares this single "x" array. Each series gets its own y array, named
            // after the series.
            WebChart1.DefineValue("x", splitter.GetAxisValues());

            // Add the series
            for (int arrOffset = 0; arrOffset < splitter.SeriesCount; arrOffset++)
            {
                string seriesName = splitter.GetSeriesName(arrOffset);

                Series series = new Series(seriesName);
                // All series share one y axis, so their counts use the same scale.
                series.HasIndependentYAxis = false;
                WebChart1.Series.Add(series);

                WebChart1.DefineValue(seriesName + ":y", splitter.GetSeriesValues(arrOffset));
                // The annotation refers to "EventCountStyle" by name. That style is created after
                // the loop, below.
                series.CreateAnnotation("y", "EventCountStyle");
            }

            DataPointLabelStyle labstyle = WebChart1.DataPointLabelStyles.CreateNew("EventCountStyle");
            labstyle.ForeColor = Color.Black;
            labstyle.Font = new Font("Arial", 8);
            labstyle.ReferencePoint = TextReferencePoint.BottomCenter;
            labstyle.LabelPosition = LabelPositionKind.TopMaximum;
            labstyle.Orientation = TextOrientation.Horizontal;
        }

        /// <summary>
        /// Ensures at least 7 pixels per slot and only ever widens the chart. For example, 10 x
        /// values and 3 series give 13 slots for Cylinder (91 px), 30 for Rectangle (210 px) and 10
        /// for Line (70 px).
        /// </summary>
        private void AdjustChartWidth(DataSplitter splitter, ChartStyle style)
        {
            int length = splitter.SeriesValueCount;

            if (style == ChartStyle.Cylinder)
                length += splitter.SeriesCount;
            else if (style == ChartStyle.Rectangle)
                length *= splitter.SeriesCount;

            if (this.WebChart1.Width.Value < 7 * length)
            {
                this.WebChart1.Width = 7 * length;
            }
        }

        /// <summary>
        /// Numeric and boolean fields get "0"; every other type gets an empty string literal,
        /// N-prefixed on Oracle. The result is sent with each field to the remote query.
        /// </summary>
        private static string GetDefaultSqlLiteral(DataField field, bool isOracle)
        {
            switch (field.type)
            {
                case DataFieldType.NUMERIC:
                case DataFieldType.BOOLEAN:
                    return "0";
                default:
                    if (isOracle) return "N''";
                    else return "''";
            }
        }

        private List<Datum> QueryData(string xAxisCol, DataField seriesCol, bool isOracle)
        {
            // Splitting applies only when the x expression is exactly "prop_data", so the
            // time-series expressions built in SetTimeSeries never split.
            bool split = xAxisCol == "prop_data";

            List<AuditRemoting.RemotableDatum> l = Client.GetChartControlObject().QueryData(
                    this.param.getRemotableOverallReportParams(),
                    xAxisCol,
                    seriesCol == null ? null : seriesCol.getRemotableDataField(),
                    seriesCol == null ? "" : GetDefaultSqlLiteral(seriesCol, isOracle));

            // The x-axis labels for some columns may be longer than in the column below.
            // This could be prop_data containing a really long string, for example.
            // We need to find the max length so that we can adjust the x-axis accordingly
            // so that the user can read it.
            List<Datum> ret = RemotableDatumListToDatumList(l, split);
            // Raises the shared maximum label length, and RenderChart uses it for the top margin.
            // The field only grows during a request and is never lowered.
            for (int i = 0; i < ret.Count; i++)
            {
                XAxisTitleMaxLength = Math.Max(XAxisTitleMaxLength, ret[i].XAxis.ToString().Length);
            }

            return ret;
        }


        private List<Datum> QueryData(DataField xAxisCol, DataField seriesCol, bool isOracle)
        {
            // This overload sends default literals for both the x and series fields, while the
            // string overload sends one only for the series.
            bool split = xAxisCol.FieldID == "prop_data";

            List<AuditRemoting.RemotableDatum> l = Client.GetChartControlObject().QueryData(
                this.param.getRemotableOverallReportParams(),
                xAxisCol == null ? null : xAxisCol.getRemotableDataField(),
                seriesCol == null ? null : seriesCol.getRemotableDataField(),
                xAxisCol == null ? "" : GetDefaultSqlLiteral(xAxisCol, isOracle),
                seriesCol == null ? "" : GetDefaultSqlLiteral(seriesCol, isOracle));

            // The x-axis labels for some columns may be longer than in the column below.
            // This could be prop_data containing a really long string, for example.
            // We need to find the max length so that we can adjust the x-axis accordingly
            // so that the user can read it.
            List<Datum> ret = RemotableDatumListToDatumList(l, split);
            for (int i = 0; i < ret.Count; i++)
            {
                XAxisTitleMaxLength = Math.Max(XAxisTitleMaxLength, ret[i].XAxis.ToString().Length);
            }

            return ret;
        }

        /// <summary>
        /// Reads columns by position: the x value, an optional series value and an integer count in
        /// the last column.
        /// </summary>
        private static List<Datum> ReadResults(OdbcDataReader reader, bool hasSecondSeries)
        {
            var results = new List<Datum>();
            while (reader.Read())
            {
                if (hasSecondSeries)
                {
                    results.Add(new Datum(reader.GetValue(0), reader.GetValue(1), reader.GetInt32(2)));
                }
                else
                {
                    results.Add(new Datum(reader.GetValue(0), reader.GetInt32(1)));
                }
            }

            return results;
        }

        /// <summary>
        /// When split is set, the x value is turned into a string ("" + null gives "") and parsed
        /// into pieces. Each piece gets its own Datum with the row's full count. For example, a row
        /// whose value parses into 3 pieces with a count of 4 yields three datums with a count of 4
        /// each.
        /// </summary>
        private void RemotableDatumToDatum(RemotableDatum rd, bool split, Action<Datum> callback)
        {
            if (rd.Series != null)
            {
                if (split)
                {
                    var val = "" + rd.XAxis;
                    SplitVals(
                        val,
                        (string val2) =>
                        {
                            callback(new Datum(val2, rd.Series, rd.Value));
                        });
                }
                else
                {
                    callback(new Datum(rd.XAxis, rd.Series, rd.Value));
                }
            }
            else
            {
                if (split)
                {
                    var val = "" + rd.XAxis;
                    SplitVals(
                        val,
                        (string val2) =>
                        {
                            callback(new Datum(val2, rd.Value));
                        });
                }
                else
                {
                    callback(new Datum(rd.XAxis, rd.Value));
                }
            }
        }

        /// <summary>
        /// A null list from the remote call yields an empty list, which the callers treat as no
        /// results.
        /// </summary>
        private List<Datum> RemotableDatumListToDatumList(List<RemotableDatum> rdl, bool split)
        {
            List<Datum> ret = new List<Datum>();
            if (rdl != null)
            {
                foreach (RemotableDatum rd in rdl)
                {
                    RemotableDatumToDatum(rd, split, (Datum d) => { ret.Add(d); });
                }
            }
            return ret;                
        }

        /// <summary>
        /// Copies the parser's output into a list and calls the callback once per piece, in order.
        /// </summary>
        private static void SplitVals(string val, Action<string> callback)
        {
            List<string> newVals = new List<string>(PropDataParser.Parse(val));
            for (int i = 0; i < newVals.Count; i++)
            {
                callback(newVals[i]);
            }
        }
    }
}
