<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.About" %>
<input type="button" value="About" onclick="<%= DialogID %>.Show();" />
<ComponentArt:Dialog ID="Dialog1" runat="server">
    <Content>
        <h4><asp:Literal ID="Literal1" runat="server" Text="About" /></h4>
        <p><%= AboutHtml %></p>
        <button id="OkButton" runat="server" type="button">OK</button>
    </Content>
</ComponentArt:Dialog>
