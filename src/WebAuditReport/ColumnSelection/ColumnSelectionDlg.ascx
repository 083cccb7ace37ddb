<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ColumnSelection.ColumnSelectionDlg" %>
<%@ Register TagPrefix="wa" TagName="ColumnSelectionCtrl" Src="~/WebAuditReport/ColumnSelection/ColumnSelectionCtrl.ascx" %>
<ComponentArt:Dialog ID="ColumnDlg" runat="server">
    <Content>
        <b><asp:Literal ID="Literal1" runat="server" Text="Columns" /></b>
        <wa:ColumnSelectionCtrl ID="ColumnSelectionControl" runat="server" />
        <input type="button" id="OKButton" runat="server" value="OK" />
        <input type="button" id="CancelButton" runat="server" value="Cancel" />
    </Content>
</ComponentArt:Dialog>
<script type="text/javascript">
document.getElementById('<%= OKButton.ClientID %>').onclick = function () { ColumnSelection_Apply(onUpdateGridClicked); };
document.getElementById('<%= CancelButton.ClientID %>').onclick = function () { window['<%= ColumnDlg.ClientID %>'].close(); };
</script>
