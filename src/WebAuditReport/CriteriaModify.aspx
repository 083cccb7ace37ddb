<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.CriteriaModify" %>
<%@ Register TagPrefix="wa" TagName="ColumnSelector" Src="~/WebAuditReport/ColumnSelectorCtrl.ascx" %>
<%@ Register TagPrefix="wa" TagName="CriteriaSelector" Src="~/WebAuditReport/CriteriaSelectorCtrl.ascx" %>
<%@ Register TagPrefix="wa" TagName="CriteriaOperandInput" Src="~/WebAuditReport/CriteriaOperandInputCtrl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Filters</title><link rel="stylesheet" href="report.css" /></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server">
            <Services><asp:ServiceReference Path="~/WebAuditReport/WS.asmx" /></Services>
        </asp:ScriptManager>
        <wa:ColumnSelector ID="columnSelectorCtrl1" runat="server" />
        <wa:CriteriaSelector ID="criteriaSelectorCtrl1" runat="server" />
        <wa:CriteriaOperandInput ID="criteriaOperandInputCtrl1" runat="server" />
        <input type="button" value="Add" onclick="addFilter();" />
        <ComponentArt:TreeView ID="filterTree" runat="server">
            <ClientTemplates>
                <ComponentArt:ClientTemplate ID="RemoveTemplate">## DataItem.get_text() ## <input type="button" value="Remove" onclick="removeFilter('## DataItem.get_parentNode().get_id() ##', '## DataItem.get_id() ##');" /></ComponentArt:ClientTemplate>
            </ClientTemplates>
        </ComponentArt:TreeView>
        <script type="text/javascript">
        // Adds the filter of the three controls with the WS call of its column's type (a date range
        // from the DateRangePickerCtrl, as "modify" of the range being edited), removes one from the
        // tree of filters, and updates the report grid when this page sits in the report page.
        var guid = '<%= ReportGuid %>', ws = WebAuditReport.WS, opId = '<%= criteriaOperandInputCtrl1.ClientID %>', editId = null;
        var col = document.getElementById('<%= columnSelectorCtrl1.ClientID %>');
        var pred = document.getElementById('<%= criteriaSelectorCtrl1.ClientID %>');
        var range = document.getElementById(opId + '_dateRange_OuterPanel');
        var kinds = { RadioRange: 'RANGE', RadioBeginning: 'BEGINNING', RadioEnding: 'ENDING', RadioAge: 'BYAGE' };
        function colType(id) { for (var i = 0; i < col.options.length; i++) if (col.options[i].value == id) return col.options[i].getAttribute('data-type'); }
        function onColumn() {
            pred.selectedIndex = -1;
            for (var i = pred.options.length - 1; i >= 0; i--)
                if (!(pred.options[i].hidden = pred.options[i].getAttribute('data-col') != col.value)) pred.selectedIndex = i;
            var dates = colType(col.value) == 'DATETIME';
            range.style.display = dates ? '' : 'none';
            document.getElementById(opId).style.display = dates ? 'none' : '';
        }
        function picker(n, part) { return range.querySelector('[id$=DateTimePick' + n + '_' + part + ']'); }
        // One end of the range from picker n: its date and its time box (hh:mm[:ss]), a wall time of
        // the display time zone sent as that wall time in UTC. An empty or invalid time leaves only
        // the date valid.
        function pickedTime(n) {
            var d = /^(\d+)-(\d+)-(\d+)$/.exec(picker(n, 'PickerCalendar').value), s = picker(n, 'TimePicker1').value;
            var t = /^(\d{1,2}):(\d{2})(?::(\d{2}))?$/.exec(s.trim());
            var o = { isDateValid: !!d, isTimeValid: !!t && t[1] < 24 && t[2] < 60 && (t[3] || 0) < 60, timeString: s, date: new Date(0), time: new Date(0), datetime: new Date(0) };
            if (o.isTimeValid) o.time = new Date(Date.UTC(1970, 0, 1, t[1], t[2], t[3] || 0));
            if (o.isDateValid) { o.date = new Date(Date.UTC(d[1], d[2] - 1, d[3])); o.datetime = new Date(o.date.getTime() + o.time.getTime()); }
            return o;
        }
        // The ClientDateRangeObj of the picker: an ENDING range goes in startTimeObj, since the
        // service takes the end of such a range from its start.
        function pickedRange() {
            var kind = kinds[range.querySelector('input[type=radio]:checked').value], end = pickedTime(2);
            return { rangeType: kind, startTimeObj: kind == 'ENDING' ? end : pickedTime(1), endTimeObj: end,
                ageInDays: parseInt(range.querySelector('[id$=AgeTextBox]').value, 10) || 0 };
        }
        function showTime(n, o) {
            var v = o.curValue.toISOString();
            picker(n, 'PickerCalendar').value = o.isDateValid ? v.slice(0, 10) : '';
            picker(n, 'TimePicker1').value = o.isTimeValid ? v.slice(11, 19) : '';
        }
        function changed() { if (window.parent != window && parent.onUpdateGridClicked) parent.onUpdateGridClicked(); else location.reload(); }
        function addFilter() {
            var v = document.getElementById(opId).value, id = new Date().getTime() % 1000000000, type = colType(col.value);
            if (type == 'DATETIME')
                ws.ModifyDateRangeConstraints(guid, editId == null ? 'add' : 'modify', col.value, pred.value, editId == null ? id : editId, pickedRange(), changed);
            else if (type == 'TRUSTEE')
                ws.ModifyTrusteeConstraintsByName(guid, 'add', col.value, pred.value, id, v, false, changed);
            else
                ws.ModifyConstraints(guid, 'add', col.value, pred.value, id, v, false, changed);
        }
        // parent: the criterion's node id "<column>|<predicate>"; id: the operand's.
        function removeFilter(parent, id) {
            var p = parent.split('|'), type = colType(p[0]);
            id = parseInt(id, 10);
            if (type == 'DATETIME') ws.ModifyDateRangeConstraints(guid, 'remove', p[0], p[1], id, null, changed);
            else if (type == 'TRUSTEE') ws.ModifyTrusteeConstraints(guid, 'remove', p[0], p[1], id, [], false, changed);
            else ws.ModifyConstraints(guid, 'remove', p[0], p[1], id, null, false, changed);
        }
        function OnDeleteDate(parent, id) { removeFilter(parent, id); }
        // Loads the range into the picker; the next Add sends it back as "modify" with its id.
        function OnEditDate(parent, id) {
            ws.GetAllConstraints(guid, function (filters) {
                filters.forEach(function (f) {
                    if (f.colId + '|' + f.predId != parent || f.operands[1] != id) return;
                    var dro = f.operands[0];
                    col.value = f.colId;
                    onColumn();
                    for (var k in kinds) if (kinds[k] == dro.rangeType) range.querySelector('input[value=' + k + ']').checked = true;
                    range.querySelector('[id$=AgeTextBox]').value = dro.ageInDays;
                    showTime(1, dro.startTimeObj);
                    showTime(2, dro.endTimeObj);
                    editId = parseInt(id, 10);
                });
            });
        }
        col.onchange = function () { editId = null; onColumn(); };
        onColumn();
        </script>
    </form>
</body>
</html>
