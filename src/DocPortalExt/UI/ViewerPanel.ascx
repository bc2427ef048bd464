<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="ViewerPanel.ascx.cs" Inherits="DocPortalExt.UI.ViewerPanel" %>

<ext:Store ID="pageStore" runat="server" PageSize="1" />

<ext:Panel ID="pnlViewer" runat="server" Border="false">
    <Items>
        <ext:DrawComponent ID="draw" runat="server">
            <DirectEvents>
                <AfterRender OnEvent="OnAfterRender" />
            </DirectEvents>
        </ext:DrawComponent>
    </Items>
    <BottomBar>
        <ext:PagingToolbar ID="barViewer" runat="server" Hidden="true" HideRefresh="true" StoreID="pageStore">
            <Items>
                <ext:ToolbarSeparator runat="server" />
                <ext:Button ID="cmdZoomOut" runat="server" Icon="Magnifier" Text="-" Handler="DocPortal.Viewer.zoom(this, -1);" />
                <ext:ComboBox ID="cmbRatio" runat="server" Width="70" Editable="false" Value="1">
                    <Items>
                        <ext:ListItem Text="25%" Value="0.25" />
                        <ext:ListItem Text="50%" Value="0.5" />
                        <ext:ListItem Text="75%" Value="0.75" />
                        <ext:ListItem Text="100%" Value="1" />
                        <ext:ListItem Text="150%" Value="1.5" />
                        <ext:ListItem Text="200%" Value="2" />
                    </Items>
                    <Listeners>
                        <Select Handler="DocPortal.Viewer.zoom(item, 0);" />
                    </Listeners>
                </ext:ComboBox>
                <ext:Button ID="cmdZoomIn" runat="server" Icon="Magnifier" Text="+" Handler="DocPortal.Viewer.zoom(this, 1);" />
                <ext:ToolbarSeparator runat="server" />
                <ext:Button ID="cmdRotateAnticlockwise" runat="server" Icon="ArrowLeft" Handler="DocPortal.Viewer.rotate(this, -90);" />
                <ext:Button ID="cmdRotateClockwise" runat="server" Icon="ArrowRight" Handler="DocPortal.Viewer.rotate(this, 90);" />
            </Items>
            <Listeners>
                <BeforeRender Handler="DocPortal.Viewer.pages(item);" />
            </Listeners>
            <DirectEvents>
                <Change OnEvent="OnPageChanged">
                    <ExtraParams>
                        <ext:Parameter Name="page" Value="item.getStore().currentPage" Mode="Raw" />
                        <ext:Parameter Name="ratio" Value="DocPortal.Viewer.ratio(item)" Mode="Raw" />
                    </ExtraParams>
                </Change>
            </DirectEvents>
        </ext:PagingToolbar>
    </BottomBar>
</ext:Panel>
