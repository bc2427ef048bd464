using Ext.Net;

using ValroVex;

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

}
