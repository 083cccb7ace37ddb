// Stand-in for the outside library AjaxControlToolkit (a browser input-mask library): the two
// controls only keep what markup gives them and render nothing.
using System.Web.UI;

namespace AjaxControlToolkit
{
    /// <summary>Input mask for a text box; kept, not applied.</summary>
    public class MaskedEditExtender : Control
    {
        public string TargetControlID { get; set; }

        public string Mask { get; set; }

        public string MaskType { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    /// <summary>Validator paired with a MaskedEditExtender; kept, not applied.</summary>
    public class MaskedEditValidator : Control
    {
        public string ControlExtender { get; set; }

        public string ControlToValidate { get; set; }

        public bool IsValidEmpty { get; set; } = true;

        public string InvalidValueMessage { get; set; }

        public string EmptyValueMessage { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}
