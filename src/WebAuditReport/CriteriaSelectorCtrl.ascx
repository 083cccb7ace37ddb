<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.CriteriaSelectorCtrl" %>
<select id="<%= ClientID %>">
<% foreach (WebAuditReport.CriterionSet cset in ((WebAuditReport.AuditPage)Page).param.criteria.csets) { %>
<%     foreach (WebAuditReport.Criterion crit in cset) { %>
    <option value="<%= crit.CriterionType %>" data-col="<%= cset.FieldID %>"><%= Server.HtmlEncode(WebAuditReport.lString.localize(crit.Name)) %></option>
<%     } %>
<% } %>
</select>
