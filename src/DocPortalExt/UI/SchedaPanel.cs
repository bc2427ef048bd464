/*
 * A panel rendered on the client as "SchedaPanel" with xtype "schedapanel". It keeps a record
 * number and an archive serial in control state and sends both as config options. Its
 * DirectEventUpdate attributes name SetSysRecord and SetSerial as the update methods, and these
 * call the matching client methods. ReloadData asks the client component to call its reloadData.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;
using Ext.Net;
using Ext.Net.Utilities;
using Newtonsoft.Json;

namespace DocPortalExt.UI
{
	public class SchedaPanel : Panel
	{
		#region ConfigOptions

		[JsonIgnore]
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				ConfigOptionsCollection configOptions = base.ConfigOptions;

				// The defaults passed here, -1 and "", are the same as the property getters'
				// defaults.
				configOptions.Add("sysRecord", -1, SysRecord);
				configOptions.Add("serial", "", Serial);

				return configOptions;
			}
		}

		#endregion ConfigOptions

		[Category("SchedaWindow")]
		[Meta]
		[ConfigOption]
		[DefaultValue(-1)]
		[Description("Eventuale SYS_RECORD")]
		[DirectEventUpdate(MethodName="SetSysRecord")]
		public int SysRecord
		{
			get
			{
				// Returns -1 while no value has been stored under "SysRecord".
				return State.Get("SysRecord", -1);
			}
			set
			{
				State.Set("SysRecord", value);
			}
		}

		[Meta]
		[ConfigOption]
		[Description("Seriale dell'archivio")]
		[Category("SchedaWindow")]
		[DirectEventUpdate(MethodName = "SetSerial")]
		public string Serial
		{
			// Returns an empty string until a serial is stored.
			get { return State.Get("Serial", ""); }
			set { State.Set("Serial", value); }
		}

		public override string InstanceOf
		{
			get
			{
				return "SchedaPanel";
			}
		}

		public override string XType
		{
			get
			{
				return "schedapanel";
			}
		}

		public void ReloadData()
		{
			// Only queues a client-side call; no server-side state changes.
			Call("reloadData");
		}

		protected virtual void SetSysRecord(int record)
		{
			// Sends the new record number to the client component's setSysRecord.
			Call("setSysRecord", record);
		}

		protected virtual void SetSerial(string serial)
		{
			Call("setSerial", serial);
		}
	}
}
