<%@ Control Language="C#" %>
<div style="width:#WIDTH#;background:#ccc;text-align:right"><input type="button" value="Close" onclick="#DIALOG_ID#.close();" /></div>
