<%@ WebHandler Language="C#" CodeBehind="DizionarioDataHandler.cs" Class="DocPortalExt.Handlers.DizionarioDataHandler" %>
