/*
 * Adds two server-side Ajax events to the grid panel's direct events: beforeAddItem, fired before
 * a field is added, and changeItemValue, fired when a value changes. Each is created on first read
 * with this collection as owner and returned again on later reads. ConfigOptions adds both to the
 * base list with DirectEventJsonConverter, using the same client names as SchedaListeners.
 */
using System.ComponentModel;
using Ext.Net;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Web.UI;

namespace DocPortalExt.UI
{
  public class SchedaDirectEvents :GridPanelDirectEvents
  {
    #region Fields
    /// <summary>
    /// Stays null until BeforeAddItem is first read.
    /// </summary>
    private ComponentDirectEvent beforeAddItem;
    private ComponentDirectEvent changeItemValue;
    #endregion

    #region Constructors

    /// <summary>
    /// Leaves the parent unset; Scheda.DirectEvents uses the constructor below, which passes the
    /// owning control.
    /// </summary>
    public SchedaDirectEvents()
    {
    }

    public SchedaDirectEvents(Observable parent)
      : base(parent)
    {
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlIgnore]
    [JsonIgnore]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override ConfigOptionsCollection ConfigOptions
    {
      get
      {
        var list = base.ConfigOptions;

        // Reading the properties here creates both events if needed. Their names must match the
        // listener names in SchedaListeners and what the client raises.
        list.Add("beforeAddItem", new ConfigOption("beforeAddItem", new SerializationOptions("beforeAddItem", typeof(DirectEventJsonConverter)), null, this.BeforeAddItem));
        list.Add("changeItemValue", new ConfigOption("changeItemValue", new SerializationOptions("changeItemValue", typeof(DirectEventJsonConverter)), null, this.ChangeItemValue));

        return list;
      }
    }

    #endregion
    #region Events
    /// <summary>
    /// Evento scatenato prima di aggiungere il controllo
    /// </summary>
    [ConfigOption("beforeAddItem", typeof (DirectEventJsonConverter))]
    [Description("Evento scatenato prima di aggiungere il controllo")]
    [ListenerArgument(0, "item", typeof (Scheda))]
    [ListenerArgument(1, "field", typeof (object))]
    [ListenerArgument(2, "name", typeof (string))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public virtual ComponentDirectEvent BeforeAddItem
    {
      get
      {
        // Passing this makes this collection the owner of the event.
        return beforeAddItem ?? (beforeAddItem = new ComponentDirectEvent(this));
      }
    }

    /// <summary>
    /// Evento scatenato al cambio del valore
    /// </summary>
    [ConfigOption("changeItemValue", typeof(DirectEventJsonConverter))]
    [Description("Evento scatenato al cambio del valore")]
    [ListenerArgument(0, "item", typeof(Scheda))]
    [ListenerArgument(1, "field", typeof(object))]
    [ListenerArgument(2, "name", typeof(string))]
    [ListenerArgument(3, "value", typeof(string))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public virtual ComponentDirectEvent ChangeItemValue
    {
      get
      {
        // Same lazy pattern as BeforeAddItem. Its handler also gets a fourth argument, value,
        // declared as string.
        return this.changeItemValue ?? (this.changeItemValue = new ComponentDirectEvent(this));
      }
    }
    #endregion
  }
}
