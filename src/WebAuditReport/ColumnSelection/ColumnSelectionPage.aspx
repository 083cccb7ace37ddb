<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ColumnSelection.ColumnSelectionPage" %>
<%@ Register TagPrefix="wa" TagName="ColumnSelectionCtrl" Src="~/WebAuditReport/ColumnSelection/ColumnSelectionCtrl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Columns</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server">
            <Services><asp:ServiceReference Path="~/WebAuditReport/WS.asmx" /></Services>
        </asp:ScriptManager>
        <wa:ColumnSelectionCtrl ID="ColumnSelectionControl" runat="server" />
    </form>
</body>
</html>
