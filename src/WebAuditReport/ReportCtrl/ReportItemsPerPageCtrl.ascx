<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportCtrl.ReportItemsPerPageCtrl" %>
<asp:DropDownList ID="ItemsPerPage" runat="server" onchange="onUpdateGridClicked();">
    <asp:ListItem Value="10" /><asp:ListItem Value="25" /><asp:ListItem Value="50" /><asp:ListItem Value="100" />
</asp:DropDownList>
