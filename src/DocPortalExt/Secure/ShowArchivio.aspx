<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ShowArchivio.aspx.cs" Inherits="DocPortalExt.Secure.ShowArchivio" MasterPageFile="~/MasterPage/WithoutEnvironment.Master" %>

<asp:Content ID="cntCenter" ContentPlaceHolderID="content" runat="server">
    <ext:Panel ID="pnlCenter" runat="server" Border="false" Layout="fit" Height="600">
        <DirectEvents>
            <AfterRender OnEvent="OnAfterRender" />
        </DirectEvents>
        <MessageBusDirectEvents>
            <ext:MessageBusDirectEvent Name="Archivio.Open" OnEvent="OnOpenArchiveMessageBus">
                <ExtraParams>
                    <ext:Parameter Name="SYS_SERIALE" Value="data.SYS_SERIALE" Mode="Raw" />
                    <ext:Parameter Name="SYS_RECORD" Value="data.SYS_RECORD" Mode="Raw" />
                </ExtraParams>
            </ext:MessageBusDirectEvent>
            <ext:MessageBusDirectEvent Name="Archivio.Viewer" OnEvent="OnViewerMessageBus">
                <ExtraParams><ext:Parameter Name="DocumentsData" Value="Ext.encode(data.DocumentsData)" Mode="Raw" /></ExtraParams>
            </ext:MessageBusDirectEvent>
            <ext:MessageBusDirectEvent Name="Archivio.Download" OnEvent="OnDownloadMessageBus">
                <ExtraParams><ext:Parameter Name="DocumentsData" Value="Ext.encode(data.DocumentsData)" Mode="Raw" /></ExtraParams>
            </ext:MessageBusDirectEvent>
        </MessageBusDirectEvents>
    </ext:Panel>
</asp:Content>
