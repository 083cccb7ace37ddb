<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.TrusteePickerCtrl.TrusteePickerCtrl" %>
<div>
    <label id="LblSearch" runat="server">Search</label>
    <asp:TextBox ID="TextBoxSearch" runat="server" />
    <label id="LblSearchDomain" runat="server">Domain</label>
    <asp:DropDownList ID="DDSearchDomain" runat="server" />
    <asp:Button ID="BttnSearch" runat="server" Text="Search" />
</div>
<div>
    <asp:CheckBox ID="cbIncludeLFUsers" runat="server" Text="Repository users" Checked="true" />
    <asp:CheckBox ID="cbIncludeUsers" runat="server" Text="Directory users" Checked="true" />
    <asp:CheckBox ID="cbIncludeGroups" runat="server" Text="Directory groups" Checked="true" />
</div>
<ComponentArt:CallBack ID="userGridCallback" runat="server">
    <ComponentArt:Grid ID="userGrid" runat="server">
        <Levels>
            <ComponentArt:GridLevel>
                <Columns>
                    <ComponentArt:GridColumn DataField="DisplayName" HeadingText="Trustee" DataCellClientTemplateId="IconTemplate" />
                    <ComponentArt:GridColumn DataField="trusteeType" HeadingText="Type" />
                </Columns>
            </ComponentArt:GridLevel>
        </Levels>
    </ComponentArt:Grid>
</ComponentArt:CallBack>
<style type="text/css">#<%= userGridCallback.ClientID %> tr.SelectedRow { background: #C8D8F0; }</style>
<script type="text/javascript">
    // The search: text, domain, and "true"/"false" for repository users, directory users, directory groups.
    document.getElementById('<%= BttnSearch.ClientID %>').onclick = function () {
        window['<%= userGridCallback.ClientObjectId %>'].Callback(
            document.getElementById('<%= TextBoxSearch.ClientID %>').value,
            document.getElementById('<%= DDSearchDomain.ClientID %>').value,
            document.getElementById('<%= cbIncludeLFUsers.ClientID %>').checked ? 'true' : 'false',
            document.getElementById('<%= cbIncludeUsers.ClientID %>').checked ? 'true' : 'false',
            document.getElementById('<%= cbIncludeGroups.ClientID %>').checked ? 'true' : 'false');
        return false;
    };
    function <%= userGridCallback.ClientObjectId %>_beforeCallback(sender, args) {
        document.getElementById('<%= BttnSearch.ClientID %>').disabled = true;
    }
    function <%= userGridCallback.ClientObjectId %>_callbackComplete(sender, args) {
        document.getElementById('<%= BttnSearch.ClientID %>').disabled = false;
    }
    // A click on a result row selects it (one at a time).
    document.getElementById('<%= userGridCallback.ClientID %>').onclick = function (e) {
        var tr = e.target.closest('tr[data-row]');
        if (!tr) return;
        [].forEach.call(this.querySelectorAll('tr.SelectedRow'), function (r) { r.className = ''; });
        tr.className = 'SelectedRow';
    };
</script>
