<%@ WebHandler Language="C#" CodeBehind="DownloadHandler.cs" Class="DocPortalExt.Handlers.DownloadHandler" %>
