/*
 * Hosts the trustee picker control inside a dialog with select and cancel buttons.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebAuditReport.TrusteePickerCtrl;

namespace WebAuditReport.TrusteePickerDlg
{
    public class TrusteePickerDlg : System.Web.UI.UserControl
    {
        protected ComponentArt.Web.UI.Dialog Dialog1;
        protected Literal Literal1;
        protected WebAuditReport.TrusteePickerCtrl.TrusteePickerCtrl trusteePicker;
        protected HtmlButton SelectButton2;
        protected HtmlButton CancelButton2;

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every load, postbacks included. The cast requires the hosting page to
            // be an AuditPage, whose selected audit repository the picker then uses.
            trusteePicker.PageSize = 9;
            trusteePicker.RepositoryName = ((AuditPage)Page).param.SelAuditRepository;
        }
    }
}
