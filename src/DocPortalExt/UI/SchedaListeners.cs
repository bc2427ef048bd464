/*
 * Client-side JavaScript counterparts of SchedaDirectEvents: listeners for beforeAddItem and
 * changeItemValue, added to the grid panel's listeners. Each listener is created on first read
 * without an owner and reused afterwards. ConfigOptions serializes both with ListenerJsonConverter
 * under the same names as the direct events.
 */
using System.ComponentModel;
using Ext.Net;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Web.UI;

namespace DocPortalExt.UI 
{
  public class SchedaListeners :GridPanelListeners
  {
    #region Fields
    /// <summary>
    /// Stays null until BeforeAddItem is first read.
    /// </summary>
    private ComponentListener beforeAddItem;
    private ComponentListener changeItemValue;
    #endregion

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

        // Reading the properties creates the listeners, so both entries are always present. The
        // converter decides what is actually emitted.
        list.Add("beforeAddItem", new ConfigOption("beforeAddItem", new SerializationOptions("beforeAddItem", typeof(ListenerJsonConverter)), null, this.BeforeAddItem));
        list.Add("changeItemValue", new ConfigOption("changeItemValue", new SerializationOptions("changeItemValue", typeof(ListenerJsonConverter)), null, this.ChangeItemValue));

        return list;
      }
    }

    #region Events

    /// <summary>
    /// Evento scatenato prima di aggiungere il controllo
    /// </summary>
    [ConfigOption("beforeAddItem", typeof (ListenerJsonConverter))]
    [Description("Evento scatenato prima di aggiungere il controllo")]
    [ListenerArgument(0, "item", typeof (Scheda))]
    [ListenerArgument(1, "field", typeof (object))]
    [ListenerArgument(2, "name", typeof (string))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public virtual ComponentListener BeforeAddItem
    {
      get
      {
        // Arguments are item, field and name, in the same order as the matching direct event.
        return this.beforeAddItem ?? (this.beforeAddItem = new ComponentListener());
      }
    }

    /// <summary>
    /// Evento scatenato al cambio del valore
    /// </summary>
    [ConfigOption("changeItemValue", typeof(ListenerJsonConverter))]
    [Description("Evento scatenato al cambio del valore")]
    [ListenerArgument(0, "item", typeof(Scheda))]
    [ListenerArgument(1, "field", typeof(object))]
    [ListenerArgument(2, "name", typeof(string))]
    [ListenerArgument(3, "value", typeof(string))]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public virtual ComponentListener ChangeItemValue
    {
      get
      {
        // Unlike BeforeAddItem, it also receives a fourth argument, value.
        return this.changeItemValue ?? (this.changeItemValue = new ComponentListener());
      }
    }
    #endregion

    }

}
