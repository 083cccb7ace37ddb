<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.TimezonePickerDlg.TimezonePickerDlg" %>
<%@ Register TagPrefix="wa" TagName="TimezonePickerCtrl" Src="~/WebAuditReport/TimezonePickerCtrl/TimezonePickerCtrl.ascx" %>
<input type="button" value="Time zone..." onclick="<%= tzDlg.ClientID %>.Show();" />
<Obnevio:DialogEx ID="tzDlg" runat="server" Skin="Gray" Title="Time zone" Width="360px">
    <Content>
        <h4><asp:Literal ID="Literal1" runat="server" Text="Show times in" /></h4>
        <wa:TimezonePickerCtrl ID="timePicker" runat="server" />
        <input id="OkButton" runat="server" type="button" value="OK" onclick="timezonePickerDlgOk(this);" />
        <input id="CancelButton" runat="server" type="button" value="Cancel" onclick="window[this.closest('[data-ca=dlg]').id].close();" />
    </Content>
</Obnevio:DialogEx>
<script type="text/javascript">
    // OK: the time zone chosen in the dialog goes to the report, whose grid is then updated.
    function timezonePickerDlgOk(button) {
        var dlg = button.closest('[data-ca=dlg]');
        timezonePickerSend(dlg, function () { window[dlg.id].close(); onUpdateGridClicked(); });
    }
</script>
