/*
 * Client-side JavaScript listener collections for two window types. MMAbstractWindowListeners
 * extends the framework's window listeners with openNewLocationClick. ArchivioNewRecordListeners
 * builds on it with addComplete, whose handler gets the window, a boolean result and a message.
 * Each level overrides ConfigOptions by taking the base list and appending its own entry, so the
 * derived class emits the window listeners, openNewLocationClick and addComplete together.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using Ext.Net;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace DocPortalExt.UI {
    /// <summary>
    /// Shared listener base; ArchivioNewRecordListeners below derives from it.
    /// </summary>
    public class MMAbstractWindowListeners : Ext.Net.WindowListeners
    {
        #region OpenNewLocationClick

        private ComponentListener openNewLocationClick;

        /// <summary>
        /// Apertura in una nuova locazione
        /// </summary>
        [ConfigOption("openNewLocationClick", typeof(ListenerJsonConverter))]
        [Description("Evento scatenato al click dell'apertura in una nuova locazione")]
        [ListenerArgument(0, "item", typeof(Object))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentListener OpenNewLocationClick
        {
            // Created on first read and kept; the handler's only declared argument is an item
            // typed as Object.
            get { return this.openNewLocationClick ?? (this.openNewLocationClick = new ComponentListener()); }
        }

        #endregion
        
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                // Keeps every entry from Ext.Net.WindowListeners and adds this one, serialized
                // with ListenerJsonConverter.
                ConfigOptionsCollection list = base.ConfigOptions;
                list.Add("openNewLocationClick", new ConfigOption("openNewLocationClick", new SerializationOptions("openNewLocationClick", typeof(Ext.Net.ListenerJsonConverter)), null, this.OpenNewLocationClick));
                return list;
            }
        }
    }

    /// <summary>
    /// Listeners for ArchivioNewRecord windows, reached through the window's Listeners property.
    /// </summary>
    public class ArchivioNewRecordListeners : MMAbstractWindowListeners {
        #region AddComplete

        private ComponentListener addComplete;

        /// <summary>
        /// Fine della procedura di aggiunta di un record
        /// </summary>
        [ConfigOption("addComplete", typeof(ListenerJsonConverter))]
        [Description("Evento scatenato al termine dell'aggiunta del record")]
        [ListenerArgument(0, "item", typeof(ArchivioNewRecord))]
        [ListenerArgument(1, "result", typeof(bool))]
        [ListenerArgument(2, "message", typeof(string))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentListener AddComplete
        {
            // Lazily created, like openNewLocationClick in the base class.
            get { return this.addComplete ?? (this.addComplete = new ComponentListener()); }
        }

        #endregion


        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                ConfigOptionsCollection list = base.ConfigOptions;
                // base.ConfigOptions here already includes openNewLocationClick from
                // MMAbstractWindowListeners.
                list.Add("addComplete", new ConfigOption("addComplete", new SerializationOptions("addComplete", typeof(Ext.Net.ListenerJsonConverter)), null, this.AddComplete));
                return list;
            }
        }
    }
}
