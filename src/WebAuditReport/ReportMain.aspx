<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportMain" %>
<%@ Register TagPrefix="wa" TagName="ReportCtrl" Src="~/WebAuditReport/ReportCtrl/ReportCtrl.ascx" %>
<%@ Register TagPrefix="wa" TagName="ItemsPerPage" Src="~/WebAuditReport/ReportCtrl/ReportItemsPerPageCtrl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Audit report</title><link rel="stylesheet" href="report.css" /></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server">
            <Services><asp:ServiceReference Path="WS.asmx" /></Services>
        </asp:ScriptManager>
        <script type="text/javascript">var reportGuid = '<%= ReportGuid %>';</script>
        <script type="text/javascript" src="ReportMain.js"></script>
        <h3><%= Server.HtmlEncode(param.SelAuditRepository) %></h3>
        Events per page <wa:ItemsPerPage ID="itemsPerPage" runat="server" />
        <wa:ReportCtrl ID="rptctrl" runat="server" Pagerstate="SHOW_PAGER_CONTROL" />
    </form>
</body>
</html>
