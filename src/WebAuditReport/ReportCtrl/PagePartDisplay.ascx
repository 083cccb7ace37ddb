<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportCtrl.PagePartDisplay" %><asp:Label ID="PagePartName" runat="server" />
