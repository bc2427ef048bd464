<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="FontGrid.ascx.cs" Inherits="DocPortalExt.UI.FontGrid" %>
<ext:GridPanel ID="gridFont" runat="server" Border="false">
    <Store>
        <ext:Store ID="storeFont" runat="server">
            <Model><ext:Model runat="server"><Fields><ext:ModelField Name="Text" /><ext:ModelField Name="Size" Type="Int" /><ext:ModelField Name="Cls" /><ext:ModelField Name="WordCls" /></Fields></ext:Model></Model>
        </ext:Store>
    </Store>
    <ColumnModel><Columns><ext:Column runat="server" DataIndex="Text" Flex="1"><Renderer Handler="return '&lt;span class=&quot;' + record.data.WordCls + '&quot;&gt;' + value + '&lt;/span&gt;';" /></ext:Column></Columns></ColumnModel>
    <DirectEvents>
        <AfterRender OnEvent="OnGridFontAfterRender" />
        <SelectionChange OnEvent="OnGridFontSelectionChange" Success="window.location.reload();">
            <ExtraParams><ext:Parameter Name="FontSize" Value="selected.length ? selected[0].data.Size : 17" Mode="Raw" /></ExtraParams>
        </SelectionChange>
    </DirectEvents>
</ext:GridPanel>
