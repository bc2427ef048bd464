<%@ WebHandler Language="C#" CodeBehind="UploadFileHandler.cs" Class="DocPortalExt.Handlers.UploadFileHandler" %>
