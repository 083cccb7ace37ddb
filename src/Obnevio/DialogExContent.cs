using System.IO;
using System.Text;
using System.Web.UI;

namespace Obnevio
{
    /// <summary>
    /// The body of a skinned DialogEx: the skin's content template, with the dialog's
    /// #TITLE#, #WIDTH# and #DIALOG_ID# resolved.
    /// </summary>
    public class DialogExContent : ComponentArt.Web.UI.DialogContent
    {
        public void AttachDialog(DialogEx dialog, ITemplate template)
        {
            Control holder = new Control();
            template.InstantiateIn(holder);
            StringBuilder sb = new StringBuilder();
            holder.RenderControl(new HtmlTextWriter(new StringWriter(sb)));
            Controls.Add(new LiteralControl(dialog.ResolveVariables(sb.ToString())));
        }
    }
}
