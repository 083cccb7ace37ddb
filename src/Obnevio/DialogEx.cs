/*
 * Extends the ComponentArt dialog so that a named skin supplies the body, header and footer from
 * user-control files under TemplatePath/Skin. OnInit calls ApplySkin, and OnLoad calls it when
 * that did not happen. ApplySkin fills in default template IDs. It loads the body through
 * Page.LoadTemplate into a DialogExContent that becomes Content. It renders the header and footer
 * into DynClientTemplate objects, whose AttachToDialog runs ResolveVariables on their HTML and
 * adds them to ClientTemplates. FindTemplate then finds them by ID, so the same ID is not added
 * twice.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ComponentArt.Web.UI;


namespace Obnevio
{
    public class DialogEx : ComponentArt.Web.UI.Dialog
    {
        /// <summary>
        /// Virtual root of the skin folders; each template path is built as
        /// TemplatePath/Skin/ID.ascx.
        /// </summary>
        private string m_TemplatePath = "~/Dlg_Templates";
        public string TemplatePath
        {
            get { return m_TemplatePath; }
            set { m_TemplatePath = value; }
        }

        private string m_Skin;
        public string Skin
        {
            get { return m_Skin; }
            set { m_Skin = value; }
        }

        private string m_ContentTemplateId;
        public string ContentTemplateId
        {
            get { return m_ContentTemplateId; }
            set { m_ContentTemplateId = value; }
        }

        /// <summary>
        /// Set by ApplySkin when it loads the body; OnLoad treats a non-null value as proof that
        /// the skin was already applied in this request.
        /// </summary>
        private DialogExContent ContentEx;

        /// <summary>
        /// The skin is applied in Init already, before view state is loaded, so the content it
        /// moves into the skin keeps its view state on postbacks.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            if (m_Skin != null && m_Skin.Length > 0)
            {
                ApplySkin(Skin);
            }
        }

        /// <summary>
        /// The skin is applied once; ContentEx is set only when content gets loaded.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // ContentEx is still null here when Skin was empty during Init, for example when it is
            // set later, so the skin is applied at this point instead.
            if (m_Skin != null && m_Skin.Length > 0 && ContentEx == null)
            {
                ApplySkin(Skin);
            }
        }
        
        /// <summary>
        /// Needs Page to be set, because every template is loaded through Page.LoadTemplate. Empty
        /// template IDs first get the defaults DlgContent, DlgHeader and DlgFooter. The return
        /// value is always true.
        /// </summary>
        private bool ApplySkin(String skin)
        {
            if (ContentTemplateId == null || ContentTemplateId.Length == 0)
            {
                ContentTemplateId = "DlgContent";
            }
            if (HeaderClientTemplateId == null || HeaderClientTemplateId.Length == 0)
            {
                HeaderClientTemplateId = "DlgHeader";
            }
            if (FooterClientTemplateId == null || FooterClientTemplateId.Length == 0)
            {
                FooterClientTemplateId = "DlgFooter";
            }


            ////////// Loading Dialog Content
            if (ContentTemplateId != null && ContentTemplateId.Length > 0)
            {
                if (FindTemplate(ContentTemplateId) == -1)
                {
                    ContentEx = new DialogExContent();
                    // With the default TemplatePath, a Skin of "Blue" and the default content ID,
                    // this gives "~/Dlg_Templates/Blue/DlgContent.ascx".
                    string templateName = this.TemplatePath + "/" + Skin + "/" + ContentTemplateId + ".ascx";
                    ContentEx.AttachDialog(this, this.Page.LoadTemplate(templateName));
                    this.Content = ContentEx;
                }
            }

            if ((HeaderClientTemplateId != null) && HeaderClientTemplateId.Length > 0)
            {
                if (FindTemplate(HeaderClientTemplateId) == -1)
                {
                    string templateName = this.TemplatePath + "/" + Skin + "/" + HeaderClientTemplateId + ".ascx";

                    DynClientTemplate ct = new DynClientTemplate();
                    ct.Template = this.Page.LoadTemplate(templateName);
                    ct.ID = this.HeaderClientTemplateId; // ID gets reset by LoadTemplate

                    // Placeholders in the rendered header are resolved at this point, so Title and
                    // Width must already hold their final values.
                    ct.AttachToDialog(this);
                }
            }

            if ((FooterClientTemplateId != null) && FooterClientTemplateId.Length > 0)
            {
                if (FindTemplate(FooterClientTemplateId) == -1)
                {
                    string templateName = this.TemplatePath + "/" + Skin + "/" + FooterClientTemplateId + ".ascx";

                    DynClientTemplate ct = new DynClientTemplate();
                    ct.Template = this.Page.LoadTemplate(templateName);
                    ct.ID = this.FooterClientTemplateId; // ID gets reset by LoadTemplate

                    ct.AttachToDialog(this);
                }
            }
            return true;
        }


        /// <summary>
        /// Scans in order and compares IDs ordinally and case-sensitively, returning the first
        /// matching index or -1. Every client template needs a non-null ID, because ID.Equals is
        /// called on it.
        /// </summary>
        private int FindTemplate(string id)
        {
            for (int i = 0; i < this.ClientTemplates.Count; i++)
            {
                ComponentArt.Web.UI.ClientTemplate ct = this.ClientTemplates[i];
                if (ct.ID.Equals(id))
                {
                    return i;
                }
            }
            return -1;
        }


        public string ResolveVariables(string TextWithVars)
        {
            // Replaces the #TITLE#, #WIDTH# and #DIALOG_ID# placeholders with this dialog's title,
            // width and client ID, the name of its client object.
            string sTemp = TextWithVars.Replace("#TITLE#", this.Title);
            // Width is a Unit, so a pixel width of 400 is written as "400px". Title is replaced
            // first, so #WIDTH# or #DIALOG_ID# text inside the title is replaced too.
            sTemp = sTemp.Replace("#WIDTH#", this.Width.ToString());
            sTemp = sTemp.Replace("#DIALOG_ID#", this.ClientID);
            return sTemp;
        }
    }
}
