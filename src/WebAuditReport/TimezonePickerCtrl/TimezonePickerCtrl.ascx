<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.TimezonePickerCtrl.TimezonePickerCtrl" %>
<% int mode = ((WebAuditReport.AuditPage)Page).param.TimezoneSettings.TimezoneDisplayMode; %>
<div id="<%= ClientID %>">
    <label><input type="radio" name="<%= ClientID %>" value="0" <%= mode == 1 || mode == 2 ? "" : "checked" %> /> UTC</label><br />
    <label><input type="radio" name="<%= ClientID %>" value="1" <%= mode == 1 ? "checked" : "" %> /> this browser's time zone</label><br />
    <label><input type="radio" name="<%= ClientID %>" value="2" <%= mode == 2 ? "checked" : "" %> /> the server's time zone</label>
</div>
<script type="text/javascript">
    // Sends the display mode checked in the element holding the picker (0 UTC, 1 browser, 2 server)
    // and this browser's offset in hours east of UTC, then calls done.
    function timezonePickerSend(holder, done) {
        var choice = holder.querySelector('input[type=radio]:checked').value;
        WebAuditReport.WS.SetBrowserTimezoneOffset(reportGuid, -new Date().getTimezoneOffset() / 60, function () {
            WebAuditReport.WS.SetSelectedTimeChoice(reportGuid, parseInt(choice, 10), done);
        });
    }
</script>
