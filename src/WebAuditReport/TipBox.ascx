<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.TipBox" %>
<div style="border:1px solid #cc9;background:#ffd;padding:4px"><asp:PlaceHolder ID="ChildPlaceHolder" runat="server" /></div>
