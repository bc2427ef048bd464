/*
 * Declares a callback that checks a ShellControlData and returns a bool verdict.
 */
using ValroVex.OS;
using ValroVex.Forms.Localization;

namespace ValroVex.Forms
{
	internal delegate bool ShellFormValidateHandler(ShellControlData scd);
}
