/*
 * Lazily splits a property string into values. An item is either an "N:" prefix followed by
 * exactly N characters, which may include ';', or plain text up to the next ';'. One ';' after an
 * item is skipped. For example, "3:a;b;c" yields "a;b" and then "c", and a string with neither ':'
 * nor ';' is returned whole.
 */
using System;
using System.Collections.Generic;

namespace WebAuditReport.ChartControl
{
    /// <summary>
    /// Splits a property string into its length-prefixed or semicolon-separated values.
    /// </summary>
    class PropDataParser
    {
        /// <summary>
        /// As an iterator, this reads s only when enumeration begins, so a null argument fails
        /// there and not at the call.
        /// </summary>
        public static IEnumerable<string> Parse(string s)
        {
            if (!s.Contains(":") && !s.Contains(";"))
            {
                yield return s;
                yield break;
            }
            int i = 0;
            while (i < s.Length)
            {
                int stringLen;
                if (ReadLengthPrefix(s,ref i, out stringLen))
                {
                    // Substring throws if the prefix asks for more characters than remain.
                    string val = s.Substring(i, stringLen);
                    yield return val;
                    i += stringLen;
                    
                }
                else
                {
                    int semicolonPos = s.IndexOf(';', i);
                    if (semicolonPos >= 0)
                    {
                        string val = s.Substring(i, (semicolonPos - i));
                        yield return val;
                        i=semicolonPos;
                    }
                    else
                    {
                        string val = s.Substring(i);
                        yield return val;
                        break;
                    }
                    
                }
                // Skips the ';' that ends the item, if there is one.
                if(i < s.Length && s[i]==';')
                {
                    i++;
                }
            }
        }

        private static bool ReadLengthPrefix(string s, ref int offset, out int stringLength)
        {
            stringLength = 0;
            int currOffset = 0;
            while (offset + currOffset < s.Length && Char.IsDigit(s[offset + currOffset]))
            {
                stringLength *= 10;
                stringLength += s[offset + currOffset] - '0';
                currOffset++;
            }

            // Only a positive number directly followed by ':' counts as a prefix, so "0:" and bare
            // digits are read as plain text. Text such as "12:30" is always taken as a prefix.
            if (stringLength > 0 && offset + currOffset < s.Length && s[offset + currOffset] == ':')
            {
                currOffset++;
                offset += currOffset;
                return true;
            }

            return false;
        }
    }
}
