<%@ Page Language="C#" Inherits="PobierzPDF" %>
