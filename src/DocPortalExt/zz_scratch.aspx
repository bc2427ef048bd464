<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Register Src="~/UI/UserSettingsGrid.ascx" TagPrefix="uc" TagName="US" %>
<%@ Register Src="~/UI/ArchivioMediaGrid.ascx" TagPrefix="uc" TagName="AM" %>
<%@ Register Src="~/UI/ThemePanel.ascx" TagPrefix="uc" TagName="TP" %>
<%@ Register Src="~/UI/FontGrid.ascx" TagPrefix="uc" TagName="FG" %>
<%@ Register Src="~/UI/LogViewerGrid.ascx" TagPrefix="uc" TagName="LV" %>
<%@ Register Src="~/UI/DossiersGrid.ascx" TagPrefix="uc" TagName="DG" %>
<script runat="server">
protected override void OnPreInit(EventArgs e) {
  if (Request["login"] != null) { DocPortalExt.Global.SetEDMConfig("/work/wt/windows/run/shared", ""); System.Web.Security.Membership.ValidateUser(Request["login"], Request["pw"]); }
  ValroVex.Web.WPage.SetTheme(this); base.OnPreInit(e);
}
</script>
<!DOCTYPE html>
<html><head runat="server"><title>scratch</title></head>
<body><form id="f" runat="server">
<mm:MMResourceManager ID="manager" runat="server" />
<ext:Window ID="w1" runat="server" Title="US" Width="350" Height="185" Layout="fit" X="0" Y="0"><Content><uc:US ID="us" runat="server" /></Content></ext:Window>
<ext:Window ID="w2" runat="server" Title="AM" Width="600" Height="200" Layout="fit" X="360" Y="0"><Content><uc:AM ID="am" runat="server" /></Content></ext:Window>
<ext:Window ID="w3" runat="server" Title="TP" Width="824" Height="420" Layout="fit" X="0" Y="210"><Content><uc:TP ID="tp" runat="server" /></Content></ext:Window>
<ext:Window ID="w4" runat="server" Title="FG" Width="200" Height="150" Layout="fit" X="830" Y="210"><Content><uc:FG ID="fg" runat="server" /></Content></ext:Window>

</form></body></html>
