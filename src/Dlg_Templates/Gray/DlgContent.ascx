<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dlg_Templates.Gray.DlgContent" %>
<div id="#DIALOG_ID#_content" style="width:#WIDTH#;min-height:3em;background:#eee"></div>
