/*
 * When the designed control reports a fixed height, only moving and left/right resizing are
 * allowed in the designer.
 */
using System.Windows.Forms.Design;

namespace ValroVex.Forms {
  internal class AnyControlDesigner: ControlDesigner {
    
    public override SelectionRules SelectionRules { get {
      var wc = Control as AnyControl;
      return ( wc != null && wc.IsFixedHeight ) ?
        ( SelectionRules.Moveable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable ) :
        SelectionRules.AllSizeable;
    } }

  }
}
