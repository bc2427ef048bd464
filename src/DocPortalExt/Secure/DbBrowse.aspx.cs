#region Libraries

using System;
using System.Collections.Generic;

using Ext.Net;

using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;

#endregion

namespace DocPortalExt.Secure
{
	public class DbBrowse : AuthenticatedBasePage
	{
		#region Controls

		protected Hidden hdnIsAdmin;
		protected Menu treeMenu;
		protected Panel pnlTreeView;
		protected ComboBox cmbSearch;
		protected Button cmdSearchArchive;
		protected Store storeAutoComplete;
		protected TabPanel tabArchive;
		protected UI.DbElencoTreeControlWeb treeArchivi;
		protected UI.DbElencoControlWeb gridElenco;
		protected Panel pnlCenter;
		protected Panel pnlEast;

		#endregion

		#region Private Properties

		private ArchivioList OpenedList
		{
			get { var list = ViewState["OpenedList"].To<ArchivioList>(); if (list == null) OpenedList = list = new ArchivioList(); return list; }
			set { ViewState["OpenedList"] = value; }
		}

		private bool IsThreePanels
		{
			get { return ViewState["IsThreePanels"].To<bool>(true); }
			set { ViewState["IsThreePanels"] = value; }
		}

		private System.Collections.Hashtable SysRecords
		{
			get
			{
				var data = ViewState["SysRecords"].To<System.Collections.Hashtable>();

				if (data == null)
					SysRecords = data = new System.Collections.Hashtable();

				return data;
			}
			set { ViewState["SysRecords"] = value; }
		}

		#endregion

		/// <summary>
		/// OnInit
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Recupero il valore del campo IsAdmin
			this.hdnIsAdmin.Value = SiteFunc.IsSiteAdministrator;

			/* Setto il nome dell'EDM */
			if (EDMCore.Config.CheckExists())
				this.pnlTreeView.Title = EDMCore.Config.Descrizione;

			/* Gestiscono i layout se sono system admistrator */
			if (SiteFunc.IsSiteAdministrator)
			{ 
				// Nascondo il pannello con l'albero
				this.pnlTreeView.Collapse();
				
				// Nascondo il pannello Eventi & Operazioni
				this.pnlEast.Collapse();
			}
		}


		/// <summary>
		/// OnLoad
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			/* Carico i dati */
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
				if (!IsPostBack)
				{
					if (Global.IsLogin)
					{
						/* Carico i dati delle aree */
						var config = EDMCore.Config;
						var section = DbElenco.GetArchiviXml(config, PermessiUtente.ApriDb, 0);

						/* Elenco sinistro (Albero) */
						this.treeArchivi.AddContent(config, section, DbElencoTreeStateUsage.Yes);

						/* Elenco di destra (Lista) */
						var list = new List<ArchivioInfo>();
						var areas = Aree.SkipFirstArea(section);
						GetListArchive(ref list, areas);

						// Sorting the list Asc by Name
						list.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase));
						
						// DataSource the store
						this.gridElenco.GetStore().DataSource = list;
						this.gridElenco.GetStore().DataBind();
						
