<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.CriteriaOperandInputCtrl" %>
<%@ Register TagPrefix="wa" TagName="DateRangePicker" Src="~/WebAuditReport/DateRangePickerCtrl.ascx" %>
<input type="text" id="<%= ClientID %>" />
<wa:DateRangePicker ID="dateRange" runat="server" DisplayCtrl="false" />
