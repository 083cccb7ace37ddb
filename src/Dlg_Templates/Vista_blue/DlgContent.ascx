<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dlg_Templates.Vista_blue.DlgContent" %>
<div id="#DIALOG_ID#_content" style="width:#WIDTH#;min-height:3em;background:#e8f0fa"></div>
