<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportListPage" %>
<%@ Register TagPrefix="wa" TagName="ReportListCtrl" Src="~/WebAuditReport/ReportListCtrl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Saved reports</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h3>Saved reports</h3>
        <wa:ReportListCtrl ID="thisReportListCtrl" runat="server" />
    </form>
</body>
</html>
