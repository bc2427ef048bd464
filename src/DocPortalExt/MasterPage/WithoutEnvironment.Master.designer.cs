namespace DocPortalExt.MasterPage
{
	public partial class WithoutEnvironment
	{
		protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
		protected global::System.Web.UI.HtmlControls.HtmlForm frmMaster;
		protected global::DocPortalExt.UI.MMResourceManager manager;
		protected global::Ext.Net.Viewport vp;
		protected global::Ext.Net.Panel pnlvpCenter;
		protected global::System.Web.UI.WebControls.ContentPlaceHolder content;
		protected global::Ext.Net.Panel pnlvpSouth;
		protected global::Ext.Net.Label lblVersion;
		protected global::Ext.Net.Label lblCompany;
	}
}
