<<<<<<< HEAD
<%@ WebHandler Language="C#" Class="DocPortalExt.Handlers.ArchivioHandler" %>
=======
<%@ WebHandler Language="C#" CodeBehind="ArchivioHandler.cs" Class="DocPortalExt.Handlers.ArchivioHandler" %>
>>>>>>> web
