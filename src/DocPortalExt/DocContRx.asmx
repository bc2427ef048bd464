<%@ WebService Language="C#" CodeBehind="DocContRx.cs" Class="DocPortalExt.DocContRx" %>
