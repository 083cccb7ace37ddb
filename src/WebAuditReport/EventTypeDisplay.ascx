<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.EventTypeDisplay" %><asp:Label ID="innerLabel" runat="server" />
