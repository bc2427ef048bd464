/*
 * Defines a custom Ext.Net window, created on the client as "archivioctl". Its read-only flag,
 * upload size limit, record number and archive serial are held in the control's State. They are
 * sent to the client through ConfigOptions, together with its listeners and direct events. The
 * upload limit is read from the httpRuntime configuration when the control is built, and pushed to
 * the client again whenever the BeforeRender direct event reaches the server. RefreshGrid and
 * SetFileSize drive the control by calling the client methods refreshGrid and setFileSize.
 */
using ValroVex;
using ValroVex.EDM;
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

using Ext.Net;

namespace DocPortalExt.UI
{
	public class ArchivioCtl : MMAbstractWindow
	{
		/// <summary>
		/// Indica se l'archivio è in sola lettura
		/// </summary>
		[ConfigOption]
		[Description("Flag che indica se l'archivio è in sola lettura")]
		[Category("ArchivioCtl")]
		public Boolean IsReadOnly
		{
			get
			{
				// Defaults to false when never set, which matches the default passed in
				// ConfigOptions.
				return this.State.Get<Boolean>("isReadOnly", false);
			}
			set
			{
				this.State.Set("isReadOnly", value);
			}
		}
		/// <summary>
		/// La dimensione massima del file da inviare al server
		/// </summary>
		[ConfigOption]
		[DefaultValue(52428800)]
		[Description("Dimensione massima del file da inviare al server")]
		[DirectEventUpdate(MethodName = "SetFileSize")]
		[Category("ArchivioCtl")]
		public Int32 FileSize
		{
			get
			{
				// Falls back to the limit read from configuration, not to the value in the
				// DefaultValue attribute.
				return this.State.Get<Int32>("fileSize", m_size );
			}
			set
			{
				this.State.Set("fileSize", value);
			}
		}

		/// <summary>
		/// Il SYS_RECORD da selezionare
		/// </summary>
		[DefaultValue(-1)]
		[ConfigOption]
		[Description("Eventuale SYS_RECORD da selezionare")]
		[Category("ArchivioCtl")]
		public Int32 SysRecord
		{
			get
			{
				// Returns -1 when no record has been set.
				return this.State.Get<Int32>("sysRecord",-1);
			}
			set
			{
				this.State.Set("sysRecord", value);
			}
		}

		/// <summary>
		/// Il seriale dell'archivio
		/// </summary>
		[ConfigOption]
		[Description("Seriale dell'archivio")]
		[Category("ArchivioCtl")]
		public String Serial
		{
			get
			{
				return this.State.Get<String>("serial", "");
			}
			set
			{
				this.State.Set("serial", value);
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		[XmlIgnore]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ConfigOptionsCollection ConfigOptions
		{
			get
			{
				ConfigOptionsCollection configOptions = base.ConfigOptions;

				// Each Add pairs an option name with its current value and with the same default
				// the property getter uses. Listeners and direct events are added as collections.
				configOptions.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.ToCollectionForIEnumerable), null, this.Listeners));
				configOptions.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.ToCollectionForIEnumerable), null, this.DirectEvents));
				configOptions.Add("isReadOnly", false, this.IsReadOnly);
				configOptions.Add("fileSize", m_size, this.FileSize);
				configOptions.Add("sysRecord", -1, this.SysRecord);
				configOptions.Add("serial", "", this.Serial);

				return configOptions;
			}
		}

		public override String InstanceOf
		{
			get
			{
				return "ArchivioCtl";
			}
		}

		public override String XType
		{
			get
			{
				return "archivioctl";
			}
		}

		/// <summary>
		/// Set once in the constructor from httpRuntime, and zero when that section is missing.
		/// </summary>
		private readonly int m_size = 0;

		public ArchivioCtl() : base()
		{
			m_size = GetUploadMaxFileSize();
		}

		#region Member

		private WindowDirectEvents directEvents;
		/// <summary>
		/// Server side event handlers.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Category("2. Observable")]
		[NotifyParentProperty(true)]
		[Description("Evento lato server")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Meta]
		[ConfigOption("directEvents", JsonMode.ToCollectionForIEnumerable)]
		public WindowDirectEvents DirectEvents
		{
			get
			{
				// Created on first access and bound to this window.
				if (directEvents == null)
					directEvents = new WindowDirectEvents(this);

				return directEvents;
			}
		}

		private WindowListeners listeners;

		/// <summary>
		/// The client side event handlers.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Category("2. Observable")]
		[NotifyParentProperty(true)]
		[Description("Evento lato client")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Meta]
		[ConfigOption("listeners", JsonMode.ToCollectionForIEnumerable)]
		public WindowListeners Listeners
		{
			get
			{
				if (listeners == null)
					listeners = new WindowListeners();

				return listeners;
			}
		}
		#endregion

		#region Events

		#region ShowDocument

		/// <summary>
		/// Mostra il/i selezionati tramite il/i SYS_RECORD passati dall'ErchivioCtl
		/// </summary>
		public event ShowDocumentHandler ShowDocuments;

		protected virtual void OnShowDocuments(Object sender, ShowDocumentEventArgs e)
		{
			// Raised only when a handler is attached.
			if (this.ShowDocuments != null)
				this.ShowDocuments(sender, e);
		}
		#endregion

		#region Init

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// When BeforeRender reaches the server, FileSize is overwritten with the configured
			// limit and then sent to the client. A FileSize set elsewhere is replaced at that
			// point.
			DirectEvents.BeforeRender.Event += delegate
			{
				this.SetFileSize( this.FileSize = m_size );
			};
		}
		#endregion
		#endregion

		#region Operations

		private static Int32 GetUploadMaxFileSize()
		{
			Int32 rqtMaxSize = 0;

			HttpRuntimeSection section = System.Configuration.ConfigurationManager.GetSection("system.web/httpRuntime") as HttpRuntimeSection;

			if (section != null)
				rqtMaxSize = section.MaxRequestLength;

			// maxRequestLength is in kilobytes, so it is scaled to bytes. For example, 4096 gives
			// 4,194,304, and 51200 gives the 52428800 in the DefaultValue attribute.
			return rqtMaxSize * 1024;
		}

		#endregion

		#region Functions
		
		public void RefreshGrid(int sysRecord)
		{
			// The record is stored before the client call, so the server state and the rendered
			// grid agree.
			this.SysRecord = sysRecord;
			this.Call("refreshGrid", sysRecord);
		}

		public void SetFileSize(int fileSize)
		{
			// Updates only the client; FileSize is left unchanged.
			this.Call("setFileSize",fileSize);
		}
		#endregion
	}
}
