/*
 * Display modes numbered 0 to 3: Normal, Hidden, Minimized and Maximized.
 */
namespace ValroVex.OS
{
	internal enum ExecuteShow
	{
		Normal = 0,
		Hidden = 1,
		Minimized = 2,
		Maximized = 3
	}
}
