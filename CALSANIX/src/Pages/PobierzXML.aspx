<%@ Page Language="C#" Inherits="PobierzXML" %>
