<%@ Page Language="C#" Inherits="CALSANIX.Pages.KSIPomoc" %>
<html><body><form id="form1" runat="server"></form></body></html>
