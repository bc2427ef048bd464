using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using ValroVex.Remote;

namespace ValroVex.Web
{
	/// <summary>
	/// Pagina Web di base per l'applicazione MAW.
	/// </summary>
	[KeepPublic(true)]
	public class WPage: Page
	{
		#region Variabili di stato

		private const string s_xsrfToken = "__AntiXsrfToken";
		private const string s_xsrfUser = "__AntiXsrfUserName";
		private const string s_pageId = "PageId";
		private const string s_invalidId = "_INVALID_ID";
		private const string s_pages = "MAWPage_Pages";
		private const string s_aliveOn = "MAWPage_AliveOn";
		private const string s_controls = "MAWPage_Controls";
		private string m_xsrfValue;
		private string m_id;
		private IDataStore m_data;

		/// <summary>
		/// Modalità di accesso ai dati generali di sessione corrente.
		/// </summary>
		protected static IDataStore SessionData { get { return WSession.Data; } }

		private static IDataStore PagesData { get { return SessionData.Store(s_pages); } }

		/// <summary>
		/// Identificativo di pagina recuperato dalla richiesta.
		/// </summary>
		public static string RequestId { get { HttpRequest request = WRequest.Request; return (request == null) ? null : request.QueryString[s_pageId].ValidString(null); } }
		/// <summary>
		/// Stato dei dati associati alla pagina.
		/// </summary>
		public static IDataStore RequestData { get { return PagesData.Store(RequestId ?? s_invalidId); } }

