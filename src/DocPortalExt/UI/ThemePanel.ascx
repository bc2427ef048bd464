<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="ThemePanel.cs" Inherits="DocPortalExt.UI.ThemePanel" %>
<ext:Panel ID="pnlTheme" runat="server" Border="false" Layout="vbox" BodyPadding="5">
    <Items>
        <ext:Label ID="lblInstruction" runat="server" Text="<%$ Resources:ResourceMM, ThemeGraphics %>" />
        <ext:Image ID="imgHeader" runat="server" Height="40" Width="790" />
        <ext:Container runat="server" Layout="hbox" Width="800" Height="280">
            <Items>
                <ext:GridPanel ID="gridHeader" runat="server" Title="Intestazione" Flex="1" Height="280">
                    <Store>
                        <ext:Store ID="storeHeader" runat="server">
                            <Model><ext:Model runat="server"><Fields><ext:ModelField Name="Name" /><ext:ModelField Name="Description" /></Fields></ext:Model></Model>
                        </ext:Store>
                    </Store>
                    <ColumnModel><Columns><ext:Column runat="server" DataIndex="Description" Flex="1" /></Columns></ColumnModel>
                    <DirectEvents>
                        <SelectionChange OnEvent="OnGridHeaderSelectionChange">
                            <ExtraParams><ext:Parameter Name="Name" Value="selected.length ? selected[0].data.Name : ''" Mode="Raw" /></ExtraParams>
                        </SelectionChange>
                    </DirectEvents>
                </ext:GridPanel>
                <ext:GridPanel ID="gridInterface" runat="server" Title="Interfaccia" Flex="1" Height="280">
                    <Store>
                        <ext:Store ID="storeInterface" runat="server">
                            <Model><ext:Model runat="server"><Fields><ext:ModelField Name="Name" /><ext:ModelField Name="Description" /><ext:ModelField Name="Color" /></Fields></ext:Model></Model>
                        </ext:Store>
                    </Store>
                    <ColumnModel><Columns><ext:Column runat="server" DataIndex="Description" Flex="1"><Renderer Handler="return '&lt;span class=&quot;mm-theme-color&quot; style=&quot;background:' + record.data.Color + '&quot;&gt;&lt;/span&gt; ' + value;" /></ext:Column></Columns></ColumnModel>
                    <DirectEvents>
                        <SelectionChange OnEvent="OnGridInterfaceSelectionChange">
                            <ExtraParams>
                                <ext:Parameter Name="Name" Value="selected.length ? selected[0].data.Name : ''" Mode="Raw" />
                                <ext:Parameter Name="ThemeName" Value="DocPortal.Theme.selected(#{gridHeader})" Mode="Raw" />
                            </ExtraParams>
                        </SelectionChange>
                    </DirectEvents>
                </ext:GridPanel>
                <ext:GridPanel ID="gridSelection" runat="server" Title="Selezione" Flex="1" Height="280">
                    <Store>
                        <ext:Store ID="storeSelection" runat="server">
                            <Model><ext:Model runat="server"><Fields><ext:ModelField Name="Name" /><ext:ModelField Name="Description" /><ext:ModelField Name="Color" /></Fields></ext:Model></Model>
                        </ext:Store>
                    </Store>
                    <ColumnModel><Columns><ext:Column runat="server" DataIndex="Description" Flex="1"><Renderer Handler="return '&lt;span class=&quot;mm-theme-color&quot; style=&quot;background:' + record.data.Color + '&quot;&gt;&lt;/span&gt; ' + value;" /></ext:Column></Columns></ColumnModel>
                </ext:GridPanel>
            </Items>
        </ext:Container>
    </Items>
    <Buttons>
        <ext:Button ID="cmdThemeCancel" runat="server" Text="<%$ Resources:ResourceMM, NoString %>" Handler="this.up('window').close();" />
        <ext:Button ID="cmdThemeConfirm" runat="server" Text="OK">
            <DirectEvents>
                <Click OnEvent="OnConfirmThemeClick">
                    <EventMask ShowMask="true" />
                    <ExtraParams>
                        <ext:Parameter Name="BaseName" Value="DocPortal.Theme.selected(#{gridHeader})" Mode="Raw" />
                        <ext:Parameter Name="InterfaceName" Value="DocPortal.Theme.selected(#{gridInterface})" Mode="Raw" />
                        <ext:Parameter Name="SelectionName" Value="DocPortal.Theme.selected(#{gridSelection})" Mode="Raw" />
                    </ExtraParams>
                </Click>
            </DirectEvents>
        </ext:Button>
    </Buttons>
    <DirectEvents>
        <AfterRender OnEvent="OnControlAfterRender" />
    </DirectEvents>
</ext:Panel>
