using Ext.Net;
using System.ComponentModel;
using System.Web.UI;

namespace DocPortalExt.UI {
    public class UploadPanelListeners : Ext.Net.ContainerListeners
    {
        #region Render

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                ConfigOptionsCollection list = base.ConfigOptions;
                return list;
            }
        }
        #endregion
    }
}
