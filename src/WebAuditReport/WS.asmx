<%@ WebService Language="C#" Class="WebAuditReport.WS" %>
