<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.CriteriaModify" %>
<%@ Register TagPrefix="wa" TagName="ColumnSelector" Src="~/WebAuditReport/ColumnSelectorCtrl.ascx" %>
<%@ Register TagPrefix="wa" TagName="CriteriaSelector" Src="~/WebAuditReport/CriteriaSelectorCtrl.ascx" %>
<%@ Register TagPrefix="wa" TagName="CriteriaOperandInput" Src="~/WebAuditReport/CriteriaOperandInputCtrl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Filters</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server">
            <Services><asp:ServiceReference Path="~/WebAuditReport/WS.asmx" /></Services>
        </asp:ScriptManager>
        <wa:ColumnSelector ID="columnSelectorCtrl1" runat="server" />
        <wa:CriteriaSelector ID="criteriaSelectorCtrl1" runat="server" />
        <wa:CriteriaOperandInput ID="criteriaOperandInputCtrl1" runat="server" />
        <input type="button" value="Add" onclick="addFilter();" />
        <div id="filters"></div>
        <script type="text/javascript">
        // Adds the filter of the three controls with the WS call of its column's type, lists the
        // report's filters (GetAllConstraints) each with a Remove button, and updates the report
        // grid when this page sits in the report page.
        var guid = '<%= ReportGuid %>', ws = WebAuditReport.WS, opId = '<%= criteriaOperandInputCtrl1.ClientID %>';
        var col = document.getElementById('<%= columnSelectorCtrl1.ClientID %>');
        var pred = document.getElementById('<%= criteriaSelectorCtrl1.ClientID %>');
        function colType(id) { for (var i = 0; i < col.options.length; i++) if (col.options[i].value == id) return col.options[i].getAttribute('data-type'); }
        function onColumn() {
            pred.selectedIndex = -1;
            for (var i = pred.options.length - 1; i >= 0; i--)
                if (!(pred.options[i].hidden = pred.options[i].getAttribute('data-col') != col.value)) pred.selectedIndex = i;
            document.getElementById(opId + '_dates').style.display = colType(col.value) == 'DATETIME' ? '' : 'none';
        }
        // "yyyy-mm-dd[ hh:mm]" in the display time zone, sent as that wall time in UTC
        function toDate(s) {
            var m = /^(\d+)-(\d+)-(\d+)(?: (\d+):(\d+))?$/.exec(s), d = new Date(Date.UTC(m[1], m[2] - 1, m[3], m[4] || 0, m[5] || 0));
            return { isDateValid: true, isTimeValid: !!m[4], date: new Date(Date.UTC(m[1], m[2] - 1, m[3])), time: d, datetime: d, timeString: '' };
        }
        function changed() { if (window.parent != window && parent.onUpdateGridClicked) parent.onUpdateGridClicked(); else list(); }
        function addFilter() {
            var v = document.getElementById(opId).value, id = new Date().getTime() % 1000000000, type = colType(col.value);
            if (type == 'DATETIME') {
                var range = document.getElementById(opId + '_range').value;
                ws.ModifyDateRangeConstraints(guid, 'add', col.value, pred.value, id, { rangeType: range,
                    startTimeObj: range == 'BYAGE' ? {} : toDate(v), endTimeObj: range == 'RANGE' ? toDate(document.getElementById(opId + '_end').value) : {},
                    ageInDays: range == 'BYAGE' ? parseInt(v, 10) : 0 }, changed);
            }
            else if (type == 'TRUSTEE')
                ws.ModifyTrusteeConstraintsByName(guid, 'add', col.value, pred.value, id, v, false, changed);
            else
                ws.ModifyConstraints(guid, 'add', col.value, pred.value, id, v, false, changed);
        }
        function removeFilter(f, id) {
            var type = colType(f.colId);
            if (type == 'DATETIME') ws.ModifyDateRangeConstraints(guid, 'remove', f.colId, f.predId, id, null, changed);
            else if (type == 'TRUSTEE') ws.ModifyTrusteeConstraints(guid, 'remove', f.colId, f.predId, id, [], false, changed);
            else ws.ModifyConstraints(guid, 'remove', f.colId, f.predId, id, null, false, changed);
        }
        function text(dro) {
            function t(o) { return o.isDateValid ? o.curValue.toISOString().slice(0, 16).replace('T', ' ') : ''; }
            return dro.rangeType == 'BYAGE' ? dro.ageInDays : dro.rangeType + ' ' + t(dro.startTimeObj) + ' ' + t(dro.endTimeObj);
        }
        function list() {
            ws.GetAllConstraints(guid, function (filters) {
                var out = document.getElementById('filters');
                out.innerHTML = '';
                filters.forEach(function (f) {
                    var dates = colType(f.colId) == 'DATETIME';
                    for (var i = 0; i < f.operands.length; i += dates ? 2 : 1) {
                        var div = document.createElement('div'), b = document.createElement('input');
                        div.textContent = f.colDisplayName + ' ' + f.predDisplayName + ' ' + (dates ? text(f.operands[i]) : f.operands[i].val) + ' ';
                        b.type = 'button';
                        b.value = 'Remove';
                        b.onclick = removeFilter.bind(null, f, dates ? f.operands[i + 1] : f.operands[i].id);
                        div.appendChild(b);
                        out.appendChild(div);
                    }
                });
            });
        }
        col.onchange = onColumn;
        onColumn();
        list();
        </script>
    </form>
</body>
</html>
