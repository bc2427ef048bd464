/*
 * Defines a server-side Ext.Net component, derived from MMAbstractWindow, that carries the
 * settings of a sort window: an archive serial, a list of field names, an ORDER BY condition and a
 * commit-after-edit flag. These values live in the control's State bag and are read and written
 * through properties, not fields. When the component is serialized, the ConfigOptions override
 * adds them to the base options, along with the listener and direct-event collections, which are
 * created on first access. InstanceOf and XType link the output to the matching client-side class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;
using Ext.Net;
using Newtonsoft.Json;

namespace DocPortalExt.UI {

    public class ArchivioSort : MMAbstractWindow
	{
        /// <summary>
        /// Costruttore per defaults inseriti
        /// </summary>
        public ArchivioSort() {
            // Unit.Parse reads "480px" as 480 pixels. These are only starting sizes: values set
            // later from markup or code overwrite them.
            this.Height = System.Web.UI.WebControls.Unit.Parse("480px");
            this.Width = System.Web.UI.WebControls.Unit.Parse("360px");
        }
		/// <summary>
		/// The DirectEvents getter creates this on first access and passes this window to the
		/// collection's constructor as its owner.
		/// </summary>
		private ArchivioSortDirectEvents directEvents;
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
        public ArchivioSortDirectEvents DirectEvents
        {
            get { return this.directEvents ?? (this.directEvents = new ArchivioSortDirectEvents(this)); }
        }
		
		/// <summary>
		/// The Listeners getter creates this on first access. Unlike the direct events, the
		/// listener collection gets no reference to this window.
		/// </summary>
		private ArchivioSortListeners listeners;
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
        public ArchivioSortListeners Listeners
        {
            get { return this.listeners ?? (this.listeners = new ArchivioSortListeners()); }
        }
        
        /// <summary>
        /// Seriale dell'archivio
        /// </summary>
        [ConfigOption]
        [Category("ArchivioSort")]
        [Description("Seriale dell'archivio")]
        public String Serial{
            // Stored in the State bag under "serial", with an empty string as the fallback when
            // nothing has been stored.
            get { return State.Get<String>("serial", ""); }
            set { State.Set("serial", value); }
        }

        /// <summary>
        /// Array con i nomi dei campi
        /// </summary>
        [ConfigOption]
        [Category("ArchivioSort")]
        [Description("Array con i nomi dei campi")]
        public List<String> FieldsName{
            // Falls back to a new empty list when "fieldsName" has no stored value. The
            // ConfigOptions entry below uses "[]" as the matching default.
            get { return State.Get<List<String>>("fieldsName", new List<string>()); }
            set { State.Set("fieldsName", value); }
        }
        
        [ConfigOption]
        [Description("Indica se contrassegnare il record come modificato dopo l'edit")]
        [Category("ArchivioSort")]
        [DefaultValue(true)]
        public bool CommitAfterEdit{
            // The fallback here, the DefaultValue attribute and the default passed in
            // ConfigOptions are all true, so change all three together.
            get { return State.Get<bool>("commitAfterEdit", true); }
            set { State.Set("commitAfterEdit", value); }
        }

        /// <summary>
        /// Condizione di ordinamento
        /// </summary>
        [ConfigOption]
        [Category("ArchivioSort")]
        [Description("Stringa con la clausola ORDER BY da impostare")]
        public string SortCondition{
            // Holds the ORDER BY clause as a raw string. The empty-string fallback matches the
            // default passed in ConfigOptions.
            get { return State.Get<string>("sortCondition", ""); }
            set { State.Set("sortCondition", value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        public override ConfigOptionsCollection ConfigOptions {
            get {
                // Starts from the base options and appends this class's entries. Each key repeats
                // the name in the ConfigOption attribute on its property, so renaming one means
                // renaming the other.
                ConfigOptionsCollection list = base.ConfigOptions;
                list.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.ObjectOnly), null, this.Listeners));
                list.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.ObjectOnly), null, this.DirectEvents));
                // fieldsName is serialized with JsonMode.Object, so the list goes out as JSON with
                // "[]" as its default.
                list.Add("fieldsName", new ConfigOption("fieldsName", new SerializationOptions("fieldsName", JsonMode.Object), "[]", this.FieldsName));
                // Short overload taking name, default and current value, used the same way for
                // serial and sortCondition.
                list.Add("commitAfterEdit", true, this.CommitAfterEdit);
                list.Add("serial", "", this.Serial);
                list.Add("sortCondition", "", this.SortCondition);
                return list;
            }
        }
        
        /// <summary>
        /// Client-side class name used when the component is rendered. It and the xtype below have
        /// to match the class defined in script.
        /// </summary>
        public override string InstanceOf {
            get {
                return "ArchivioSort";
            }
        }
        
        public override string XType {
            get {
                return "archiviosort";
            }
        }
        
    }
}
