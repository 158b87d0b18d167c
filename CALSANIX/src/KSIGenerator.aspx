<%@ Page Language="C#" Inherits="KSIGenerator" %>
<html><body><form id="form1" runat="server"></form></body></html>
