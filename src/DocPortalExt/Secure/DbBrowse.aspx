<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="DbBrowse.aspx.cs" Inherits="DocPortalExt.Secure.DbBrowse" MasterPageFile="~/MasterPage/Default.Master" %>

<asp:Content ID="cntContent" ContentPlaceHolderID="content" runat="server">
    <ext:Hidden ID="hdnIsAdmin" runat="server" />
    <ext:Panel ID="pnlBrowse" runat="server" Layout="border" Border="false">
        <Items>
            <ext:Panel ID="pnlTreeView" runat="server" Region="West" Width="280" Split="true" Collapsible="true" Layout="fit" Title="<%$ Resources:ResourceMM, AreasText %>">
                <TopBar>
                    <ext:Toolbar runat="server">
                        <Items>
                            <ext:ComboBox ID="cmbSearch" runat="server" Flex="1" EmptyText="<%$ Resources:ResourceMM, ArchiveSearch %>" DisplayField="Name" ValueField="ID"
                                QueryMode="local" AnyMatch="true" MinChars="1" TriggerAction="all" EnableKeyEvents="true" HideTrigger="true">
                                <Store>
                                    <ext:Store ID="storeAutoComplete" runat="server">
                                        <Model>
                                            <ext:Model runat="server" IDProperty="ID">
                                                <Fields>
                                                    <ext:ModelField Name="ID" />
                                                    <ext:ModelField Name="Name" />
                                                </Fields>
                                            </ext:Model>
                                        </Model>
                                    </ext:Store>
                                </Store>
                                <DirectEvents>
                                    <Select OnEvent="OnSearchArchiveSelect">
                                        <ExtraParams><ext:Parameter Name="Serial" Value="item.getValue()" Mode="Raw" /></ExtraParams>
                                    </Select>
                                </DirectEvents>
                                <Listeners>
                                    <SpecialKey Handler="if (e.getKey() == e.ENTER) { #{cmdSearchArchive}.fireEvent('click', #{cmdSearchArchive}); }" />
                                </Listeners>
                            </ext:ComboBox>
                            <ext:Button ID="cmdSearchArchive" runat="server" Icon="Magnifier">
                                <DirectEvents>
                                    <Click OnEvent="OnSearchArchiveClick">
                                        <ExtraParams><ext:Parameter Name="Prefix" Value="#{cmbSearch}.getRawValue()" Mode="Raw" /></ExtraParams>
                                    </Click>
                                </DirectEvents>
                            </ext:Button>
                            <ext:Button ID="cmdTools" runat="server" Icon="Cog">
                                <Menu>
                                    <ext:Menu ID="treeMenu" runat="server">
                                        <Items>
                                            <ext:MenuItem runat="server" Text="<%$ Resources:ResourceMM, DossiersText %>" Handler="Ext.net.Bus.publish('App.Window', { WindowType: 'Dossier' });" />
                                            <ext:MenuItem runat="server" Text="<%$ Resources:ResourceMM, ListMediaArchive %>" Handler="Ext.net.Bus.publish('App.Window', { WindowType: 'ArchivioMedia' });" />
                                            <ext:MenuItem runat="server" Text="<%$ Resources:ResourceMM, UserSettings %>" Handler="Ext.net.Bus.publish('App.Window', { WindowType: 'UserSettings' });" />
                                        </Items>
                                    </ext:Menu>
                                </Menu>
                            </ext:Button>
                        </Items>
                    </ext:Toolbar>
                </TopBar>
                <Items>
                    <ext:TabPanel ID="tabArchive" runat="server" Border="false">
                        <Items>
                            <mm:DbElencoTreeControlWeb ID="treeArchivi" runat="server" Title="<%$ Resources:ResourceMM, AreasText %>" Border="false">
                                <DirectEvents>
                                    <AfterRender OnEvent="OnTreeAfterRender" />
                                    <ItemDblClick OnEvent="OnItemClick" Before="return record.get('isArchivio');">
                                        <ExtraParams><ext:Parameter Name="SYS_SERIALE" Value="record.getId()" Mode="Raw" /></ExtraParams>
                                    </ItemDblClick>
                                </DirectEvents>
                            </mm:DbElencoTreeControlWeb>
                            <mm:DbElencoControlWeb ID="gridElenco" runat="server" Title="<%$ Resources:ResourceMM, ArchiveText %>" Border="false">
                                <DirectEvents>
                                    <ItemClick OnEvent="OnElencoClick">
                                        <ExtraParams><ext:Parameter Name="Serial" Value="record.get('Serial')" Mode="Raw" /></ExtraParams>
                                    </ItemClick>
                                    <ItemDblClick OnEvent="OnItemClick">
                                        <ExtraParams><ext:Parameter Name="SYS_SERIALE" Value="record.get('Serial')" Mode="Raw" /></ExtraParams>
                                    </ItemDblClick>
                                </DirectEvents>
                            </mm:DbElencoControlWeb>
                        </Items>
                    </ext:TabPanel>
                </Items>
            </ext:Panel>
            <ext:Panel ID="pnlCenter" runat="server" Region="Center" Border="false" BodyCls="mm-desktop" />
            <ext:Panel ID="pnlEast" runat="server" Region="East" Width="420" Split="true" Collapsible="true" Title="<%$ Resources:ResourceMM, EventsText %>" />
        </Items>
        <MessageBusDirectEvents>
            <ext:MessageBusDirectEvent Name="App.Window" OnEvent="OnWindow">
                <ExtraParams><ext:Parameter Name="WindowType" Value="data.WindowType" Mode="Raw" /></ExtraParams>
            </ext:MessageBusDirectEvent>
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
