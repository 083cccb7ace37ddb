<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dlg_Templates.Vista_blue.DlgFooter" %>
<div style="width:#WIDTH#;background:#4a7ebb;text-align:right"><input type="button" value="Close" onclick="#DIALOG_ID#.close();" /></div>
