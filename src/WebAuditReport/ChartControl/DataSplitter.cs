/*
 * Groups chart rows into a table sorted by X-axis value, with a summed count for each series in
 * each row; series are kept in the order first seen. GetAxisValues and GetSeriesValues walk the
 * same sorted keys and apply the same reversal, so label n and value n of every series refer to
 * the same X value. For date axes, MergeBuckets is called before either of them. It fills missing
 * intervals, folds keys into interval starts and sets XAxisUnit, which also switches the labels to
 * date formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;
using WebAuditReport.Resources;

namespace WebAuditReport.ChartControl
{
    /// <summary>
    /// This is basically a 2d sparse matrix of ints, with some methods to merge buckets
    /// horizontally plus other conveniences
    /// </summary>
    class DataSplitter
    {
        DataField m_xAxisCol;
        DataField m_seriesCol;
        /// <summary>
        /// Set only by the four-argument constructor and otherwise null; it is passed unchanged to
        /// the X column's display filter.
        /// </summary>
        OverallReportParams param;
        /// <summary>
        /// The outer key is the X value, which may hold null; the inner key is a series value that
        /// maps to its summed count. A series missing from a row counts as 0.
        /// </summary>
        SortedDictionary<MyNullable, SortedDictionary<object, int>> m_dict = new SortedDictionary<MyNullable, SortedDictionary<object, int>>();
        /// <summary>
        /// Position i in this list is the series index that GetSeriesValues and GetSeriesName take.
        /// </summary>
        List<object> m_series = new List<object>();

        bool m_xAxisIsDate;
        public bool XAxisIsDate
        {
            get { return m_xAxisIsDate; }
            set { m_xAxisIsDate = value; }
        }

        DateTimeUnit m_xAxisUnit = DateTimeUnit.Day;
        internal DateTimeUnit XAxisUnit
        {
            get { return m_xAxisUnit; }
            // Setting a unit also marks the axis as a date axis, so GetAxisValues then casts every
            // non-null key to DateTime.
            set
            {
                m_xAxisUnit = value;
                XAxisIsDate = true;
            }
        }

        bool m_reverseXAxis;
        public bool ReverseXAxis
        {
            get { return m_reverseXAxis; }
            set { m_reverseXAxis = value; }
        }
        
        /// <summary>
        /// A repeated (XAxis, Series) pair, as split prop_data values give, adds to the earlier count.
        /// </summary>
        internal DataSplitter(List<Datum> data, DataField xAxisCol, DataField seriesCol)
        {
            m_xAxisCol = xAxisCol;
            m_seriesCol = seriesCol;



            SortedDictionary<object, int> d;
            foreach (Datum row in data)
            {
                if (!m_dict.TryGetValue(row.XAxis, out d))
                {
                    m_dict[row.XAxis] = d = new SortedDictionary<object, int>();
                }
                // Series values are keys of a SortedDictionary, so each must be non-null and
                // comparable with the others. For example, rows (Mon, A, 2), (Mon, A, 3) and (Mon,
                // B, 1) give {Mon: {A: 5, B: 1}} with series order [A, B].
                d[row.Series] = (d.ContainsKey(row.Series) ? d[row.Series] : 0) + row.Value;
                if (!m_series.Contains(row.Series))
                    m_series.Add(row.Series);
            }
        }

        internal DataSplitter(List<Datum> data, DataField xAxisCol, DataField seriesCol, OverallReportParams param)
            : this(data, xAxisCol, seriesCol)
        {
            this.param = param;
        }

        public int SeriesCount
        {
            get { return m_series.Count; }
        }

        /// <summary>
        /// Number of distinct X keys, which is also the length of every list that GetAxisValues and
        /// GetSeriesValues return.
        /// </summary>
        public int SeriesValueCount
        {
            get { return m_dict.Count; }
        }
        
        internal IEnumerable<object> GetAxisValues()
        {
            List<object> ret = new List<object>();

            if (XAxisIsDate)
            {
                foreach (MyNullable k in m_dict.Keys)
                {
                    if (k.Value == null)
                    {
                        ret.Add(LocalizeStrings.NO_VALUE_CHART_LABEL);
                        continue;
                    }
                    DateTime current = (DateTime)k.Value;
                    // Hour uses the full date-and-time text and Year adds the year as an int; any
                    // other unit falls through to the short date. A March key under Month gives
                    // MonthNames[2] of the current UI culture.
                    switch (XAxisUnit)
                    {
                        case DateTimeUnit.Hour:
                            ret.Add(current.ToString());
                            break;
                        default:
                        case DateTimeUnit.Day:
                            ret.Add(current.ToShortDateString());
                            break;
                        case DateTimeUnit.Week:
                            ret.Add(String.Format(LocalizeStrings.WEEK_OF, current.ToShortDateString()));
                            break;
                        case DateTimeUnit.Month:
                            ret.Add(CultureInfo.CurrentUICulture.DateTimeFormat.MonthNames[current.Month - 1]);
                            break;
                        case DateTimeUnit.Year:
                            ret.Add(current.Year);
                            break;
                    }
                }
            }
            else
            {
                foreach (MyNullable k in m_dict.Keys)
                {

                    if (k.Value == null)
                    {
                        ret.Add(LocalizeStrings.NO_VALUE_CHART_LABEL);
                        continue;
                    }

                    if (m_xAxisCol.DisplayFilter == null)
                    {
                        ret.Add(k.Value.ToString());
                    }
                    else
                    {
                        // The filter gets param, which is null when the three-argument constructor
                        // was used.
                        ret.Add(m_xAxisCol.DisplayFilter.FormatForChart(param,k.Value).ToString());
                    }

                }
            }

            if (ReverseXAxis)
            {
                ret.Reverse();
            }

            return ret;
        }

        internal List<int> GetSeriesValues(int i)
        {
            object series = m_series[i];
            List<int> ret = new List<int>();
            int val;
            // Missing cells become 0, so each list has one entry per X key. With {Mon: {A: 5, B:
            // 1}, Tue: {B: 2}}, series A gives [5, 0] and series B gives [1, 2].
            foreach (KeyValuePair<MyNullable, SortedDictionary<object, int>> kvp in m_dict)
            {
                if (!kvp.Value.TryGetValue(series, out val))
                {
                    val = 0;
                }

                ret.Add(val);
            }

            if (ReverseXAxis)
            {
                ret.Reverse();
            }

            return ret;

        }

        internal string GetSeriesName(int i)
        {
            if (m_seriesCol != null && m_seriesCol.DisplayFilter != null)
            {
                // Unlike the axis labels, the series filter is always given null instead of param.
                return m_seriesCol.DisplayFilter.FormatForChart(null,m_series[i]).ToString();
            }
            else
            {
                return m_series[i].ToString();
            }
        }

     
        /// <summary>
        /// Gaps are filled by stepping in the new unit u from the earliest key, and Day stops after
        /// that step. For coarser units, each key is floored and its counts are summed into the
        /// interval start. Keys holding null are skipped, so they are absent from the merged table.
        /// </summary>
        internal void MergeBuckets(DateTimeUnit u)
        {
            XAxisUnit = u;
            PreventEmptyBuckets();

            if (u == DateTimeUnit.Day)
                return;

            SortedDictionary<MyNullable, SortedDictionary<object, int>> dict = new SortedDictionary<MyNullable, SortedDictionary<object, int>>();

            foreach (KeyValuePair<MyNullable, SortedDictionary<object, int>> kvp in m_dict)
            {
                if (kvp.Key.Value == null)
                    continue;
                DateTime pivot = (DateTime)kvp.Key.Value;
                // For example, under Month, Jan 5 {A: 2} and Jan 20 {A: 1, B: 4} both floor to Jan
                // 1 and merge into {A: 3, B: 4}.
                DateTime newIntervalStart = Floor(pivot, u);

                SortedDictionary<object, int> outerRow;
                if (dict.TryGetValue(new MyNullable(newIntervalStart), out outerRow))
                {
                    //outer row exists in analysis, write into our data
                    SortedDictionary<object, int> innerRow = kvp.Value;
                    foreach (KeyValuePair<object, int> valueKeyPair in innerRow)
                    {
                        if (outerRow.ContainsKey(valueKeyPair.Key))
                        {
                            outerRow[valueKeyPair.Key] += valueKeyPair.Value;
                        }
                        else
                        {
                            outerRow[valueKeyPair.Key] = valueKeyPair.Value;
                        }
                    }
                }
                else
                {

                    // Copies the row so that sums added later for the same interval change only
                    // the new table.
                    dict[new MyNullable(newIntervalStart)] = new SortedDictionary<object, int>(kvp.Value);
                }
            }
            m_dict = dict;
        }

        void PreventEmptyBuckets()
        {
            // With one key or none there is no range to fill.
            if (m_dict.Count <= 1)
                return;

            DateTime min = Min(m_dict.Keys);
            DateTime max = Max(m_dict.Keys);

            // Adds an empty row at each step from min while the step is below max. Under Day, keys
            // Jan 1 and Jan 4 gain empty rows for Jan 2 and Jan 3.
            for (DateTime i = min; i < max; i = Increment(i, XAxisUnit))
            {
                if (!m_dict.ContainsKey(new MyNullable(i)))
                {
                    m_dict[new MyNullable(i)] = new SortedDictionary<object, int>();
                }
            }
        }

        DateTime Max(IEnumerable<MyNullable> values)
        {
            // Starts at the smallest DateTime so that any real key replaces it; null keys are
            // skipped, and Min mirrors this from the largest value.
            DateTime max = DateTime.MinValue;
            foreach (MyNullable nullable in values)
            {
                if (nullable.Value == null)
                    continue;

                DateTime val = (DateTime)nullable.Value;
                if (max < val)
                    max = val;
            }
            return max;
        }

        DateTime Min(IEnumerable<MyNullable> values)
        {
            DateTime min = DateTime.MaxValue;
            foreach (MyNullable nullable in values)
            {
                if (nullable.Value == null)
                    continue;

                DateTime val = (DateTime)nullable.Value;
                if (min > val)
                    min = val;
            }
            return min;

        }
        private DateTime Increment(DateTime intervalStart, DateTimeUnit dateTimeUnit)
        {
            switch (dateTimeUnit)
            {
                case DateTimeUnit.Hour:
                    return intervalStart.AddHours(1);
                case DateTimeUnit.Day:
                    return intervalStart.AddDays(1);
                case DateTimeUnit.Week:
                    return intervalStart.AddDays(7);
                case DateTimeUnit.Month:
                    return intervalStart.AddMonths(1);
                case DateTimeUnit.Year:
                    return intervalStart.AddYears(1);
                default:
                    // Only the five units are handled; any other value throws.
                    throw new ArgumentException();
            }
        }

        DateTime Floor(DateTime val, DateTimeUnit dateTimeUnit)
        {
            switch (dateTimeUnit)
            {
                case DateTimeUnit.Hour:
                    return new DateTime(val.Year, val.Month, val.Day, val.Hour, 0, 0);
                case DateTimeUnit.Day:
                    return new DateTime(val.Year, val.Month, val.Day);
                case DateTimeUnit.Week:
                    DateTime start = Floor(val, DateTimeUnit.Day);
                    // Steps back one day at a time to the current UI culture's first weekday, at
                    // most six steps. In a Sunday-first culture, a Wednesday moves back three days
                    // to Sunday.
                    while (start.DayOfWeek != CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek)
                    {
                        start = start.AddDays(-1);
                    }
                    return start;
                case DateTimeUnit.Month:
                    return new DateTime(val.Year, val.Month, 1);
                case DateTimeUnit.Year:
                    return new DateTime(val.Year, 1, 1);
                default:
                    throw new ArgumentException();
            }
        }
    }
}
