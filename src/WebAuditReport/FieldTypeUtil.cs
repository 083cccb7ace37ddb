/*
 * Converts a property type tag into a localized display name. PropType values are single-character
 * codes, and FieldTypeToString switches on them to pick the matching FIELD_TYPE_ resource string.
 */
using System.Web;
using Resources;

namespace WebAuditReport
{
    public static class FieldTypeUtil
    {
        #region inner enums

        /// <summary>
        /// The values are explicit character codes rather than 0 to 8, so casting a position index
        /// such as 0 or 1 to PropType does not yield any of these members.
        /// </summary>
        public enum PropType
        {
            PT_STRING = 0x53,        // S
            PT_DATE = 0x44,          // D
            PT_DATETIME = 0x41,      // A
            PT_TIME = 0x54,          // T
            PT_NUMBER = 0x4E,        // N
            PT_BLOB = 0x42,          // B
            PT_LIST = 0x4C,          // L
            PT_SHORTINT = 0x48,      // H
            PT_LONGINT = 0x49       // I
        };

        #endregion

        #region public methods
        /// <summary>
        /// return a string version of the property type, suitable for display in the UI
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static string FieldTypeToString(PropType fieldType)
        {
            // Each of the nine members maps to its own resource string, with no fall-through
            // between cases.
            switch (fieldType)
            {
                case PropType.PT_STRING:
                    return LocalizeStrings.FIELD_TYPE_STRING;
                case PropType.PT_DATE:
                    return LocalizeStrings.FIELD_TYPE_DATE;
                case PropType.PT_DATETIME:
                    return LocalizeStrings.FIELD_TYPE_DATETIME;
                case PropType.PT_TIME:
                    return LocalizeStrings.FIELD_TYPE_TIME;
                case PropType.PT_NUMBER:
                    return LocalizeStrings.FIELD_TYPE_NUMBER;
                case PropType.PT_BLOB:
                    return LocalizeStrings.FIELD_TYPE_BLOB;
                case PropType.PT_LIST:
                    return LocalizeStrings.FIELD_TYPE_LIST;
                case PropType.PT_SHORTINT:
                    return LocalizeStrings.FIELD_TYPE_SHORTINT;
                case PropType.PT_LONGINT:
                    return LocalizeStrings.FIELD_TYPE_LONGINT;
                // Reached by any integer cast to PropType that matches none of the nine codes; for
                // example, (PropType)0 returns the UNKNOWN string.
                default:
                    return LocalizeStrings.UNKNOWN;
            }
        }

        #endregion
    }
}
