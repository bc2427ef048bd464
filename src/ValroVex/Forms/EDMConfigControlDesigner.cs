/*
 * Designer that lets the control be moved and resized only at its left and right edges, keeping
 * its height fixed.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ValroVex.Data;

namespace ValroVex.Forms
{
	#region EDMConfigControlDesigner

	/// <summary>Solo movimento orizzonale.</summary>
	internal class EDMConfigControlDesigner: ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get { return SelectionRules.Moveable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable; }
		}
	}

	#endregion
}
