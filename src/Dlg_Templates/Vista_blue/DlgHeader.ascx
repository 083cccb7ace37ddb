<%@ Control Language="C#" %>
<div style="width:#WIDTH#;background:#4a7ebb;color:#fff"><b>#TITLE#</b> <a href="#" style="color:#fff" onclick="#DIALOG_ID#.close(); return false;">x</a></div>
