namespace DocPortalExt
{
	public partial class Logout
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm frmLogout;
		protected global::DocPortalExt.UI.MMResourceManager manager;
		protected global::Ext.Net.Hidden cookieLawMsg;
		protected global::Ext.Net.Hidden cookieLawAgree;
		protected global::Ext.Net.Viewport vp;
		protected global::Ext.Net.Image imgLogoHeader;
		protected global::Ext.Net.Panel pnlCenter;
		protected global::Ext.Net.Label lblExecuted;
		protected global::Ext.Net.HyperLink lnkLogin;
	}
}
