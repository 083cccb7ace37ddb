<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportMain" %>
<%@ Register TagPrefix="wa" TagName="ReportCtrl" Src="~/WebAuditReport/ReportCtrl/ReportCtrl.ascx" %>
<%@ Register TagPrefix="wa" TagName="ItemsPerPage" Src="~/WebAuditReport/ReportCtrl/ReportItemsPerPageCtrl.ascx" %>
<%@ Register TagPrefix="wa" TagName="Chart" Src="~/WebAuditReport/ChartControl/ChartControl.ascx" %>
<%@ Register TagPrefix="wa" TagName="TrusteePickerDlg" Src="~/WebAuditReport/TrusteePickerDlg/TrusteePickerDlg.ascx" %>
<%@ Register TagPrefix="wa" TagName="About" Src="~/WebAuditReport/About.ascx" %>
<%@ Register TagPrefix="wa" TagName="ReportInfoDlg" Src="~/WebAuditReport/ReportInfoDlg.ascx" %>
<%@ Register TagPrefix="wa" TagName="TimezonePickerDlg" Src="~/WebAuditReport/TimezonePickerDlg/TimezonePickerDlg.ascx" %>
<%@ Register TagPrefix="wa" TagName="SecDescDlg" Src="~/WebAuditReport/SecDescDlg/SecDescDlg.ascx" %>
<%@ Register TagPrefix="wa" TagName="ColumnSelectionDlg" Src="~/WebAuditReport/ColumnSelection/ColumnSelectionDlg.ascx" %>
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
        <div id="topPane" style="overflow:auto;<%= PaneStyle(true) %>">
            <wa:Chart ID="chart" runat="server" />
        </div>
        <div id="leftPane" style="float:left;<%= PaneStyle(false) %>">
            <iframe src="CriteriaModify.aspx?searchId=<%= ReportGuid %>" style="width:100%;height:30em;border:0"></iframe>
        </div>
        <h3><%= Server.HtmlEncode(param.SelAuditRepository) %></h3>
        Events per page <wa:ItemsPerPage ID="itemsPerPage" runat="server" />
        <wa:ReportCtrl ID="rptctrl" runat="server" Pagerstate="SHOW_PAGER_CONTROL" />
        <wa:TrusteePickerDlg ID="trusteePickerDlg" runat="server" />
        <wa:ReportInfoDlg ID="reportInfo" runat="server" />
        <wa:TimezonePickerDlg ID="timezonePicker" runat="server" />
        <wa:About ID="about" runat="server" />
        <wa:SecDescDlg ID="secDesc" runat="server" />
        <wa:ColumnSelectionDlg ID="columnDlg" runat="server" />
    </form>
</body>
</html>
