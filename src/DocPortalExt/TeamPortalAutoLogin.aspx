<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="TeamPortalAutoLogin.aspx.cs" Inherits="DocPortalExt.TeamPortalAutoLogin" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocPortal - TeamPortal</title>
    <link rel="stylesheet" type="text/css" href="~/Content/css/site.css" />
</head>
<body>
    <form id="frmAutoLogin" runat="server">
        <asp:Label ID="lblTitle" runat="server" Text="DocPortal: accesso da TeamPortal" Font-Bold="true" /><br />
        <asp:TextBox ID="lblResponse" runat="server" ReadOnly="true" BorderStyle="None" Width="600" />
    </form>
</body>
</html>
