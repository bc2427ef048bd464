/*
 * Declares a bool validation callback for a directory dialog's PathItem and the open/save kind of
 * a file dialog.
 */
using ValroVex.OS;
using ValroVex.Resources;
using EnumStringValue = ValroVex.Resources.EnumStringValue;
using PathL10N = ValroVex.Forms.Localization.PathControl;

namespace ValroVex.Forms
{
	#region " Enums and delegates "

	internal delegate bool PathDirectoryDialogValidateHandler(PathItem path);

	internal enum PathFileDialogType {Open,Save}

	#endregion
}
