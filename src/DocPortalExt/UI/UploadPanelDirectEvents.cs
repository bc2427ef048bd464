using Ext.Net;
using System.ComponentModel;
using System.Web.UI;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace DocPortalExt.UI {
    public class UploadPanelDirectEvents : Ext.Net.ContainerDirectEvents {
        #region Constructors
        public UploadPanelDirectEvents() { }

        /// <param name="parent"></param>
        public UploadPanelDirectEvents(Observable parent) 
        {
            Parent = parent;
        }
        #endregion

        #region Render
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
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
