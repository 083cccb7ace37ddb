<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.SecDescDlg.SecDescDlg" %>
<Obnevio:DialogEx ID="sdDlg" runat="server" Skin="Gray" Title="Security descriptor" Width="360px">
    <Content>
        <h4><asp:Literal ID="Literal1" runat="server" Text="Security descriptor" /></h4>
        <asp:Panel ID="cntPanel" runat="server" />
        <asp:Button ID="clBttn" runat="server" Text="Close" OnClientClick="window[this.closest('[data-ca=dlg]').id].close(); return false;" />
    </Content>
</Obnevio:DialogEx>
