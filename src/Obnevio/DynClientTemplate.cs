/*
 * Turns a server template into a static client template. Setting Template renders it to HTML once
 * and stores that in Text. AttachToDialog then resolves the dialog's placeholders in that text and
 * adds the template to the dialog, so Template must be set before AttachToDialog.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Obnevio
{
    public class DynClientTemplate : ComponentArt.Web.UI.ClientTemplate
    {
        /// <summary>
        /// Scratch container reused for each render; it is cleared first so output from an earlier
        /// template is not rendered again.
        /// </summary>
        System.Web.UI.Control ctrl = new System.Web.UI.Control();

        private System.Web.UI.ITemplate m_Template;
        public System.Web.UI.ITemplate Template
        {
            get { return m_Template; }
            set
            {
                m_Template = value;
                ctrl.Controls.Clear();
                Template.InstantiateIn(ctrl);
                // Mono's LoadTemplate leaves the user control unbuilt (no children) until it joins
                // a page, so it would render nothing; build it here.
                foreach (System.Web.UI.Control c in ctrl.Controls)
                    if (c is System.Web.UI.UserControl)
                        ((System.Web.UI.UserControl)c).InitializeAsUserControl(null);

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.IO.StringWriter sw = new System.IO.StringWriter(sb);
                System.Web.UI.HtmlTextWriter htmlTW = new System.Web.UI.HtmlTextWriter(sw);
                ctrl.RenderControl(htmlTW);
                base.Text = sb.ToString();
            }
        }

        public void AttachToDialog(DialogEx parent)
        {
            base.Text = parent.ResolveVariables(base.Text);
            parent.ClientTemplates.Add(this);
        }
    }
}
