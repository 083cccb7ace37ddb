<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.DateTimePickerCtrl" %>
<span id="<%= ClientID %>_outerdiv">
    <%= Server.HtmlEncode(DateLabel) %> <ComponentArt:Calendar ID="PickerCalendar" runat="server" />
    <%= Server.HtmlEncode(TimeLabel) %> <asp:TextBox ID="TimePicker1" runat="server" Columns="8" />
</span>
<ajaxToolkit:MaskedEditExtender ID="MaskedTimePicker1" runat="server" TargetControlID="TimePicker1" Mask="99:99:99" MaskType="Time" />
<ajaxToolkit:MaskedEditValidator ID="TimePicker1Validator" runat="server" ControlExtender="MaskedTimePicker1" ControlToValidate="TimePicker1" InvalidValueMessage="hh:mm:ss" />
<span style="display:none"><ComponentArt:Calendar ID="DisplayCalendar" runat="server" /></span>
<script type="text/javascript">
    // The pop-up calendar's choice becomes the picker's date.
    function <%= ClientID %>_OnDateChange(sender, e) {
        document.getElementById('<%= PickerCalendar.ClientID %>').value = sender.value;
    }
</script>
