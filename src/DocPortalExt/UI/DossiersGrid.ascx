<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="DossiersGrid.ascx.cs" Inherits="DocPortalExt.UI.DossiersGrid" %>
<mm:MMGrid ID="gridFascicoli" runat="server" Border="false">
    <Store>
        <ext:Store ID="storeFascioli" runat="server" OnReadData="OnGridReadData" PageSize="10" RemoteSort="true" RemoteFilter="true">
            <Parameters>
                <ext:Parameter Name="DossierKind" Value="DocPortal.Windows.dossier(#{gridFascicoli}).DossierKind" Mode="Raw" />
                <ext:Parameter Name="DossierSerial" Value="DocPortal.Windows.dossier(#{gridFascicoli}).DossierSerial" Mode="Raw" />
                <ext:Parameter Name="SysRecordFolder" Value="DocPortal.Windows.dossier(#{gridFascicoli}).SysRecordFolder" Mode="Raw" />
            </Parameters>
        </ext:Store>
    </Store>
    <TopBar>
        <ext:Toolbar runat="server">
            <Items>
                <ext:Button ID="cmdPrevFascicoli" runat="server" Text="Indietro" Icon="ArrowLeft" Handler="DocPortal.Windows.dossierBack(#{gridFascicoli});" />
                <ext:SplitButton ID="cmdFilterDossier" runat="server" Text="Filtro" Icon="Find" Handler="this.showMenu();">
                    <Menu>
                        <ext:Menu ID="menuDossier" runat="server">
                            <Items>
                                <mm:SchedaFormPanel ID="pnlFilterDossier" runat="server" Width="340" BodyPadding="5" Border="false" AutoScroll="true">
                                    <Buttons>
                                        <ext:Button ID="cmdClearFilter" runat="server" Text="Annulla filtro" Handler="DocPortal.Windows.filter(#{gridFascicoli}, #{pnlFilterDossier}, true);" />
                                        <ext:Button ID="cmdConfirmFilter" runat="server" Text="OK" Handler="DocPortal.Windows.filter(#{gridFascicoli}, #{pnlFilterDossier}, false);" />
                                    </Buttons>
                                </mm:SchedaFormPanel>
                            </Items>
                        </ext:Menu>
                    </Menu>
                </ext:SplitButton>
                <ext:Button ID="cmdLayoutDossier" runat="server" Text="Ripristina colonne" Icon="Table">
                    <DirectEvents>
                        <Click OnEvent="OnGridRestoreLayout" Success="#{gridFascicoli}.getStore().loadPage(1);">
                            <ExtraParams><ext:Parameter Name="DossierKind" Value="DocPortal.Windows.dossier(#{gridFascicoli}).DossierKind" Mode="Raw" /></ExtraParams>
                        </Click>
                    </DirectEvents>
                </ext:Button>
                <ext:ToolbarFill runat="server" />
                <ext:Button ID="cmdViewDossier" runat="server" Text="Visualizza" Icon="Zoom" Handler="DocPortal.Windows.dossierDocuments(#{gridFascicoli}, 'Archivio.Viewer');" />
                <ext:Button ID="cmdDownloadDossier" runat="server" Text="Scarica" Icon="Disk" Handler="DocPortal.Windows.dossierDocuments(#{gridFascicoli}, 'Archivio.Download');" />
            </Items>
        </ext:Toolbar>
    </TopBar>
    <BottomBar>
        <ext:PagingToolbar runat="server" DisplayInfo="true">
            <Plugins>
                <mm:PageSizeChanger ID="pagerDossiers" runat="server" />
            </Plugins>
        </ext:PagingToolbar>
    </BottomBar>
    <Listeners>
        <ItemDblClick Handler="DocPortal.Windows.dossierOpen(item, record);" />
    </Listeners>
    <DirectEvents>
        <ColumnResize OnEvent="OnGridColumnResize">
            <ExtraParams>
                <ext:Parameter Name="DossierKind" Value="DocPortal.Windows.dossier(item).DossierKind" Mode="Raw" />
                <ext:Parameter Name="FieldLabel" Value="column.dataIndex" Mode="Raw" />
                <ext:Parameter Name="Width" Value="width" Mode="Raw" />
            </ExtraParams>
        </ColumnResize>
    </DirectEvents>
</mm:MMGrid>
