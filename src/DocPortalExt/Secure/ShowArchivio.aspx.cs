using System;

using Ext.Net;

using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;

namespace DocPortalExt.Secure
{
    public class ShowArchivio : AuthenticatedBasePage
    {
        #region Controls

        protected Panel pnlCenter;

        #endregion

        #region Private Properties


        private ArchivioList OpenedList
        {
            get { var list = ViewState["OpenedList"].To<ArchivioList>(); if (list == null) OpenedList = list = new ArchivioList(); return list; }
            set { ViewState["OpenedList"] = value; }
        }


        private System.Collections.Hashtable SysRecords
        {
            get
            {
                if (Data["SysRecords" + ID] == null)
                    SysRecords = new System.Collections.Hashtable();

                return Data["SysRecords" + ID].To<System.Collections.Hashtable>();
            }
            set { Data["SysRecords" + ID] = value; }
        }

        #endregion

        /// <summary>
        /// OnPreInit
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            MasterPageFile = "~/MasterPage/WithoutEnvironment.Master";
        }


        protected override void OnLoad(EventArgs e)
        {
            // Vado a caricare la pagina chiamando la base
            base.OnLoad(e);

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
					var title = "";
                // Recupero il controllo per sapere se viene chiamato in una finestra corretta
                var winId = Request.QueryString["winName"] ?? Id ?? "";

                // Verifico che la query string "WinId" sia uguale che l'ID della finestra appena creata
				if (!winId.IsNullOrEmpty(false))
				{
					// Procedo con il caricamento controlli
					if (!IsPostBack)
					{
						this.SysRecords = null;
						title = Request.QueryString["name"] ?? "";
						if(!title.IsNullOrEmpty(false))
						this.Title = title;
					}

				}
                /* Instanzio gli schedari aperti precedentemente */
                foreach (var a in OpenedList)
                    pnlCenter.Items.Add(InstanceArchivio(a.Serial));

                }
            }
            catch (Exception ex)
            {
                ex.Catch();
            }
        }
        protected void OnAfterRender(object sender, DirectEventArgs e)
        {
            var serial = Request.QueryString["serial"] ?? "";

			// Verifica se è un serial valido
            if (!serial.IsNullOrEmpty(false))
			{
				// Verifico se l'utente è un amministratore o no
				if (!UserCanOpenDb(serial))
				{
					X.Msg.Alert("", "ArchiveOpenDeny".GetResourceString()).Show();
					return;
				}

                this.OpenArchivio(serial);
			}
        }

        protected void OnCloseClick(object sender, DirectEventArgs e)
        {
            var archivio = sender as UI.ArchivioCtl;
            if (archivio != null)
                OpenedList.Remove(archivio.Serial);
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

        private UI.ArchivioCtl InstanceArchivio(string serial, int sysRecord = -1)
        {
            // Setto/Recupero il record
            if (!this.SysRecords.ContainsKey(serial))
                this.SysRecords.Add(serial, sysRecord);
            else if (sysRecord > -1)
                this.SysRecords[serial] = sysRecord;
            sysRecord = this.SysRecords[serial].To<int>(-1);

            // Setta i dati dell'archivio in base agli elementi di configurazione
            UI.ArchivioCtl archivio = new UI.ArchivioCtl();
            archivio.ID = "a_" + serial;
            archivio.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            archivio.Serial = serial;
            archivio.SysRecord = sysRecord;
            archivio.Constrain = true;
            archivio.ConstrainToElement = "content_pnlCenter";
            archivio.ShowOpenInNewLocation = false;
            archivio.Closable = false;
            archivio.Maximizable = false;
            archivio.Maximized = true;
            archivio.Height = 300;
            archivio.Width = 500;
            archivio.Listeners.Show.Handler = @"onShow(item);";
            archivio.Listeners.Restore.Handler = @"resizeAllWindowArchive();";
            archivio.DirectEvents.AfterRender.Event += (caller, args) =>
            {
                // Reset del record dato da una selezione del sysrecord dall'area ricerche
                this.SysRecords[serial] = -1;
                this.SysRecords.Remove(serial);
            };
            archivio.DirectEvents.BeforeClose.Event += OnCloseClick;

            archivio.ShowDocuments += OnShowDocuments;

            return archivio;
        }


        /// <summary>
        /// Apertura dell'archivio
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
                            if (ctrl != null)
                                ctrl.RefreshGrid(ctrl.SysRecord = sysRecord);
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
            var viewer = this.LoadControl("~/UI/ViewerPanel.ascx") as UI.ViewerPanel;
            viewer.ID = "uiViewer" + info.Title.ToIdentifier('_');
            viewer.Path = info.Path;

            // Istanzio la view specifica
            var window = new UI.MMWindow();
            window.ID = "viewer_" + info.Title.ToIdentifier('_');
            window.Constrain = true;
            window.CloseAction = CloseAction.Destroy;
            window.ConstrainToElement = "content_" + pnlCenter.ID;
            window.Height = 300;
            window.Icon = viewer.GetIcon();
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
            window.Maximizable = false;
            window.Maximized = true;
            window.ShowOpenInNewLocation = true;
            window.Title = info.Title;
            window.Width = 500;
            window.DirectEvents.BeforeClose.Event += (caller, args) =>
            {
                // Fermo la thread di lettura dal DB
                viewer.StopExtractThread();
                // Tolgo dal provider l'elemento corrente.
                this.OpenedViewer.Remove(info);
            };
            window.ContentControls.Add(viewer);

            // Li aggiungo dentro il pannello di centro che fungente da contenitore
            this.pnlCenter.Add(window, render /* render contenuto */);
        }

        public ShowArchivio()
            : base(AuthenticationKind.User) { ; }
    }
}