						// Show/Hide the pnlEast panel
						using (var edm = Config)
						{
							if (edm != null)
								if (edm.Utente.General.HorizontalLayout == EDMHorizontalLayout.TwoPanels)
								{
									this.pnlEast.Hide();
									IsThreePanels = false;
								}
						}
					}
				}

				/* Instanzio gli schedari aperti precedentemente */
				foreach (var a in OpenedList)
					pnlCenter.Add(InstanceArchivio(a.Serial), false);
				}
			}
			catch (Exception ex)
			{
				ex.Catch();
			}
		}


		protected void OnElencoClick(object sender, DirectEventArgs e)
		{
			var serial = e.ExtraParams["Serial"] ?? "";

			// Verifica se è un serial valido
			if (serial.IsNullOrEmpty(false))
				return;

			this.treeArchivi.SelectArchivio(serial);
		}


		/// <summary>
		/// Evento richiamato encessario quando si clicca due volte su un archivio per aprirlo
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnItemClick(object sender, DirectEventArgs e)
		{
			var serial = e.ExtraParams["SYS_SERIALE"] ?? "";

			if (serial.IsNullOrEmpty(false))
				return;

			// Verifico se l'utente è un amministratore o no
			if (!UserCanOpenDb(serial))
			{
				X.Msg.Alert("", "ArchiveOpenDeny".GetResourceString()).Show();
				return;
			}

			this.gridElenco.SelectArchive(serial, true);
			this.OpenArchivio(serial);
		}


		/// <summary>
		/// Evento richiamato encessario quando si va nella modalità "Tutti" per aprire un archivio
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnOpenArchiveMessageBus(object sender, DirectEventArgs e)
		{
			var serial = e.ExtraParams["SYS_SERIALE"] ?? "";
			var record = new Any(e.ExtraParams["SYS_RECORD"]).To<int>(-1);

			if (serial.IsNullOrEmpty(false))
				return;

			// Verifico se l'utente è un amministratore o no
			if (!UserCanOpenDb(serial))
			{
				X.Msg.Alert("", "ArchiveOpenDeny".GetResourceString()).Show();
				return;
			}

			this.OpenArchivio(serial, record);
		}


		protected void OnSearchArchiveClick(object sender, DirectEventArgs e)
		{
			var prefix = e.ExtraParams["Prefix"] ?? "";
			cmbSearch.Items.Clear();

			// Verifico se la stringa può andare bene
			if (!prefix.IsNullOrEmpty(true))
			{

				// Cerco all'interno dell0EDM gli archivi
				using (DbElenco dbEl = new DbElenco(EDMCore.Config, DbElencoType.Archivi))
				{   
					var dataSource = new List<object>();

					if (dbEl.OpenByDesc("%" + prefix + "%", null))
					{
						foreach (DbElencoRecord record in dbEl)
						{
							dataSource.Add(new { Name = record.Archivio, ID = record.SysSeriale });
						}                  

						// Carico i dati
						this.cmbSearch.GetStore().DataSource = dataSource;
						this.cmbSearch.GetStore().DataBind();
					}

					if (dataSource.Count > 0)
						this.cmbSearch.Expand();
				}

				
			}
		}

		protected void OnSearchArchiveSelect(object sender, DirectEventArgs e)
		{
			var serial = e.ExtraParams["Serial"] ?? "";

			cmbSearch.Text = String.Empty;
			cmbSearch.Clear();
			cmbSearch.Collapse();

			// Verifica se è un serial valido
			if (serial.IsNullOrEmpty(false))
				return;

			// Verifico se l'utente è un amministratore o no
			if (!UserCanOpenDb(serial))
			{
				X.Msg.Alert("", "ArchiveOpenDeny".GetResourceString()).Show();
				return;
			}

			// Seleziono l'archivio corrispondente della selezione in ricerca
				this.treeArchivi.SelectArchivio(serial);
				this.gridElenco.SelectArchive(serial, true);

				this.OpenArchivio(serial);
		}

		protected void OnTreeAfterRender(object sender, DirectEventArgs e)
		{
			// recuperp il serial dalla queryString
			var serial = Request.QueryString["serial"] ?? "";

			if (serial.IsNullOrEmpty(false))
				return;

			// Verifico se l'utente è un amministratore o no
			if (!UserCanOpenDb(serial))
			{
				X.Msg.Alert("", "ArchiveOpenDeny".GetResourceString()).Show();
				return;
			}

			this.gridElenco.SelectArchive(serial, true);

			this.OpenArchivio(serial);
		}

		protected void OnWindow(object sender, DirectEventArgs e)
		{
			var type = e.ExtraParams["WindowType"].To<string>("");

			switch (type)
			{
				case "AppSettings":
					this.ShowAppSettings();
					break;
				case "ArchivioMedia":
					this.ShowArchivioMedia();
					break;
				case "Dossier":
					this.ShowDossiers();
					break;
				case "Log":
					this.ShowLog();
					break;
				case "UserSettings":
					this.ShowUserSettings();
					break;
			}
		}


		/// <summary>
		/// Restituisce tutti gli archivi
		/// </summary>
		/// <param name="list"></param>
		/// <param name="section"></param>
		public void GetListArchive(ref List<ArchivioInfo> list, ConfigXmlSection section)
		{
			if (list == null)
				return;

			// Recupero gli archivi
			var keys = section.GetKeys();
			foreach (var key in keys)
			{
				if (Aree.CheckName(key))
					list.Add(new ArchivioInfo()
					{
						Serial = key,
						Name   = section.GetValue(key)
					});
			}

			// Recupero le sottoaree
			var sections = section.GetSectionNames();
			for (var s = 0; s < sections.Length; s++)
			{
				var subs = section.FindSections(sections[s]);
				for (var i = 0; i < subs.Length; i++)
					GetListArchive(ref list, subs[i]);
			}
		}


		private UI.ArchivioCtl InstanceArchivio(string serial, int sysRecord = -1)
		{
			// Setto/Recupero il record
			if (!this.SysRecords.ContainsKey(serial))
				this.SysRecords.Add(serial, sysRecord);
			else if (sysRecord > -1)
				this.SysRecords[serial] = sysRecord;
			sysRecord = this.SysRecords[serial].To<int>(-1);

			// Setta i dati dell'archivio in base agli elementi di configurazione
			var archivio = new UI.ArchivioCtl();
			archivio.ID = "a_" + serial;
			archivio.ClientIDMode = System.Web.UI.ClientIDMode.Static;
			archivio.Serial = serial;
			archivio.SysRecord = sysRecord;
			archivio.Constrain = true;
			archivio.ConstrainToElement = "content_pnlCenter";
			archivio.ShowOpenInNewLocation = true;
			archivio.Closable = true;
			archivio.Maximizable = true;
			archivio.Maximized = true;
			archivio.Height = 300;
			archivio.Width = 500;
			archivio.IsReadOnly = !UserCanWriteDb(serial);
			
			archivio.Listeners.AfterRender.Handler = @"
							if (item.maximized) {
								var bSize = App.content_pnlCenter.body.el.getViewSize();
								item.setSize(bSize.width, bSize.height);
							}";
			archivio.Listeners.Maximize.Handler = @"
							var bSize = App.content_pnlCenter.body.el.getViewSize();
							item.setSize(bSize.width, bSize.height);";
			archivio.Listeners.Resize.Handler = @"
							if (item.maximized) {
								var bSize = App.content_pnlCenter.body.el.getViewSize();
								item.setSize(bSize.width, bSize.height);
							}";
			archivio.Listeners.Restore.Handler = @"resizeAllWindowArchive();";
			archivio.Listeners.Show.Handler    = @"onShow(item);";
			archivio.LocationNewUrl = "/Secure/ShowArchivio.aspx";

			archivio.DirectEvents.AfterRender.Event += (caller, args) =>
			{
				// Reset del record dato da una selezione del sysrecord dall'area ricerche
				var archive = this.OpenedList[serial];
				if (archive != null)
					archive.SysRecord = -1;
				this.SysRecords[serial] = -1;
				this.SysRecords.Remove(serial);
			};
			archivio.DirectEvents.BeforeClose.Event += (caller, args) =>
			{
				// Rimuovo il serial dell'archivio cosi determino 
				// quage/i archivio/i è stato chiuso.
				this.OpenedList.Remove(serial);
			};

			archivio.ShowDocuments += OnShowDocuments;

			return archivio;
		}


		/// <summary>
		/// Apertura dell'archvio
		/// </summary>
		/// <param name="id"></param>
		/// <param name="sysRecord"></param>
		private void OpenArchivio(string id, int sysRecord = -1)
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
				if (!id.IsNullOrEmpty(false))
				{
					// Verifico se è un serial da aprire
					if (!this.OpenedList.HasSerial(id))
					{
						// Salvo il serial per riaprirlo in caso di un refresh della pagina
						this.OpenedList.Add(new ArchivioItem(id, sysRecord));

						// Salvo l'ultimo serial per la pagina che contiene l'indirizzo
						using (var edm = Config)
						{
							if (edm != null)
								edm.Utente.General.LastSeriale = id;
						}

						// Instanzio il uiarchivioresults
						var archivio = this.InstanceArchivio(id, sysRecord);
						// Li aggiungo dentro il pannello di centro che fungente da contenitore
						this.pnlCenter.Add(archivio, true /* render contenuto */);
					}
					else
					{
						// cerco il controllo presente dentro il container
						var ctrl = Ext.Net.X.GetCmp<UI.ArchivioCtl>("a_" + id);
						// Refresho il sysrecord solo se il controllo è stato trovato
						if (ctrl != null)
						{
							// Seleziono solo record passato dopo la selezione nell' area ricerche
							var archive = this.OpenedList[id];
							if (archive != null)
								archive.SysRecord = sysRecord;
							ctrl.RefreshGrid(ctrl.SysRecord = sysRecord);
						}
					}
				}
				}
			}
			catch (Exception ex)
			{
				ex.Catch();
			}
		}
		

		/// <summary>
		/// Apre il documento nella finestra viewer.
		/// </summary>
		/// <param name="info">titolo e percorso del documento</param>
		/// <param name="render"></param>
		protected override void OpenViewer(ViewerInfo info, bool render)
		{
			UI.ViewerPanel viewer = this.LoadControl("~/UI/ViewerPanel.ascx") as UI.ViewerPanel;
			viewer.ID = "uiViewer" + info.Title.ToIdentifier('_');
			viewer.Path = info.Path;

			// Istanzio la view specifica
			var window = new UI.MMWindow();
			window.Constrain = true;
			window.ConstrainToElement = "content_" + (IsThreePanels ? this.pnlEast : this.pnlCenter).ID;
			window.CloseAction = CloseAction.Destroy;
			window.Height = 300;
			window.Icon = viewer.GetIcon();
			window.ID = "viewer_" + info.Title.ToIdentifier('_');
			window.Listeners.BeforeClose.Handler = @"Ext.net.Bus.publish('Window.Close', { Window: item });";
			window.Listeners.OpenNewLocationClick.Handler =
						@"
							/* Apro il documento su una pagina esterna */
							var isOpened = openPdfNewWindow('{0}');
							/* Controllo se è stato aperto oppure bloccato */
							if (isOpened == true) {{
								this.close();
							}} else {{
								Ext.Msg.alert('{1}', '{2}');
							}}"
								.With(System.Web.HttpUtility.JavaScriptStringEncode(info.Path.ReverseMapPath()), 
									  "Error".GetResourceString(),
									  "PopupDisabledMessage".GetResourceString()
									);
			window.Listeners.Render.Handler = @"Ext.net.Bus.publish('Window.Open', { Window: item });";
			window.Maximizable = true;
			window.Maximized = true;
			window.ShowOpenInNewLocation = true;
			window.Title = info.Title;
			window.Width = 500;
			window.DirectEvents.BeforeClose.Event += (caller, args) =>
			{
				// Fermo la thread di lettura dal DB
				viewer.StopExtractThread();
				// Distruggo il contenuto
				window.ContentControls.Clear();
				// Tolgo dal provider l'elemento corrente.
				this.OpenedViewer.Remove(info);
			};
			
			// Vado ad instanziare la pagina di visualizzazione
			if (this.IsThreePanels)
			{
				// Chiudo tutti gli altri viewer
				X.Call("closeAllViewer", render);
				window.Minimizable = false;
				window.Resizable = false;
				window.Listeners.AfterRender.Handler = @"
					Ext.each(item.tools, function (ctrl, index) {
						if (ctrl.type == 'restore')
							ctrl.hide();
					});";
			}

			window.ContentControls.Add(viewer);
			(IsThreePanels ? this.pnlEast : this.pnlCenter).Add(window, render /* render contenuto */);
		}


		#region DirectMethod

		/// <summary>
		/// Node Collapse per salvare lo stato della espanazione
		/// </summary>
		/// <param name="nodeId">node selected</param>
		[DirectMethod]
		public void NodeCollapse(string nodeId)
		{
			this.treeArchivi.SetAreaCollapsed(nodeId);
		}


		/// <summary>
		/// Node Expand per salvare lo stato della espanazione
		/// </summary>
		/// <param name="nodeId">node selected</param>
		[DirectMethod]
		public void NodeExpand(string nodeId)
		{
			this.treeArchivi.SetAreaExpanded(nodeId);
		}


		/// <summary>
		/// Load di un node
		/// </summary>
		/// <param name="nodeId">node selected</param>
		[DirectMethod]
		public string NodeLoad(string nodeId)
		{
			return this.treeArchivi.NodeLoad(nodeId);
		}

		#endregion

		public DbBrowse()
			: base(AuthenticationKind.User) { ; }
	}
}
