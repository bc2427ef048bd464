/*
 * Declares an observable type whose client class name is UploadQueue.
 */
using System.Xml.Serialization;

using Ext.Net;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{
  public class UploadQueue : Observable
  {

    public override string InstanceOf
    {
      get
      {
        return "UploadQueue";
      }
    }

  }
}
