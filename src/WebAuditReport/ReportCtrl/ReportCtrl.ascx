<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportCtrl.ReportCtrl" %>
<%@ Register TagPrefix="wa" TagName="EventTypeDisplay" Src="~/WebAuditReport/EventTypeDisplay.ascx" %>
<%@ Register TagPrefix="wa" TagName="EventSubTypeDisplay" Src="~/WebAuditReport/EventSubTypeDisplay.ascx" %>
<%@ Register TagPrefix="wa" TagName="AnnotationTypeDisplay" Src="~/WebAuditReport/ReportCtrl/AnnotationTypeDisplay.ascx" %>
<%@ Register TagPrefix="wa" TagName="FieldTypeDisplay" Src="~/WebAuditReport/ReportCtrl/FieldTypeDisplay.ascx" %>
<%@ Register TagPrefix="wa" TagName="PagePartDisplay" Src="~/WebAuditReport/ReportCtrl/PagePartDisplay.ascx" %>
<input type="hidden" id="PostBackEvent" runat="server" />
<script type="text/javascript">var postBackEventId = '<%= PostBackEventClientID %>';</script>
<ComponentArt:Grid ID="ReportGrid" runat="server">
    <Levels>
        <ComponentArt:GridLevel HeadingCellCssClass="HeadingCell" HeadingRowCssClass="HeadingRow" DataCellCssClass="DataCell"
            RowCssClass="Row" AlternatingRowCssClass="AlternatingRow" SelectedRowCssClass="SelectedRow" AllowReordering="true" />
    </Levels>
    <ClientTemplates>
        <ComponentArt:ClientTemplate ID="UserTemplate">## DataItem.GetMember('trustee').get_text() ##</ComponentArt:ClientTemplate>
        <ComponentArt:ClientTemplate ID="TimeTemplateLocal">## DataItem.GetMember('event_time').get_value() == null ? '' : DataItem.GetMember('event_time').get_text() ##</ComponentArt:ClientTemplate>
        <ComponentArt:ClientTemplate ID="HeaderTemplate">## DataItem.HeadingText ##</ComponentArt:ClientTemplate>
        <ComponentArt:ClientTemplate ID="HeaderTemplateASC">## DataItem.HeadingText ## &#9650;</ComponentArt:ClientTemplate>
        <ComponentArt:ClientTemplate ID="HeaderTemplateDESC">## DataItem.HeadingText ## &#9660;</ComponentArt:ClientTemplate>
        <ComponentArt:ClientTemplate ID="LoadingPanelClientTemplate">Loading...</ComponentArt:ClientTemplate>
    </ClientTemplates>
    <ServerTemplates>
        <ComponentArt:GridServerTemplate ID="EventTypeServerTemplate"><Template><wa:EventTypeDisplay runat="server" eventValue='<%# Eval("event_type") %>' /></Template></ComponentArt:GridServerTemplate>
        <ComponentArt:GridServerTemplate ID="EventSubTypeServerTemplate"><Template><wa:EventSubTypeDisplay runat="server" eventValue='<%# Eval("event_type") %>' eventSubValue='<%# Eval("auth_type") %>' /></Template></ComponentArt:GridServerTemplate>
        <ComponentArt:GridServerTemplate ID="AnnotationTypeTemplate"><Template><wa:AnnotationTypeDisplay runat="server" AnnotationType='<%# Eval("annot_type") %>' /></Template></ComponentArt:GridServerTemplate>
        <ComponentArt:GridServerTemplate ID="FieldTypeTemplate"><Template><wa:FieldTypeDisplay runat="server" FieldType='<%# Eval("prop_type") %>' /></Template></ComponentArt:GridServerTemplate>
        <ComponentArt:GridServerTemplate ID="FieldTypeTemplate2"><Template><wa:FieldTypeDisplay runat="server" FieldType='<%# Eval("new_prop_type") %>' /></Template></ComponentArt:GridServerTemplate>
        <ComponentArt:GridServerTemplate ID="PagePartServerTemplate"><Template><wa:PagePartDisplay runat="server" PagePartType='<%# Eval("page_part") %>' /></Template></ComponentArt:GridServerTemplate>
        <ComponentArt:GridServerTemplate ID="SerializedFieldDataTemplate"><Template><%# HttpUtility.HtmlEncode(WebAuditReport.StringUtil.ExtractSerializedFieldData(Convert.ToString(Eval("prop_data")))) %></Template></ComponentArt:GridServerTemplate>
    </ServerTemplates>
</ComponentArt:Grid>
