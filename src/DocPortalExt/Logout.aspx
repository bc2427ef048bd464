<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="Logout.aspx.cs" Inherits="DocPortalExt.Logout" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="X-UA-Compatible" content="IE=edge" />
    <title></title>
    <link rel="stylesheet" type="text/css" href="Content/css/site.css" />
    <link rel="stylesheet" type="text/css" href="Content/css/jquery.cookiebar.css" />
    <script type="text/javascript" src="Scripts/lib/node_modules/jquery/dist/jquery.min.js"></script>
    <script type="text/javascript" src="Scripts/jquery.cookiebar.js"></script>
</head>
<body>
    <form id="frmLogout" runat="server">
        <mm:MMResourceManager ID="manager" runat="server" />
        <ext:Hidden ID="cookieLawMsg" runat="server" />
        <ext:Hidden ID="cookieLawAgree" runat="server" />
        <ext:Viewport ID="vp" runat="server" Layout="center" Cls="mm-login-viewport">
            <Items>
                <ext:Panel ID="pnlCenter" runat="server" Width="420" Layout="vbox" Border="false" Cls="mm-login" Frame="true" BodyPadding="15">
                    <Items>
                        <ext:Image ID="imgLogoHeader" runat="server" ImageUrl="~/images/Title/TitleDocPortalBlack.png" AlternateText="DocPortal" Width="260" Height="50" Margin="0 0 15 0" />
                        <ext:Label ID="lblExecuted" runat="server" Cls="mm-logout-text" Margin="0 0 10 0" />
                        <ext:HyperLink ID="lnkLogin" runat="server" NavigateUrl="~/Login.aspx" Cls="mm-logout-link" />
                    </Items>
                    <Listeners>
                        <AfterRender Handler="$.cookieBar({ message: App.cookieLawMsg.getValue() + '<br />', acceptText: App.cookieLawAgree.getValue(), fixed: true, bottom: true });" Delay="100" />
                    </Listeners>
                </ext:Panel>
            </Items>
        </ext:Viewport>
    </form>
</body>
</html>
