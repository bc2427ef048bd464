<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="default.aspx.cs" Inherits="DocPortalExt.Default" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="frmMain" runat="server">
    </form>
</body>
</html>
