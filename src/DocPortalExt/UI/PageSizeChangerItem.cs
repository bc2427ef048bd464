using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;

namespace DocPortalExt.UI
{
	/// <summary>Un numero di record per pagina proposto dal PageSizeChanger</summary>
	public class PageSizeChangerItem
	{
		public PageSizeChangerItem() { }
		public PageSizeChangerItem(int value) { Value = value; }

		[DefaultValue(10)]
		public int Value { get; set; } = 10;
	}

	/// <summary>I valori del PageSizeChanger, dichiarati nel markup</summary>
	public class PageSizeChangerCollection : List<PageSizeChangerItem>, IStateManager
	{
		bool m_tracking;
		bool IStateManager.IsTrackingViewState { get { return m_tracking; } }
		void IStateManager.TrackViewState() { m_tracking = true; }
		object IStateManager.SaveViewState() { return null; }
		void IStateManager.LoadViewState(object state) { }
	}
}
