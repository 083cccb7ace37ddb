<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ColumnSelection.ColumnSelectionCtrl" %>
<table>
    <tr><td>Shown columns</td><td>Hidden columns</td></tr>
    <tr>
        <td><select id="VisibleColumns" runat="server" multiple="true" size="12" /></td>
        <td><select id="HiddenColumns" runat="server" multiple="true" size="12" /></td>
    </tr>
</table>
<script type="text/javascript">
// A double click moves the chosen columns to the other list; ColumnSelection_Apply stores both
// lists (the shown ones in their order) with WS.SetColumnAppearances, then calls done.
(function () {
    var shown = document.getElementById('<%= VisibleColumns.ClientID %>');
    var hidden = document.getElementById('<%= HiddenColumns.ClientID %>');
    function move(from, to) { while (from.selectedIndex >= 0) to.appendChild(from.options[from.selectedIndex]); }
    function ids(list) { var a = []; for (var i = 0; i < list.options.length; i++) a.push(list.options[i].value); return a.join('|'); }
    shown.ondblclick = function () { move(shown, hidden); };
    hidden.ondblclick = function () { move(hidden, shown); };
    // done may come from the page framing this one; the service proxy takes only a function of
    // this window as its callback.
    window.ColumnSelection_Apply = function (done) {
        WebAuditReport.WS.SetColumnAppearances('<%= ((WebAuditReport.AuditPage)Page).ReportGuid %>', ids(shown), ids(hidden), function () { done(); });
    };
})();
</script>
