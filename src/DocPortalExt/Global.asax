<%@ Application Codebehind="Global.asax.cs" Inherits="DocPortalExt.Global" Language="C#" %>
