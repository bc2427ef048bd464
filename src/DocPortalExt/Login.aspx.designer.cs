namespace DocPortalExt
{
	public partial class Login
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm frmLogin;
		protected global::DocPortalExt.UI.MMResourceManager manager;
		protected global::Ext.Net.Hidden cookieLawMsg;
		protected global::Ext.Net.Hidden cookieLawAgree;
		protected global::Ext.Net.Viewport vp;
		protected global::Ext.Net.Panel loginCtl;
		protected global::Ext.Net.Panel pnlImageProgram;
		protected global::Ext.Net.Image imgLogoHeader;
		protected global::Ext.Net.Panel pnlContent;
		protected global::Ext.Net.ComboBox cmbDatabase;
		protected global::Ext.Net.TextField txtUsername;
		protected global::Ext.Net.TextField txtPassword;
		protected global::Ext.Net.Checkbox chkRememberMe;
		protected global::Ext.Net.Button cmdLogin;
		protected global::Ext.Net.Panel pnlFooter;
		protected global::Ext.Net.Label lblInstruction;
		protected global::Ext.Net.Image pnlLogoTS;
		protected global::Ext.Net.Label pnlLogoMM;
	}
}
