using Ext.Net;

using ValroVex;
using ValroVex.UI;

namespace DocPortalExt.UI
{
  public enum SelectionModelKind
  {
    CheckBox,
    RadioButton
  }
}
