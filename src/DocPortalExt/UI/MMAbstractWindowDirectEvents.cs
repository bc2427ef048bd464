/*
 * Base set of server-side Ajax window events that adds openNewLocationClick to the framework's
 * window events, with one handler argument, item, typed as Object. ArchivioNewRecordDirectEvents
 * extends it and passes its parent through the constructor below. The event object is built on
 * first read and owned by this collection, and ConfigOptions appends it to the inherited list.
 */
using System;
using Ext.Net;
using System.ComponentModel;
using System.Web.UI;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace DocPortalExt.UI {
    public class MMAbstractWindowDirectEvents : Ext.Net.WindowDirectEvents
    {
        #region OpenNewLocationClick

        private ComponentDirectEvent openNewLocationClick;

        /// <summary>
        /// Apertura in una nuova locazione
        /// </summary>
        [ConfigOption("openNewLocationClick", typeof(DirectEventJsonConverter))]
        [Description("Evento scatenato al click dell'apertura in una nuova locazione")]
        [ListenerArgument(0, "item", typeof(Object))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentDirectEvent OpenNewLocationClick
        {
            // Lazy, with a single instance per collection.
            get { return this.openNewLocationClick ?? (this.openNewLocationClick = new ComponentDirectEvent(this)); }
        }

        #endregion

        public MMAbstractWindowDirectEvents()
        {
        }

        /// <param name="parent"></param>
        public MMAbstractWindowDirectEvents(Observable parent)
        {
            // Stores the owner instead of passing it to a base constructor; subclasses chaining
            // here get the same Parent.
            this.Parent = parent;
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                ConfigOptionsCollection list = base.ConfigOptions;
                // The entry is added after the base ones, so the framework window events are kept.
                list.Add("openNewLocationClick", new ConfigOption("openNewLocationClick", new SerializationOptions("openNewLocationClick", typeof(Ext.Net.DirectEventJsonConverter)), null, this.OpenNewLocationClick));
                return list;
            }
        }
    }
}
