<%@ Page Language="C#" Inherits="CALSANIX.Default" %>
