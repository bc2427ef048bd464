<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="LogViewerGrid.ascx.cs" Inherits="DocPortalExt.UI.LogViewerGrid" %>
<mm:MMGrid ID="gridLog" runat="server" Border="false">
    <Store>
        <ext:Store ID="storeLog" runat="server" OnReadData="OnStoreLogReadData" PageSize="10" RemoteSort="true" RemoteFilter="true">
            <Model>
                <ext:Model runat="server" IDProperty="ID_LOG">
                    <Fields>
                        <ext:ModelField Name="ID_LOG" Type="Int" />
                        <ext:ModelField Name="DATA" Type="Date" />
                        <ext:ModelField Name="HOST" />
                        <ext:ModelField Name="UTENTE" />
                        <ext:ModelField Name="DESCRIZIONE" />
                        <ext:ModelField Name="SERIALE" />
                        <ext:ModelField Name="RECORD" Type="Int" />
                        <ext:ModelField Name="FILENAME" />
                    </Fields>
                </ext:Model>
            </Model>
        </ext:Store>
    </Store>
    <ColumnModel>
        <Columns>
            <ext:Column ID="colIdLog" runat="server" DataIndex="ID_LOG" Text="Id" Width="60" />
            <ext:DateColumn ID="colData" runat="server" DataIndex="DATA" Text="Data" Format="dd/MM/yyyy HH:mm:ss" Width="140" />
            <ext:Column ID="colHost" runat="server" DataIndex="HOST" Text="Host" />
            <ext:Column ID="colUtente" runat="server" DataIndex="UTENTE" Text="Utente" />
            <ext:Column ID="colDescrizione" runat="server" DataIndex="DESCRIZIONE" Text="Descrizione" Width="180" />
            <ext:Column ID="colSeriale" runat="server" DataIndex="SERIALE" Text="Seriale" />
            <ext:Column ID="colRecord" runat="server" DataIndex="RECORD" Text="Record" Width="70" />
            <ext:Column ID="colFileName" runat="server" DataIndex="FILENAME" Text="File" Width="140" />
        </Columns>
    </ColumnModel>
    <TopBar>
        <ext:Toolbar runat="server">
            <Items>
                <ext:SplitButton ID="cmdFilterLog" runat="server" Text="Filtro" Icon="Find" Handler="this.showMenu();">
                    <Menu>
                        <ext:Menu ID="menuLog" runat="server">
                            <Items>
                                <ext:FormPanel ID="pnlLogFilter" runat="server" Width="320" BodyPadding="5" Border="false" DefaultAnchor="100%">
                                    <Items>
                                        <ext:TextField ID="txtLogId" runat="server" FieldLabel="Id" />
                                        <ext:TextField ID="txtLogData" runat="server" FieldLabel="Data" />
                                        <ext:TextField ID="txtLogHost" runat="server" FieldLabel="Host" />
                                        <ext:TextField ID="txtLogUtente" runat="server" FieldLabel="Utente" />
                                        <ext:TextField ID="txtLogDescrizione" runat="server" FieldLabel="Descrizione" />
                                        <ext:TextField ID="txtLogSeriale" runat="server" FieldLabel="Seriale" />
                                        <ext:TextField ID="txtLogRecord" runat="server" FieldLabel="Record" />
                                        <ext:TextField ID="txtLogFileName" runat="server" FieldLabel="File" />
                                    </Items>
                                    <Buttons>
                                        <ext:Button ID="cmdLogClear" runat="server" Text="Annulla filtro" Handler="DocPortal.Windows.filter(#{gridLog}, #{pnlLogFilter}, true);" />
                                        <ext:Button ID="cmdLogConfirm" runat="server" Text="OK" Handler="DocPortal.Windows.filter(#{gridLog}, #{pnlLogFilter}, false);" />
                                    </Buttons>
                                </ext:FormPanel>
                            </Items>
                        </ext:Menu>
                    </Menu>
                </ext:SplitButton>
            </Items>
        </ext:Toolbar>
    </TopBar>
    <BottomBar>
        <ext:PagingToolbar runat="server" DisplayInfo="true">
            <Plugins>
                <mm:PageSizeChanger ID="pagerLogViewer" runat="server" />
            </Plugins>
        </ext:PagingToolbar>
    </BottomBar>
</mm:MMGrid>
