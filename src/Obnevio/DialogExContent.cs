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
            // DynClientTemplate renders the template to its text
            DynClientTemplate rendered = new DynClientTemplate();
            rendered.Template = template;
            Controls.Add(new LiteralControl(dialog.ResolveVariables(rendered.Text)));
        }
    }
}
