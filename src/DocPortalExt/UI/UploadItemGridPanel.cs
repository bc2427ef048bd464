/*
 * Declares a grid panel whose client class name is UploadItemGridPanel and whose xtype is
 * uploaditemgridpanel.
 */
using System.Xml.Serialization;

using Ext.Net;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{

  public class UploadItemGridPanel : GridPanel
  {

    public override string InstanceOf
    {
      get
      {
        return "UploadItemGridPanel";
      }
    }

    public override string XType
    {
      get
      {
        return "uploaditemgridpanel";
      }
    }

  }

}
