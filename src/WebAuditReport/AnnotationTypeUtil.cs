/*
 * Maps annotation type codes to localized display names taken from the LocalizeStrings resources.
 * It also exposes the list of codes a UI can offer. A caller can iterate the array and pass each
 * code to AnnotationTypeToString to build a labelled list.
 */
using System.Web;
using Resources;

namespace WebAuditReport
{
    public static class AnnotationTypeUtil
    {
        #region properties

        /// <summary>
        /// A fresh array is built on every get, so a caller that sorts or alters the result does
        /// not change what the next caller sees. The codes are not contiguous: 1, 3, 5 and 7 are
        /// absent.
        /// </summary>
        public static int[] AnnotationTypes
        {
            get
            {
                return new int[]
                    {
                        0, 2, 4, 6, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18         // Annotation Types
                    };
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// return a string version of the annotation type, suitable for display in the UI
        /// </summary>
        /// <param name="annotationType"></param>
        /// <returns></returns>
        public static string AnnotationTypeToString(int annotationType)
        {
            // Each numbered case returns the resource string resolved by the generated
            // LocalizeStrings class. Any code with no case, including negative values, falls to
            // the default and yields the UNKNOWN string rather than throwing.
            switch (annotationType)
            {
                case 0:   // ANN_TYPE_HIGHLIGHT
                    return LocalizeStrings.AUDIT_TYPE_HIGHLIGHT;
                case 2:   // ANN_TYPE_BLACKOUT
                    return LocalizeStrings.AUDIT_TYPE_BLACKOUT;
                case 4:   // ANN_TYPE_STRIKEOUT
                    return LocalizeStrings.AUDIT_TYPE_STRIKEOUT;
                case 6:   // ANN_TYPE_UNDERLINE
                    return LocalizeStrings.AUDIT_TYPE_UNDERLINE;
                case 8:   // ANN_TYPE_STICKYNOTE
                    return LocalizeStrings.AUDIT_TYPE_STICKYNOTE;
                case 9:   // ANN_TYPE_ATTACHMENT
                    return LocalizeStrings.AUDIT_TYPE_ATTACHMENT;
                case 10:   // ANN_TYPE_TEXTBOX
                    return LocalizeStrings.AUDIT_TYPE_TEXTBOX;

                case 11:  // ANN_TYPE_BITMAP
                    return LocalizeStrings.AUDIT_TYPE_BITMAP;
                case 12:  // ANN_TYPE_LINE
                    return LocalizeStrings.AUDIT_TYPE_LINE;
                case 13:  // ANN_TYPE_RECTANGLE
                    return LocalizeStrings.AUDIT_TYPE_RECTANGLE;
                case 14:  // ANN_TYPE_POLYGON
                    return LocalizeStrings.AUDIT_TYPE_POLYGON;
                case 15:  // ANN_TYPE_CALLOUT
                    return LocalizeStrings.AUDIT_TYPE_CALLOUT;
                case 16:  // ANN_TYPE_STAMP
                    return LocalizeStrings.AUDIT_TYPE_STAMP;
                case 17:  // ANN_TYPE_FREEHAND
                    return LocalizeStrings.AUDIT_TYPE_FREEHAND;
                    
                default:
                    return LocalizeStrings.UNKNOWN;
           }
        }
        
        #endregion
    }
}
