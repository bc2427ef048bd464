using Ext.Net;

using ValroVex;
using ValroVex.Printing;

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
