<<<<<<< HEAD
<%@ WebService Language="C#" Class="DocPortalExt.PublicWebMethods" %>
=======
<%@ WebService Language="C#" CodeBehind="PublicWebMethods.cs" Class="DocPortalExt.PublicWebMethods" %>
>>>>>>> web
