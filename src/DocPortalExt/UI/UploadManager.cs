/*
 * Declares an observable type whose client class name is UploadManager.
 */
using System.Xml.Serialization;

using Ext.Net;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{
  public class UploadManager : Observable
  {

    public override string InstanceOf
    {
      get
      {
        return "UploadManager";
      }
    }

  }
}
