/*
 * Builds two pager client templates for a ComponentArt grid. Each constructor assembles its HTML
 * in one pass, wraps it in a LiteralControl, turns off the grid's own footer, and registers itself
 * as the grid's pre-header client template under the given id, so it must run before the grid
 * renders. PagerImages supplies the arrow images, which are mirrored for right-to-left layouts.
 * PagerTemplate pages by page number, while GridPagerTemplate pages by record position and adds
 * update, download, printable view, column picker and help controls.
 */
using System;
using System.Text;
using System.Web;
using ComponentArt.Web.UI;
using AuditRemoting;

// This class provides a number of helper methods that can be used to add UI functionality to
// end user

namespace WebAuditReport
{
    /// <summary>
    /// Displays the pager from the grid control.
    /// Lets you navigate to the first, previous, last pages.
    /// Also, allows you to enter the page number and seek to that particular page.
    /// </summary>
    public class PagerTemplate : ClientTemplate
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PagerTemplate(ComponentArt.Web.UI.Grid grid, string id, PagerType showpager)
        {
            PagerImages pagerImages = PagerImages.GetPagerImages();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<div style='white-space:nowrap;'");
            // The class attribute is written only when the grid has a non-empty pager CSS class.
            if (!grid.PagerTextCssClass.Equals(""))
            {
                sb.AppendFormat(" class=\"{0}\"", grid.PagerTextCssClass);
            }
            sb.Append(">");
            if (showpager == PagerType.SHOW_PAGER_CONTROL)
            {
                // With one page or none, SHOW_PAGER_CONTROL leaves the div empty.
                if (grid.PageCount > 1)
                {
                    // show both buttons and change page textbox + total pages
                    sb.AppendFormat("<a href=\"#\" onclick=\"{0}.Page(0);return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{1}\" /></a> ", grid.ClientID, pagerImages.First);
                    // Each link's onclick returns false so the "#" href does not navigate.
                    sb.AppendFormat("<a href=\"#\" onclick=\"{0}.PreviousPage();return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{1}\" /></a> ", grid.ClientID, pagerImages.Prev);
                    sb.AppendFormat(" {0}&nbsp;", Resources.LocalizeStrings.PAGE);
                    // Text between ## marks is left for the client template to evaluate. The box
                    // shows a 1-based page number, so CurrentPageIndex 0 displays 1, and on blur
                    // changePage gets the current index and the page count.
                    sb.Append("<input style=\"width:40\" maxlength=\"5\" id=\"rptctrl_pager_index\" type=\"textbox\" onblur=\"changePage(## Parent.CurrentPageIndex ##, ## Parent.PageCount ##);return false;\" value=\"##Parent.CurrentPageIndex + 1##\">");
                    sb.AppendFormat(" {0} <strong>## Parent.PageCount ##</strong>", Resources.LocalizeStrings.OF);
                    sb.AppendFormat(" <a href=\"#\" onclick=\"{0}.NextPage();return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{1}\" /></a>", grid.ClientID, pagerImages.Next);
                    // The last-page index is fixed when the template is built: a grid with 5 pages
                    // gets Page(4).
                    sb.AppendFormat(" <a href=\"#\" onclick=\"{0}.Page({1});return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{2}\" /></a>", grid.ClientID, (grid.PageCount-1), pagerImages.Last);
                }
            }
            else if (showpager == PagerType.SHOW_PAGER_INFO)
            {
                // The localized summary format receives the record-count expression as its {0}
                // argument.
                sb.AppendFormat(Resources.LocalizeStrings.PAGERTEMPLATE_CS_SUMMARY, "## Parent.RecordCount ##");
            }
            // The pager is drawn in the pre-header, so the grid's footer is turned off.
            grid.ShowFooter = false;
            sb.Append("</div>");
            Controls.Add(new System.Web.UI.LiteralControl(sb.ToString()));
            // The template and the grid share one id, which is how the grid picks this entry out
            // of its ClientTemplates.
            grid.PreHeaderClientTemplateId = ID = id;
            grid.ClientTemplates.Add(this);
        }
    }

    /// <summary>
    /// A pager that shows a range of records, next to action buttons for the result set.
    /// </summary>
    public class GridPagerTemplate : ClientTemplate
    {
        /// <summary>
        /// Backing field for CurrentStartIndex; the constructor does not set it, so it stays 0
        /// until assigned.
        /// </summary>
        private int m_currentStartIndex;

        public int CurrentStartIndex
        {
            get { return m_currentStartIndex; }
            set { m_currentStartIndex = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GridPagerTemplate(ComponentArt.Web.UI.Grid grid, string id, PagerType showpager, System.Web.UI.Page page)
        {
            PagerImages pagerImages = PagerImages.GetPagerImages();
            string helpurl;
            // When local help is configured the link points into the folder from
            // AuditPage.GetLocalHelpUrl, otherwise into the hosted help directory; both formats
            // get the grid help topic.
            if ( Client.GetConfiguration().UseLocalHelp )
                helpurl = String.Format(Resources.LocalizeStrings.HELP_LINK_LOCAL_FORMAT, 
                    AuditPage.GetLocalHelpUrl(page.Server), 
                    Resources.LocalizeStrings.HELP_LINK_GRID);
            else
                helpurl = String.Format(Resources.LocalizeStrings.HELP_LINK_FORMAT, Resources.LocalizeStrings.HELP_LINK_DIRECTORY, Resources.LocalizeStrings.HELP_LINK_GRID);
            // The button span floats to the side given by lString.htmlRight. Download, printable
            // view and column picker are disabled when grid.PageCount is 0, but Update stays
            // enabled.
            string html = "<span style=\"float:"+lString.htmlRight+";\" dir=\"" + lString.htmlDir + "\">"
                         + " <input type=\"button\" onclick=\"onUpdateGridClicked()\" value=\"" + Resources.LocalizeStrings.UPDATE + "\" />"
                         + " <input type=\"button\"" + 
                         ((0 == grid.PageCount) ? " DISABLED " : "") +
                         "id=\"DownloadButton\" onclick=\"onPerformDownload()\" "
                         + "value=\"" + Resources.LocalizeStrings.PAGER_TEMPLATE_CS_DOWNLOAD_RESULTS + "\" />"
                         + " <input type=\"button\" onclick=\"ShowPrintableView();\" id=\"PrintableViewButton\" "
                         + ((0 == grid.PageCount) ? " DISABLED " : "") +
                         "value=\"" + Resources.LocalizeStrings.PRINTABLE_VIEW + "\" />"
                         + "  <input type=\"button\" id=\"ShowHidden\" " +
                         ((0 == grid.PageCount) ? "DISABLED " : "") +
                         "onclick=\"ShowColumnPicker();\" value=\"" + Resources.LocalizeStrings.SHOW_COLUMN_PICKER + "\" />" +
                         String.Format(" <a href=\"{0}\" target=\"_blank\"><img border=0 src=\"images/help.png\" /></a>", helpurl) +
                         " </span>";
            html += "<span dir=\"" + lString.htmlDir + "\" style='white-space:nowrap;'";
            if (!grid.PagerTextCssClass.Equals(""))
            {
                html += " class=\"" + grid.PagerTextCssClass + "\"";
            }
            html += ">";
            if (showpager == PagerType.SHOW_PAGER_CONTROL)
            {
                // Unlike PagerTemplate, these links are emitted whatever the page count is.
                string prevBts = String.Format("<a href=\"#\" onclick=\"{0}.Page(0);return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{1}\" /></a> "
                        + "<a href=\"#\" onclick=\"{0}.PreviousPage();return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{2}\" /></a> ",
                    grid.ClientID, pagerImages.First, pagerImages.Prev);
                // The box shows the first record on the page and the text after it shows the last:
                // with page index 2, page size 50 and 120 records, it reads 101 through min(150,
                // 120) = 120 of 120. On blur, changePage receives the page size and the record
                // count.
                string pageControl = " " + Resources.LocalizeStrings.EVENTS + " &nbsp;<input style=\"width:40\" " +
                ((0 == grid.PageCount) ? " DISABLED " : "") +
                "id=\"rptctrl_pager_index\" type=\"text\" onfocus=\"pager_index_keyup_init();\" onblur=\"changePage(## Parent.PageSize ##, ## Parent.RecordCount ##);return false;\" value=\"##Parent.CurrentPageIndex * Parent.PageSize + 1##\"> " +
                            Resources.LocalizeStrings.THROUGH + " ## Math.min((Parent.CurrentPageIndex+1) * Parent.PageSize, Parent.RecordCount)## " +
                            Resources.LocalizeStrings.OF + " <strong>## Parent.RecordCount ##</strong>";
                // The last-page index is worked out on the client from Parent.PageCount, not fixed
                // at build time.
                string nextBts = String.Format(
                " <a href=\"#\" onclick=\"{0}.NextPage();return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{1}\" /></a> <a href=\"#\" onclick=\"{0}.Page( ## Parent.PageCount - 1 ## );return false;\"><img style=\"vertical-align: middle;\" border=0 src=\"{2}\" /></a>",
                grid.ClientID, pagerImages.Next, pagerImages.Last);
                html += String.Format("{0}{1}{2}", prevBts, pageControl, nextBts);
            }
            else if (showpager == PagerType.SHOW_PAGER_INFO)
            {
                html += String.Format(Resources.LocalizeStrings.PAGERTEMPLATE_CS_SUMMARY, "## Parent.RecordCount ##");
            }
            html += "</span>";
            grid.ShowFooter = false;
            Controls.Add(new System.Web.UI.LiteralControl(html));
            // The chained assignment gives the template and the grid's pre-header reference the
            // same id.
            grid.PreHeaderClientTemplateId = ID = id;
            grid.ClientTemplates.Add(this);
        }
    }
}
