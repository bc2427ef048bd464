using Ext.Net;

namespace DocPortalExt.UI
{
	public partial class ViewerPanel
	{
		protected Panel pnlViewer;
		protected Store pageStore;
		protected DrawComponent draw;
		protected PagingToolbar barViewer;
		protected Button cmdZoomOut;
		protected ComboBox cmbRatio;
		protected Button cmdZoomIn;
		protected Button cmdRotateAnticlockwise;
		protected Button cmdRotateClockwise;
	}
}
