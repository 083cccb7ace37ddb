using System;
using WebAuditReport.TimezoneConverter;

namespace WebAuditReport
{
    /// <summary>
    /// Formats the values of one kind of column (the filter of a field in webaudit.xml) for the
    /// grid, the CSV export and printable view, and the chart.
    /// <list type="bullet">
    /// <item>FormatForReport: the grid value, never null. The base class gives the raw value as
    /// text, because the grid's server templates for event_type, auth_type, annot_type, page_part,
    /// prop_type and prop_data parse the raw value themselves.</item>
    /// <item>FormatForCSV: readable text; by default the text of FormatForReport.</item>
    /// <item>FormatForChart: the chart label; by default FormatForCSV.</item>
    /// </list>
    /// null and DBNull give "" everywhere. The report parameters may be null.
    /// </summary>
    public class DisplayFilter
    {
        public readonly DisplayFilterType type;

        public DisplayFilter(DisplayFilterType type)
        {
            this.type = type;
        }

        /// <summary>
        /// The filter for a field's filter type, or null for NULL and for the types that no field
        /// uses.
        /// </summary>
        public static DisplayFilter GetFilter(DisplayFilterType t)
        {
            switch (t)
            {
                case DisplayFilterType.EVENT_TYPE:
                    return new EventTypeDisplayFilter(t);
                case DisplayFilterType.HEX:
                    return new HexDisplayFilter(t);
                case DisplayFilterType.PATH:
                    return new PathDisplayFilter(t);
                case DisplayFilterType.AUTH_EVENT_SUBTYPE:
                    return new AuthenticationEventSubTypeFilter(t);
                case DisplayFilterType.ANNOTATION_TYPE:
                    return new AnnotationTypeDisplayFilter(t);
                case DisplayFilterType.PAGE_PART:
                    return new PagePartDisplayFilter(t);
                case DisplayFilterType.FIELD_TYPE:
                    return new FieldTypeDisplayFilter(t);
                case DisplayFilterType.CUSTOM_DATA:
                    return new CustomDataDisplayFilter(t);
                case DisplayFilterType.UTC_TIME:
                    return new UtcTimeDisplayFilter(t);
                case DisplayFilterType.DATE:
                    return new DateDisplayFilter(t);
                default:
                    return null;
            }
        }

        public virtual object FormatForReport(OverallReportParams p, object data)
        {
            return IsEmpty(data) ? "" : data.ToString();
        }

        public virtual string FormatForCSV(OverallReportParams p, object data)
        {
            return IsEmpty(data) ? "" : FormatForReport(p, data).ToString();
        }

        public virtual object FormatForChart(OverallReportParams p, object data)
        {
            return FormatForCSV(p, data);
        }

        protected static bool IsEmpty(object data)
        {
            return data == null || data is DBNull || data.ToString().Length == 0;
        }
    }

    /// <summary>
    /// Event type number (or enum name) to the event's localized name, e.g. 1 to the text of the
    /// resource AUDITEVT_LOGON; the enum name when there is no such resource.
    /// </summary>
    public class EventTypeDisplayFilter : DisplayFilter
    {
        public EventTypeDisplayFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override string FormatForCSV(OverallReportParams p, object data)
        {
            if (IsEmpty(data))
            {
                return "";
            }
            string key;
            try
            {
                key = ((EventType)Enum.Parse(typeof(EventType), data.ToString().Trim())).ToString();
            }
            catch (Exception)
            {
                return data.ToString();
            }
            string name = lString.localize(key);
            return string.IsNullOrEmpty(name) ? key : name;
        }
    }

    /// <summary>
    /// Authentication sub-type: readable only together with the event type, through
    /// FormatForCSVForAuthSubType. The other methods give the raw value; for the chart that is
    /// already the label ChartControl built with FormatForCSVForAuthSubType.
    /// </summary>
    public class AuthenticationEventSubTypeFilter : DisplayFilter
    {
        public AuthenticationEventSubTypeFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override object FormatForChart(OverallReportParams p, object data)
        {
            return FormatForReport(p, data);
        }

