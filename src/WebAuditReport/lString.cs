/*
 * Looks up localized strings and derives right-to-left layout choices from them. localize searches
 * the LocalizeStrings resources first and auditTableStrings second. The direction helpers read the
 * value stored under the key ltr and treat rtl as right-to-left, swapping left and right for HTML
 * attributes and grid column alignment.
 */
using System.Web;
using System.Globalization;
using System.Resources;
using ComponentArt.Web.UI;

namespace WebAuditReport
{
    public static class lString
    {
        /// <summary>
        /// Created at type initialization. Assembly.Load throws if App_GlobalResources cannot be
        /// loaded, which surfaces as a TypeInitializationException on first use of lString.
        /// </summary>
        static ResourceManager localizer = new ResourceManager("Resources.LocalizeStrings",
                                            System.Reflection.Assembly.Load("App_GlobalResources"));

        static ResourceManager auditTableLocalizer = new ResourceManager("Resources.auditTableStrings",
                                            System.Reflection.Assembly.Load("App_GlobalResources"));

        /// <summary>
        /// Lookup is case-insensitive in both resource sets. A key found in neither returns null,
        /// so callers see null rather than the key.
        /// </summary>
        public static string localize(string key)
        {
            localizer.IgnoreCase = true;
            string res = localizer.GetString(key);

            if (res == null)
            {
                auditTableLocalizer.IgnoreCase = true;
                res = auditTableLocalizer.GetString(key);
            }

            return res;
        }

        public static string culture
        {
            get
            {
                return CultureInfo.CurrentCulture.Name;
            }
        }

        public static string htmlDir
        {
            get
            {
                return lString.localize("ltr");
            }
        }

        //RTL support
        public static string htmlRight
        {
            get
            {
                return (lString.isRTL ? "Left" : "Right");
            }
        }

        public static string htmlLeft
        {
            get
            {
                return (lString.isRTL ? "Right" : "Left");
            }
        }

        /// <summary>
        /// Rewrites each column's current alignment, so calling it twice on one grid in a
        /// right-to-left culture swaps the columns back. Alignments other than Left and Right are
        /// untouched.
        /// </summary>
        public static void alignGrid(ComponentArt.Web.UI.Grid grid)
        {
            foreach (GridLevel level in grid.Levels)
            {
                foreach (GridColumn column in level.Columns)
                {
                    if (column.Align == TextAlign.Left)
                        column.Align = lString.gridLeftAlign;
                    else if (column.Align == TextAlign.Right)
                        column.Align = gridRightAlign;
                }
            }
        }

        public static TextAlign gridLeftAlign
        {
            get
            {
                return (lString.isRTL ? TextAlign.Right : TextAlign.Left);
            }
        }

        public static TextAlign gridRightAlign
        {
            get
            {
                return (lString.isRTL ? TextAlign.Left : TextAlign.Right);
            }
        }

        public static bool isRTL
        {
            get
            {
                return lString.localize("ltr") == "rtl";
            }
        }
    }
}
