<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportCtrl.AnnotationTypeDisplay" %><asp:Label ID="AnnotationName" runat="server" />
