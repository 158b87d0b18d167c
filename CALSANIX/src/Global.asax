<%@ Application Inherits="CALSANIX.Global" Language="C#" %>
