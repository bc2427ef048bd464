/*
 * Grid row selection style: check boxes or radio buttons.
 */
using Ext.Net;

using ValroVex;

namespace DocPortalExt.UI
{
  public enum SelectionModelKind
  {
    CheckBox,
    RadioButton
  }
}
