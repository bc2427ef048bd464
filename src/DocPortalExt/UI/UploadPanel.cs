/*
 * Server-side definition of a file upload panel derived from AbstractPanel, rendered as
 * UploadPanel with xtype uploadpanel. It holds two string settings in the State bag, the upload
 * URL and the uploader type, both empty when unset. It exposes lazily built direct-event and
 * listener collections. ConfigOptions extends the base panel options with the two collections and
 * both settings, which is how subclasses such as ArchivioUploadPanel get their preset values to
 * the client.
 */
using Ext.Net;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;

namespace DocPortalExt.UI {
    /// <summary>
    /// Pannello per l'upload dei files
    /// </summary>
    public class UploadPanel : AbstractPanel {
        #region Attributes
        private UploadPanelDirectEvents directEvents;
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
        public UploadPanelDirectEvents DirectEvents
        {
            // Built once on first read, with this panel as parent.
            get { return this.directEvents ?? (this.directEvents = new UploadPanelDirectEvents(this)); }
        }
        #endregion
        #region Events
        private UploadPanelListeners listeners;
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
        public UploadPanelListeners Listeners
        {
            // Built once on first read, without a parent.
            get { return this.listeners ?? (this.listeners = new UploadPanelListeners()); }
        }
        #endregion
        #region Proxy
        /// <summary>
        /// Url of the script to call to perform the file upload
        /// </summary>
        [ConfigOption]
        [Category("UploadPanel")]
        [Description("URL per l'upload dei file")]
        public String UploadUrl {
            // The State key is "UploadUrl" with a capital U, while the emitted option name is
            // "uploadUrl"; the two are independent, so renaming one does not rename the other.
            get { return State.Get<String>("UploadUrl", ""); }
            set { State.Set("UploadUrl",value); }
        }
        /// <summary>
        /// Tipo di uploader da usare
        /// </summary>
        [ConfigOption]
        [Category("UploadPanel")]
        [Description("Tipo di uploader da usare")]
        public string Uploader
        {
            // Stored under "uploader"; empty when unset.
            get { return State.Get<string>("uploader", ""); }
            set { State.Set("uploader", value); }
        }

        #endregion
#region Render
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        [JsonIgnore]
        public override ConfigOptionsCollection ConfigOptions
        {
            get
            {
                ConfigOptionsCollection list = base.ConfigOptions;
                // The collections are serialized as plain objects, after the base panel options.
                list.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.ObjectOnly), null, this.Listeners));
                list.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.ObjectOnly), null, this.DirectEvents));
                list.Add("uploader", "", this.Uploader);
                // An empty string is given as the default for both settings, the same fallback the
                // getters use.
                list.Add("uploadUrl", "", this.UploadUrl);

                return list;
            }
        }

        public override string InstanceOf {
            get {
                // Client class name; ArchivioUploadPanel overrides it with its own.
                return "UploadPanel";
            }
        }

        public override string XType {
            get {
                return "uploadpanel";
            }
        }
        #endregion
    }
}
