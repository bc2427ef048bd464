<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="UserSettingsGrid.ascx.cs" Inherits="DocPortalExt.UI.UserSettingsGrid" %>
<ext:PropertyGrid ID="gridUserSettings" runat="server" Border="false">
    <Source>
        <ext:PropertyGridParameter Name="Language" DisplayName="Lingua / Language">
            <Editor>
                <ext:ComboBox runat="server" Editable="false" ForceSelection="true" QueryMode="local">
                    <Items>
                        <ext:ListItem Text="it" Value="it" />
                        <ext:ListItem Text="en" Value="en" />
                    </Items>
                </ext:ComboBox>
            </Editor>
        </ext:PropertyGridParameter>
        <ext:PropertyGridParameter Name="ViewPosition" DisplayName="Visualizzatore / Viewer">
            <Editor>
                <ext:ComboBox runat="server" Editable="false" ForceSelection="true" QueryMode="local">
                    <Items>
                        <ext:ListItem Text="TwoPanels" Value="TwoPanels" />
                        <ext:ListItem Text="ThreePanels" Value="ThreePanels" />
                    </Items>
                </ext:ComboBox>
            </Editor>
        </ext:PropertyGridParameter>
    </Source>
    <Buttons>
        <ext:Button ID="cmdUSettingsCancel" runat="server" Text="<%$ Resources:ResourceMM, NoString %>" Handler="this.up('window').close();" />
        <ext:Button ID="cmdUSettingsConfirm" runat="server" Text="OK">
            <DirectEvents>
                <Click OnEvent="OnConfirmClick" Success="window.location.reload();">
                    <EventMask ShowMask="true" />
                    <ExtraParams>
                        <ext:Parameter Name="Language" Value="#{gridUserSettings}.getSource().Language" Mode="Raw" />
                        <ext:Parameter Name="ViewPosition" Value="#{gridUserSettings}.getSource().ViewPosition" Mode="Raw" />
                    </ExtraParams>
                </Click>
            </DirectEvents>
        </ext:Button>
    </Buttons>
</ext:PropertyGrid>
