<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAuditReport._Default" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Audit reports</title></head>
<body>
    <form id="form1" runat="server">
        <h3>Audit repositories of <asp:Label ID="UserName" runat="server" /></h3>
        <asp:BulletedList ID="RepositoryList" runat="server" DisplayMode="HyperLink" />
    </form>
</body>
</html>
