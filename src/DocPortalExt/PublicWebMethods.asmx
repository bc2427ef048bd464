<%@ WebService Language="C#" CodeBehind="PublicWebMethods.cs" Class="DocPortalExt.PublicWebMethods" %>
