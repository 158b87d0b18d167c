<%@ Page Language="C#" Inherits="DownloadManager" %>
