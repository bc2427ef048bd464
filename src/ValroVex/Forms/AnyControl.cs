using System.ComponentModel;
using System.Windows.Forms;

namespace ValroVex.Forms
{
	/// <summary>Base dei controlli di modifica di un valore: ad altezza fissa (una riga) il designer consente solo lo spostamento e la larghezza.</summary>
	[Designer(typeof(AnyControlDesigner))]
	internal class AnyControl : UserControl
	{
		bool m_fixedHeight = true;

		[Category("Layout"), Description("Altezza fissa di una riga di testo"), DefaultValue(true)]
		public bool IsFixedHeight
		{
			get { return m_fixedHeight; }
			set { m_fixedHeight = value; if (value) Height = PreferredHeight; }
		}

		int PreferredHeight { get { return FontHeight + Padding.Vertical + 8; } }

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (m_fixedHeight) height = PreferredHeight;
			base.SetBoundsCore(x, y, width, height, specified);
		}
	}
}
