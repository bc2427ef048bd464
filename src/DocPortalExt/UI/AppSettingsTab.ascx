<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="AppSettingsTab.ascx.cs" Inherits="DocPortalExt.UI.AppSettingsTab" %>

<mm:MMWindow ID="wndAddNewPath" runat="server" Title="<%$ Resources:ResourceMM, DbPaths %>" Width="460" Height="190" Modal="true" Hidden="true" CloseAction="Hide" Layout="fit">
    <Items>
        <ext:FormPanel ID="pnlNewPath" runat="server" Border="false" BodyPadding="10" DefaultAnchor="100%">
            <Items>
                <ext:TextField ID="txtNewPath" runat="server" FieldLabel="<%$ Resources:ResourceMM, PathText %>" AllowBlank="false" />
                <ext:TextField ID="txtNewKey" runat="server" FieldLabel="<%$ Resources:ResourceMM, KeyText %>" />
                <ext:TextField ID="txtNewAlias" runat="server" FieldLabel="<%$ Resources:ResourceMM, AliasText %>" />
            </Items>
            <Buttons>
                <ext:Button ID="cmdNewPathCancel" runat="server" Text="<%$ Resources:ResourceMM, CancelText %>" Icon="Cancel" Handler="#{wndAddNewPath}.hide();" />
                <ext:Button ID="cmdNewPathSave" runat="server" Text="<%$ Resources:ResourceMM, SaveText %>" Icon="Disk">
                    <DirectEvents>
                        <Click OnEvent="OnPathAddClick" Success="#{wndAddNewPath}.hide();">
                            <EventMask ShowMask="true" />
                            <ExtraParams>
                                <ext:Parameter Name="Path" Value="#{txtNewPath}.getValue()" Mode="Raw" />
                                <ext:Parameter Name="Key" Value="#{txtNewKey}.getValue()" Mode="Raw" />
                                <ext:Parameter Name="Alias" Value="#{txtNewAlias}.getValue()" Mode="Raw" />
                            </ExtraParams>
                        </Click>
                    </DirectEvents>
                </ext:Button>
            </Buttons>
        </ext:FormPanel>
    </Items>
</mm:MMWindow>

<mm:MMWindow ID="wndActivation" runat="server" Title="<%$ Resources:ResourceMM, ActivationText %>" Width="460" Height="160" Modal="true" Hidden="true" CloseAction="Hide" Layout="fit">
    <Items>
        <ext:FormPanel ID="pnlActivation" runat="server" Border="false" BodyPadding="10" DefaultAnchor="100%">
            <Items>
                <ext:TextField ID="txtActivationRequestCode" runat="server" FieldLabel="<%$ Resources:ResourceMM, RequestCodeText %>" ReadOnly="true" />
                <ext:TextField ID="txtActivationKey" runat="server" FieldLabel="<%$ Resources:ResourceMM, KeyText %>" />
            </Items>
            <Buttons>
                <ext:Button ID="cmdActiveCancel" runat="server" Text="<%$ Resources:ResourceMM, CancelText %>" Icon="Cancel" Handler="#{wndActivation}.hide();" />
                <ext:Button ID="cmdActiveConfirm" runat="server" Text="<%$ Resources:ResourceMM, ActivateText %>" Icon="Accept">
                    <DirectEvents>
                        <Click OnEvent="OnPathActivevateClick" Success="#{wndActivation}.hide();">
                            <EventMask ShowMask="true" />
                            <ExtraParams>
                                <ext:Parameter Name="Path" Value="#{txtDbPath}.getValue()" Mode="Raw" />
                                <ext:Parameter Name="Key" Value="#{txtActivationKey}.getValue()" Mode="Raw" />
                            </ExtraParams>
                        </Click>
                    </DirectEvents>
                </ext:Button>
            </Buttons>
        </ext:FormPanel>
    </Items>
</mm:MMWindow>

<mm:MMWindow ID="wndAlias" runat="server" Title="<%$ Resources:ResourceMM, AliasText %>" Width="400" Height="130" Modal="true" Hidden="true" CloseAction="Hide" Layout="fit">
    <Items>
        <ext:FormPanel ID="pnlChangeAlias" runat="server" Border="false" BodyPadding="10" DefaultAnchor="100%">
            <Items>
                <ext:TextField ID="txtChangeAlias" runat="server" FieldLabel="<%$ Resources:ResourceMM, AliasText %>" />
            </Items>
            <Buttons>
                <ext:Button ID="cmdAliasCancel" runat="server" Text="<%$ Resources:ResourceMM, CancelText %>" Icon="Cancel" Handler="#{wndAlias}.hide();" />
                <ext:Button ID="cmdAliasConfirm" runat="server" Text="<%$ Resources:ResourceMM, SaveText %>" Icon="Disk">
                    <DirectEvents>
                        <Click OnEvent="OnConfirmAliasClick" Success="#{wndAlias}.hide();">
                            <ExtraParams>
                                <ext:Parameter Name="Path" Value="#{txtDbPath}.getValue()" Mode="Raw" />
                                <ext:Parameter Name="Alias" Value="#{txtChangeAlias}.getValue()" Mode="Raw" />
                            </ExtraParams>
                        </Click>
                    </DirectEvents>
                </ext:Button>
            </Buttons>
        </ext:FormPanel>
    </Items>
</mm:MMWindow>