        /// <summary>
        /// The readable sub-type for an event type given as a number or an EventType name, e.g.
        /// sub-type 1 of AUDITEVT_WINDOWS_AUTHENTICATION (5) gives the DENY text. Without a
        /// readable text (unknown event type or sub-type, unparsable values) the raw sub-type.
        /// </summary>
        public string FormatForCSVForAuthSubType(OverallReportParams p, object authSubType,
            string eventType)
        {
            string raw = FormatForReport(p, authSubType).ToString();
            if (raw.Length == 0 || string.IsNullOrEmpty(eventType))
            {
                return raw;
            }
            try
            {
                EventType et = (EventType)Enum.Parse(typeof(EventType), eventType.Trim());
                string text = EventSubTypeDisplay.GetAuditSubTypeDisplayString(int.Parse(raw), et);
                return string.IsNullOrEmpty(text) ? raw : text;
            }
            catch (Exception)
            {
                return raw;
            }
        }
    }

    /// <summary>
    /// Annotation type number to its name (AnnotationTypeUtil), e.g. 2 to the BLACKOUT text.
    /// </summary>
    public class AnnotationTypeDisplayFilter : DisplayFilter
    {
        public AnnotationTypeDisplayFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override string FormatForCSV(OverallReportParams p, object data)
        {
            int n;
            if (IsEmpty(data) || !int.TryParse(data.ToString(), out n))
            {
                return base.FormatForCSV(p, data);
            }
            return AnnotationTypeUtil.AnnotationTypeToString(n);
        }
    }

    /// <summary>
    /// Page part number to its name (PagePartUtil), e.g. 2 to the TEXT text.
    /// </summary>
    public class PagePartDisplayFilter : DisplayFilter
    {
        public PagePartDisplayFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override string FormatForCSV(OverallReportParams p, object data)
        {
            int n;
            if (IsEmpty(data) || !int.TryParse(data.ToString(), out n))
            {
                return base.FormatForCSV(p, data);
            }
            return PagePartUtil.PagePartToString(n);
        }
    }

    /// <summary>
    /// Property type to its name (FieldTypeUtil) by the first character, e.g. "S" to the STRING
    /// text.
    /// </summary>
    public class FieldTypeDisplayFilter : DisplayFilter
    {
        public FieldTypeDisplayFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override string FormatForCSV(OverallReportParams p, object data)
        {
            if (IsEmpty(data))
            {
                return "";
            }
            return FieldTypeUtil.FieldTypeToString((FieldTypeUtil.PropType)data.ToString()[0]);
        }
    }

    /// <summary>
    /// Serialized property data without its length prefixes
    /// (StringUtil.ExtractSerializedFieldData), e.g. "5:Hello" to "Hello".
    /// </summary>
    public class CustomDataDisplayFilter : DisplayFilter
    {
        public CustomDataDisplayFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override string FormatForCSV(OverallReportParams p, object data)
        {
            return IsEmpty(data) ? "" : StringUtil.ExtractSerializedFieldData(data.ToString());
        }
    }

    /// <summary>
    /// A UTC date and time in the report's display time zone (TimeZoneHelper); without report
    /// parameters it stays in UTC. FormatForReport keeps a DateTime, the text is its default
    /// ToString as in the CSV event_time column.
    /// </summary>
    public class UtcTimeDisplayFilter : DisplayFilter
    {
        public UtcTimeDisplayFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override object FormatForReport(OverallReportParams p, object data)
        {
            if (!(data is DateTime))
            {
                return base.FormatForReport(p, data);
            }
            DateTime utc = (DateTime)data;
            return p == null ? utc : TimeZoneHelper.ConvertUTCToDisplay(p.TimezoneSettings, utc);
        }
    }

    /// <summary>
    /// A date without its time, in the short date format, e.g. "3/14/2024" (no time zone
    /// conversion: the value is a calendar date).
    /// </summary>
    public class DateDisplayFilter : DisplayFilter
    {
        public DateDisplayFilter(DisplayFilterType type)
            : base(type)
        {
        }

        public override object FormatForReport(OverallReportParams p, object data)
        {
            if (!(data is DateTime))
            {
                return base.FormatForReport(p, data);
            }
            return ((DateTime)data).ToShortDateString();
        }
    }
}
