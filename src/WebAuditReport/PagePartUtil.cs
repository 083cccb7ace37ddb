using System.Web;
using Resources;

namespace WebAuditReport
{
    public static class PagePartUtil
    {
        #region properties

        /// <summary>
        /// A new array is built on every get, so a caller may change its copy without affecting any
        /// other caller.
        /// </summary>
        public static int[] PageParts
        {
            get
            {
                return new int[]
                    {
                        1, 2, 4, 8, 10         // Page Parts
                    };
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// return a string version of the page part, suitable for display in the UI
        /// </summary>
        /// <param name="pagePart"></param>
        /// <returns></returns>
        public static string PagePartToString(int pagePart)
        {
            // Any value not listed, such as 0 or 3, returns the localized unknown label.
            switch (pagePart)
            {
                case 1:   // PAGE_PART_IMAGE
                    return LocalizeStrings.PAGE_PART_IMAGE;
                case 2:  // PAGE_PART_TEXT
                    return LocalizeStrings.PAGE_PART_TEXT;
                case 4:   // PAGE_PART_LOCATIONS
                    return LocalizeStrings.PAGE_PART_LOCATIONS;
                case 8:   // PAGE_PART_THUMBNAIL
                    return LocalizeStrings.PAGE_PART_THUMBNAIL;
                case 10:   // PAGE_PART_ANNOTATION
                    return LocalizeStrings.PAGE_PART_ANNOTATION;

                default:
                    return LocalizeStrings.UNKNOWN;
            }
        }

        #endregion
    }
}
