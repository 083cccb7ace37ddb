<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ReportInfoDlg" %>
<input type="button" value="Save report..." onclick="<%= DialogReportInfo.ClientID %>.Show();" />
<Obnevio:DialogEx ID="DialogReportInfo" runat="server" Skin="Gray" Title="Save report" Width="360px">
    <Content>
        <h4>Save report</h4>
        Name <asp:TextBox ID="ReportName" runat="server" />
        <label><input type="checkbox" /> shared</label>
        <input type="button" value="Save" onclick="<%= ClientID %>.save();" />
        <input type="button" value="Cancel" onclick="<%= DialogReportInfo.ClientID %>.close();" />
    </Content>
</Obnevio:DialogEx>
<script type="text/javascript">
    // The dialog's client events (onShow, onClose) and its Save: WS.SaveReport stores this window's
    // report under the name, and answers false for an empty, illegal or taken name.
    var <%= ClientID %> = {
        box: function () { return document.getElementById('<%= ReportName.ClientID %>'); },
        onShow: function () { var box = this.box(); box.value = ''; box.focus(); },
        onClose: function () { this.box().blur(); },
        save: function () {
            var name = this.box().value, shared = document.getElementById('<%= DialogReportInfo.ClientID %>').querySelector('input[type=checkbox]').checked;
            if (!name.trim()) { alert('Please enter a report name.'); return; }
            WebAuditReport.WS.SaveReport(reportGuid, name, shared, function (saved) {
                alert(saved ? 'The report has been saved.' : 'The name is already being used, or it contains one of / \\ : * ? " < > |');
                if (saved) <%= DialogReportInfo.ClientID %>.close();
            }, function (error) { alert('Failed to save the report: ' + error.get_message()); });
        }
    };
</script>
