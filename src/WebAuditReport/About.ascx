<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.About" %>
<input type="button" value="About" onclick="<%= DialogID %>.Show();" />
<Obnevio:DialogEx ID="Dialog1" runat="server" Skin="Gray" Title="About" Width="360px">
    <Content>
        <h4><asp:Literal ID="Literal1" runat="server" Text="About" /></h4>
        <p><%= AboutHtml %></p>
        <button id="OkButton" runat="server" type="button">OK</button>
    </Content>
</Obnevio:DialogEx>
