<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.CriteriaOperandInputCtrl" %>
<input type="text" id="<%= ClientID %>" />
<span id="<%= ClientID %>_dates">
    <select id="<%= ClientID %>_range">
        <option value="RANGE">from .. to</option><option value="BEGINNING">from</option>
        <option value="ENDING">to</option><option value="BYAGE">last days</option>
    </select>
    <input type="text" id="<%= ClientID %>_end" /> (yyyy-mm-dd hh:mm)
</span>
