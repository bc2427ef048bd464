/*
 * Server-side definition of a window control, derived from MMAbstractWindow, that the client
 * renders as ArchivioNewRecord with xtype archivionewrecord. It holds one setting, a serial string
 * kept in the State bag. It also has two event collections that are built lazily: server-side
 * direct events and client-side listeners. When the framework reads ConfigOptions, the base
 * options are extended with both collections and the serial, so all three reach the client
 * configuration.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;
using Ext.Net;
using Newtonsoft.Json;

namespace DocPortalExt.UI {
    public class ArchivioNewRecord : MMAbstractWindow {
        private ArchivioNewRecordDirectEvents directEvents;
        /// <summary>
        /// Gets the client-side actions that the framework will take on specific events.
        /// </summary>
        [ConfigOption("directEvents", JsonMode.ObjectOnly)]
        [Description("Eventi server-side Ajax")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Meta]
        [Category("2. Observable")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public ArchivioNewRecordDirectEvents DirectEvents
        {
            // Built once on first read and then reused; the window is passed in as parent of the
            // events.
            get { return this.directEvents ?? (this.directEvents = new ArchivioNewRecordDirectEvents(this)); }
        }
        
        private ArchivioNewRecordListeners listeners;
        /// <summary>
        /// The client-side JavaScript Event Handlers.
        /// </summary>
        [ConfigOption("listeners", JsonMode.ObjectOnly)]
        [Description("Eventi client-side JavaScript")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Meta]
		[Category("2. Observable")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public ArchivioNewRecordListeners Listeners
        {
            // Built once on first read; unlike the direct events, the listeners get no parent
            // reference.
            get { return this.listeners ?? (this.listeners = new ArchivioNewRecordListeners()); }
        }
        
        /// <summary>
        /// Seriale dell'archivio
        /// </summary>
        [ConfigOption]
        [Category("ArchivioNewRecord")]
        [Description("Seriale dell'archivio")]
        public String Serial{
            // Stored in the State bag under "serial"; reads return an empty string when nothing
            // has been set.
            get { return State.Get<String>("serial", ""); }
            set { State.Set("serial", value); }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                ConfigOptionsCollection list = base.ConfigOptions;
                // Starts from the base window options so inherited settings stay, then appends the
                // listener and direct-event collections serialized as plain objects.
                list.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.ObjectOnly), null, this.Listeners));
                list.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.ObjectOnly), null, this.DirectEvents));
                // The default given here is the same empty string the getter falls back on.
                list.Add("serial", "", this.Serial);
                return list;
            }
        }
        
        public override string InstanceOf {
            get {
                // Together with XType, names the client-side component this control maps to.
                return "ArchivioNewRecord";
            }
        }
        
        public override string XType {
            get {
                return "archivionewrecord";
            }
        }
        
    }
}
