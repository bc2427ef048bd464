/*
 * Renders the login page. On first load it redirects users who are already authenticated, expires
 * the session-id cookie and fills the database combo with activated recent entries sorted by
 * alias. On login, PreLogin first applies the selected shared path as the current configuration.
 * The membership provider then checks the credentials, and a persistent forms-authentication
 * cookie is issued. PostLogin logs the event, can push user and path to the client, and redirects
 * only to local return URLs. Failures log a failed login when a configuration exists and expire
 * the session cookie again.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Ext.Net;
using ValroVex.EDM;
using ValroVex;
using ValroVex.OS;
using ValroVex.Web;
using Resources;

namespace DocPortalExt
{
	public partial class Login : System.Web.UI.Page
	{
		const string NAME_COOKIE_SESSIONID = "ASP.NET_SessionId";

		#region Proprietà
		/// <summary>
		/// Yields the selected combo value, which is the shared path of a recent entry, or an empty
		/// string when nothing is selected.
		/// </summary>
		private string SelectedPath
		{
			get
			{
				string path = "";
				if ((cmbDatabase.SelectedItem != null) && !cmbDatabase.SelectedItem.Value.IsNullOrEmpty()) path = cmbDatabase.SelectedItem.Value;

				return path;
			}
		}
		#endregion

		#region Eventi override
		protected override void OnPreInit(EventArgs e)
		{
			// The theme must be applied before base PreInit, because ASP.NET rejects theme changes
			// after this stage.
			this.SetTheme();

			base.OnPreInit(e);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Set Cookie law popup msg
			cookieLawMsg.Text = StringExtension.GetResourceString("CookieLawMessage");
			cookieLawAgree.Text = StringExtension.GetResourceString("Agree");

			// The client script polls every 200 ms and hides the loading mask while a message box
			// is visible, so the mask does not cover error dialogs.
			string script = @"
				Ext.onReady(function () {
					setInterval(function () {
						/* Nel caso in cui ci siano delle messaggebox attive nascondo la mask di caricamento */
						var items = Ext.select('.x-message-box').elements;
						if ((items.length >= 1) && (!Ext.fly(items[0]).hasCls('x-hidden-offsets'))) {
							Ext.net.Mask.hide();
						}
					}, 200);
				});";

			X.AddScript(script);

			if (EDMCore.BaseApp == EDMBaseApp.ArchiMedia)
			{
				pnlLogoTS.Call("setVisible", false);
				pnlLogoMM.Call("setVisible", true);
			}
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				using (Fault.ActionThrow())
				{
					if (!IsPostBack)
					{
						if (SiteFunc.IsUserAuthenticated)
							X.Redirect(this.ResolveUrl("~/Default.aspx"));

						// Expiring the session cookie on first view makes the next request start a
						// new ASP.NET session instead of reusing the old one.
						RemoveSessionIdCookie();

						this.Title = EDMCore.BaseTitle;
						FillComboRecent();
					}
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
			}
		}
		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);

			// Se i Cookie sono disabilitati mostro la notifica
			if (!(X.IsAjaxRequest) && (IsCookieDisabled()))
				X.Call("showMsg", "Cookie", StringExtension.GetResourceString("CookiesDisabled"));
		}
		#endregion

		#region Eventi Controlli
		protected void OnLoginClick(object sender, DirectEventArgs e)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					// Se è stata selezionata una directory valida tento la precreazione delle config
					PreLogin();

					string name = txtUsername.Text.Trim();
					string password = txtPassword.Text.Trim();

					// A failed validation that does not throw simply leaves the page as it is,
					// with no message.
					if (Membership.ValidateUser(name, password))
					{
						FormsAuthentication.Initialize();
						// The ticket is persistent (true), and the cookie below gets the same
						// expiration, so it outlives the browser session for the forms timeout.
						FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, name, DateTime.Now, DateTime.Now.Add(FormsAuthentication.Timeout), true, String.Empty);
						string encryptedTicket = FormsAuthentication.Encrypt(ticket);
						HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);

						cookie.Expires = ticket.Expiration;
						HttpContext.Current.Response.Cookies.Set(cookie);

						PostLogin();
					}
				}
			}
			catch (UtentiException ex)
			{
				// Evento: LoginFailed
				if (EDMCore.Config.CheckExists())
					EDMCore.Config.LogEvent(SysLogDescrizione.LoginFailed);
				
				//Messaggio d'errore
				X.Msg.Show(new MessageBoxConfig {
					Title = " ",
					Message = ex.Message,
					Closable = false,
					Icon = MessageBox.Icon.WARNING,
					Buttons = MessageBox.Button.OK,
				});

				RemoveSessionIdCookie();

				using (Fault.ActionNone(FaultSeverity.Information))
					Fault.Catch(ex);
			}
			catch (Exception ex)
			{
				// Evento: LoginFailed
				if (EDMCore.Config.CheckExists())
					EDMCore.Config.LogEvent(SysLogDescrizione.LoginFailed);

				RemoveSessionIdCookie();

				Fault.Catch(ex);
			}
		}
		#endregion

		#region Metodi e funzioni private
		/// <summary>
		/// Only the user name and path reach the client-side store; the psw argument is not used.
		/// </summary>
		private static void CreateCookie(string name, string psw, PathItem path)
		{
			X.Call("setValueStore", "user", name);
			X.Call("setValueStore", "path", path.To<string>());
		}
		private void FillComboRecent()
		{
			using (var sett = EDMCore.Settings)
			{
				EDMRecent[] recent = sett.General.GetRecents(false);
				// The sort is ordinal, so uppercase aliases come before lowercase ones.
				Array.Sort(recent, (x, y) => string.Compare(x.Alias, y.Alias, StringComparison.Ordinal));

				foreach (EDMRecent r in recent)
				{
					if (r.IsActivated)
						cmbDatabase.Items.Add(new Ext.Net.ListItem {
							Text = r.Alias.ValidString(r.DbSeriale),
							Value = r.SharedPath
						});
				}
			}
		}
		private bool IsCookieDisabled()
		{
			string url = Request.RawUrl;

			// The first request sets a test cookie and redirects to itself with cookieCheck=true.
			// On the second request, the cookie's presence shows whether cookies work.
			bool sentControl = (Request.QueryString["cookieCheck"] != null);
			if (!sentControl)
			{
				try
				{
					HttpCookie cookie = new HttpCookie("SupportCookies", "true");

					Response.Cookies.Add(cookie);

					if (url.IndexOf("?", StringComparison.Ordinal) > 0)
						url += "&cookieCheck=true";
					else
						url += "?cookieCheck=true";

					Response.Redirect(url);
				}
				catch (Exception)
				{
					// If adding the cookie or redirecting throws, cookies are reported as enabled.
					return false;
				}
			}

			return !(Request.Browser.Cookies && Request.Cookies["SupportCookies"] != null);
		}
		private void PostLogin()
		{
			// Evento: Login OK
			if (EDMCore.Config.CheckExists())
				EDMCore.Config.LogEvent(SysLogDescrizione.Login);

			if (chkRememberMe.Checked)
			{
				try
				{
					using (Fault.ActionThrow(FaultSeverity.Warning))
					{
						if (SiteFunc.IsSiteAdministrator)
						{
							CreateCookie(HttpContext.Current.User.Identity.Name, "", "");
						}
						else if (Global.IsLogin)
						{
							EDMConfig config = EDMCore.Config;
							CreateCookie(config.NomeUtente, config.Utente.Password, config.SharedPath);
						}
					}
				}
				catch (Exception ex)
				{
					Fault.Catch(ex);
				}
			}

			// ReturnUrl comes from the query string, so IsLocalUrl checks it before the redirect
			// to prevent redirects to other hosts.
			string returnUrl = Request.QueryString["ReturnUrl"];
			X.Redirect(IsLocalUrl(returnUrl) ? returnUrl : "~/");
		}
		private static bool IsLocalUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				return false;

			if (url.StartsWith("~/", StringComparison.Ordinal))
				return url.Length == 2 || (url[2] != '/' && url[2] != '\\');

			return url[0] == '/' && (url.Length == 1 || (url[1] != '/' && url[1] != '\\'));
		}
		private void PreLogin()
		{
			// Se è stata selezionata da un elenco la directory di base la imposto come corrente per ottenere l'esito del check esistenza DB
			PathItem path = SelectedPath;
			// Only an existing directory is applied. A non-null error from SetEDMConfig is shown
			// in an alert, and login then continues.
			if (path.IsSet && path.DirectoryExists())
			{
				Exception ex = Global.SetEDMConfig(path, "");
				if (ex != null && !ex.Message.IsNullOrEmpty())
					X.Msg.Alert("", ex.Message).Show();
			}
		}
		private void RemoveSessionIdCookie()
		{
			Fault.Try(() =>
			{
				// A cookie with the same name dated yesterday makes the browser delete the
				// existing session-id cookie.
				HttpCookie curCookie = new HttpCookie(NAME_COOKIE_SESSIONID);

				// Rimuovo cookie precedente
				curCookie.Expires = DateTime.Now.AddDays(-1);

				Response.Cookies.Add(curCookie);
			});
		}
		#endregion
	}
}
