using System;
using System.Web;
using System.Text;

namespace WebAuditReport
{
    public static class StringUtil
    {
        #region properties

        public static char EscapeCharacter
        {
            get { return '`'; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Swaps forward slashes and backslashes in one pass, so a\b/c becomes a/b\c. s must not be
        /// null.
        /// </summary>
        public static string SwapSlashes(string s)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in s)
                if (c == '/')
                    sb.Append('\\');
                else if (c == '\\')
                    sb.Append('/');
                else
                    sb.Append(c);

            return sb.ToString();
        }

        public static string JsEscape(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";

            StringBuilder sb = new StringBuilder();

            foreach (char c in s)
                if (c == '\\')
                    sb.Append(@"\\");
                else if (c == '\n')
                    sb.Append(@"\n");
                else if (c == '\r')
                    sb.Append(@"\r");
                else if (c == '\'')
                    sb.Append(@"\'");
                else if (c == '"')
                    sb.Append("\\\"");
                else if ((c > 0x80) || (c == '/'))
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                else
                    sb.Append(c);

            return sb.ToString();
        }

        /// <summary>
        /// Wraps the SQL Server LIKE special characters in brackets so they match literally, e.g.
        /// a_b%[ becomes a[_]b[%][[]. Null and empty both give an empty string.
        /// </summary>
        public static string SQLEscape(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";

            StringBuilder sb = new StringBuilder();

            foreach (char c in s)
                if (c == '[')
                    sb.Append("[[]");
                else if (c == '_')
                    sb.Append("[_]");
                else if (c == '%')
                    sb.Append("[%]");
                else
                    sb.Append(c);

            return sb.ToString();
        }

        /// <summary>
        /// Reverses SQLEscape. Null and empty both give an empty string.
        /// </summary>
        public static string SQLUnEscape(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";

            return s.Replace("[[]", "[").Replace("[_]", "_")
                .Replace("[%]", "%");
        }

        /// <summary>
        /// Oracle LIKE has no bracket syntax, so % and _ are prefixed with escapeChar. The query
        /// must name that same character in its ESCAPE clause. With a backtick, 5%_ becomes 5`%`_.
        /// </summary>
        public static string OracleEscape(string s, char escapeChar)
        {
            if (string.IsNullOrEmpty(s))
                return "";

            StringBuilder sb = new StringBuilder();

            foreach (char c in s)
            {
                if (c == '%' || c == '_')
                    sb.Append(escapeChar.ToString() + c);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// Extracts field data from Length:data pair.
        /// 
        /// If there isn't one, returns data unchanged.
        /// Of the form 123:DataString12345 where 123 is the decimal length of 'DataString12345'.
        /// Date time data has an optional 2nd part: 9#9:Date Time....
        /// Data has a length specified and is delimited by it, but for some reason must be terminated by a semi-colon ';' if it
        /// does contain a delimiter. In that case, we must detect the semi-colon and remove it.
        public static string ExtractSerializedFieldData(string data)
        {
            bool outHasLength;
            return ExtractSerializedFieldData(data, out outHasLength);
        }


        /// Extracts field data from Length:data pair.
        /// 
        /// If there isn't one, returns data unchanged.
        /// Of the form 123:DataString12345 where 123 is the decimal length of 'DataString12345'.
        /// Date time data has an optional 2nd part: 9#9:Date Time....
        /// Data has a length specified and is delimited by it, but for some reason must be terminated by a semi-colon ';' if it
        /// does contain a delimiter. In that case, we must detect the semi-colon and remove it.
        public static string ExtractSerializedFieldData(string data, out bool hasLengthSpecifier)
        {
            int ndx;
            // Null is treated as empty: the loop never runs, the result is an empty string, and
            // hasLengthSpecifier is true.
            string working = string.Copy(data == null ? "" : data);
            string result = "";

            while (working.Length > 0)
            {
                ndx = working.IndexOf(':');
                // There must be at least one character before the colon. No colon, or a leading
                // colon, returns the input unchanged.
                if (ndx > 0)
                {
                    int length;
                    // Example: 3:abc;2:de gives abc;de. A prefix that is not a plain integer, such
                    // as the 9#9 date form, returns the input unchanged.
                    if (int.TryParse(working.Substring(0, ndx), out length))
                    {
                        working = working.Substring(ndx + 1);
                        // Substring throws if the stated length is negative or exceeds the text
                        // left after the colon.
                        result += working.Substring(0, length);
                        // The one character after each value is skipped as a separator and written
                        // as ';' in the result. A single trailing character ends the parse.
                        if (working.Length > length + 1)
                        {
                            result += ";";
                            working = working.Substring(length + 1);
                        }
                        else
                            break;
                    }
                    else
                    {
                        hasLengthSpecifier = false;
                        return data;
                    }
                }
                else
                {
                    hasLengthSpecifier = false;
                    return data;
                }
            }
            // end while


            hasLengthSpecifier = true;
            return result;
        }

        #endregion
    }
}
