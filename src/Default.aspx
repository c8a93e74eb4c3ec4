<%@ Page Language="C#" AutoEventWireup="false" Inherits="HttpCompMgr._Default" %>
<html>
<head><title>HttpCompMgr</title></head>
<frameset cols="250,*">
  <frame name="nav" src="pgNavTree.aspx" />
  <frame name="panel" src="pgQuery.aspx" />
</frameset>
</html>
