<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ColumnSelectorCtrl" %>
<select id="<%= ClientID %>">
<% foreach (WebAuditReport.CriterionSet cset in ((WebAuditReport.AuditPage)Page).param.criteria.csets) { %>
    <option value="<%= cset.FieldID %>" data-type="<%= cset.FieldType %>"><%= Server.HtmlEncode(cset.FieldName) %></option>
<% } %>
</select>
