<%@ WebHandler Language="C#" CodeBehind="ArchivioHandler.cs" Class="DocPortalExt.Handlers.ArchivioHandler" %>
