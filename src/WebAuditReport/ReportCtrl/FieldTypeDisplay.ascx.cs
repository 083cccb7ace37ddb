/*
 * User control that shows a field type as readable text in its label.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebAuditReport.ReportCtrl {
    public class FieldTypeDisplay : System.Web.UI.UserControl {
        private string m_fieldType;
        protected Label FieldName;

        public string FieldType {
            set {
                if (string.IsNullOrEmpty(value)) {
                    // Null or empty input leaves both the stored value and the label unchanged.
                    return;
                }

                m_fieldType = value;
                // Only the first character is used, and its char code is cast to PropType; any
                // later characters are ignored.
                FieldName.Text = FieldTypeUtil.FieldTypeToString((FieldTypeUtil.PropType)value[0]);
            }
            get { return m_fieldType;  }
        }
    }
}
