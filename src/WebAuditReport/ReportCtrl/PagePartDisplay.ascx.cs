/*
 * Shows the display name of a page-part type that is passed in as numeric text.
 */
using System;
using System.Web.UI;

namespace WebAuditReport.ReportCtrl
{
    public partial class PagePartDisplay : UserControl
    {
        private string m_pagePartType;

        public string PagePartType
        {
            get
            {
                return m_pagePartType;
            }
            set
            {
                m_pagePartType = value;
                if (String.IsNullOrEmpty(m_pagePartType))
                {
                    PagePartName.Text = "";
                }
                else
                {
                    // Non-numeric text makes Convert.ToInt32 throw a FormatException.
                    int pagePartType = Convert.ToInt32(m_pagePartType);
                    PagePartName.Text = PagePartUtil.PagePartToString(pagePartType);
                }
            }
        }
    }
}
