<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="ArchivioMediaGrid.ascx.cs" Inherits="DocPortalExt.UI.ArchivioMediaGrid" %>
<ext:GridPanel ID="gridArchivioMedia" runat="server" Border="false" Layout="fit" ForceFit="true">
    <Store>
        <ext:Store ID="storeArchivioMedia" runat="server" OnReadData="OnStoreReadData">
            <Model>
                <ext:Model runat="server" IDProperty="SYS_SERIALE">
                    <Fields>
                        <ext:ModelField Name="SYS_SERIALE" />
                        <ext:ModelField Name="ARCHIVIO" />
                        <ext:ModelField Name="ANNO" Type="Int" />
                        <ext:ModelField Name="TITOLARE_CF" />
                        <ext:ModelField Name="TITOLARE_DENOMINAZIONE" />
                        <ext:ModelField Name="TITOLARE_PIVA" />
                        <ext:ModelField Name="FIRMATARI" />
                        <ext:ModelField Name="VERIFICATO" Type="Boolean" />
                    </Fields>
                </ext:Model>
            </Model>
        </ext:Store>
    </Store>
    <ColumnModel>
        <Columns>
            <ext:Column runat="server" DataIndex="SYS_SERIALE" Text="Seriale" />
            <ext:Column runat="server" DataIndex="ARCHIVIO" Text="Archivio" />
            <ext:Column runat="server" DataIndex="ANNO" Text="Anno" />
            <ext:Column runat="server" DataIndex="TITOLARE_DENOMINAZIONE" Text="Titolare" />
            <ext:Column runat="server" DataIndex="TITOLARE_CF" Text="Codice fiscale" />
            <ext:Column runat="server" DataIndex="TITOLARE_PIVA" Text="Partita IVA" />
            <ext:Column runat="server" DataIndex="FIRMATARI" Text="Responsabili CNIPA" />
            <ext:Column runat="server" DataIndex="VERIFICATO" Text="Verificato" />
        </Columns>
    </ColumnModel>
    <SelectionModel>
        <ext:RowSelectionModel runat="server" Mode="Single" />
    </SelectionModel>
    <DirectEvents>
        <ItemClick OnEvent="OnGridSelect">
            <ExtraParams>
                <ext:Parameter Name="Serial" Value="record.data.SYS_SERIALE" Mode="Raw" />
                <ext:Parameter Name="Name" Value="record.data.ARCHIVIO" Mode="Raw" />
            </ExtraParams>
        </ItemClick>
    </DirectEvents>
</ext:GridPanel>
