<%@ Control Language="C#" Inherits="ContextSensitiveHelp.Pages.UserControls.HelpControl" %>
<div id="csh_Container" runat="server" visible="false" class="help">
  <h4 id="csh_Title" runat="server">Pomoc</h4>
  <div id="csh_Description" runat="server"></div>
  <table id="HelpTextTable" runat="server"><tr><td id="csh_Content" runat="server"></td></tr></table>
</div>
