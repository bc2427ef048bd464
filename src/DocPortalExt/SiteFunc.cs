using System;
using System.Web;
using System.Web.UI;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Web;

namespace DocPortalExt
{
	/// <summary>
	/// Funzioni del sito: stato dell'utente autenticato, tema da TeamPortal, indirizzi dei file della radice web.
	/// </summary>
	public static class SiteFunc
	{
		private const string s_teamPortalTheme = "TeamPortalTheme";

		/// <summary>
		/// Vero se la richiesta corrente porta un utente autenticato (amministratore web o utente di database).
		/// </summary>
		public static bool IsUserAuthenticated
		{
			get
			{
				// Il ticket basta solo con la sessione ancora collegata al database (o per l'amministratore web)
				return HasTicket && (Global.IsLogin || IsSiteAdministrator);
			}
		}

		private static bool HasTicket
		{
			get
			{
				HttpContext context = HttpContext.Current;
				return context != null && context.User != null && context.User.Identity.IsAuthenticated;
			}
		}

		/// <summary>
		/// Vero se l'utente autenticato è l'amministratore web (entrato senza database).
		/// </summary>
		public static bool IsSiteAdministrator
		{
			get
			{
				if (!HasTicket || Global.IsLogin) return false;
				using (var settings = EDMCore.Settings)
					return HttpContext.Current.User.Identity.Name.EqualsNoCase(settings.General.WebAdmin.User);
			}
		}

		/// <summary>
		/// Vero se l'utente è l'amministratore web o un amministratore del database collegato.
		/// </summary>
		public static bool IsUserAdmin
		{
			get { return Global.IsLogin ? EDMCore.Config.Utente.IsAdmin : IsSiteAdministrator; }
		}

		/// <summary>
		/// Nome completo del tema scelto in TeamPortal per la sessione corrente.
		/// </summary>
		public static string TeamPortalTheme
		{
			get
			{
				HttpContext context = HttpContext.Current;
				return (context != null && context.Session != null) ? context.Session[s_teamPortalTheme] as string : null;
			}
			set { HttpContext.Current.Session[s_teamPortalTheme] = value; }
		}

		/// <summary>
		/// Indirizzo assoluto (/...) di un file della radice web; vuoto se il file è fuori dalla radice.
		/// </summary>
		public static string ReverseMapPath(this PathItem path)
		{
			string root = HttpRuntime.AppDomainAppPath, file = path.String;
			if (root == null || !file.StartsWith(root, StringComparison.OrdinalIgnoreCase)) return "";
			string relative = file.Substring(root.Length).TrimStart('\\', '/').Replace('\\', '/');
			return VirtualPathUtility.ToAbsolute("~/" + string.Join("/", Array.ConvertAll(relative.Split('/'), Uri.EscapeDataString)));
		}

		/// <summary>
		/// Imposta il tema attivo della pagina (quello corrente se non specificato).
		/// </summary>
		public static void SetTheme(this Page page, Theme theme = default(Theme))
		{
			WPage.SetTheme(page, theme);
		}
	}
}
