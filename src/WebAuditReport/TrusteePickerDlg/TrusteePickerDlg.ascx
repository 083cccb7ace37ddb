<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.TrusteePickerDlg.TrusteePickerDlg" %>
<%@ Register TagPrefix="wa" TagName="TrusteePickerCtrl" Src="~/WebAuditReport/TrusteePickerCtrl/TrusteePickerCtrl.ascx" %>
<input type="button" value="Trustee filter..." onclick="<%= Dialog1.ClientID %>.Show();" />
<Obnevio:DialogEx ID="Dialog1" runat="server" Skin="Gray" Title="Trustee filter" Width="640px">
    <Content>
        <h4><asp:Literal ID="Literal1" runat="server" Text="Select a trustee" /></h4>
        <wa:TrusteePickerCtrl ID="trusteePicker" runat="server" IconPath="../Obnevio/WebAccess/TrusteeIcon.aspx" />
        <button id="SelectButton2" runat="server" type="button" onclick="trusteePickerSelect(this);">Select</button>
        <button id="CancelButton2" runat="server" type="button" onclick="trusteePickerClose(this);">Cancel</button>
    </Content>
</Obnevio:DialogEx>
<script type="text/javascript">
    function trusteePickerClose(button) {
        window[button.closest('[data-ca="dlg"]').id].close();
    }
    // The selected row becomes a filter on the trustee column: its name, and its type letter U, G or u.
    function trusteePickerSelect(button) {
        var tr = button.closest('[data-ca="dlg"]').querySelector('tr.SelectedRow');
        if (!tr) return;
        var row = JSON.parse(tr.getAttribute('data-row'));
        var trustee = { trusteeName: row.Name, trusteeFullName: row.DisplayName, trusteeType: row.type, trusteeTypeText: row.trusteeType };
        WebAuditReport.WS.ModifyTrusteeConstraints(reportGuid, 'add', 'trustee', 'LIKE_TRUSTEE', 0, [trustee], true,
            function () { trusteePickerClose(button); onUpdateGridClicked(); });
    }
</script>
