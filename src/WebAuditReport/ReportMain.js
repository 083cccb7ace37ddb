// The functions the report grid's pager and templates call.
function postReport(evt) {
    document.getElementById(postBackEventId).value = evt;
    document.forms[0].submit();
}
function onUpdateGridClicked() { postReport('Refresh'); }
function onPerformDownload() { postReport('Download'); }
function ShowPrintableView() { window.open('PrintableReport.aspx?searchId=' + reportGuid, '_blank'); }
function HTMLEncode(text) {
    var div = document.createElement('div');
    div.textContent = text == null ? '' : text;
    return div.innerHTML;
}
// The pager's row box: Enter leaves it, which moves to the page holding that row.
function pager_index_keyup_init() {
    var box = document.getElementById('rptctrl_pager_index');
    box.onkeyup = function (e) { if (e.keyCode == 13) box.blur(); };
}
function changePage(pageSize, recordCount) {
    var row = parseInt(document.getElementById('rptctrl_pager_index').value, 10);
    if (isNaN(row) || pageSize <= 0) return;
    row = Math.max(1, Math.min(row, recordCount));
    window[document.querySelector('[data-ca="grid"]').id].Page(Math.floor((row - 1) / pageSize));
}
