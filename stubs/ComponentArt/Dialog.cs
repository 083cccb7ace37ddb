// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): a hidden block shown on request.
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    public class DialogClientEvents
    {
        public ClientEvent OnShow { get; set; }

        public ClientEvent OnClose { get; set; }
    }

    /// <summary>
    /// A dialog body: a control that is its own ITemplate (instantiating it adds the control). Not
    /// a naming container, so content moved into it keeps its IDs.
    /// </summary>
    public class DialogContent : Control, ITemplate
    {
        public void InstantiateIn(Control container)
        {
            container.Controls.Add(this);
        }
    }

    /// <summary>
    /// Renders &lt;div id=ClientID style="display:none"&gt; with the header template's content,
    /// the Content, and the footer template's content. window[ClientID] has Show(), close() and
    /// IsShowing, and calls ClientEvents.OnShow / OnClose. Markup: &lt;Content&gt;...&lt;/Content&gt;
    /// (a single-instance template, instantiated when set, so its controls are ordinary fields).
    /// </summary>
    public class Dialog : WebControl
    {
        private ITemplate m_content;

        public string Title { get; set; }

        public string HeaderClientTemplateId { get; set; }

        public string FooterClientTemplateId { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientTemplateCollection ClientTemplates { get; } = new ClientTemplateCollection();

        public DialogClientEvents ClientEvents { get; } = new DialogClientEvents();

        /// <summary>
        /// The body, Controls[0]; a DialogContent can be given as well as a markup template. Each
        /// Content gets a new body, so a replaced body stays whole for whoever took it.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate Content
        {
            get { return m_content; }
            set
            {
                m_content = value;
                Control body = new Control();
                Controls.Clear();
                Controls.Add(body);
                if (value != null)
                {
                    value.InstantiateIn(body);
                }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            ClientScript.EnsureRuntime(writer);
            ClientScript.Attr(writer, "id", ClientID);
            ClientScript.Attr(writer, "class", CssClass);
            ClientScript.Attr(writer, "data-ca", "dlg");
            ClientScript.Attr(writer, "data-show", ClientEvent.NameOf(ClientEvents.OnShow));
            ClientScript.Attr(writer, "data-close", ClientEvent.NameOf(ClientEvents.OnClose));
            ClientScript.Attr(writer, "style", "display:none;position:fixed;z-index:1000;top:10%;left:50%;transform:translateX(-50%);"
                + "background:#fff;border:1px solid #888;" + (Width.IsEmpty ? "" : "width:" + Width.ToString(CultureInfo.InvariantCulture)));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            ClientTemplate header = ClientTemplates.Find(HeaderClientTemplateId);
            if (header != null)
            {
                writer.Write(header.GetContent());
            }
            else if (!string.IsNullOrEmpty(Title))
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.WriteEncodedText(Title);
                writer.RenderEndTag();
            }
            RenderChildren(writer);
            ClientTemplate footer = ClientTemplates.Find(FooterClientTemplateId);
            if (footer != null)
            {
                writer.Write(footer.GetContent());
            }
            writer.RenderEndTag();
        }
    }
}
