/*
 * Declares the server-side Ajax hooks of an upload panel: one for a single file that fails, one
 * for a single file that succeeds and one for the whole queue finishing. It extends Ext.Net's
 * PanelDirectEvents, so the panel's standard direct events stay available alongside these three.
 * Each event object is created the first time its getter runs. The ConfigOptions override adds the
 * three entries to the base collection so they are serialized with DirectEventJsonConverter.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;

using Ext.Net;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{
  public class UploadPanelDirectEvents : PanelDirectEvents
  {
    /// <summary>
    /// The parameterless form leaves Parent unset. The overload below chains to it and then assigns
    /// the owning component.
    /// </summary>
    public UploadPanelDirectEvents()
      : base()
    {

    }

    /// <param name="parent"></param>
    public UploadPanelDirectEvents(Observable parent)
      : this()
    {
      Parent = parent;
    }

    /// <summary>
    /// Backing field for ItemUploadFailure. It stays null until the getter first runs.
    /// </summary>
    private ComponentDirectEvent itemuploadfailure;

    /// <summary>
    /// Evento scatenato in caso di errore di upload di un file
    /// </summary>
    [Description("Evento scatenato in caso di errore di upload di un file")]
    [ConfigOption("itemUploadFailure", typeof(DirectEventJsonConverter))]
    [ListenerArgument(0, "item", typeof(UploadPanel))]
    [ListenerArgument(1, "manager", typeof(object))]
    [ListenerArgument(2, "file", typeof(object))]
    [ListenerArgument(3, "info", typeof(object))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public virtual ComponentDirectEvent ItemUploadFailure
    {
      // The ListenerArgument attributes fix the handler's parameters in the order item, manager,
      // file, info. The event is built with this collection as its owner.
      get { return itemuploadfailure ?? (itemuploadfailure = new ComponentDirectEvent(this)); }
    }

    private ComponentDirectEvent itemuploadsuccess;

    /// <summary>
    /// Evento scatenato al termine dell'upload di un file
    /// </summary>
    [Description("Evento scatenato al termine dell'upload di un file")]
    [ConfigOption("itemUploadSuccess", typeof(DirectEventJsonConverter))]
    [ListenerArgument(0, "item", typeof(UploadPanel))]
    [ListenerArgument(1, "manager", typeof(object))]
    [ListenerArgument(2, "file", typeof(object))]
    [ListenerArgument(3, "info", typeof(object))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public virtual ComponentDirectEvent ItemUploadSuccess
    {
      // Same argument list as the failure event, so one handler signature can serve both per-file
      // outcomes.
      get { return itemuploadsuccess ?? (itemuploadsuccess = new ComponentDirectEvent(this)); }
    }

    private ComponentDirectEvent uploadcomplete;

    /// <summary>
    /// Indica se l'upload è terminato dopo aver processato tutti i file
    /// </summary>
    [Description("Evento scatenato al termine dell'upload di tutti i file")]
    [ConfigOption("uploadComplete", typeof(DirectEventJsonConverter))]
    [ListenerArgument(0, "item", typeof(UploadPanel))]
    [ListenerArgument(1, "manager", typeof(object))]
    [ListenerArgument(2, "queue", typeof(object))]
    [ListenerArgument(3, "errorCount", typeof(int))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public virtual ComponentDirectEvent UploadComplete
    {
      // Unlike the per-file events, the third and fourth arguments here are the queue and an int
      // errorCount instead of file and info.
      get { return uploadcomplete ?? (uploadcomplete = new ComponentDirectEvent(this)); }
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
        // Base options come first, then the three events. Each key and the
        // DirectEventJsonConverter type repeat the ConfigOption attribute on the matching
        // property, so both places have to change together.
        ConfigOptionsCollection configOptions = base.ConfigOptions;
        // Reading the property here creates the event object if it does not exist yet, so building
        // the options always instantiates all three events.
        configOptions.Add("itemUploadFailure", new ConfigOption("itemUploadFailure", new SerializationOptions("itemUploadFailure", typeof(DirectEventJsonConverter)), null, ItemUploadFailure));
        configOptions.Add("itemUploadSuccess", new ConfigOption("itemUploadSuccess", new SerializationOptions("itemUploadSuccess", typeof(DirectEventJsonConverter)), null, ItemUploadSuccess));
        configOptions.Add("uploadComplete", new ConfigOption("uploadComplete", new SerializationOptions("uploadComplete", typeof(DirectEventJsonConverter)), null, UploadComplete));
        return configOptions;
      }
    }
  }
}
