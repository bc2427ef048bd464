/*
 * Declares the client-side JavaScript listener hooks of an upload panel, matching the direct-event
 * collection: per-file failure, per-file success and completion of the whole queue. It extends
 * PanelListeners and keeps each listener in a field that its getter fills on first access. The
 * ConfigOptions override adds the three listeners to the base set so they are written with
 * ListenerJsonConverter.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;

using Ext.Net;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{
  public class UploadPanelListeners : PanelListeners
  {

    /// <summary>
    /// Takes no owner, and the listener objects below are also created without a parent, unlike the
    /// ComponentDirectEvent instances in the direct-event collection.
    /// </summary>
    public UploadPanelListeners()
    {
    }

    private ComponentListener itemuploadfailure;

    /// <summary>
    /// Indica se l'upload di un items del file è terminato in errore
    /// </summary>
    [Description("Evento scatenato in caso di errore di upload di un file")]
    [ConfigOption("itemUploadFailure", typeof(ListenerJsonConverter))]
    [ListenerArgument(0, "item", typeof(UploadPanel))]
    [ListenerArgument(1, "manager", typeof(object))]
    [ListenerArgument(2, "file", typeof(object))]
    [ListenerArgument(3, "info", typeof(object))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public virtual ComponentListener ItemUploadFailure
    {
      // The ListenerArgument attributes give the script handler its parameters in the order item,
      // manager, file, info.
      get { return itemuploadfailure ?? (itemuploadfailure = new ComponentListener()); }
    }

    private ComponentListener itemuploadsuccess;

    /// <summary>
    /// Indica se l'upload di un items del file è terminato con successo
    /// </summary>
    [Description("Evento scatenato al termine dell'upload di un file")]
    [ConfigOption("itemUploadSuccess", typeof(ListenerJsonConverter))]
    [ListenerArgument(0, "item", typeof(UploadPanel))]
    [ListenerArgument(1, "manager", typeof(object))]
    [ListenerArgument(2, "file", typeof(object))]
    [ListenerArgument(3, "info", typeof(object))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public virtual ComponentListener ItemUploadSuccess
    {
      // Same parameter order as the failure listener, so both per-file outcomes can share one
      // handler.
      get { return itemuploadsuccess ?? (itemuploadsuccess = new ComponentListener()); }
    }

    private ComponentListener uploadcomplete;

    /// <summary>
    /// Indica se tutti i file sono stat uplodati con successo o meno
    /// </summary>
    [Description("Evento scatenato al termine dell'upload di tutti i file")]
    [ConfigOption("uploadComplete", typeof(ListenerJsonConverter))]
    [ListenerArgument(0, "item", typeof(UploadPanel))]
    [ListenerArgument(1, "manager", typeof(object))]
    [ListenerArgument(2, "queue", typeof(object))]
    [ListenerArgument(3, "errorCount", typeof(int))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public virtual ComponentListener UploadComplete
    {
      // The handler receives item, manager, queue and errorCount, not a single file and its info.
      get { return uploadcomplete ?? (uploadcomplete = new ComponentListener()); }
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
        // Keys must equal the ConfigOption attribute names, since both give the same client-side
        // option name. Calling the getters here means that building the options always creates all
        // three listeners.
        ConfigOptionsCollection configOptions = base.ConfigOptions;
        configOptions.Add("itemUploadFailure", new ConfigOption("itemUploadFailure", new SerializationOptions("itemUploadFailure", typeof(ListenerJsonConverter)), null, ItemUploadFailure));
        configOptions.Add("itemUploadSuccess", new ConfigOption("itemUploadSuccess", new SerializationOptions("itemUploadSuccess", typeof(ListenerJsonConverter)), null, ItemUploadSuccess));
        configOptions.Add("uploadComplete", new ConfigOption("uploadComplete", new SerializationOptions("uploadComplete", typeof(ListenerJsonConverter)), null, UploadComplete));
        return configOptions;
      }
    }
  }
}
