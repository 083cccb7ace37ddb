// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): a region that the browser refreshes from the server.
using System;
using System.Web;
using System.Web.UI;

namespace ComponentArt.Web.UI
{
    public class CallBackEventArgs : EventArgs
    {
        public CallBackEventArgs(string[] parameters, HtmlTextWriter output)
        {
            Parameters = parameters;
            Output = output;
        }

        /// <summary>The arguments given to the client Callback(...), as strings.</summary>
        public string[] Parameters { get; private set; }

        /// <summary>What is written here replaces the region's content in the browser.</summary>
        public HtmlTextWriter Output { get; private set; }
    }

    public class CallBackClientEvents
    {
        public ClientEvent BeforeCallback { get; set; }

        public ClientEvent CallbackComplete { get; set; }
    }

    /// <summary>
    /// Renders its child controls in &lt;div id=ClientID&gt;. window[ClientObjectId].Callback(a, b, ...)
    /// POSTs the page's form to the page URL plus cacallback=UniqueID and one caparam field per
    /// argument (so the request is a postback), calls ClientEvents.BeforeCallback before and
    /// CallbackComplete after, and puts the answer into the div. On that request the server raises
    /// Callback during this control's Load and answers with what the handler wrote to e.Output.
    /// </summary>
    public class CallBack : Control
    {
        public delegate void CallbackEventHandler(object sender, CallBackEventArgs e);

        public event CallbackEventHandler Callback;

        public string ClientObjectId
        {
            get { return ClientID; }
        }

        public CallBackClientEvents ClientEvents { get; } = new CallBackClientEvents();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            HttpContext context = HttpContext.Current;
            if (context == null || UniqueID == null || context.Request.HttpMethod != "POST"
                || context.Request.Form["cacallback"] != UniqueID)
            {
                return;
            }
            string[] parameters = context.Request.Form.GetValues("caparam") ?? new string[0];
            ClientScript.Answer(delegate(HtmlTextWriter writer)
            {
                if (Callback != null)
                {
                    Callback(this, new CallBackEventArgs(parameters, writer));
                }
            });
        }

        protected override void Render(HtmlTextWriter writer)
        {
            ClientScript.EnsureRuntime(writer);
            ClientScript.Attr(writer, "id", ClientID);
            ClientScript.Attr(writer, "data-ca", "cb");
            ClientScript.Attr(writer, "data-uid", UniqueID);
            ClientScript.Attr(writer, "data-before", ClientEvent.NameOf(ClientEvents.BeforeCallback));
            ClientScript.Attr(writer, "data-after", ClientEvent.NameOf(ClientEvents.CallbackComplete));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            RenderChildren(writer);
            writer.RenderEndTag();
        }
    }
}
