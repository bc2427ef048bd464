/*
 * Base master page that gives its pages the header branding, the logout action, font size saving
 * and a theme selection window. Which logo is used depends on whether configuration exists,
 * whether the user is site administrator and whether the current theme's header text is black. The
 * theme window is created on demand. A flag kept in ViewState makes every later Page.Load add the
 * window again, so it lasts across postbacks. Two direct methods let client script read the user's
 * administrator status.
 */
using System;
using System.Web;
using ValroVex;
using ValroVex.EDM;
using ValroVex.Web;
using Ext.Net;

namespace DocPortalExt
{
    /// <summary>
    /// Sets how Ext.Net identifies the client proxy for the DirectMethod members below.
    /// </summary>
    [DirectMethodProxyID(IDMode = DirectMethodProxyIDMode.Explicit)]
    public class MasterPageBasePage : System.Web.UI.MasterPage
    {
		/// <summary>
		/// Customer logos: a black version used when the theme's header text is black, a white
		/// default, and a separate logo for the ArchiMedia base application.
		/// </summary>
		internal const string PATH_LOGO_TS_BLACK = "~/images/MasterPage/logo_solradex_black.png";
        internal const string PATH_LOGO_TS_WHITE = "~/images/MasterPage/logo_solradex.png";
        internal const string PATH_LOGO_MM = "~/images/MasterPage/LogoMM.png";
		/// <summary>
		/// Application title images, chosen by the same black-header test.
		/// </summary>
		internal const string PATH_DOCPORTAL_BLACK = "~/images/Title/TitleDocPortalBlack.png";
        internal const string PATH_DOCPORTAL_WHITE = "~/images/Title/TitleDocPortalWhite.png";
        
		/// <summary>
		/// Side bar entries, each an array of two identifiers and a label read from resources:
		/// help, three font sizes and theme choice.
		/// </summary>
		protected readonly object[] m_lstSideBar = new object[] {
				new object[] { "SimpleHelpIcon", "Help", "Help".GetResourceString() },
                new object[] { "SimpleSmallLetter", "SmallLetter", "SmallChar".GetResourceString() },
                new object[] { "SimpleNormalLetter", "NormalLetter", "NormalChar".GetResourceString() },
                new object[] { "SimpleBigLetter", "BigLetter", "BigChar".GetResourceString() },
                new object[] { "SimpleThemeChoice", "Theme", "Theme".GetResourceString() },
			};

        /// <summary>
        /// Stored in ViewState, so it is false on the first request and keeps its value across
        /// postbacks of the page.
        /// </summary>
        private bool HasThemeWindow
        {
            get { return ViewState["HasThemeWindow"].To<bool>(false) ; }
            set { ViewState["HasThemeWindow"] = value; }
        }

        // init
        protected override void OnInit(EventArgs e)
        {
            // Once the flag is set, the Page.Load handler adds the theme window again on each
            // request without rendering it. Dynamically added controls are not kept between
            // requests, so the window's events need this copy to reach.
            base.OnInit(e);

			// aggiunta di controlli dopo il page load
			Page.Load += delegate
			{
                if (HasThemeWindow)
                    AddThemeWindow(false);
            };
        }
        
        protected void OnEsciClick(object sender, DirectEventArgs e)
        {
            // The session is abandoned before the redirect, and the logout page is given as an
            // absolute URL.
            WSession.Abandon();
            X.Redirect(System.Web.VirtualPathUtility.ToAbsolute("~/Logout.aspx"));
        }

        private void AddThemeWindow(bool render = true)
        {
            // Fixed-size modal window with no close button. Its ID themeWindow is what
            // ShowThemeWindow looks up to remove the previous instance.
            Window win = new Window()
            {
                ID = "themeWindow",
                Height = 420,
                Width = 824,
                Modal = true,
                Title = "ThemeGraphics".GetResourceString(),
                Border = false,
                Shadow = false,
                Ghost = false,
                Closable = false,
                Resizable = false,
                Cls = "mm-window-theme",
                IconCls = "mm-theme-icon",
                Layout = "fit",
                HeaderConfig = new PanelHeader { PaddingSpec = "4px 0px 0px 25px" },
            };

            // On close the flag stays set and the window leaves the control tree, so the next
            // Page.Load adds a fresh copy that is not rendered.
            win.DirectEvents.BeforeClose.Event += delegate(object caller, DirectEventArgs args)
            {
                // appena viene chiusa lo lascio in memoria per la prossima chiamata
                HasThemeWindow = true;
                
                // appena viene chiusa la rimuovo (per adesso viene fatto rimuovendo e riaggiungendo)
                this.Page.Controls.Remove(win);
            };
            	
			// aggiungo controllo utente
			DocPortalExt.UI.ThemePanel ctrl = this.Page.LoadControl("~/UI/ThemePanel.ascx") as DocPortalExt.UI.ThemePanel;
			ctrl.ID = "uiTheme";
			win.ContentControls.Add(ctrl);
            
            this.Page.Controls.Add(win);
            // render defaults to true for the on-demand call, while the Page.Load path passes
            // false.
            if (render) win.Render();
        }

