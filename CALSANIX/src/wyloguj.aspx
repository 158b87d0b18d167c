<%@ Page Language="C#" Inherits="Wyloguj" %>
