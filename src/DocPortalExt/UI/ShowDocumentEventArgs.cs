using System.Collections.Generic;
using Ext.Net;
using ValroVex;
using ValroVex.OS;

namespace DocPortalExt.UI
{
	/// <summary>I documenti da mostrare nel visualizzatore e i record senza file (AuthenticatedBasePage.ShowFiles)</summary>
	public class ShowDocumentEventArgs : DirectEventArgs
	{
		public ShowDocumentEventArgs(ParameterCollection extraParams) : base(extraParams) { }

		public List<DocumentData> Documents { get; set; } = new List<DocumentData>();
		public List<string> SysRecordNotFound { get; set; } = new List<string>();
	}

	/// <summary>Un documento esportato da mostrare</summary>
	public class DocumentData
	{
		public PathItem Path { get; set; }
		public string Title { get; set; }
		public DocumentType Extension { get; set; }
	}
}
