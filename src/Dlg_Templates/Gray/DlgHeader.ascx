<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dlg_Templates.Gray.DlgHeader" %>
<div style="width:#WIDTH#;background:#ccc"><b>#TITLE#</b> <a href="#" onclick="#DIALOG_ID#.close(); return false;">x</a></div>
