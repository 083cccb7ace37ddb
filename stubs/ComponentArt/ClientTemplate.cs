// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): client templates and client event handlers.
using System.Collections;
using System.IO;
using System.Web.UI;

namespace ComponentArt.Web.UI
{
    /// <summary>
    /// HTML with "## expr ##" placeholders that the browser fills in. The content is Text when set,
    /// otherwise the rendered child controls (markup inner HTML arrives as child controls).
    /// </summary>
    public class ClientTemplate : Control
    {
        public string Text { get; set; }

        internal string GetContent()
        {
            if (Text != null)
            {
                return Text;
            }
            StringWriter sw = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);
            RenderChildren(writer);
            writer.Flush();
            return sw.ToString();
        }

        /// <summary>Shown only through its owner, never in place.</summary>
        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class ClientTemplateCollection : CollectionBase
    {
        public ClientTemplate this[int index]
        {
            get { return (ClientTemplate)List[index]; }
        }

        /// <summary>Adds the template; one already present with the same ID is replaced.</summary>
        public void Add(ClientTemplate template)
        {
            for (int i = 0; i < Count; i++)
            {
                if (template.ID != null && ((ClientTemplate)List[i]).ID == template.ID)
                {
                    List[i] = template;
                    return;
                }
            }
            List.Add(template);
        }

        internal ClientTemplate Find(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (ClientTemplate template in List)
            {
                if (template.ID == id)
                {
                    return template;
                }
            }
            return null;
        }
    }

    /// <summary>A browser handler given by name, e.g. "myFunction" or "myObject.onShow".</summary>
    public class ClientEvent
    {
        public ClientEvent(string handler)
        {
            Handler = handler;
        }

        internal string Handler { get; private set; }

        internal static string NameOf(ClientEvent clientEvent)
        {
            return clientEvent == null ? null : clientEvent.Handler;
        }
    }
}
