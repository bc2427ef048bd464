/*
 * Defines a custom Ext.Net window component with server-side configuration for a field name, grid
 * data and a preset search value. It also adds a confirmChoice event that can be handled by a
 * server Ajax call or by a client listener. Each property keeps its value in the component State
 * with a default. ConfigOptions adds these values and the event holders to the options Ext.Net
 * serializes into the client config, and InstanceOf and XType tell the client which class to
 * build. The two event classes each add their own confirmChoice entry, one with the direct-event
 * converter and one with the listener converter.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;
using Ext.Net;
using ValroVex;
using Newtonsoft.Json;

namespace DocPortalExt.UI
{
	public class WindowDizionario : AbstractWindow
	{
		/// <summary>
		/// Created lazily on first access so that a window without events builds neither holder.
		/// </summary>
		private WindowDizionarioDirectEvents directEvents;
		private WindowDizionarioListeners listeners;

		[DefaultValue(""), ConfigOption]
		[Description("Legge/Imposta il campo da ricercare")]
		[Category(nameof(WindowDizionario))]
		public string FieldToFind
		{
			// Stored in State under "fieldToFind" with "" as the fallback. This key is separate
			// from the "fieldToFind" name used in ConfigOptions.
			get { return State.Get("fieldToFind", ""); }
			set { State.Set("fieldToFind", value); }
		}

		[DefaultValue("[]"), ConfigOption]
		[Description("Legge/Imposta i dati da associare alla griglia")]
		[Category(nameof(WindowDizionario))]
		public string JSON
		{
			// Grid data as a JSON string. The "[]" default is an empty array, and ConfigOptions
			// writes the value unquoted.
			get { return State.Get("json", "[]"); }
			set { State.Set("json", value); }
		}

		[DefaultValue(""), ConfigOption]
		[Description("Legge/Imposta il valore da impostare nella textbox di ricerca")]
		[Category(nameof(WindowDizionario))]
		public string ValuePreset
		{
			get { return State.Get("valuePreset", ""); }
			set { State.Set("valuePreset", value); }
		}

		[Description("Eventi server-side Ajax")]
		[Category("2. Observable")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), NotifyParentProperty(true),
		 PersistenceMode(PersistenceMode.InnerProperty), Meta, ConfigOption("directEvents", JsonMode.Object)]
		public WindowDizionarioDirectEvents DirectEvents
		{
			get
			{
				// The holder is built with this window as parent, so the events it creates belong
				// to this component.
				if (directEvents == null)
					directEvents = new WindowDizionarioDirectEvents(this);
				return directEvents;
			}
		}

		[Description("Eventi client-side JavaScript")]
		[Category("2. Observable")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), NotifyParentProperty(true),
		 PersistenceMode(PersistenceMode.InnerProperty), Meta, ConfigOption("listeners", JsonMode.Object)]
		public WindowDizionarioListeners Listeners
		{
			get { return listeners ?? (listeners = new WindowDizionarioListeners()); }
		}

		[Browsable(false)]
		[JsonIgnore]
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				var configOptions = base.ConfigOptions;
				// The third ConfigOption argument is the default value. Ext.Net leaves out an
				// option whose value equals it, so unset properties add nothing to the client
				// config.
				configOptions.Add("listeners",
					new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null,
						Listeners));
				configOptions.Add("directEvents",
					new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null,
						DirectEvents));
				// JsonMode.Raw writes these strings into the config unquoted, so each value must
				// already be valid JavaScript. For JSON that means an array or object literal.
				configOptions.Add("fieldToFind",
					new ConfigOption("fieldToFind", new SerializationOptions("fieldToFind", JsonMode.Raw),
						"", FieldToFind));
				configOptions.Add("json",
					new ConfigOption("json", new SerializationOptions("json", JsonMode.Raw),
						"[]", JSON));
				configOptions.Add("valuePreset",
					new ConfigOption("valuePreset", new SerializationOptions("valuePreset", JsonMode.Raw),
						"", ValuePreset));
				return configOptions;
			}
		}

		public override string InstanceOf
		{
			// The client class name to instantiate. XType below is the same name in lower case.
			get { return nameof(WindowDizionario); }
		}

		public override string XType
		{
			get { return nameof(WindowDizionario).ToLower(); }
		}
	}

	public class WindowDizionarioDirectEvents : MMAbstractWindowDirectEvents
	{
		private ComponentDirectEvent confirmChoice;

		/// <summary>
		/// The parameterless constructor leaves the holder without a parent. The window itself uses
		/// the constructor that takes a parent.
		/// </summary>
		public WindowDizionarioDirectEvents()
		{
		}

		public WindowDizionarioDirectEvents(Observable parent)
			: base(parent)
		{
		}

		[Browsable(false)]
		[JsonIgnore]
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				var configOptions = base.ConfigOptions;
				// Uses DirectEventJsonConverter, so confirmChoice is serialized as a server Ajax
				// call, not a client function.
				configOptions.Add("confirmChoice",
					new ConfigOption("confirmChoice", new SerializationOptions("confirmChoice", typeof (DirectEventJsonConverter)), null,
						ConfirmChoice));
				return configOptions;
			}
		}

		[Description("Evento scatenato alla conferma del valore")]
		[ListenerArgument(2, "value", typeof (string))]
		[ListenerArgument(0, "item", typeof (WindowDizionario))]
		[ListenerArgument(1, "field", typeof (string))]
		[NotifyParentProperty(true),
		 PersistenceMode(PersistenceMode.InnerProperty), ConfigOption("confirmChoice", typeof (DirectEventJsonConverter))]
		[TypeConverter(typeof (ExpandableObjectConverter))]
		public virtual ComponentDirectEvent ConfirmChoice
		{
			// Created lazily with this holder as its owner.
			get { return confirmChoice ?? (confirmChoice = new ComponentDirectEvent(this)); }
		}
	}

	public class WindowDizionarioListeners : MMAbstractWindowListeners
	{
		private ComponentListener confirmChoice;

		[JsonIgnore]
		[XmlIgnore]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				var configOptions = base.ConfigOptions;
				// Uses ListenerJsonConverter, so confirmChoice is serialized as a client-side
				// JavaScript handler.
				configOptions.Add("confirmChoice",
					new ConfigOption("confirmChoice", new SerializationOptions("confirmChoice", typeof (ListenerJsonConverter)), null,
						ConfirmChoice));
				return configOptions;
			}
		}

		[Description("Evento scatenato alla conferma del valore")]
		[ListenerArgument(2, "value", typeof (string))]
		[ListenerArgument(1, "field", typeof (string))]
		[NotifyParentProperty(true),
		 PersistenceMode(PersistenceMode.InnerProperty), ConfigOption("confirmChoice", typeof (ListenerJsonConverter))]
		[ListenerArgument(0, "item", typeof(WindowDizionario))]
		[TypeConverter(typeof (ExpandableObjectConverter))]
		public virtual ComponentListener ConfirmChoice
		{
			// Takes the same three arguments as the direct event, in the order item, field, value.
			get { return confirmChoice ?? (confirmChoice = new ComponentListener()); }
		}
	}
}
