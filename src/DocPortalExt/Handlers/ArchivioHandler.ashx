<%@ WebHandler Language="C#" Class="DocPortalExt.Handlers.ArchivioHandler" %>
