<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.DateRangePickerCtrl" %>
<%@ Register TagPrefix="wa" TagName="DateTimePicker" Src="~/WebAuditReport/DatePickerCtrl.ascx" %>
<asp:Panel ID="OuterPanel" runat="server">
    <asp:RadioButton ID="RadioRange" runat="server" GroupName="rangeType" Text="in between" Checked="true" />
    <asp:RadioButton ID="RadioBeginning" runat="server" GroupName="rangeType" Text="beginning from date" />
    <asp:RadioButton ID="RadioEnding" runat="server" GroupName="rangeType" Text="ending on" />
    <asp:RadioButton ID="RadioAge" runat="server" GroupName="rangeType" Text="within the last" />
    <asp:TextBox ID="AgeTextBox" runat="server" Columns="4" /> day(s)<br />
    <wa:DateTimePicker ID="DateTimePick1" runat="server" DateLabel="Start Date" /><br />
    <wa:DateTimePicker ID="DateTimePick2" runat="server" DateLabel="End Date" />
</asp:Panel>
