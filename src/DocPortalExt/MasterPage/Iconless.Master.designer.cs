namespace DocPortalExt.MasterPage
{
    public partial class Iconless
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm frmMaster;
        protected global::DocPortalExt.UI.MMResourceManager manager;
        protected global::Ext.Net.Image top_shadow_hack;
        protected global::Ext.Net.Image shadow_hack;
        protected global::DocPortalExt.UI.SideBarControl sideBar;
        protected global::Ext.Net.XTemplate tplWindows;
        protected global::Ext.Net.Panel pnlWindows;
        protected global::Ext.Net.Panel pnlSettings;
        protected global::System.Web.UI.WebControls.Localize tdLocAppSettings;
        protected global::System.Web.UI.WebControls.Localize tdLocUserSettings;
        protected global::Ext.Net.LinkButton lnkLog;
        protected global::Ext.Net.Viewport vp;
        protected global::Ext.Net.Panel pnlvpNorth;
        protected global::Ext.Net.Container headerImage;
        protected global::Ext.Net.Image imgTitle;
        protected global::Ext.Net.Image logoTS;
        protected global::Ext.Net.LinkButton lnkView;
        protected global::Ext.Net.LinkButton lnkExit;
        protected global::Ext.Net.Panel pnlvpCenter;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder content;
        protected global::Ext.Net.Panel pnlvpSouth;
        protected global::Ext.Net.Label lblVersion;
        protected global::Ext.Net.Label lblCompany;
    }
}