        // restituisce il logo del marchio dell'applicazione DocPortal
        protected virtual string GetLogoApplication()
        {
			string logopath = "";
			// logopath stays empty when configuration is missing, when the user is site
			// administrator or when settings are null; in those cases the white title is passed to
			// ValidString as the alternative.
			if (EDMCore.Config.CheckExists() && !SiteFunc.IsSiteAdministrator)
			{
				using (EDMSettings s = EDMCore.Config.Settings)
					if (s != null)
					{
						string tname = s.Utente.General.ThemeFullName;
						Theme theme = new Theme(tname);
						// Black header text selects the black title image, and any other color
						// selects the white one.
						bool isblack = theme.Base.HeaderText == System.Drawing.Color.Black;
						logopath = ResolveUrl(isblack ? PATH_DOCPORTAL_BLACK : PATH_DOCPORTAL_WHITE);
					}
			}
			
			return logopath.ValidString(ResolveUrl(PATH_DOCPORTAL_WHITE));
        }

        // restituisce il logo del cliente customer branding
        protected virtual string GetLogoCustomer()
        {
			// default
			if (!EDMCore.Config.CheckExists() || SiteFunc.IsSiteAdministrator)
				return ResolveUrl(PATH_LOGO_TS_WHITE);

			// archimedia
			if (EDMCore.BaseApp == EDMBaseApp.ArchiMedia)
				return ResolveUrl(PATH_LOGO_MM);

			// altri
			using (EDMSettings s = EDMCore.Config.Settings)
				if (s != null)
				{
					// Reached only for base applications other than ArchiMedia when settings
					// exist, since site administrators and missing configuration have already
					// returned the white logo.
					string tname = s.Utente.General.ThemeFullName;
					Theme theme = new Theme(tname);
					bool isblack = theme.Base.HeaderText == System.Drawing.Color.Black;
					return ResolveUrl(isblack ? PATH_LOGO_TS_BLACK : PATH_LOGO_TS_WHITE);
				}
			// The white logo is used when settings are null.
			return ResolveUrl(PATH_LOGO_TS_WHITE);
        }
        
        /// <summary>
        /// Client-callable through Ext.Net, returning whether the user is site administrator.
        /// </summary>
        [DirectMethod]
        public bool IsSiteAdministrator()
        {
            return SiteFunc.IsSiteAdministrator;
        }

        [DirectMethod]
        public bool IsUserAdmin()
        {
            return SiteFunc.IsUserAdmin;
        }
              
        // restituisce lo username dell'utente attuale
        protected string GetUsername()
        {
            System.Security.Principal.IIdentity id = HttpContext.Current.User.Identity;
            // A logged-in user gets the full name from configuration; otherwise the authenticated
            // identity's name is used, and otherwise an empty string.
            return Global.IsLogin ? EDMCore.Config.NomeUtenteCompleto : id.IsAuthenticated ? id.Name : "";
        }
        
        // [CALLBACK] pulsante Salva nuova dimensione font
        protected internal void SaveNewFont(int size)
        {
            // Does nothing for zero or negative sizes or when nobody is logged in; otherwise it
            // stores the size in the user's settings and reloads the page.
            if (size > 0)
				if (Global.IsLogin)
				{
					using (EDMSettings s = EDMCore.Config.Settings)
						s.Utente.General.FontSize = size;
					X.Reload();
				}
        }
        

		// [CALLBACK] mostra la finestra di scelta del tema
        protected internal void ShowThemeWindow()
        {
			// appena viene chiamo imposto in memoria il flag per caricarla successivamente
            HasThemeWindow = true;
            // quella aggiunta al caricamento della pagina lascia il posto alla nuova
            this.Page.Controls.Remove(this.Page.FindControl("themeWindow"));
            // The earlier window is removed first, so the new one with the same ID takes its place
            // and is rendered now.
            AddThemeWindow();
        }
    }
}
