/*
 * A user control that shows an annotation type's display text in a label. It converts the numeric
 * string it is given through AnnotationTypeUtil, and clears the label for null or empty input.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebAuditReport.ReportCtrl
{
    public class AnnotationTypeDisplay : System.Web.UI.UserControl
    {
        protected Label AnnotationName;

        private string m_annotationType;

        public string AnnotationType
        {
            get { return m_annotationType; }
            set 
            { 
                m_annotationType = value;
                if (string.IsNullOrEmpty(m_annotationType))
                {
                    AnnotationName.Text = "";
                }
                else
                {
                    // The value must parse as a 32-bit integer. Other text makes Convert.ToInt32
                    // throw after m_annotationType has already been updated, leaving the label
                    // unchanged.
                    AnnotationName.Text = AnnotationTypeUtil.AnnotationTypeToString(Convert.ToInt32(m_annotationType));
                }
            }
        }
    }
}
