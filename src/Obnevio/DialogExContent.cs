using System.Web.UI;

namespace Obnevio
{
    /// <summary>
    /// The body of a skinned DialogEx: the skin's content template, with the dialog's
    /// #TITLE#, #WIDTH# and #DIALOG_ID# resolved, holding the dialog's own content.
    /// </summary>
    public class DialogExContent : ComponentArt.Web.UI.DialogContent
    {
        public void AttachDialog(DialogEx dialog, ITemplate template)
        {
            // DynClientTemplate renders the template to its text
            DynClientTemplate rendered = new DynClientTemplate();
            rendered.Template = template;
            string skin = dialog.ResolveVariables(rendered.Text);
            // The dialog's own body (its markup content) moves inside the skin's content element,
            // before its closing tag.
            int inside = skin.LastIndexOf("</");
            if (inside < 0) inside = skin.Length;
            Controls.Add(new LiteralControl(skin.Substring(0, inside)));
            if (dialog.Controls.Count > 0) Controls.Add(dialog.Controls[0]);
            Controls.Add(new LiteralControl(skin.Substring(inside)));
        }
    }
}
