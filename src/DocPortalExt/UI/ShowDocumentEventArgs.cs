/*
 * Defines the data sent with a show-document direct event: a list of documents, each with an
 * exported file path, a viewer title and a type, plus record identifiers that were not found.
 */
using Ext.Net;

using ValroVex;
using System.Collections.Generic;
using ValroVex.OS;

namespace DocPortalExt.UI
{
  public enum DocumentType
  {
    Other,
    PDF,
    TIF,
    TXT,
    XML
  }

  public delegate void ShowDocumentHandler(object sender, ShowDocumentEventArgs e);

  /// <summary>Documento da mostrare: file esportato, titolo del visualizzatore, tipo.</summary>
  public class DocumentData
  {
    public PathItem Path { get; set; }
    public string Title { get; set; }
    public DocumentType Extension { get; set; }
  }

  public class ShowDocumentEventArgs : DirectEventArgs
  {
    public ShowDocumentEventArgs(ParameterCollection extraParams) : base(extraParams) { }
    /// <summary>
    /// Both lists start empty, not null, so handlers can add items without creating the list.
    /// </summary>
    public List<DocumentData> Documents { get; set; } = new List<DocumentData>();
    public List<string> SysRecordNotFound { get; set; } = new List<string>();
  }

}
