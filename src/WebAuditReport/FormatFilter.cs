using System;
using ComponentArt.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// These classes encode various Display properties of the report. If the report is going to editable, they return the shortstring as a Displayfilter interface. If the report is
/// to be displayed, they return a longstringas a displayfilter interface
/// </summary>

namespace WebAuditReport
{
    /// <summary>
    /// This class encodes the path. Usually the seperator "/" is translated into another seperator "\\".
    /// </summary>
    public class PathDisplayFilter : DisplayFilter
    {
        public PathDisplayFilter(DisplayFilterType type)
            : base(type) // Call base class constructor
        {
        }


        /// <summary>
        /// data must not be null. A DBNull value yields an empty string, since its ToString returns
        /// one.
        /// </summary>
        public override object FormatForReport(OverallReportParams param, object data)
        {
            return StringUtil.SwapSlashes(data.ToString());
        }

    }

    /// <summary>
    /// This class converts an integer value to its uppercase hexadecimal representation.
    /// </summary>
    public class HexDisplayFilter : DisplayFilter
    {
        public HexDisplayFilter(DisplayFilterType type)
            : base(type) // Call base class constructor
        {
        }

        public override object FormatForReport(OverallReportParams param, object data)
        {

            // DBNull means no value. It gives an empty cell instead of going to int.Parse.
            if (!(data is System.DBNull))
            {
                try
                {
                    // Text that is not an integer or lies outside the int range throws here and
                    // ends as an empty string. Example: 255 gives "FF", and -1 gives "FFFFFFFF".
                    int fileref_num = int.Parse(data.ToString());
                    return (string.Format("{0:x}", fileref_num)).ToUpper();
                }
                catch (System.Exception) { }
            }
            // The same result for DBNull, unparsable text and overflow.
            return "";
        }

    }
}
