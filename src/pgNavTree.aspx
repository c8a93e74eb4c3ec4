<%@ Page Language="C#" AutoEventWireup="false" Inherits="HttpCompMgr.pgNavTree" %>
<html>
<body>
<form method="get" action="pgNavTree.aspx">
  Server<br /><input name="server" value="<%: m_Server %>" /><br />
  User<br /><input name="user" value="<%: m_User %>" /><br />
  Password<br /><input type="password" name="password" value="<%: m_Password %>" /><br />
  <input type="submit" value="Connect" />
</form>
<ul>
  <li><a href="pgQuery.aspx?panel=Services" target="panel">Services</a></li>
  <li><a href="pgQuery.aspx?panel=Environment" target="panel">Environment</a></li>
</ul>
</body>
</html>
