<%@ Page Language="C#" Inherits="PobierzCSV" %>