<ext:TabPanel ID="pnlTabSettings" runat="server" Border="false">
    <Items>
        <ext:FormPanel ID="pnlSettingsPath" runat="server" Title="<%$ Resources:ResourceMM, DbPaths %>" Layout="hbox" BodyPadding="8">
            <Items>
                <ext:MultiSelect ID="lstPath" runat="server" Width="230" Height="220">
                    <DirectEvents>
                        <Change OnEvent="OnPathChange">
                            <ExtraParams><ext:Parameter Name="Path" Value="(item.getValue() || [])[0] || ''" Mode="Raw" /></ExtraParams>
                        </Change>
                    </DirectEvents>
                </ext:MultiSelect>
                <ext:Container runat="server" Flex="1" Layout="anchor" DefaultAnchor="100%" Margin="0 0 0 10">
                    <Items>
                        <ext:TextField ID="txtDbDescription" runat="server" FieldLabel="<%$ Resources:ResourceMM, DescriptionText %>" ReadOnly="true" LabelWidth="80" />
                        <ext:TextField ID="txtDbPath" runat="server" FieldLabel="<%$ Resources:ResourceMM, PathText %>" ReadOnly="true" LabelWidth="80" />
                        <ext:TextField ID="txtDbSerial" runat="server" FieldLabel="<%$ Resources:ResourceMM, SerialText %>" ReadOnly="true" LabelWidth="80" />
                        <ext:TextField ID="txtDbAlias" runat="server" FieldLabel="<%$ Resources:ResourceMM, AliasText %>" ReadOnly="true" LabelWidth="80" />
                        <ext:TextField ID="txtDbActivation" runat="server" FieldLabel="<%$ Resources:ResourceMM, ActivationText %>" ReadOnly="true" LabelWidth="80" />
                        <ext:Container runat="server" Layout="hbox" Margin="5 0 0 85">
                            <Items>
                                <ext:Button ID="cmdDbAdd" runat="server" Text="<%$ Resources:ResourceMM, AddText %>" Icon="Add" Handler="#{pnlNewPath}.getForm().reset(); #{wndAddNewPath}.show();" />
                                <ext:Button ID="cmdDbAlias" runat="server" Text="<%$ Resources:ResourceMM, AliasText %>" Disabled="true" Margin="0 0 0 5" Handler="#{txtChangeAlias}.setValue(#{txtDbAlias}.getValue()); #{wndAlias}.show();" />
                                <ext:Button ID="cmdDbActivation" runat="server" Text="<%$ Resources:ResourceMM, ActivateText %>" Disabled="true" Margin="0 0 0 5" Handler="#{txtActivationKey}.setValue(''); #{wndActivation}.show();" />
                                <ext:Button ID="cmdDbRemove" runat="server" Text="<%$ Resources:ResourceMM, RemoveText %>" Icon="Delete" Disabled="true" Margin="0 0 0 5">
                                    <DirectEvents>
                                        <Click OnEvent="OnPathRemoveClick">
                                            <ExtraParams><ext:Parameter Name="Path" Value="#{txtDbPath}.getValue()" Mode="Raw" /></ExtraParams>
                                        </Click>
                                    </DirectEvents>
                                </ext:Button>
                            </Items>
                        </ext:Container>
                    </Items>
                </ext:Container>
            </Items>
        </ext:FormPanel>
        <ext:FormPanel ID="pnlSettingsPassword" runat="server" Title="<%$ Resources:ResourceMM, WebAdminPassword %>" BodyPadding="10" DefaultAnchor="70%">
            <Items>
                <ext:TextField ID="txtOldPassword" runat="server" FieldLabel="<%$ Resources:ResourceMM, OldPassword %>" InputType="Password" LabelWidth="130" />
                <ext:TextField ID="txtNewPassword" runat="server" FieldLabel="<%$ Resources:ResourceMM, NewPassword %>" InputType="Password" LabelWidth="130" />
                <ext:TextField ID="txtConfirmPassword" runat="server" FieldLabel="<%$ Resources:ResourceMM, ConfirmPassword %>" InputType="Password" LabelWidth="130" />
                <ext:Button ID="cmdChangePassword" runat="server" Text="<%$ Resources:ResourceMM, SaveText %>" Icon="Key" Anchor="" Margin="5 0 0 135">
                    <DirectEvents>
                        <Click OnEvent="OnChangePasswordClick">
                            <EventMask ShowMask="true" />
                            <ExtraParams>
                                <ext:Parameter Name="Old" Value="#{txtOldPassword}.getValue()" Mode="Raw" />
                                <ext:Parameter Name="New" Value="#{txtNewPassword}.getValue()" Mode="Raw" />
                                <ext:Parameter Name="Confirm" Value="#{txtConfirmPassword}.getValue()" Mode="Raw" />
                            </ExtraParams>
                        </Click>
                    </DirectEvents>
                </ext:Button>
            </Items>
        </ext:FormPanel>
        <ext:Panel ID="pnlSettingsMisc" runat="server" Title="<%$ Resources:ResourceMM, MiscText %>" BodyPadding="10" Layout="vbox">
            <Items>
                <ext:Button ID="cmdGenerateKey" runat="server" Text="<%$ Resources:ResourceMM, GenerateKeys %>" Icon="Key" Width="240">
                    <DirectEvents>
                        <Click OnEvent="OnGenerateKeysClick" Success="Ext.Msg.alert('TeamPortal', 'App_Data/RSAExchangeKeys.xml, PublicKey/RSAPublicKey.xml');">
                            <EventMask ShowMask="true" />
                        </Click>
                    </DirectEvents>
                </ext:Button>
                <ext:Button ID="cmdExportKey" runat="server" Text="<%$ Resources:ResourceMM, ExportKey %>" Icon="Disk" Width="240" Margin="5 0 0 0" Handler="window.open('../PublicKey/RSAPublicKey.xml');" />
            </Items>
        </ext:Panel>
    </Items>
</ext:TabPanel>
