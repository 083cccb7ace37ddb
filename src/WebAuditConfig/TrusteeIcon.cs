/*
 * Declares an empty public class that has only a parameterless constructor and holds no state or
 * behavior.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Resources;
using ICSharpCode.SharpZipLib.Zip;

namespace WebAuditConfig
{
    public class TrusteeIcon
    {
        public TrusteeIcon(){}
    }
}
