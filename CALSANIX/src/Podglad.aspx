<%@ Page Language="C#" Inherits="Podglad" %>
