/*
 * Server-side Ajax events for the ArchivioNewRecord window. The class extends the inherited window
 * set, which includes openNewLocationClick, with addComplete. As its ListenerArgument attributes
 * declare, the handler receives the window, a boolean result and a message string.
 */
using Ext.Net;
using System.ComponentModel;
using System.Web.UI;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace DocPortalExt.UI {
    public class ArchivioNewRecordDirectEvents : MMAbstractWindowDirectEvents
    {
        #region AddComplete

        private ComponentDirectEvent addComplete;

        /// <summary>
        /// Fine della procedura di aggiunta di un record
        /// </summary>
        [ConfigOption("addComplete", typeof(DirectEventJsonConverter))]
        [Description("Evento scatenato al termine dell'aggiunta del record")]
        [ListenerArgument(0, "item", typeof(ArchivioNewRecord))]
        [ListenerArgument(1, "result", typeof(bool))]
        [ListenerArgument(2, "message", typeof(string))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentDirectEvent AddComplete
        {
            // Created lazily with this collection as owner, so repeated reads return the same
            // event object.
            get { return this.addComplete ?? (this.addComplete = new ComponentDirectEvent(this)); }
        }

        #endregion

        public ArchivioNewRecordDirectEvents()
        {
        }

        /// <summary>
        /// Hands the parent to MMAbstractWindowDirectEvents, which stores it in Parent.
        /// </summary>
        public ArchivioNewRecordDirectEvents(Observable parent) : base(parent)
        {
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                ConfigOptionsCollection list = base.ConfigOptions;
                // Appended after the base entries, so the emitted configuration holds the
                // inherited events plus addComplete.
                list.Add("addComplete", new ConfigOption("addComplete", new SerializationOptions("addComplete", typeof(Ext.Net.DirectEventJsonConverter)), null, this.AddComplete));
                return list;
            }
        }
    }
}
