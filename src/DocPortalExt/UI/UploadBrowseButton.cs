/*
 * Sets up a file-upload field that shows only a button, with a browse icon and label. It adds a
 * multiSelect option kept in the control's State and defaulting to true. ConfigOptions passes that
 * option to the client along with the base options, under the xtype uploadbrowsebutton.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Xml.Serialization;

using Ext.Net;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{
  public class UploadBrowseButton : FileUploadField
  {
    /// <summary>
    /// Indica se eseguire o meno la selezione multipla dei files
    /// </summary>
    [Description("Indica se eseguire la selezione multipla dei file")]
    [Category("UploadBrowseButton")]
    [DefaultValue(true)]
    [ConfigOption]
    public bool MultiSelect
    {
      // If nothing has been stored under multiSelect, this returns true.
      get { return State.Get<bool>("multiSelect", true); }
      set { State.Set("multiSelect", value); }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [JsonIgnore]
    [XmlIgnore]
    public override ConfigOptionsCollection ConfigOptions
    {
      get
      {
        ConfigOptionsCollection configOptions = base.ConfigOptions;

        // Passes true with the current value, the same default the getter falls back to.
        configOptions.Add("multiSelect", true, MultiSelect);
        return configOptions;
      }
    }

    public override string InstanceOf
    {
      get
      {
        return "UploadBrowseButton";
      }
    }

    public override string XType
    {
      get
      {
        return "uploadbrowsebutton";
      }
    }

    /// <summary>
    /// These defaults are applied at construction, so markup or code can still override them
    /// afterwards.
    /// </summary>
    public UploadBrowseButton() : base()
    {
      IconCls = "ux-mu-icon-action-browse";
      ButtonText = @"Browse...";
      ButtonOnly = true;
    }
  }
}
