/*
 * Wraps chart values so database nulls compare, hash and print the same way, and pairs them into
 * Datum points ordered by x-axis value, then by series. MyNullable stores DBNull as null, prints a
 * localized no-value label for null or empty text, and sorts null after every non-null value.
 * Datum wraps both of its keys this way and, when no series is given, uses the localized
 * event-count label as the series.
 */
using System;

using Resources;

namespace WebAuditReport.ChartControl
{
    internal class MyNullable : IComparable
    {
        readonly object m_val = null;

        public MyNullable(object o)
        {
            if (!(o is DBNull))
                m_val = o;
        }

        public override string ToString()
        {
            string s;
            if (m_val == null || string.IsNullOrEmpty(s = m_val.ToString())) s = LocalizeStrings.NO_VALUE_CHART_LABEL;
            return s;
        }

        public object Value { get { return m_val; } }

        public override bool Equals(object obj)
        {
            // Equality goes through CompareTo, so obj must be a MyNullable for the cast there to
            // succeed.
            return CompareTo(obj) == 0;
        }
        public override int GetHashCode()
        {
            if (m_val != null)
                return m_val.GetHashCode();
            else
                return 0;
        }

        public int CompareTo(Object other)
        {
            MyNullable o = (MyNullable)other;

            if (o.m_val == null && m_val == null) return 0;
            // Example: comparing 5 with null gives -1, so nulls come last in an ascending sort.
            if (o.m_val == null) return -1;
            if (m_val == null) return 1;
            return ((IComparable)m_val).CompareTo((IComparable)(o.m_val));
        }
    }
    internal struct Datum : IComparable<Datum>
    {
        public readonly MyNullable XAxis;
        public readonly MyNullable Series;
        public readonly int Value;

        public Datum(Object xAxis, Object series, int value)
        {
            XAxis = new MyNullable(xAxis);
            Series = new MyNullable(series);
            Value = value;
        }

        public Datum(Object xAxis, int value)
        {
            XAxis = new MyNullable(xAxis);
            Series = new MyNullable(LocalizeStrings.EVENT_COUNT);
            Value = value;
        }

        public int CompareTo(Datum other)
        {
            int i = XAxis.CompareTo(other.XAxis);
            if (i == 0) i = Series.CompareTo(other.Series);
            return i;
        }
    }
}
