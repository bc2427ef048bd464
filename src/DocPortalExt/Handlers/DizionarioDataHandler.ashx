<%@ WebHandler Language="C#" Class="DocPortalExt.Handlers.DizionarioDataHandler" %>
