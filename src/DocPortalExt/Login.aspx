<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="Login.aspx.cs" Inherits="DocPortalExt.Login" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="X-UA-Compatible" content="IE=edge" />
    <title></title>
    <link rel="stylesheet" type="text/css" href="Content/css/site.css" />
    <link rel="stylesheet" type="text/css" href="Content/css/jquery.cookiebar.css" />
    <script type="text/javascript" src="Scripts/lib/node_modules/jquery/dist/jquery.min.js"></script>
    <script type="text/javascript" src="Scripts/jquery.cookiebar.js"></script>
    <script type="text/javascript">
        // Messaggio all'utente (cookie disabilitati...)
        function showMsg(title, msg) {
            Ext.Msg.show({ title: title, msg: msg, buttons: Ext.Msg.OK, icon: Ext.Msg.WARNING, closable: false });
        }
        // "Ricorda utente": valori conservati nel browser e riproposti all'accesso successivo
        function setValueStore(key, value) {
            try { window.localStorage.setItem('DocPortalExt.' + key, value); } catch (e) { }
        }
        function getValueStore(key) {
            try { return window.localStorage.getItem('DocPortalExt.' + key); } catch (e) { return null; }
        }
        function onLoginReady() {
            var user = getValueStore('user'), path = getValueStore('path');
            if (user) { App.txtUsername.setValue(user); App.chkRememberMe.setValue(true); }
            if (path && App.cmbDatabase.getStore().findExact('field1', path) >= 0) { App.cmbDatabase.setValue(path); }
            (user ? App.txtPassword : App.txtUsername).focus(false, 200);
            $.cookieBar({ message: App.cookieLawMsg.getValue() + '<br />', acceptText: App.cookieLawAgree.getValue(), fixed: true, bottom: true });
        }
    </script>
</head>
<body>
    <form id="frmLogin" runat="server">
        <mm:MMResourceManager ID="manager" runat="server" />
        <ext:Hidden ID="cookieLawMsg" runat="server" />
        <ext:Hidden ID="cookieLawAgree" runat="server" />
        <ext:Viewport ID="vp" runat="server" Layout="center" Cls="mm-login-viewport">
            <Items>
                <ext:Panel ID="loginCtl" runat="server" Width="420" Layout="anchor" Border="false" Cls="mm-login" Frame="true">
                    <Items>
                        <ext:Panel ID="pnlImageProgram" runat="server" Border="false" Height="70" BodyCls="mm-login-header" Layout="hbox">
                            <Items>
                                <ext:Image ID="imgLogoHeader" runat="server" ImageUrl="~/images/Title/TitleDocPortalWhite.png" AlternateText="DocPortal" Width="260" Height="50" Margin="10 0 0 15" />
                            </Items>
                        </ext:Panel>
                        <ext:Panel ID="pnlContent" runat="server" Border="false" Layout="anchor" BodyPadding="15" DefaultAnchor="100%">
                            <Items>
                                <ext:ComboBox ID="cmbDatabase" runat="server" FieldLabel="<%$ Resources:ResourceMM, LoginDatabase %>" Anchor="100%" Editable="false" QueryMode="local" TriggerAction="all" LabelWidth="90" />
                                <ext:TextField ID="txtUsername" runat="server" FieldLabel="<%$ Resources:ResourceMM, LoginUser %>" Anchor="100%" LabelWidth="90" AllowBlank="false" EnableKeyEvents="true">
                                    <Listeners>
                                        <SpecialKey Handler="if (e.getKey() == e.ENTER) { App.txtPassword.focus(); }" />
                                    </Listeners>
                                </ext:TextField>
                                <ext:TextField ID="txtPassword" runat="server" FieldLabel="<%$ Resources:ResourceMM, LoginPassword %>" Anchor="100%" LabelWidth="90" InputType="Password" EnableKeyEvents="true">
                                    <Listeners>
                                        <SpecialKey Handler="if (e.getKey() == e.ENTER) { App.cmdLogin.fireEvent('click', App.cmdLogin); }" />
                                    </Listeners>
                                </ext:TextField>
                                <ext:Checkbox ID="chkRememberMe" runat="server" BoxLabel="<%$ Resources:ResourceMM, LoginRememberMe %>" Margin="0 0 0 95" />
                                <ext:Button ID="cmdLogin" runat="server" Text="<%$ Resources:ResourceMM, LoginButton %>" Icon="Key" Anchor="" Margin="5 0 0 95" Width="120">
                                    <DirectEvents>
                                        <Click OnEvent="OnLoginClick">
                                            <EventMask ShowMask="true" />
                                        </Click>
                                    </DirectEvents>
                                </ext:Button>
                            </Items>
                        </ext:Panel>
                        <ext:Panel ID="pnlFooter" runat="server" Border="false" BodyPadding="10" Layout="hbox" BodyCls="mm-login-footer">
                            <Items>
                                <ext:Label ID="lblInstruction" runat="server" Text="<%$ Resources:ResourceMM, LoginInstruction %>" Flex="1" />
                                <ext:Image ID="pnlLogoTS" runat="server" ImageUrl="~/images/MasterPage/logo_solradex_black.png" AlternateText="Archivia" Height="30" />
                                <ext:Label ID="pnlLogoMM" runat="server" Text="ArchiMedia" Hidden="true" Cls="mm-logo-mm" />
                            </Items>
                        </ext:Panel>
                    </Items>
                    <Listeners>
                        <AfterRender Handler="onLoginReady();" Delay="100" />
                    </Listeners>
                </ext:Panel>
            </Items>
        </ext:Viewport>
    </form>
</body>
</html>
