using System;

namespace WebAuditReport
{
    /// <summary>
    /// The saved reports the user may see; selecting one calls the page's SelChangeCallback
    /// script function.
    /// </summary>
    public class ReportListCtrl : System.Web.UI.UserControl
    {
        public string SelChangeCallback;
    }
}
