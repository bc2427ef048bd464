<%@ WebService Language="C#" CodeBehind="DocFinderWebService.asmx.cs" Class="DocPortalExt.DocFinderWebService" %>
