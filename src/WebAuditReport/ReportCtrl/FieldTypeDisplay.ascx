<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportCtrl.FieldTypeDisplay" %><asp:Label ID="FieldName" runat="server" />