		/// <summary>
		/// Identificativo di pagina corrente.
		/// </summary>
		public string Id { get { return m_id ?? (m_id = RequestId); } }
		/// <summary>
		/// Stato dei dati associati alla pagina corrente.
		/// </summary>
		public IDataStore Data { get { return m_data ?? (m_data = RequestData); } }
		/// <summary>
		/// Stato dei dati associati al controllo web specificato.
		/// </summary>
		public IDataStore DataOf(System.Web.UI.Control control)
		{
			IDataStore result = null;
			try
			{
				using((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					if(control == null) throw new ArgumentException("Controllo non specificato");
					if(control.Page != this) throw new InvalidOperationException("Controllo non associato alla pagina");

					// Compone la chiave relativa al controllo
					var ids = new System.Collections.Generic.List<string>();
					for(; control != null; control = control.Parent)
					ids.Add(control.ID.ValidTrimmedString(s_invalidId));

					// Accesso ai dati gestiti
					result = Data.Store(s_controls);
					for(int i = ids.Count - 1; i >= 0; i--)
					result = result.Store(ids[i]);
				}
			}
			catch(Exception exc) { Fault.Catch(exc); }
			return result;
		}
		/// <summary>
		/// Aggiorna lo stato di accesso della richiesta della pagina.
		/// </summary>
		internal static void KeepAlive(bool init = false)
		{
			string pid = RequestId;
			if(pid == null) return;
			IDataStore pages = PagesData;
			if(!init && pages[pid] == null) return;
			pages.Store(pid)[s_aliveOn] = DateTime.UtcNow;
		}

		/// <summary>
		/// Verifica i dati stimati della richiesta delle pagine.
		/// </summary>
		internal static bool CheckAlive()
		{
			bool result = false;
			IDataStore pages = PagesData;
			string[] keys = pages.GetKeys();
			foreach(string key in keys)
			{
				IDataStore data = pages.Store(key);
				TimeSpan elapsed = DateTime.UtcNow - data[s_aliveOn].To(DateTime.MinValue);
				if(elapsed < WSession.AgeTimeout) result = true;
				else
				{
					data.Clear(true);
					Fault.DebugWrite("Page {0} cleared", key);
				}
			}

			// Restituisce il risultato dell'operazione
			return result;
		}

		/// <summary>
		/// Nuovo identificativo di pagina.
		/// </summary>
		public static string NewId { get { return "x" + DateTime.UtcNow.Ticks.ToString("x16") + Rnd.NextHexadecimal(4); } }
		/// <summary>
		/// Incorpora l'identificativo alla URL assoluta o relativa specificata.
		/// </summary>
		public static string EmbedId(string url, string id = null)
		{
			string baseUrl = url.ValidTrimmedString(""), query = "";
			if(baseUrl.Length > 0)
			{
				try
				{
					int chIndex = baseUrl.IndexOf('?');
					if(chIndex >= 0)
					{
						query = baseUrl.Substring(chIndex + 1);
						baseUrl = baseUrl.Substring(0, chIndex);
					}
					NameValueCollection queryCol = HttpUtility.ParseQueryString(query);
					if(id == null) id = RequestId;
					if(id != null) queryCol[s_pageId] = id;
					else queryCol.Remove(s_pageId);
					url = string.Format("{0}?{1}", baseUrl, queryCol.ToString());
				}
				catch(Exception exc) { Fault.Catch(exc, url, id); }
			}
			return url;
		}

		#endregion

		#region Stato di pagina

		/// <summary>
		/// Gestione dello stato di pagina sul client.
		/// </summary>
		private class StatePersister: HiddenFieldPageStatePersister
		{
			private const string s_controlState = "MAWPage_ControlState";
			private const string s_viewState = "MAWPage_ViewState";
			private readonly WPage m_page;

			/// <summary>
			/// Crea una nuova istanza.
			/// </summary>
			public StatePersister(WPage page): base(page.Page) { m_page = page; }

			/// <summary>
			/// Carica i dati di stato remoti nella pagina corrente.
			/// </summary>
			public override void Load()
			{
				base.Load();
				if(ViewState == null) return;
				IDataStore data = m_page.Data;
				if(ControlState == null) ControlState = data[s_controlState];
				ViewState = data[s_viewState];
			}

			/// <summary>
			/// Salva i dati di stato esterni relativi alla pagina corrente.
			/// </summary>
			public override void Save()
			{
				object controlState = null;
				if(Page.Request.Browser.RequiresControlStateInSession)
				{
					controlState = ControlState;
					ControlState = null;
				}
				IDataStore data = m_page.Data;
				data[s_controlState] = controlState;
				data[s_viewState] = ViewState;
				ViewState = new Pair();
				base.Save();
			}
		}
		private PageStatePersister m_persister;

		/// <summary>
		/// Definisce il tipo di gestione dello stato della pagina.
		/// </summary>
		protected override PageStatePersister PageStatePersister { get { return m_persister ?? (m_persister = new StatePersister(this)); } }

		#endregion

		#region Codice di pagina

		/// <summary>
		/// Registra lo script incapsulato specificato.
		/// </summary>
		public static void RegisterEncapsuledScript(Page page, PageScript script)
		{
			try
			{
				if(page == null) throw new ArgumentException("Pagina non specificata");
				page.ClientScript.RegisterClientScriptResource(typeof(WPage), script.FirstStringOf());
			}
			catch(Exception exc) { Fault.Catch(exc); }
		}
		/// <summary>
		/// Registra lo script incapsulato specificato.
		/// </summary>
		protected void RegisterEncapsuledScript(PageScript script) { RegisterEncapsuledScript(Page, script); }

		/// <summary>
		/// Imposta il tema attivo per la pagina specificata.
		/// </summary>
		public static void SetTheme(Page page, Theme theme = default(Theme))
		{
			if(page == null) return;
			Func<Theme, bool> testTheme = (_theme) =>
				{
					if(!WGlobal.ThemeDirectory(_theme).IsSet) return false;
					page.Theme = _theme.FullName;
					return true;
				};
			if(theme.IsDefault) theme = ValroVex.ThemeManager.Theme;
			if(!testTheme(theme) && !theme.IsDefault) testTheme(ValroVex.Theme.Default);
		}
		/// <summary>
		/// Imposta il tema attivo per la pagina specificata.
		/// </summary>
		protected void SetTheme(Theme theme = default(Theme)) { SetTheme(this, theme); }

		/// <summary>
		/// Evento <b>PreInit</b> della pagina.
		/// </summary>
		protected override void OnPreInit(EventArgs e)
		{
			// Imposta il tema della pagina
			SetTheme();

			// Esegue l'evento base
			base.OnPreInit(e);
		}

		/// <summary>
		/// Evento <b>Init</b> della pagina.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			try
			{
				using((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					// Esegue la gestione del valore anti falsificazione
					HttpCookie cookie = Request.Cookies[s_xsrfToken];
					Guid cookieValue;
					if(cookie != null && Guid.TryParse(cookie.Value, out cookieValue)) m_xsrfValue = cookie.Value;
					else
					{
						m_xsrfValue = Guid.NewGuid().ToString("N");
						cookie = new HttpCookie(s_xsrfToken) { HttpOnly = true, Value = m_xsrfValue };
						if(FormsAuthentication.RequireSSL && Request.IsSecureConnection) cookie.Secure = true;
						Response.Cookies.Set(cookie);
					}

					// Impedisce la contraffazione
					Page.ViewStateUserKey = m_xsrfValue;

					// Avvia la pagina
					base.OnInit(e);
				}
			}
			catch(Exception exc) { Fault.Catch(exc); }
		}

		/// <summary>
		/// Evento <b>PreLoad</b> della pagina.
		/// </summary>
		protected override void OnPreLoad(EventArgs e)
		{
			try
			{
				// Legge l'utente corrente
				string currentUser = Context.User.Identity.Name.ValidString("");

				// Controlla i dati associati in caso di postback
				if(!IsPostBack)
				{
					// Salva l'identificativo di sicurezza della richiesta delle pagine
					ViewState[s_xsrfToken] = Page.ViewStateUserKey;
					ViewState[s_xsrfUser] = currentUser;
				}
				else if(!ViewState[s_xsrfToken].ToAny().EqualsCase(m_xsrfValue) ||
					!ViewState[s_xsrfUser].ToAny().EqualsCase(currentUser))
				{
					// Esce in caso di contraffazione
					Fault.CatchAndDebug(FaultSeverity.Warning, new InvalidOperationException("Verifica Anti-XSRF fallita"));
					Response.Redirect("/", true);
				}

				// Mantiene attiva la richiesta
				KeepAlive(true);

				// Esegue l'evento base
				base.OnPreLoad(e);
			}
			catch(Exception exc) { Fault.Catch(exc); }
		}

		/// <summary>
		/// Evento <b>PreRender</b> della pagina.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			// Registra gli script da utilizzare in pagina
			RegisterEncapsuledScript(PageScript.JQuery);
			RegisterEncapsuledScript(PageScript.Main);

			// Registra il codice di keep-alive
			string keepAliveCode =
@"// Mantenimento pagina
			function onKeepAlive()
			{
				var fnr = new ASPFunction({ Url: '{url}' }).Call();
			}
			var keepAlive = setInterval(onKeepAlive, {interval});".Replace("{url}", EmbedId(RemoteManager.CommandUrl(Request.Url.GetLeftPart(UriPartial.Authority) + Request.ApplicationPath.TrimEnd('/'), RemoteCommand.KeepAlive)))
				.Replace("{interval}", RemoteManager.KeepAliveInterval.TotalMilliseconds.ToString());
			Page.ClientScript.RegisterClientScriptBlock(typeof(WPage), "KeepAlive", keepAliveCode, true);

			// Esegue l'evento base
			base.OnPreRender(e);
		}

		/// <summary>
		/// Evento di errore della pagina.
		/// </summary>
		[SkipOnTrace()]
		protected override void OnError(EventArgs e)
		{
			HttpContext context = Context;
			Exception lastex = (context != null) ? context.Error : null;
			if(lastex != null)
			{
				Fault.CatchAndEventLog(lastex);
				context.ClearError();
			}
			base.OnError(e);
		}

		#endregion
	}
}
