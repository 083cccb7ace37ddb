namespace WebAuditReport.ReportCtrl
{
    public partial class ReportCtrl
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PostBackEvent;
        protected global::ComponentArt.Web.UI.Grid ReportGrid;
        protected global::ComponentArt.Web.UI.ClientTemplate UserTemplate;
        protected global::ComponentArt.Web.UI.ClientTemplate TimeTemplateLocal;
        protected global::ComponentArt.Web.UI.ClientTemplate HeaderTemplate;
        protected global::ComponentArt.Web.UI.ClientTemplate HeaderTemplateDESC;
        protected global::ComponentArt.Web.UI.ClientTemplate HeaderTemplateASC;
        protected global::ComponentArt.Web.UI.ClientTemplate LoadingPanelClientTemplate;
        protected global::ComponentArt.Web.UI.GridServerTemplate EventTypeServerTemplate;
        protected global::ComponentArt.Web.UI.GridServerTemplate PagePartServerTemplate;
        protected global::ComponentArt.Web.UI.GridServerTemplate SerializedFieldDataTemplate;
        protected global::ComponentArt.Web.UI.GridServerTemplate AnnotationTypeTemplate;
        protected global::ComponentArt.Web.UI.GridServerTemplate FieldTypeTemplate;
        protected global::ComponentArt.Web.UI.GridServerTemplate FieldTypeTemplate2;
        protected global::ComponentArt.Web.UI.GridServerTemplate EventSubTypeServerTemplate;
    }
}
