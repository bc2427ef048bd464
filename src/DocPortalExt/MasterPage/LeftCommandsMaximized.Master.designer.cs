namespace DocPortalExt.MasterPage
{
	public partial class LeftCommandsMaximized
	{
		protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
		protected global::System.Web.UI.HtmlControls.HtmlForm frmMaster;
		protected global::DocPortalExt.UI.MMResourceManager manager;
		protected global::Ext.Net.Window hwndSideBar;
		protected global::Ext.Net.GridPanel gridSideBar;
		protected global::Ext.Net.Store storeSideBar;
		protected global::Ext.Net.XTemplate tplWindows;
		protected global::Ext.Net.Panel pnlWindows;
		protected global::Ext.Net.Panel pnlSettings;
		protected global::System.Web.UI.WebControls.Localize tdLocAppSettings;
		protected global::System.Web.UI.WebControls.Localize tdLocUserSettings;
		protected global::Ext.Net.LinkButton lnkLog;
		protected global::Ext.Net.Viewport vp;
		protected global::Ext.Net.Panel pnlvpWest;
		protected global::Ext.Net.Button lnkView;
		protected global::Ext.Net.Button lnkExit;
		protected global::Ext.Net.Panel pnlvpCenter;
		protected global::System.Web.UI.WebControls.ContentPlaceHolder content;
		protected global::Ext.Net.Panel pnlvpSouth;
		protected global::Ext.Net.Label lblVersion;
		protected global::Ext.Net.Label lblCompany;
	}
}
