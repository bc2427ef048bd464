using System;

using ValroVex.OS;

namespace DocPortalExt.Secure
{
	/// <summary>
	/// Documento aperto in un visualizzatore (titolo e percorso), tenuto nel ViewState per riaprirlo.
	/// </summary>
	[Serializable]
	public class ViewerInfo
	{
		public string Title { get; set; }
		public PathItem Path { get; set; }
	}
}
