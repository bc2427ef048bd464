namespace DocPortalExt
{
	public partial class Default
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm frmMain;
	}
}
