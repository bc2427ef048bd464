/*
 * Client-side JavaScript listeners for the ArchivioSort window, mirroring its server-side direct
 * events with cancelSort, clearSort and confirmSort. The class extends Ext.Net.WindowListeners
 * directly, so openNewLocationClick from MMAbstractWindowListeners is not part of it. Each
 * ComponentListener is made on first read and kept. ConfigOptions appends the three to the
 * inherited window listeners, serialized with ListenerJsonConverter.
 */
using System.ComponentModel;
using System.Web.UI;
using Ext.Net;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace DocPortalExt.UI {
    public class ArchivioSortListeners : Ext.Net.WindowListeners {
        #region CancelSort

        private ComponentListener cancelSort;

        /// <summary>
        /// Click dell'annullamento
        /// </summary>
        [ConfigOption("cancelSort", typeof(ListenerJsonConverter))]
        [Description("Evento scatenato alla pressione del tasto annulla")]
        [ListenerArgument(0, "item", typeof(ArchivioSort))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentListener CancelSort
        {
            // Created once on first access; the handler gets the window as item.
            get { return this.cancelSort ?? (this.cancelSort = new ComponentListener()); }
        }

        #endregion

        #region ClearSort

        private ComponentListener clearSort;

        /// <summary>
        /// Click del tasto pulisci
        /// </summary>
        [ConfigOption("clearSort", typeof(ListenerJsonConverter))]
        [Description("Evento scatenato alla pressione del tasto pulisci")]
        [ListenerArgument(0, "item", typeof(ArchivioSort))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentListener ClearSort
        {
            // Same lazy creation as cancelSort; the handler gets only the window.
            get { return this.clearSort ?? (this.clearSort = new ComponentListener()); }
        }

        #endregion

        #region ConfirmSort

        private ComponentListener confirmSort;

        /// <summary>
        /// Conferma dei dati
        /// </summary>
        [ConfigOption("confirmSort", typeof(ListenerJsonConverter))]
        [Description("Evento scatenato alla pressione del tasto conferma")]
        [ListenerArgument(0, "item", typeof(ArchivioSort))]
        [ListenerArgument(1, "condition", typeof(string))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentListener ConfirmSort
        {
            // Handler arguments are the window and the condition string.
            get { return this.confirmSort ?? (this.confirmSort = new ComponentListener()); }
        }

        #endregion

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                // Base list first, so the standard window listeners remain in the output.
                ConfigOptionsCollection list = base.ConfigOptions;
                list.Add("cancelSort", new ConfigOption("cancelSort", new SerializationOptions("cancelSort", typeof(Ext.Net.ListenerJsonConverter)), null, this.CancelSort));
                list.Add("clearSort", new ConfigOption("clearSort", new SerializationOptions("clearSort", typeof(Ext.Net.ListenerJsonConverter)), null, this.ClearSort));
                // Names match the ConfigOption attributes on the properties above and the entries
                // in ArchivioSortDirectEvents.
                list.Add("confirmSort", new ConfigOption("confirmSort", new SerializationOptions("confirmSort", typeof(Ext.Net.ListenerJsonConverter)), null, this.ConfirmSort));
                return list;
            }
        }
    }
}
