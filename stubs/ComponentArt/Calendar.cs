// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): a date field and a tree of nodes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    public class CalendarClientEvents
    {
        public ClientEvent SelectionChanged { get; set; }
    }

    /// <summary>
    /// &lt;input type="date" id=ClientID name=UniqueID value=SelectedDate&gt;; on change it calls
    /// ClientEvents.SelectionChanged with (the input element, null). A posted date becomes
    /// SelectedDate again.
    /// </summary>
    public class Calendar : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// CultureId, PrevImageUrl, NextImageUrl and PopUpExpandControlId are stored but never
        /// read; this stub draws only a plain date input, with none of the culture,
        /// month-navigation images or pop-up that the library's calendar takes from these settings.
        /// </summary>
        public int CultureId { get; set; }

        public string PrevImageUrl { get; set; }

        public string NextImageUrl { get; set; }

        public string PopUpExpandControlId { get; set; }

        public DateTime SelectedDate { get; set; }

        public DateTime VisibleDate { get; set; }

        public CalendarClientEvents ClientEvents { get; } = new CalendarClientEvents();

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime date;
            if (DateTime.TryParseExact(postCollection[postDataKey], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                SelectedDate = VisibleDate = date;
            }
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }

        protected override void Render(HtmlTextWriter writer)
        {
            ClientScript.EnsureRuntime(writer);
            string handler = ClientEvent.NameOf(ClientEvents.SelectionChanged);
            ClientScript.Attr(writer, "type", "date");
            ClientScript.Attr(writer, "id", ClientID);
            ClientScript.Attr(writer, "name", UniqueID);
            ClientScript.Attr(writer, "class", CssClass);
            ClientScript.Attr(writer, "value", SelectedDate == DateTime.MinValue ? null : SelectedDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            ClientScript.Attr(writer, "onchange", handler == null ? null : "CA.fire('" + HttpUtility.JavaScriptStringEncode(handler) + "',this,null)");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }

    public class TreeViewNode
    {
        public string ID { get; set; }

        public string Text { get; set; }

        public string ClientTemplateId { get; set; }

        public List<TreeViewNode> Nodes { get; } = new List<TreeViewNode>();
    }

    /// <summary>
    /// Renders its Nodes as nested lists: &lt;li data-id=ID data-t=Text&gt; holding the Text, or
    /// the node's client template, filled in the browser with DataItem the node (get_text(),
    /// get_id(), get_parentNode()).
    /// </summary>
    public class TreeView : WebControl
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientTemplateCollection ClientTemplates { get; } = new ClientTemplateCollection();

        public List<TreeViewNode> Nodes { get; } = new List<TreeViewNode>();

        protected override void Render(HtmlTextWriter writer)
        {
            ClientScript.EnsureRuntime(writer);
            Hashtable templates = new Hashtable();
            foreach (ClientTemplate template in ClientTemplates)
            {
                templates[template.ID] = template.GetContent();
            }
            ClientScript.Attr(writer, "id", ClientID);
            ClientScript.Attr(writer, "data-ca", "tree");
            ClientScript.Attr(writer, "data-tpls", ClientScript.Json(templates));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            RenderNodes(writer, Nodes);
            writer.RenderEndTag();
        }

        private void RenderNodes(HtmlTextWriter writer, List<TreeViewNode> nodes)
        {
            if (nodes.Count == 0)
            {
                return;
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (TreeViewNode node in nodes)
            {
                ClientScript.Attr(writer, "data-id", node.ID);
                ClientScript.Attr(writer, "data-t", node.Text);
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                if (ClientTemplates.Find(node.ClientTemplateId) != null)
                {
                    writer.Write("<span data-ct=\"{0}\"></span>", HttpUtility.HtmlAttributeEncode(node.ClientTemplateId));
                }
                else
                {
                    writer.WriteEncodedText(node.Text ?? "");
                }
                RenderNodes(writer, node.Nodes);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
