<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebAuditReport.ChartControl.ChartControl" %>
<div id="ControlPane" runat="server">
    X axis <asp:DropDownList ID="XAxisSelect" runat="server" />
    Series <asp:DropDownList ID="SeriesSelector" runat="server" />
    Time unit <asp:DropDownList ID="DateTimeUnitSelector" runat="server">
        <asp:ListItem>Hour</asp:ListItem><asp:ListItem Selected="True">Day</asp:ListItem><asp:ListItem>Week</asp:ListItem><asp:ListItem>Month</asp:ListItem><asp:ListItem>Year</asp:ListItem>
    </asp:DropDownList>
    Style <asp:DropDownList ID="StyleSelect" runat="server">
        <asp:ListItem>Cylinder</asp:ListItem><asp:ListItem>Line</asp:ListItem><asp:ListItem>Rectangle</asp:ListItem>
    </asp:DropDownList>
    <input type="button" value="Chart" onclick="refreshChart()" />
    <asp:HyperLink ID="chartHelpLink" runat="server" Target="_blank" Text="Help" />
</div>
<ComponentArt:CallBack ID="ChartRefreshCallback" runat="server">
    <ComponentArt:WebChart ID="WebChart1" runat="server" Visible="false" />
    <div id="NoResultMsg" runat="server">No events match the report.</div>
</ComponentArt:CallBack>
<script type="text/javascript">
// Draws the chart for the selected x column, series, time unit index and style index, and keeps
// them as the report's chart preferences.
function refreshChart() {
    var args = [document.getElementById('<%= XAxisSelect.ClientID %>').value,
        document.getElementById('<%= SeriesSelector.ClientID %>').value,
        String(document.getElementById('<%= DateTimeUnitSelector.ClientID %>').selectedIndex),
        String(document.getElementById('<%= StyleSelect.ClientID %>').selectedIndex)];
    WebAuditReport.WS.StoreChartPreferences(reportGuid, args);
    window['<%= ChartRefreshCallback.ClientObjectId %>'].Callback(args[0], args[1], args[2], args[3]);
}
</script>
