<%@ WebService Language="C#" Class="DocPortalExt.PublicWebMethods" %>
