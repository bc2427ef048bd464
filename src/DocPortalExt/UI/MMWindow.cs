/*
 * A window that adds its client listeners and direct events to its config options. When AdminOnly
 * is set, it rewrites its Show handler so the window hides itself and asks the server through
 * App.direct.IsUserAdmin whether it may appear. On a true result it is shown again with events
 * suspended, so the show listener does not run a second time. On a false result, or if the call
 * fails, a message box shows the localized not-admin text and the window closes; a failure also
 * logs the error to the console.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;
using Ext.Net;
using ValroVex;
using Newtonsoft.Json;

namespace DocPortalExt.UI
{
	public class MMWindow : MMAbstractWindow
	{
		private MMAbstractWindowDirectEvents directEvents;
		private MMAbstractWindowListeners listeners;

		/// <summary>
		/// Resolved when the instance is constructed, then placed in both message boxes of the
		/// script built in OnInit.
		/// </summary>
		private readonly string MESSAGE_USER_NOTADMIN = "MessageUserNotAdmin".GetResourceString();

		[ConfigOption]
		[Description("Indica se far visualizzare la finestra solo all'amministratore")]
		public bool AdminOnly
		{
			get
			{
				// Kept in control state under "adminOnly" and false until set.
				return State.Get("adminOnly", false);
			}
			set
			{
				State.Set("adminOnly", value);
			}
		}

		/// <summary>
		///     Client-side JavaScript Event Handlers.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Description("Eventi client-side JavaScript")]
		[NotifyParentProperty(true)]
		[ConfigOption("listeners", JsonMode.Object)]
		[Category("2. Observable")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Meta]
		public MMAbstractWindowListeners Listeners
		{
			get
			{
				// Created lazily on first access, so ConfigOptions and OnInit work on the same
				// instance.
				return listeners ?? (listeners = new MMAbstractWindowListeners());
			}
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Description("Eventi server-side Ajax")]
		[NotifyParentProperty(true)]
		[ConfigOption("directEvents", JsonMode.Object)]
		[Category("2. Observable")]
		[MetaAttribute]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public MMAbstractWindowDirectEvents DirectEvents
		{
			get
			{
				// Lazily created and bound to this window, in the same way as Listeners.
				return directEvents ?? (directEvents = new MMAbstractWindowDirectEvents(this));
			}
		}

		[JsonIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[XmlIgnore]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				ConfigOptionsCollection configOptions = base.ConfigOptions;
				// Registers listeners and direct events under their client names, serialized as
				// JSON objects, on top of the base options.
				configOptions.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, Listeners));
				configOptions.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null, DirectEvents));
				return configOptions;
			}
		}

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
			// Assigning Handler replaces any Show handler set before this point; the doubled
			// braces are String.Format escapes, so only {0} is replaced by the message.
			if (AdminOnly)
				Listeners.Show.Handler = string.Format(@"
					item.hide();
					App.direct.IsUserAdmin({{
						success: function (result) {{
							if (result) {{
								item.suspendEvents(false);
								item.show();
								item.resumeEvents();
							}} else {{
								Ext.Msg.show({{
									title: ' ',
									msg: '{0}',
									closable: false,
									buttons: Ext.Msg.OK
								}});
								item.close();
							}}
						}},
						failure: function (errorMessage) {{
							Ext.Msg.show({{
								title: ' ',
								msg: '{0}',
								closable: false,
								buttons: Ext.Msg.OK
							}});
							item.close();
							console.log(errorMessage);
						}}
					}})", MESSAGE_USER_NOTADMIN);
		}
	}
}
