<%@ Page Language="C#" Inherits="PobierzSignedXML" %>
