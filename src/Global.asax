<%@ Application Language="C#" Inherits="HttpCompMgr.Global" %>
