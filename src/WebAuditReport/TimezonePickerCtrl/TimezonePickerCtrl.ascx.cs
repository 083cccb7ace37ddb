using System;

namespace WebAuditReport.TimezonePickerCtrl
{
    /// <summary>
    /// The display time zone choices; the page script sends the choice through
    /// WS.SetSelectedTimeChoice and the browser's offset through WS.SetBrowserTimezoneOffset.
    /// </summary>
    public class TimezonePickerCtrl : System.Web.UI.UserControl
    {
    }
}
