/*
 * Defines an Ext.Net plugin that reaches the browser as a config object for the client-side type
 * "PageSizeChanger", with a stateful flag, a default value, a state id, a raw array of page sizes
 * and two event hooks. Each ConfigOptions getter builds that config: the plugin adds its own keys,
 * then nests the options of its listeners and direct-events objects. Those objects expose the same
 * two events, afterChange and afterRender, as client handlers and as server-side Ajax handlers.
 * SetComboValue sends a call to the matching client method.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using System.Xml.Serialization;
using System.Drawing.Design;

using Ext.Net;
using Ext.Net.Utilities;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{
    public class PageSizeChanger : Plugin
    {
		/// <summary>
		/// Backing store shared by PageSizes and PageSizesProxy; PageSizesProxy replaces it with a
		/// default list when it is null or empty.
		/// </summary>
		private PageSizeChangerCollection m_values;
		
		/// <summary>
		/// Extends the base option set with the plugin's keys. Stateful, DefValue and StateId are
		/// each paired with a literal that matches their getter's fallback. pageSizes uses
		/// JsonMode.Raw, so the int array goes out as a bare script array.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[JsonIgnore]
		[XmlIgnore]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				ConfigOptionsCollection configOptions = base.ConfigOptions;
				configOptions.Add("stateful", false, this.Stateful);
				configOptions.Add("defaultValue", 10, this.DefValue);
				configOptions.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, this.Listeners));
				configOptions.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null, this.DirectEvents));
				configOptions.Add("stateId", "", this.StateId);
				configOptions.Add("pageSizes", new ConfigOption("pageSizes", new SerializationOptions("pageSizes", JsonMode.Raw), null, this.PageSizesProxy));
				return configOptions;
			}
		}

		/// <summary>
		/// Client-side type name used to create the plugin instance; it must match the script-side
		/// class name.
		/// </summary>
		public override string InstanceOf
		{
			get
			{
				return "PageSizeChanger";
			}
		}
		
		#region ConfigOptions
		
		/// <summary>
		/// Kept in the control's State bag rather than a field, so the value follows the page's
		/// state handling; false when never set.
		/// </summary>
		[ConfigOption]
        [Category("PageSizeChanger")]
        [Description("Flag che indica se questo plugin deve usare la modalità stateful")]
        public bool Stateful
        {
            get
            {
                return this.State.Get("Stateful", false);
            }
            set
            {
                this.State.Set("Stateful", value);
            }
        }

        /// <summary>
        /// Also read from State, falling back to 10, which matches both the DefaultValue attribute
        /// and the default in ConfigOptions.
        /// </summary>
        [ConfigOption]
        [DefaultValue(10)]
        [Category("PageSizeChanger")]
        [Description("Valore da selezionare dalla combobox")]
        public int DefValue
        {
            get
            {
                return this.State.Get("DefValue", 10);
            }
            set
            {
                this.State.Set("DefValue", value);
            }
        }

        /// <summary>
        /// Flattens PageSizes into the int array emitted under pageSizes. For example, a collection
        /// holding items 15 and 30 yields [15, 30]; an empty or null collection yields [10, 20, 25,
        /// 40, 50, 100].
        /// </summary>
        [DefaultValue(null)]
        private int[] PageSizesProxy
        {
            get
            {
                // An empty list is treated like a missing one, so declaring the collection in
                // markup with no items still produces the default sizes.
                if (m_values == null || m_values.Count == 0)
                {
                    // Assigning to m_values means PageSizes afterwards returns this filled default
                    // list.
                    m_values = new PageSizeChangerCollection();
                    m_values.Add(new PageSizeChangerItem(10)); //default value
                    m_values.Add(new PageSizeChangerItem(20));
                    m_values.Add(new PageSizeChangerItem(25));
                    m_values.Add(new PageSizeChangerItem(40));
                    m_values.Add(new PageSizeChangerItem(50));
                    m_values.Add(new PageSizeChangerItem(100));
                }

                // The array is sized from Count before the loop, so the enumeration must yield
                // exactly Count items for every index to be filled.
                int i = 0;
                int[] sizes = new int[m_values.Count];

                foreach (PageSizeChangerItem item in m_values)
                    sizes[i++] = item.Value;

                return sizes;
            }
        }

        /// <summary>
        /// Read from State with an empty-string fallback, matching the "" default given in
        /// ConfigOptions.
        /// </summary>
        [ConfigOption]
        [Category("PageSizeChanger")]
        [Description("Id unico che questo plugin userà per la gestione della modalità stateful")]
        public String StateId
        {
            get
            {
                return this.State.Get("StateId", "");
            }
            set
            {
                this.State.Set("StateId", value);
            }
        }
        
        #endregion ConfigOptions
		
        #region OptionsArray

        /// <summary>
		/// Collection of PageSizeChangerItem to be serialized into an array of values
		/// </summary>
		[PersistenceMode (PersistenceMode.InnerProperty)]
		[DefaultValue(null)]			
		public virtual PageSizeChangerCollection PageSizes
		{
			// Created lazily on first access, with view-state tracking started immediately so that
			// items added after this point are recorded in view state.
			get
			{
				if (m_values == null)
				{
					m_values = new PageSizeChangerCollection();
					((IStateManager)(m_values)).TrackViewState();
				}
				return m_values;
			}
		}
		
		#endregion OptionsArray
		
		/// <summary>
		/// Created on first read of DirectEvents, with this plugin as parent.
		/// </summary>
		private PageSizeChangerDirectEvents directEvents;

		/// <summary>
		/// Created on first read of Listeners.
		/// </summary>
		private PageSizeChangerListeners listeners;
		
		#region ClientOptions
		
		/// <summary>
		/// Gets the PageSizeChanger direct events properties.
		/// </summary>
		/// <returns>The PageSizeChanger direct event properties</returns>		
		[ConfigOption ("directEvents", JsonMode.Object)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Visible)]
		[Description ("Eventi server-side Ajax")]
        [Category ("2. Observable")]
		[PersistenceMode (PersistenceMode.InnerProperty)]
		[NotifyParentProperty (true)]
		[Meta]
		public PageSizeChangerDirectEvents DirectEvents
		{
			// Passes this plugin as parent to the new object, so server-side handlers are tied to
			// this component.
			get { return this.directEvents ?? (this.directEvents = new PageSizeChangerDirectEvents(this)); }
		}

		/// <summary>
		/// Gets the PageSizeChanger client-side events properties.
		/// </summary>
		/// <returns>The PageSizeChanger client-side event properties</returns>		
		[ConfigOption ("listeners", JsonMode.Object)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Visible)]
		[Description ("Eventi client-side JavaScript")]
        [Category ("2. Observable")]
		[PersistenceMode (PersistenceMode.InnerProperty)]
		[NotifyParentProperty (true)]
		[Meta]
		public PageSizeChangerListeners Listeners
		{
			// Lazy creation means reading Listeners always yields an object, even when no handler
			// is declared.
			get { return this.listeners ?? (this.listeners = new PageSizeChangerListeners()); }
		}
		
		#endregion ClientOptions
		
		#region Methods
		
        /// <summary>
        /// Queues a call to the client method setComboValue with the given number; when no argument
        /// is passed, 10 is sent.
        /// </summary>
        public void SetComboValue(int v = 10)
        {
            this.Call("setComboValue", new object[] { v });
        }
        
        #endregion Methods
    }
	
	/// <summary>
	/// Server-side Ajax event hooks for the plugin, serialized under directEvents.
	/// </summary>
	public class PageSizeChangerDirectEvents : ComponentDirectEvents
	{
		public PageSizeChangerDirectEvents() {}

		/// <summary>
		/// Used by PageSizeChanger.DirectEvents to set the owning component; the parameterless
		/// constructor leaves Parent unset.
		/// </summary>
		public PageSizeChangerDirectEvents (Observable parent)
		{
			this.Parent = parent;
		}
		
		#region ConfigOptions
		
		/// <summary>
		/// Evento scatenato dopo il cambio del valore della combobox
		/// </summary>
		[ConfigOption ("afterChange", typeof(DirectEventJsonConverter))]
    		[TypeConverter (typeof (ExpandableObjectConverter))]
		[Description ("Evento scatenato dopo il cambio del valore della combobox")]
		[PersistenceMode (PersistenceMode.InnerProperty)]
		[NotifyParentProperty (true)]
		[ListenerArgument (0, "item", typeof (object))]
        	    	[ListenerArgument (1, "e", typeof (object))]
		public virtual ComponentDirectEvent AfterChange
		{
			// Lazily created with this collection as owner; the ListenerArgument attributes
			// describe the two arguments, item and e.
			get { return this.afterChange ?? (this.afterChange = new ComponentDirectEvent(this)); }
		}
		
		/// <summary>
		/// Evento scatenato dopo il render del plugin
		/// </summary>
		[ConfigOption ("afterRender", typeof(DirectEventJsonConverter))]
    		[TypeConverter (typeof (ExpandableObjectConverter))]
		[Description ("Evento scatenato dopo il render del plugin")]
		[PersistenceMode (PersistenceMode.InnerProperty)]
		[NotifyParentProperty (true)]
		[ListenerArgument (0, "item", typeof (object))]
		public virtual ComponentDirectEvent AfterRender
		{
			get { return this.afterRender ?? (this.afterRender = new ComponentDirectEvent(this)); }
		}
		
		/// <summary>
		/// Adds the two events to the base options, each serialized through
		/// DirectEventJsonConverter.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable (false)]
		[JsonIgnore]
		[XmlIgnore]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				ConfigOptionsCollection configOptions = base.ConfigOptions ;
				configOptions.Add ("afterChange", new ConfigOption("afterChange", new SerializationOptions ("afterChange", typeof(DirectEventJsonConverter)), null, this.AfterChange));
				configOptions.Add ("afterRender", new ConfigOption("afterRender", new SerializationOptions ("afterRender", typeof(DirectEventJsonConverter)), null, this.AfterRender));
				return configOptions;
			}
		}
		
    	    	/// <summary>
    	    	/// Backing fields for the lazy getters above; null until first read.
    	    	/// </summary>
    	    	private ComponentDirectEvent afterChange;
    	    	private ComponentDirectEvent afterRender;
		#endregion ConfigOptions
	}

	/// <summary>
	/// A Ext.Net.ComponentListener instance to bind client-side JavaScript handlers to component events.
	/// </summary>
	public class PageSizeChangerListeners : ComponentListeners
	{
		/// <summary>
		/// Client-side JavaScript handlers for the plugin, serialized under listeners.
		/// </summary>
		public PageSizeChangerListeners() {}
		#region ConfigOptions
		
		/// <summary>
		/// Same two keys as the direct-events class, but written with ListenerJsonConverter, so
		/// they are emitted as client-side handler config.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable (false)]
		[JsonIgnore]
		[XmlIgnore]
		public override ConfigOptionsCollection ConfigOptions
		{ get {
			ConfigOptionsCollection configOptions = base.ConfigOptions ;
			configOptions.Add ("afterChange", new ConfigOption("afterChange", new SerializationOptions ("afterChange", typeof(ListenerJsonConverter)), null, this.AfterChange));
			configOptions.Add ("afterRender", new ConfigOption("afterRender", new SerializationOptions ("afterRender", typeof(ListenerJsonConverter)), null, this.AfterRender));
			return configOptions;
		} }
		
		/// <summary>
		/// Evento scatenato dopo il cambio del valore della combobox
		/// </summary>
		[ConfigOption ("afterChange", typeof(ListenerJsonConverter))]
    		[TypeConverter (typeof (ExpandableObjectConverter))]
		[Description ("Evento scatenato dopo il cambio del valore della combobox")]
		[PersistenceMode (PersistenceMode.InnerProperty)]
		[NotifyParentProperty (true)]
		[ListenerArgument (0, "item", typeof (object))]
        	    	[ListenerArgument (1, "e", typeof (object))]
		public virtual ComponentListener AfterChange
		{ 
			// Creates an empty listener on first access so markup can set its handler.
			get { return this.afterChange ?? (this.afterChange = new ComponentListener()); }
		}
		
		/// <summary>
		/// Evento scatenato dopo il render del plugin
		/// </summary>
		[ConfigOption ("afterRender", typeof(ListenerJsonConverter))]
    		[TypeConverter (typeof (ExpandableObjectConverter))]
		[Description ("Evento scatenato dopo il render del plugin")]
		[PersistenceMode (PersistenceMode.InnerProperty)]
		[NotifyParentProperty (true)]
		[ListenerArgument (0, "item", typeof (object))]
		public virtual ComponentListener AfterRender
		{ 
			// Receives one argument, item, per its ListenerArgument attribute.
			get { return this.afterRender ?? (this.afterRender = new ComponentListener()); }
		}
		
		#endregion ConfigOptions
		
		/// <summary>
		/// Backing fields for the lazy listener getters; null until first read.
		/// </summary>
		private ComponentListener afterChange;
		private ComponentListener afterRender;
	}
}
