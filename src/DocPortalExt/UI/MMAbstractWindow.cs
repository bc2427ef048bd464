/*
 * Abstract Ext.Net window base. It adds options for opening the window at a new location and an
 * automatic fit layout. The values live in State, and the three location options are serialised
 * into ConfigOptions for the client. OnInit applies the Fit layout unless HasFitLayout was set to
 * false beforehand. Subclasses such as ArchivioCtl override the client type names and extend
 * ConfigOptions in turn.
 */
using System;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Ext.Net;
using System.Xml.Serialization;
using System.ComponentModel;

namespace DocPortalExt.UI
{
	public abstract class MMAbstractWindow : AbstractWindow
	{
		#region Properties

		/// <summary>
		/// Indica se chiudere la finestra dopo averla aperta in una nuova locazione
		/// </summary>
		[DefaultValue(true)]
		[ConfigOption]
		[Description("Indica se chiudere la finestra dopo averla aperta in una nuova locazione")]
		public Boolean CloseAfterOpenInNewLocation
		{
			get
			{
				return this.State.Get<Boolean>("closeAfterOpenInNewLocation", true);
			}
			set
			{
				this.State.Set("closeAfterOpenInNewLocation", value);
			}
		}

		public Boolean HasFitLayout
		{
			get
			{
				// Not sent to the client. It is read only in OnInit and defaults to true.
				return this.State.Get<Boolean>("HasFitLayout", true );
			}
			set
			{
				this.State.Set("HasFitLayout", value);
			}
		}

		/// <summary>
		/// Tool per aprire la finestra in una nuova locazione
		/// </summary>
		[ConfigOption]
		[Description("Tool per aprire la finestra in una nuova locazione")]
		public Boolean ShowOpenInNewLocation
		{
			get
			{
				return this.State.Get<Boolean>("showOpenInNewLocation", false);
			}
			set
			{
				this.State.Set("showOpenInNewLocation", value);
			}
		}

		/// <summary>
		/// URL per l'apertura in una nuova finestra
		/// </summary>
		[ConfigOption]
		[Description("URL per l'apertura in una nuova finestra")]
		public String LocationNewUrl
		{
			get
			{
				return this.State.Get<String>("locationNewUrl", "");
			}
			set
			{
				this.State.Set("locationNewUrl", value);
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

				// The defaults passed here match the State getter defaults.
				configOptions.Add("closeAfterOpenInNewLocation", true, this.CloseAfterOpenInNewLocation);
				configOptions.Add("showOpenInNewLocation", false, this.ShowOpenInNewLocation);
				configOptions.Add("locationNewUrl", "", this.LocationNewUrl);

				return configOptions;
			}
		}
		#endregion

		#region InstanceOf/XType

		public override String InstanceOf
		{
			get
			{
				return "MMAbstractWindow";
			}
		}

		public override String XType
		{
			get
			{
				return "mmabstractwindow";
			}
		}

		#endregion

		#region Overridden
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// HasFitLayout must be set before init. A later change does not touch Layout here.
			if (this.HasFitLayout)
				this.Layout = "Fit";
		}
		#endregion

	}
}
