<%@ Page Language="C#" AutoEventWireup="false" Inherits="HttpCompMgr.pgQuery" %>
<html>
<body>
<% if (m_ErrorMsg != null) { %><p class="error"><%: m_ErrorMsg %></p><% } %>
<% WriteHTML(); %>
</body>
</html>
