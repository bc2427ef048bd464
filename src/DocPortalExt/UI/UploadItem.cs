/*
 * Declares an observable type whose client class name is UploadItem.
 */
using Ext.Net;

namespace DocPortalExt.UI
{
  public class UploadItem : Observable
  {

    public override string InstanceOf
    {
      get
      {
        return "UploadItem";
      }
    }

  }
}
