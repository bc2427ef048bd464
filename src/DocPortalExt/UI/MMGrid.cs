/*
 * Grid control that adds server-side Ajax events and client-side JavaScript listeners to the
 * abstract grid. It also puts both into the serialized configuration that is sent to the client.
 */
using Ext.Net;
using System;
using System.ComponentModel;
using System.Web.UI;

namespace DocPortalExt.UI
{
    /// <summary>
    /// Griglia MM. Basata su GridPanel.
    /// </summary>
    public class MMGrid : MMAbstractGrid
    {
        /// <summary>
        /// Created on first access, with this grid as owner, so a grid with no direct events still
        /// gets an empty collection.
        /// </summary>
        private GridPanelDirectEvents directEvents;
        /// <summary>
        /// Eventi server-side Ajax
        /// </summary>
        [
        ConfigOption("directEvents", JsonMode.Object),
        Category("2. Observable"),
        Description("Eventi server-side Ajax"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        [Meta]
        public GridPanelDirectEvents DirectEvents
        {
            get
            {
                return this.directEvents ?? (this.directEvents = new GridPanelDirectEvents(this));
            }
        }

        private GridPanelListeners listeners;
        /// <summary>
        /// Eventi client-side JavaScript
        /// </summary>
        [
        ConfigOption("listeners", JsonMode.Object),
        Category("2. Observable"),
        Description("Eventi client-side JavaScript"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        [Meta]
        public GridPanelListeners Listeners
        {
            get
            {
                // Created on first access, so the getter never returns null.
                return this.listeners ?? (this.listeners = new GridPanelListeners());
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Newtonsoft.Json.JsonIgnore, System.Xml.Serialization.XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Ext.Net.ConfigOptionsCollection ConfigOptions
        {
            get
            {
                // Adds both collections to the base options as JSON objects under "listeners" and
                // "directEvents", so they are part of the client configuration.
                var configs = base.ConfigOptions;
                configs.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, this.Listeners));
                configs.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null, this.DirectEvents));
                return configs;
            }
        }
    }
}
