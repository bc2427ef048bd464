using System;

using Ext.Net;
using ValroVex;
using ValroVex.EDM;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DocPortalExt.UI
{
	public class ArchivioDocLinks : GridPanel
	{
		#region Properties

		const int LEVEL_DEFAULT = -1;

		/// <summary>
		/// Livello di apertura dei link
		/// </summary>
		[DefaultValue(LEVEL_DEFAULT)]
		[ConfigOption]
		[Description("Livello di apertura dei link")]
		[Category("ArchivioDocLinks")]
		public Int32 Level
		{
			get
			{
				return this.State.Get<Int32>("level", LEVEL_DEFAULT);
			}
			set
			{
				this.State.Set("level", value);
			}
		}





		/// <summary>
		/// Il SYS_RECORD da selezionare
		/// </summary>
		[DefaultValue(-1)]
		[ConfigOption]
		[Description("SYS_RECORD del documento")]
		[Category("ArchivioDocLinks")]
		public Int32 SysRecord
		{
			get
			{
				return this.State.Get<Int32>("sysRecord", -1);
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
		[Category("ArchivioDocLinks")]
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

				configOptions.Add("level", LEVEL_DEFAULT, this.Level);
				configOptions.Add("sysRecord", -1, this.SysRecord);
				configOptions.Add("serial", "", this.Serial);

				return configOptions;
			}
		}
		#endregion

		#region XType

		public override string InstanceOf
		{
			get
			{
				return "ArchivioDocLinks";
			}
		}
		
		public override string XType
		{
			get
			{
				return "archiviodoclinks";
			}
		}

		#endregion

		#region Function


		/// <summary>
		/// Cancella la grig: utilizzato in navigazione targhettizzata
		/// </summary>
		public void ClearLinks()
		{
			this.Call("clearLinks");
		}

		/// <summary>
		/// aggiorna la griglia
		/// </summary>
		/// <param name="serial">seriale dell'archivio di cui mostrarè i link</param>
		/// <param name="sysRecord">sysrecord del documento di cui mostrarè i link</param>
		/// <param name="page">pagina da selezionare dopo aver caricato la griglia</param>
		public void RefreshLinks(String serial = "", int sysRecord = -1, int page = -1, bool clear = false)
		{
			if( !serial.IsNullOrEmpty() )
				this.Serial = serial;
			if (sysRecord > -1)
				this.SysRecord = sysRecord;
			this.Call("refreshLinks", serial, sysRecord, page, clear);
		}
		#endregion
	}
}
