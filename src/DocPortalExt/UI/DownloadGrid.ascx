<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="DownloadGrid.ascx.cs" Inherits="DocPortalExt.UI.DownloadGrid" %>

<mm:MMGrid ID="gridDownload" runat="server" Border="false" Height="280">
    <Store>
        <ext:Store ID="storeDownload" runat="server">
            <Model>
                <ext:Model runat="server">
                    <Fields>
                        <ext:ModelField Name="Name" />
                        <ext:ModelField Name="Size" />
                        <ext:ModelField Name="SysRecord" />
                        <ext:ModelField Name="SysSeriale" />
                        <ext:ModelField Name="Index" />
                    </Fields>
                </ext:Model>
            </Model>
        </ext:Store>
    </Store>
    <ColumnModel>
        <Columns>
            <ext:Column ID="colName" runat="server" DataIndex="Name" Text="File" Flex="1" />
            <ext:Column ID="colSize" runat="server" DataIndex="Size" Text="Byte" Width="110" Align="Right" />
        </Columns>
    </ColumnModel>
    <SelectionModel>
        <ext:CheckboxSelectionModel runat="server" Mode="Multi" />
    </SelectionModel>
    <Buttons>
        <ext:Button ID="cmdDownloadCancel" runat="server" Text="<%$ Resources:ResourceMM, CancelText %>" Handler="this.up('window').close();" />
        <ext:Button ID="cmdDownloadConfirm" runat="server" Text="<%$ Resources:ResourceMM, DownloadFiles %>" Handler="DocPortal.Documents.downloadSelected(this.up('grid'));" />
    </Buttons>
</mm:MMGrid>
