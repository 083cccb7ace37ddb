<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportListCtrl" %>
<select id="<%= ClientID %>" size="10" onchange="reportListSelChange(this, '<%= HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(SelChangeCallback)) %>');">
<% foreach (System.Collections.Generic.KeyValuePair<string, string> report in WebAuditReport.Report.ReportManager.Get_Report_List(Page.User.Identity.Name)) { %>
    <option value="Default.aspx?repository=<%= Server.UrlEncode(report.Value) %>&amp;report=<%= Server.UrlEncode(report.Key) %>" title="<%= Server.HtmlEncode(report.Value) %>"><%= Server.HtmlEncode(report.Key) %></option>
<% } %>
</select>
<script type="text/javascript">
    // A chosen report goes to the callback the page was given (a function of this page or of the
    // page it is framed in) with its name and the address that opens it; without one, it opens.
    function reportListSelChange(list, callback) {
        var option = list.options[list.selectedIndex];
        if (callback) parent[callback](option.text, option.value);
        else top.location.href = option.value;
    }
</script>
