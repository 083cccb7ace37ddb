<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ColumnSelection.ColumnSelectionDlg" %>
<Obnevio:DialogEx ID="ColumnDlg" runat="server" Skin="Gray" Title="Columns" Width="420px">
    <Content>
        <b><asp:Literal ID="Literal1" runat="server" Text="Columns" /></b>
        <iframe id="<%= ColumnDlg.ClientID %>_frame" style="width:100%;height:16em;border:0"></iframe>
        <input type="button" id="OKButton" runat="server" value="OK" />
        <input type="button" id="CancelButton" runat="server" value="Cancel" />
    </Content>
</Obnevio:DialogEx>
<script type="text/javascript">
// The Columns button opens this dialog on ColumnSelectionPage.aspx of this window; OK applies the
// page's column choice (ColumnSelection_Apply) and updates the grid, Cancel closes it.
function ShowColumnPicker() {
    document.getElementById('<%= ColumnDlg.ClientID %>_frame').src = 'ColumnSelection/ColumnSelectionPage.aspx?searchId=' + reportGuid;
    <%= ColumnDlg.ClientID %>.Show();
}
document.getElementById('<%= OKButton.ClientID %>').onclick = function () {
    document.getElementById('<%= ColumnDlg.ClientID %>_frame').contentWindow.ColumnSelection_Apply(function () { <%= ColumnDlg.ClientID %>.close(); onUpdateGridClicked(); });
};
document.getElementById('<%= CancelButton.ClientID %>').onclick = function () { <%= ColumnDlg.ClientID %>.close(); };
</script>
