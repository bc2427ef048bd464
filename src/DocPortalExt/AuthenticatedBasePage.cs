/*
 * Base page for signed-in pages. It chooses the master page and theme, sends users who fail the
 * page's access check to the login page, and rebuilds dialog windows on each request. It also
 * turns document requests sent from the client as JSON into viewer windows or downloads. The flow
 * runs from OnViewerMessageBus or OnDownloadMessageBus into ShowFiles or DownloadManager.
 * ShowFiles exports viewable files and hands them to OnShowDocuments; anything it cannot show goes
 * to DownloadManager, which starts a direct download or opens the download window. Open windows
 * persist through the Windows flags, the ListDoc entry in Data and the OpenedViewer list in
 * ViewState, which OnLoad replays without rendering.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Xml.Xsl;
using Ext.Net;
using Ext.Net.Utilities;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using DocPortalExt.UI;

namespace DocPortalExt
{
    public class AuthenticatedBasePage : BasePage
    {
        /// <summary>
        /// Chooses which check OnInit applies; set by the constructor, where the default is User.
        /// </summary>
        private AuthenticationKind authKind;

        public AuthenticationKind AuthKind
        {
            get { return authKind; }
            set { authKind = value; }
        }

        /// <summary>
        /// Records that have more than one file, waiting in the download window; kept in Data so
        /// the window re-created in OnLoad gets the same list, and set to null when that window
        /// closes.
        /// </summary>
        private List<DocumentItem> ListDoc
        {
            get { return Data["ListDoc"].To<List<DocumentItem>>(); }
            set { Data["ListDoc"] = value; }
        }

        protected List<Secure.ViewerInfo> OpenedViewer
        {
            get
            {
                // The key includes Id, so each page instance keeps its own list; a missing entry
                // becomes an empty list stored straight back, so Add and RemoveAll calls change
                // the list ViewState holds.
                var result = this.ViewState["OpenedViewer" + Id].To<List<Secure.ViewerInfo>>();
                if (result == null)
                    OpenedViewer = result = new List<Secure.ViewerInfo>();
                return result;
            }
            set { this.ViewState["OpenedViewer" + Id] = value; }
        }

        /// <summary>
        /// Pages that pass nothing get the User check; pages built for administrators pass Admin.
        /// </summary>
        public AuthenticatedBasePage(AuthenticationKind auth = AuthenticationKind.User)
        {
            AuthKind = auth;
        }

        private const string URL_MASTERPAGE_DEFAULT = "~/MasterPage/Default.Master";
        private const string URL_MASTERPAGE_ICONLESS = "~/MasterPage/Iconless.Master";
        private const string URL_MASTERPAGE_HEADERLESS = "~/MasterPage/Headerless.Master";
        private const string URL_MASTERPAGE_MAXIMIZED = "~/MasterPage/Maximized.Master";
        private const string URL_MASTERPAGE_LEFTCOMMANDSMAXIMIZED = "~/MasterPage/LeftCommandsMaximized.Master";
        private const string URL_MASTERPAGE_RIGHTCOMMANDSMAXIMIZED = "~/MasterPage/RightCommandsMaximized.Master";

        /// <summary>
        /// The master page is set here because ASP.NET accepts MasterPageFile only in or before
        /// PreInit.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            var masterPage = URL_MASTERPAGE_DEFAULT;
            // The team-portal session flag wins over the user's layout, and the layout is only
            // read for a logged-in user; a layout value not listed below keeps the default master.
            if (Session["IsTeamPortal"].To(false))
                masterPage = URL_MASTERPAGE_MAXIMIZED;
            else if (Global.IsLogin)
            {
                // The settings object is disposed as soon as the layout has been read.
                using (var sett = EDMCore.Config.Settings)
                {
                    switch (sett.Utente.General.VerticalLayout)
                    {
                        case EDMVerticalLayout.Iconless:
                            masterPage = URL_MASTERPAGE_ICONLESS;
                            break;
                        case EDMVerticalLayout.Headerless:
                            masterPage = URL_MASTERPAGE_HEADERLESS;
                            break;
                        case EDMVerticalLayout.Maximized:
                            masterPage = URL_MASTERPAGE_MAXIMIZED;
                            break;
                        case EDMVerticalLayout.LeftCommandsMaximized:
                            masterPage = URL_MASTERPAGE_LEFTCOMMANDSMAXIMIZED;
                            break;
                        case EDMVerticalLayout.RightCommandsMaximized:
                            masterPage = URL_MASTERPAGE_RIGHTCOMMANDSMAXIMIZED;
                            break;
                    }
                }
            }

            MasterPageFile = this.ResolveUrl(masterPage);

            // A theme is applied only when TeamPortalTheme is non-empty; otherwise the page keeps
            // its current theme.
            if (!SiteFunc.TeamPortalTheme.IsNullOrEmpty())
                this.SetTheme(new Theme(SiteFunc.TeamPortalTheme));
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Admin pages need IsUserAdmin and User pages need IsUserAuthenticated; any other
            // AuthenticationKind value gets no check here.
            switch (AuthKind)
            {
                case AuthenticationKind.Admin:
                    if (!SiteFunc.IsUserAdmin)
                        FormsAuthentication.RedirectToLoginPage();
                    break;
                case AuthenticationKind.User:
                    if (!SiteFunc.IsUserAuthenticated)
                        FormsAuthentication.RedirectToLoginPage();
                    break;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Windows are dynamic controls, so each one whose flag is still set must be re-added
            // on every request for its server events, such as Close, to fire; false adds it
            // without sending its render script again. AppSettings is also added for site
            // administrators even when its flag is clear.
            if (Windows.TestFlags(WindowKind.AppSettings, EnumFlag.All) || SiteFunc.IsSiteAdministrator)
                AddWindowAppSettings(false);
            if (Windows.TestFlags(WindowKind.ArchivioMedia, EnumFlag.All))
                AddWindowArchivioMedia(false);
            if (Windows.TestFlags(WindowKind.Dossiers, EnumFlag.All))
                AddWindowDossiers(false);
            if (Windows.TestFlags(WindowKind.Download, EnumFlag.All))
                AddWindowDownload(false);
            if (Windows.TestFlags(WindowKind.Log, EnumFlag.All))
                AddWindowLog(false);
            if (Windows.TestFlags(WindowKind.UserSettings, EnumFlag.All))
                AddWindowUserSettings(false);
            // Replays every viewer recorded in OpenedViewer without rendering; OpenViewer does
            // nothing here, so a derived page decides what a viewer is.
            foreach (var v in OpenedViewer)
                OpenViewer(v, false);
        }

        protected void OnViewerMessageBus(object sender, DirectEventArgs e)
        {
            // A missing DocumentsData parameter becomes an empty string and the event is ignored.
            var data = e.ExtraParams["DocumentsData"] ?? "";
            if (!data.IsNullOrEmpty())
                ShowFiles(data);
        }

        protected void OnDownloadMessageBus(object sender, DirectEventArgs e)
        {
            var data = e.ExtraParams["DocumentsData"] ?? "";
            // Same payload as the viewer event, but every record goes straight to the download
            // path.
            if (!data.IsNullOrEmpty())
                DownloadManager(data, DownloadKind.Donwload);
        }

        protected void OnShowDocuments(object sender, ShowDocumentEventArgs e)
        {
            // With more than one document, each opens through the client function
            // openPdfNewWindow; with exactly one, it goes to a server-side viewer that is
            // remembered for later requests.
            var multi = e.Documents.Count > 1;
            foreach (var d in e.Documents)
            {
                // Only the PDF, TIF, TXT and XML cases set a path; any other extension leaves it
                // unset and the document is skipped below.
                PathItem path = "";
                switch (d.Extension)
                {
                    case DocumentType.PDF:
                    case DocumentType.TIF:
                    case DocumentType.TXT:
                        path = d.Path;
                        break;
                    case DocumentType.XML:
                        // Conversione PAXML
                        if (!d.Path.IsPAXML())
                            path = d.Path;
                        else
                        {
                            // An XML file counts as PA XML only when IsPAXML says so; without a
                            // stylesheet name it is shown as raw XML.
                            var style = d.Path.GetPAStyleSheet();
                            if (style.IsNullOrEmpty())
                                path = d.Path;
                            else
                            {
                                // The stylesheet comes from App_Data and is copied into
                                // Global.PathDocument once; an existing copy there is reused and
                                // not refreshed.
                                var srcStyle = (PathItem)Server.MapPath("~/App_Data/" + style);
                                var newStyle = Global.PathDocument.Append(style);

                                // The HTML output sits in Global.PathDocument, named from
                                // Name(false) of the document with extension htm, and any earlier
                                // output is deleted before the transform writes it again.
                                var xslOut = Global.PathDocument.Append(d.Path.Name(false)).AppendExtension("htm");
                                if (!newStyle.FileExists())
                                    srcStyle.CopyFileTo(newStyle);
                                xslOut.DeleteFile(false);
                                var xslTransform = new XslCompiledTransform();
                                xslTransform.Load(newStyle);
                                xslTransform.Transform(d.Path, xslOut);
                                path = xslOut;
                            }
                        }
                        break;
                }
                if (!path.IsSet)
                    continue;

                if (multi) {
                    X.Js.Call("openPdfNewWindow", 
                        SiteFunc.ReverseMapPath(path));
                }
                else
                {
                    // The viewer record holds only the path and title, which is all OnLoad needs
                    // to rebuild the window.
                    var info = new Secure.ViewerInfo
                    {
                        Path = path,
                        Title = d.Title
                    };
                    // Matching is by Title, so two documents with the same title share one entry
                    // and the later one wins.
                    OpenedViewer.RemoveAll(v => v.Title == info.Title); // the window shown again replaces the open one (same ID)
                    OpenedViewer.Add(info);
                    OpenViewer(info, true);
                }
            }
            
            // Record numbers that ShowFiles found without files are reported in one alert, joined
            // by commas.
            if (e.SysRecordNotFound.Count >= 1)
                X.Msg.Alert("", StringExtension.GetResourceString("NoDocumentFound") + " "
                    + StringUtils.Join(e.SysRecordNotFound, ",")).Show();
        }

        #region ShowWindow

        /// <summary>
        /// A modal window for administrators that hides on close; closing clears its flag so the
        /// next OnLoad does not re-create it.
        /// </summary>
        private void AddWindowAppSettings(bool render = true)
        {
            var window = new
                MMWindow
                {
                    AdminOnly = true,
                    CloseAction = CloseAction.Hide,
                    Height = 320,
                    ID = "winAppSettings",
                    Modal = true,
                    Resizable = false,
                    Title = StringExtension.GetResourceString("AppSettingsText"),
                    Width = 630
                };
            // Without this handler the flag would stay set and the window would come back on every
            // later request.
            window.DirectEvents.Close.Event += (sender, args) => Windows &= ~WindowKind.AppSettings;
            var uiAppSettings = LoadControl("~/UI/AppSettingsTab.ascx") as AppSettingsTab;
            // The child control ID ends with the page ID, while the window ID is fixed.
            uiAppSettings.ID = "uiAppSettings" + this.ID;
            window.ContentControls.Add(uiAppSettings);
            Form.Controls.Add(window);

            if (render)
                window.Render();
        }

        private void AddWindowArchivioMedia(bool render = true)
        {
            var window =
                new MMWindow
                {
                    CloseAction = CloseAction.Hide,
                    Height = 450,
                    ID = "winArchivioMedia",
                    Maximizable = true,
                    Title = StringExtension.GetResourceString("ListMediaArchive"),
                    Width = 950
                };
            window.DirectEvents.Close.Event += (sender, args) => Windows &= ~WindowKind.ArchivioMedia;
            var uiArchivioMediaGrid = LoadControl("~/UI/ArchivioMediaGrid.ascx") as ArchivioMediaGrid;
            uiArchivioMediaGrid.ID = "uiArchivioMediaGrid" + this.ID;
            // The title is updated whenever the grid raises Change, appending the name it reports.
            uiArchivioMediaGrid.Change += (sender, args) => { window.SetTitle(StringExtension.GetResourceString("ListMediaArchive") + " " + args.Name); };
            window.ContentControls.Add(uiArchivioMediaGrid);
            Form.Controls.Add(window);

            if (render)
                window.Render();
        }

        private void AddWindowDossiers(bool render = true)
        {
            var window =
                new MMWindow
                {
                    CloseAction = CloseAction.Hide,
                    Height = 390,
                    ID = "winDossiers",
                    Maximizable = true,
                    Title = StringExtension.GetResourceString("DossierWinTitle"),
                    Width = 710
                };
            window.DirectEvents.Close.Event += (sender, args) => Windows &= ~WindowKind.Dossiers;
            var uiDossierGrid = LoadControl("~/UI/DossiersGrid.ascx") as DossiersGrid;
            uiDossierGrid.ID = "uiDossiers" + this.ID;
            window.ContentControls.Add(uiDossierGrid);
            Form.Controls.Add(window);

            if (render)
                window.Render();
        }

        /// <summary>
        /// Unlike the other windows it sets no CloseAction; closing clears the flag and also drops
        /// ListDoc.
        /// </summary>
        private void AddWindowDownload(bool render = true)
        {
            var window =
                new MMWindow
                {
                    Closable = true,
                    Height = 350,
                    ID = "winDownload",
                    Maximizable = false,
                    Modal = true,
                    Resizable = false,
                    Title = StringExtension.GetResourceString("DownloadFiles"),
                    Width = 540
                };
            // Clearing ListDoc together with the flag keeps a later request from showing old
            // records.
            window.DirectEvents.Close.Event += (sender, args) =>
            {
                Windows &= ~WindowKind.Download;
                ListDoc = null;
            };
            var uiDownload = LoadControl("~/UI/DownloadGrid.ascx") as DownloadGrid;
            // ListDoc must be set before this runs; DownloadManager assigns it first, and on later
            // requests it comes back from Data.
            uiDownload.SysRecords = ListDoc;
            uiDownload.ID = "uiDownload" + this.ID;
            window.ContentControls.Add(uiDownload);
            Form.Controls.Add(window);

            if (render)
                window.Render();
        }

        /// <summary>
        /// Log viewer for administrators; the fit layout makes the grid fill the window.
        /// </summary>
        private void AddWindowLog(bool render = true)
        {
            var window = new
                MMWindow
                {
                    AdminOnly = true,
                    CloseAction = CloseAction.Hide,
                    Height = 400,
                    ID = "winLog",
                    Layout = "fit",
                    Maximizable = true,
                    Modal = true,
                    Title = StringExtension.GetResourceString("LogViewerTitle"),
                    Width = 800
                };
            window.DirectEvents.Close.Event += (sender, args) => Windows &= ~WindowKind.Log;
            var uiLog = LoadControl("~/UI/LogViewerGrid.ascx") as LogViewerGrid;
            uiLog.ID = "uiLog" + this.ID;
            window.ContentControls.Add(uiLog);
            Form.Controls.Add(window);

            if (render)
                window.Render();
        }

        /// <summary>
        /// Closable is false, so the window has no close button of its own; its flag is cleared
        /// only if a Close event reaches the server.
        /// </summary>
        private void AddWindowUserSettings(bool render = true)
        {
            var window = new
                MMWindow
                {
                    CloseAction = CloseAction.Hide,
                    Closable = false,
                    Height = 185,
                    ID = "winUserSettings",
                    Layout = "fit",
                    Modal = true,
                    Resizable = false,
                    Title = StringExtension.GetResourceString("UserSettings"),
                    Width = 350
                };
            window.DirectEvents.Close.Event += (sender, args) => Windows &= ~WindowKind.UserSettings;
            var uiUserSettings = LoadControl("~/UI/UserSettingsGrid.ascx") as UserSettingsGrid;
            uiUserSettings.ID = "uiUserSettings" + this.ID;
            window.ContentControls.Add(uiUserSettings);
            Form.Controls.Add(window);

            if (render)
                window.Render();
        }
        #endregion

        #region Managers
        
        // Manager di download
        private void DownloadManager(string data, DownloadKind kind)
        {
            // Empty data does nothing; otherwise the JSON is read as a list of DocumentItem.
            if(!data.IsNullOrEmpty())
                DownloadManager(JSON.Deserialize<List<DocumentItem>>(data), kind);
        }

        /// <summary>
        /// Sorts each requested record by how many files it has. For example, in Download mode with
        /// three records of 0, 1 and 3 files, the first is reported as not found, the second is
        /// exported and downloaded at once, and the third goes to the download window.
        /// </summary>
        private void DownloadManager(ICollection<DocumentItem> files, DownloadKind kind)
        {
            var recNotFound = new List<DocumentItem>();
            var docDownload = new List<DocumentItem>();
            if (files == null || files.Count == 0)
                return;
            foreach (var d in files)
            {
                // A SYS_RECORD value that will not convert becomes -1 before the lookup.
                var rec = Archivio.GetArchivioRecord(d.SYS_SERIALE, d.SYS_RECORD.To(-1));
                // A record the user may not open gets an alert and is skipped, even though it has
                // already been fetched.
                if (!UserCanOpenDb(d.SYS_SERIALE))
                {
                    X.Msg.Alert("", string.Format("L'utente '{0}' non detiene il permesso di {1}", EDMCore.Config.NomeUtenteCompleto, Permessi.Description(PermessiUtente.ApriDb))).Show();
                    continue;
                }
                if (rec == null)
                    continue;

                var filePaths = rec.GetAllFilesPath();
                // Records without files are reported only in Download mode; in Viewer mode they
                // are skipped without a message, and ShowFiles has already reported them.
                if (filePaths.Count == 0 && kind == DownloadKind.Donwload)
                    recNotFound.Add(d);
                else if (filePaths.Count == 1)
                {
                    var path = filePaths[0];
                    // The file is copied into Global.PathDocument, overwriting any file with the
                    // same name, and the copy is what gets downloaded.
                    var result = rec.ExportFileTo(path, Global.PathDocument, ArchivioExportNameType.Complete,
                        PathOverwrite.Forced);
                    StartDirectDownload(result, rec.SysSeriale, rec.SysRecord);
                }
                else if (filePaths.Count > 1)
                    docDownload.Add(d);
            }
            
            //Download
            if (docDownload.Count > 0)
            {
                // The flag and ListDoc are set before the window is built, because
                // AddWindowDownload reads ListDoc and OnLoad re-creates the window from the flag.
                Windows |= WindowKind.Download;
                ListDoc = docDownload;
                AddWindowDownload();
            }
            // Messaggi di errore
            ShowSysRecordNotFoundMessage(recNotFound);
        }

        // Manager di visualizzazione
        private void ShowFiles(string data)
        {
            // Errors inside the Fault scope are caught below and passed to Fault.Catch, so a bad
            // payload does not abort the request.
            try { 
            using (Fault.ActionThrow(FaultSeverity.Warning))
            {
                if (data.IsNullOrEmpty())
                    return;
                var documents = JSON.Deserialize<List<DocumentItem>>(data);
                var docDownload = new List<DocumentItem>();
                var docData = new List<DocumentData>();
                var recNotFound = new List<string>();
                ArchivioRecord rec;
                // For each record the order is: permission check, record number (an unparsable one
                // is skipped), lookup, then whether it has any files.
                foreach (var d in documents)
                {
                    if (!UserCanOpenDb(d.SYS_SERIALE))
                    {
                        X.Msg.Alert("", string.Format("L'utente '{0}' non detiene il permesso di {1}", EDMCore.Config.NomeUtenteCompleto, Permessi.Description(PermessiUtente.ApriDb))).Show();
                        continue;
                    }
                    var sysRecord = d.SYS_RECORD.To(-1);
                    if (sysRecord == -1)
                        continue;
                    rec = Archivio.GetArchivioRecord(d.SYS_SERIALE, sysRecord);

                    if (rec == null)
                        continue;
                    // The lambda captures rec and always runs in the same pass of the loop, so it
                    // exports the current record and logs a ViewDocumento event for it.
                    Action<PathItem, string, DocumentType> loadFunction = (_path, _serial, _kind) =>
                    {
                        var path = rec.ExportFileTo(_path, Global.PathDocument, ArchivioExportNameType.Complete,
                            PathOverwrite.Forced);
                        EDMCore.Config.LogEvent(SysLogDescrizione.ViewDocumento, _serial, rec.SysRecord, _path.Name(true));
                        docData.Add(new DocumentData
                        {
                            Path = path,
                            Title = "{0} - {1}".With(rec.Info.Archivio, rec.SysDescr),
                            Extension = _kind
                        });
                    };
                    // Records with no files at all are listed by record number for the alert in
                    // OnShowDocuments.
                    if (rec.GetAllFilesPath().Count == 0)
                    {
                        recNotFound.Add(sysRecord.ToString());
                        continue;
                    }

                    // A PDF rendition is preferred; only when none is set does the record's own
                    // file decide.
                    var pdf = rec.GetFilePath(ArchivioGetFile.Pdf);
                    if (pdf.IsSet)
                    {
                        loadFunction(pdf, d.SYS_SERIALE, DocumentType.PDF);
                        continue;
                    }

                    var file = rec.GetFilePath(ArchivioGetFile.File);
                    // XML, TIF/TIFF and LOG/TXT files can be viewed; every other extension goes to
                    // the download path.
                    switch (file.Extension())
                    {
                        case "xml":
                            loadFunction(file, d.SYS_SERIALE, DocumentType.XML);
                            break;
                        case "tif":
                        case "tiff":
                            // TIFF files over 31457280 bytes (30 × 1024 × 1024) are downloaded and
                            // not viewed; a file of exactly that size is still viewed.
                            if (file.GetFileSize() > 31457280)
                            {
                                docDownload.Add(d);
                                break;
                            }
                            loadFunction(file, d.SYS_SERIALE, DocumentType.TIF);
                            break;
                        case "log":
                        case "txt":
                            loadFunction(file, d.SYS_SERIALE, DocumentType.TXT);
                            break;
                        default:
                            docDownload.Add(d);
                            break;
                    }
                }

                // Hands the viewable files and the missing record numbers to OnShowDocuments
                // directly, as if the event had been raised.
                OnShowDocuments(this, new ShowDocumentEventArgs(new ParameterCollection())
                {
                    Documents = docData,
                    SysRecordNotFound = recNotFound
                });

                // Records left over are downloaded at once when they have one file, or shown in
                // the download window when they have more.
                DownloadManager(docDownload, DownloadKind.Viewer);
            }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }

        /// <summary>
        /// Derived pages override this to build the viewer window; render is false when OnLoad
        /// replays a viewer the client already has.
        /// </summary>
        protected virtual void OpenViewer(Secure.ViewerInfo info, bool render)
        {}

        #endregion

        #region Show*

        /// <summary>
        /// Each Show method sets the flag before adding the window with rendering, so the window
        /// appears now and is rebuilt on later requests until it is closed.
        /// </summary>
        protected void ShowAppSettings()
        {
            Windows |= WindowKind.AppSettings;
            AddWindowAppSettings();
        }

        protected void ShowArchivioMedia()
        {
            Windows |= WindowKind.ArchivioMedia;
            AddWindowArchivioMedia();
        }

        protected void ShowDossiers()
        {
            Windows |= WindowKind.Dossiers;
            AddWindowDossiers();
        }

        protected void ShowLog()
        {
            Windows |= WindowKind.Log;
            AddWindowLog();
        }

        protected void ShowUserSettings()
        {
            Windows |= WindowKind.UserSettings;
            AddWindowUserSettings();
        }

        #endregion

        #region Utils
        
        // Messaggi di errore
        private static void ShowSysRecordNotFoundMessage(IList<DocumentItem> documents)
        {
            // A null or empty list shows nothing; otherwise one alert lists the SYS_RECORD values
            // joined by commas.
            if (documents == null || documents.Count == 0)
                return;
            var sysRecordNotFound = new List<string>();
            for (var i = 0; i < documents.Count; i++)
                sysRecordNotFound.Add(documents[i].SYS_RECORD);
            X.Msg.Alert("", StringExtension.GetResourceString("NoDocumentFound") + " "
                    + StringUtils.Join(sysRecordNotFound, ",")).Show();
        }

        // Avvia un download diretto dal server
        private void StartDirectDownload(PathItem path, string serial = "", int record = -1)
        {
            // An unset path starts nothing.
            if (!path.IsSet)
                return; 
            // Only the path is URL-encoded; the record number and serial are put into the query as
            // they are.
            var downloadPage = this.ResolveUrl("~/Handlers/DownloadHandler.ashx?path={0}&record={1}&serial={2}".With(
                HttpUtility.UrlEncode(path), record.ToString(), serial)); 
            // The handler URL opens in a new browser tab through a client-side window.open call.
            X.Js.Call("window.open", downloadPage, "_blank"); 
        }

        // Permessi
        protected bool UserCanOpenDb(string serial)
        {
            // Access to a serial needs an existing configuration and the ApriDb permission on that
            // serial.
            return EDMCore.Config.CheckExists() && EDMCore.Config.Permesso(PermessiUtente.ApriDb, serial);
        }

        /// <summary>
        /// Writing needs both the VariaRec and CreaRec permissions on the serial; a missing
        /// configuration returns false before any permission is checked.
        /// </summary>
        protected bool UserCanWriteDb(string serial)
        {
            if (!EDMCore.Config.CheckExists())
                return false;
            var canUpdate = EDMCore.Config.Permesso(PermessiUtente.VariaRec, serial);
            var canInsert = EDMCore.Config.Permesso(PermessiUtente.CreaRec, serial);
            return EDMCore.Config.CheckExists() && canUpdate && canInsert;
        }
        #endregion
    }
}
