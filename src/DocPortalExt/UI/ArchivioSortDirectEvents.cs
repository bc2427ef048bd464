/*
 * Server-side Ajax events for the ArchivioSort window. The cancelSort and clearSort handlers get
 * only the window, while the confirmSort handler also gets a condition string. The class derives
 * straight from Ext.Net.WindowDirectEvents, so it has the framework window events but not the
 * openNewLocationClick event of MMAbstractWindowDirectEvents. Each event object is built on first
 * read with the collection as owner, and ConfigOptions appends all three to the base list.
 */
using System;
using Ext.Net;
using System.ComponentModel;
using System.Web.UI;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace DocPortalExt.UI {
    public class ArchivioSortDirectEvents : Ext.Net.WindowDirectEvents
    {
        #region CancelSort

        private ComponentDirectEvent cancelSort;

        /// <summary>
        /// Evento scatenato alla pressione di annulla
        /// </summary>
        [ConfigOption("cancelSort", typeof(DirectEventJsonConverter))]
        [Description("Evento scatenato alla pressione del tasto annulla")]
        [ListenerArgument(0, "item", typeof(ArchivioSort))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentDirectEvent CancelSort
        {
            // Lazily created with this collection as owner; later reads return the same instance.
            get { return this.cancelSort ?? (this.cancelSort = new ComponentDirectEvent(this)); }
        }

        #endregion

        #region ClearSort

        private ComponentDirectEvent clearSort;

        /// <summary>
        /// Evento scatenato alla pressioned del tasto pulisci
        /// </summary>
        [ConfigOption("clearSort", typeof(DirectEventJsonConverter))]
        [Description("Evento scatenato alla pressione del tasto pulisci")]
        [ListenerArgument(0, "item", typeof(ArchivioSort))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentDirectEvent ClearSort
        {
            // Same lazy pattern as cancelSort.
            get { return this.clearSort ?? (this.clearSort = new ComponentDirectEvent(this)); }
        }

        #endregion

        #region ConfirmSort

        private ComponentDirectEvent confirmSort;

        /// <summary>
        /// Evento scatenato all'immissione dei dati
        /// </summary>
        [ConfigOption("confirmSort", typeof(DirectEventJsonConverter))]
        [Description("Evento scatenato alla pressione del tasto conferma")]
        [ListenerArgument(0, "item", typeof(ArchivioSort))]
        [ListenerArgument(1, "condition", typeof(String))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentDirectEvent ConfirmSort
        {
            // Declared arguments are the window and the condition string, in that order.
            get { return this.confirmSort ?? (this.confirmSort = new ComponentDirectEvent(this)); }
        }

        #endregion

        public ArchivioSortDirectEvents()
        {
        }

        /// <summary>
        /// Sets Parent directly instead of chaining a base constructor that takes the parent; the
        /// window's DirectEvents getter uses this overload.
        /// </summary>
        public ArchivioSortDirectEvents(Observable parent)
        {
            this.Parent = parent;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                // Starts from the inherited window direct events.
                ConfigOptionsCollection list = base.ConfigOptions;
                list.Add("cancelSort", new ConfigOption("cancelSort", new SerializationOptions("cancelSort", typeof(Ext.Net.DirectEventJsonConverter)), null, this.CancelSort));
                list.Add("clearSort", new ConfigOption("clearSort", new SerializationOptions("clearSort", typeof(Ext.Net.DirectEventJsonConverter)), null, this.ClearSort));
                // All three use DirectEventJsonConverter, the converter named in their
                // ConfigOption attributes.
                list.Add("confirmSort", new ConfigOption("confirmSort", new SerializationOptions("confirmSort", typeof(Ext.Net.DirectEventJsonConverter)), null, this.ConfirmSort));
                return list;
            }
        }
    }
}
