// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): a date field and a tree that only holds client templates.
using System;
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
    /// ClientEvents.SelectionChanged with (the input element, null).
    /// </summary>
    public class Calendar : WebControl
    {
        public int CultureId { get; set; }

        public string PrevImageUrl { get; set; }

        public string NextImageUrl { get; set; }

        public string PopUpExpandControlId { get; set; }

        public DateTime SelectedDate { get; set; }

        public DateTime VisibleDate { get; set; }

        public CalendarClientEvents ClientEvents { get; } = new CalendarClientEvents();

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

    /// <summary>Only keeps client templates; renders nothing.</summary>
    public class TreeView : Control
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientTemplateCollection ClientTemplates { get; } = new ClientTemplateCollection();

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}
