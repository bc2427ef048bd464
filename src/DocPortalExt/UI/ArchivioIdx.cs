/*
 * Defines an Ext.Net window component that keeps its options in the control's State bag and sends
 * them to the browser through its ConfigOptions override. It comes with two companion classes that
 * declare the cancelIndex and confirmIndex events: one for server-side Ajax handlers and one for
 * client-side listeners. The window creates its DirectEvents and Listeners holders on first access
 * and adds them, with its four own options, to the collection it inherits from its base window.
 * The constructor seeds every option, and InstanceOf and XType give the client class name and
 * xtype that the serialized config refers to.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Xml.Serialization;
using Ext.Net;
using Ext.Net.Utilities;
using Newtonsoft.Json;


namespace DocPortalExt.UI
{
    /// <summary>
    /// The Window component provides specialized rendering of window elements to open fully skinned windows. It extends Panel so it inherits all Panel config, properties and methods. Window performs extensive DOM manipulation heavily using Ext.ElementEx, so knowledge and understanding of working with Ext.ElementEx is required when taking advantage of the available methods and events. Window registers itself in WindowMgr, a WindowGroup instance which provides window management. 
    /// </summary>
    public class ArchivioIdx : MMAbstractWindow
    {
        /// <summary>
        /// Stays null until the DirectEvents getter first runs; the holder is then built with this
        /// window as its parent.
        /// </summary>
        private ArchivioIdxDirectEvents directEvents;
        private ArchivioIdxListeners listeners;

        #region Config Options

        /// <summary>
        /// Flag che indica se chiudera la finestra dopo l'evento cancelIndex
        /// </summary>
        [Description("Flag che indica se chiudera la finestra dopo l'evento cancelIndex")]
        [Category("ArchivioIdx")]
        [DefaultValue(true)]
        [ConfigOption]
        public bool CloseOnCancel
        {
            // When nothing is stored under this key, the getter returns true, so an unset option
            // means the window closes after cancelIndex.
            get
            {
                return this.State.Get<bool>("closeOnCancel", true);
            }

            // Writes to the same State key the getter reads, and the key strings must match
            // exactly or the stored value is never seen.
            set { this.State.Set("closeOnCancel", value); }
        }

        /// <summary>
        /// Flag che indica se chiudera la finestra dopo l'evento cancelIndex
        /// </summary>
        [Description("Flag che indica se chiudera la finestra dopo l'evento cancelIndex")]
        [Category("ArchivioIdx")]
        [ConfigOption]
        public bool CloseOnConfirm
        {
            // When nothing is stored, the getter falls back to true, but the constructor always
            // stores false first, so a new instance reports false until it is set.
            get
            {
                return this.State.Get<bool>("closeOnConfirm", true);
            }

            // Stored under "closeOnConfirm", the same key that ConfigOptions serializes.
            set { this.State.Set("closeOnConfirm", value); }
        }

        /// <summary>
        /// Indice da selezionare
        /// </summary>
        [Description("Indice da selezionare")]
        [Category("ArchivioIdx")]
        [DefaultValue(-1)]
        [ConfigOption]
        public int Index
        {
            get
            {
                // Returns -1 when nothing is stored, the same value that the constructor and
                // ConfigOptions use as the default.
                return this.State.Get<int>("index", -1);
            }

            set { this.State.Set("index", value); }
        }

        /// <summary>
        /// Struttura da associare alla griglia (lista indici)
        /// </summary>
        [Description("Struttura da associare alla griglia (lista indici)")]
        [Category("ArchivioIdx")]
        [DefaultValue("[]")]
        [ConfigOption]
        public string IndexesList
        {
            get
            {
                // The fallback "[]" is a string; the getter returns whatever text was stored, and
                // nothing here parses or checks it.
                return this.State.Get<string>("indexesList", "[]");
            }

            // The value is kept as raw text and is sent to the client under "indexesList".
            set { this.State.Set("indexesList", value); }
        }
        #endregion

        #region Events
        /// <summary>
        /// Server-side Ajax event listeners
        /// </summary>
        [Description("Eventi server-side Ajax")]
        [Category("2. Observable")]
        [NotifyParentProperty(true),
        PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
        ConfigOption("directEvents", JsonMode.Object),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Meta]
        public ArchivioIdxDirectEvents DirectEvents
        {
            get
            {
                // The holder is created on the first read and cached, so handlers added through
                // earlier reads are kept on later calls.
                return this.directEvents ?? (this.directEvents = new ArchivioIdxDirectEvents(this));
            }
        }

        /// <summary>
        /// Client-side JavaScript Event Handlers, {component} scope
        /// </summary>
        [Description("Eventi client-side JavaScript")]
        [Category("2. Observable")]
        [NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        ConfigOption("listeners", JsonMode.Object),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Meta]
        public ArchivioIdxListeners Listeners
        {
            get
            {
                // Uses the same lazy caching as DirectEvents, but the listeners holder is built
                // without a parent reference.
                return this.listeners ?? (this.listeners = new ArchivioIdxListeners());
            }
        }

        #endregion
        #region new 

        public override string Title
        {
            get
            {
                // The getter is unchanged; only the setter differs from the base window.
                return base.Title;
            }
            set
            {
                // The setter appends rather than replaces. If base.Title is "Indexes" and the
                // value is "Doc", the result is "Indexes Doc". If base.Title is empty, Trim drops
                // the leading space and the result is just "Doc". Every assignment adds more text.
                base.Title = (base.Title + " " + value).Trim();
            }
        }        
        #endregion

        #region Methods
        /// <summary>
        /// Config options of the ArchivioIdx window as sent to Ext.Net.
        /// </summary>
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [JsonIgnore]
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                // Starts from the base window's collection, so inherited Panel and Window options
                // are serialized along with the ones added below.
                ConfigOptionsCollection configOpts = base.ConfigOptions;

                // Listeners and DirectEvents are read through their lazy getters here, so
                // serializing always creates both holders if they do not exist yet.
                configOpts.Add("listeners",
                    new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, this.Listeners)
                );

                configOpts.Add("directEvents",
                    new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null, this.DirectEvents)
                );

                // Each Add takes the client key, a default and the current value read from State.
                configOpts.Add("closeOnCancel", true, this.CloseOnCancel);
                // Here closeOnConfirm is given false as its default, matching the constructor
                // rather than the getter's fallback of true.
                configOpts.Add("closeOnConfirm", false, this.CloseOnConfirm);
                configOpts.Add("index", -1, this.Index);
                // The index list is passed on as the string held in State.
                configOpts.Add("indexesList", "[]", this.IndexesList);

                return configOpts;
            }
        }

        /// <summary>
        /// The client class name that the serialized config refers to.
        /// </summary>
        public override string InstanceOf
        {
            get
            {
                return "ArchivioIdx";
            }
        }

        /// <summary>
        /// The xtype string written for this component; it is lowercase, unlike InstanceOf.
        /// </summary>
        public override string XType
        {
            get
            {
                return "archivioidx";
            }
        }
        #endregion

        public ArchivioIdx()
        {
            // Every option is stored explicitly, so State always holds a value and the getters'
            // fallbacks are bypassed for new instances.
            this.CloseOnCancel = true;
            this.CloseOnConfirm = false;
            this.Index = -1;
            // Default size is 400 pixels high and 350 wide; markup or code can set other values
            // after construction.
            this.Height = 400;
            this.Width = 350;
            this.IndexesList = "[]";
            // Goes through the overridden Title setter, so the resource text is appended to any
            // title the base class already holds.
            this.Title = "Indexes".GetResourceString();
        }
    }

    /// <summary>
    /// Server side Ajax event handling for the Window.
    /// </summary>
    public class ArchivioIdxDirectEvents : WindowDirectEvents
    {
        /// <summary>
        /// Created on first access by CancelIndex; nothing is allocated for events that are never
        /// read.
        /// </summary>
        private ComponentDirectEvent cancelIndex;

        private ComponentDirectEvent confirmIndex;

        /// <summary>
        /// Builds the holder without a parent, unlike the constructor used by
        /// ArchivioIdx.DirectEvents.
        /// </summary>
        public ArchivioIdxDirectEvents() { }

        public ArchivioIdxDirectEvents(Observable parent) : base(parent) { }


        #region Events

        #region ConfigOptions

        /// <summary>
        /// Metodo sovrascritto che restituisce le proprietà esattamente come dovranno essere mandate al ExtNet 
        /// e che faranno tornare indietro i relativi eventi
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [XmlIgnore]
        [JsonIgnore]
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                // Adds the two custom events to the window events inherited from
                // WindowDirectEvents.
                ConfigOptionsCollection configOpts = base.ConfigOptions;

                // DirectEventJsonConverter writes this event under the key "cancelIndex", which
                // must match the event name the client window raises.
                configOpts.Add("cancelIndex",
                    new ConfigOption("cancelIndex", new SerializationOptions("cancelIndex", typeof(DirectEventJsonConverter)), null, this.CancelIndex)
                );

                // Serialized the same way as cancelIndex; both events are always added, even when
                // no handler is set.
                configOpts.Add("confirmIndex",
                    new ConfigOption("confirmIndex", new SerializationOptions("confirmIndex", typeof(DirectEventJsonConverter)), null, this.ConfirmIndex)
                );

                return configOpts;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Event fired for DirectEvnet CancelIndex
        /// </summary>
        [NotifyParentProperty(true)]
        [Description("Evento scatenato alla pressione del tasto annulla")]        
        [ListenerArgument(0, "item", typeof(ArchivioIdx))]
        [ConfigOption("cancelIndex", typeof(DirectEventJsonConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty), TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentDirectEvent CancelIndex
        {
            get
            {
                // The direct event is created with this holder as its owner and cached, so later
                // reads return the same object.
                return this.cancelIndex ?? (this.cancelIndex = new ComponentDirectEvent(this));
            }
        }

        /// <summary>
        /// Event fired for DirectEnvet ConfirmIndex
        /// </summary>
        [NotifyParentProperty(true)]
        [Description("Evento scatenato alla pressione del tasto conferma")]
        [ListenerArgument(0, "item", typeof(ArchivioIdx))]
        [ListenerArgument(1, "index", typeof(int))]
        [ListenerArgument(2, "name", typeof(string))]
        [ConfigOption("confirmIndex", typeof(DirectEventJsonConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty), TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentDirectEvent ConfirmIndex
        {
            get
            {
                // Per its ListenerArgument attributes, this event carries item, index and name, in
                // that order.
                return this.confirmIndex ?? (this.confirmIndex = new ComponentDirectEvent(this));
            }
        }
    }

    /// <summary>
    /// Client side event handling for the Window.
    /// </summary>
    public class ArchivioIdxListeners : WindowListeners
    {
        private ComponentListener cancelIndex;

        private ComponentListener confirmIndex;

        #region ConfigOptions

        /// <summary>
        /// Override method that return the properties exactly as you will need for Ext.Net and that they will return back
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [XmlIgnore]
        [JsonIgnore]
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                // Mirrors the direct events class, but uses ListenerJsonConverter so handlers are
                // written as client JavaScript functions.
                ConfigOptionsCollection configOpts = base.ConfigOptions;

                configOpts.Add("cancelIndex",
                    new ConfigOption("cancelIndex", new SerializationOptions("cancelIndex", typeof(ListenerJsonConverter)), null, this.CancelIndex)
                );

                // Uses the same "confirmIndex" key as the server-side version, so both sides hook
                // the same client event.
                configOpts.Add("confirmIndex",
                    new ConfigOption("confirmIndex", new SerializationOptions("confirmIndex", typeof(ListenerJsonConverter)), null, this.ConfirmIndex)
                );

                return configOpts;
            }
        }

        #endregion

        /// <summary>
        /// Listener for CancelIndex
        /// </summary>
        [NotifyParentProperty(true)]
        [Description("Evento scatenato alla pressione del tasto annulla")]
        [ListenerArgument(0, "item", typeof(ArchivioIdx))]
        [ConfigOption("cancelIndex", typeof(ListenerJsonConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty), TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentListener CancelIndex
        {
            get
            {
                // Unlike the direct events, the listener is created with no owner argument; it is
                // cached after the first read.
                return this.cancelIndex ?? (this.cancelIndex = new ComponentListener());
            }
        }

        /// <summary>
        /// Listener for ConfirmIndex
        /// </summary>
        [NotifyParentProperty(true)]
        [Description("Evento scatenato alla pressione del tasto conferma")]
        [ListenerArgument(0, "item", typeof(ArchivioIdx))]
        [ListenerArgument(1, "index", typeof(int))]
        [ListenerArgument(2, "name", typeof(string))]
        [ConfigOption("confirmIndex", typeof(ListenerJsonConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty), TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual ComponentListener ConfirmIndex
        {
            get
            {
                // Handlers written here receive item, index and name in the order given by the
                // ListenerArgument attributes.
                return this.confirmIndex ?? (this.confirmIndex = new ComponentListener());
            }
        }
    }
}
