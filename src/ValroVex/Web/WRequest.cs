using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Web;
using System.Web.UI;
using ValroVex.OS;

namespace ValroVex.Web
{
	/// <summary>
	/// Richieste Web per l'applicazione MAW.
	/// </summary>
	[KeepPublic(true)]
	public sealed class WRequest
	{
		#region Controllo delle richieste

		[ThreadStatic()] private static HttpRequest s_tempRequest;
		[ThreadStatic()] private static HttpResponse s_tempResponse;

		private WRequest()
		{
			m_number = System.Threading.Interlocked.Increment(ref s_count) - 1;
			if(Fault.Debugging) m_chrono = new Chrono(true);
		}

		private static Disposer UseRequest(HttpRequest request, HttpResponse response)
		{
			if(request == null || response == null) throw new InvalidOperationException("Richiesta non valida");
			s_tempRequest = request;
			s_tempResponse = response;
			return new Disposer(() =>
			{
				s_tempRequest = null;
				s_tempResponse = null;
			});
		}

		private static readonly object s_lock = new object();
		private static readonly Hashtable s_wrs = new Hashtable();
		private static int s_count = 0;
		private readonly int m_number;
		private readonly Chrono m_chrono;

		/// <summary>
		/// Richiesta corrente in elaborazione.
		/// </summary>
		public static HttpRequest Request { get { return s_tempRequest ?? HttpContext.Current.GetRequest(); } }
		/// <summary>
		/// Risposta corrente in elaborazione.
		/// </summary>
		public static HttpResponse Response { get { return s_tempResponse ?? HttpContext.Current.GetResponse(); } }
		/// <summary>
		/// Completa la richiesta corrente in elaborazione nel modulo attivo per ottenere il risultato.
		/// </summary>
		public static void CompleteRequest() { HttpApplication app = HttpContext.Current.ApplicationInstance; if(app != null) app.CompleteRequest(); }
		/// <summary>
		/// Numero della richiesta corrente in elaborazione (-1 in assenza).
		/// </summary>
		public static int Number
		{
			get
			{
				lock(s_lock)
				{
					HttpRequest request = Request;
					WRequest wr = ((request != null) ? s_wrs[request] : null) as WRequest;
					return (wr != null) ? wr.m_number : -1;
				}
			}
		}

		#endregion

		#region Parametri

		/// <summary>
		/// Identificativo di sessione in esame.
		/// </summary>
		public static Any SessionId { get { HttpRequest request = Request; HttpCookie cookie = (request != null) ? request.Cookies["ASP.NET_SessionId"] : null; return new Any(cookie != null ? cookie.Value : null); } }
		/// <summary>
		/// La richiesta corrente è inviata con il metodo POST.
		/// </summary>
		public static bool IsPost { get { HttpRequest request = Request; return (request != null) ? request.RequestType.EqualsNoCase("POST") : false; } }
		/// <summary>
		/// Indirizzo IP remoto della richiesta corrente.
		/// </summary>
		public static string ClientIP
		{
			get
			{
				HttpRequest request = Request;
				if(request == null) return "";
				string header = request.ServerVariables["HTTP_VIA"];
				return header.IsNullOrEmpty(false) ? request.ServerVariables["REMOTE_ADDR"] :
					(request.ServerVariables["HTTP_X_FORWARDED_FOR"] ?? request.ServerVariables["REMOTE_ADDR"]).Split(',')[0];
			}
		}
		/// <summary>
		/// Nome del client remoto, se disponibile.
		/// </summary>
		public static string ClientName(string ip = null)
		{
			string name = "";
			ip = (ip ?? ClientIP).ValidTrimmedString("");
			if(ip.Length > 0) Fault.Try(() =>
			{
				var entry = Dns.GetHostEntry(ip);
				if(entry != null) name = entry.HostName;
			});
			return name;
		}
		/// <summary>
		/// Culture accettate dal client.
		/// </summary>
		public static CultureInfo[] ClientCultures
		{
			get
			{
				var result = new System.Collections.Generic.List<CultureInfo>();
				HttpRequest request = Request;
				if(request != null)
				{
					var languages = request.UserLanguages;
					if(languages != null)
					foreach(var language in languages)
					{
						CultureInfo culture = AppCore.GetCulture(language, false);
						if(culture != null) result.Add(culture);
					}
				}
				return result.ToArray();
			}
		}

		private static Any[] DebugParams()
		{
			// Restituisce i dati per il debug
			if(!Fault.Debugging) return new Any[0];
			var result = new System.Collections.Generic.List<Any>();

			// Accesso alla richiesta corrente
			var request = Request;
			string type = null;

			// Recupera lo URL di accesso alla pagina
			result.Add(request.Url.PathAndQuery);

			// Verifica e compone il valore della richiesta Ajax e gli argomenti
			if(request.ContentType.Contains("application/json"))
			{
				type = "Ajax";
				Stream stream = request.InputStream;
				try
				{
					int length = (int)stream.Length;
					var bytes = new byte[length];
					stream.Read(bytes, 0, length);
					result.Add(request.ContentEncoding.GetStringSafe(bytes).TrimCurlyBrackets().Trim());
				}
				catch { }
				finally { stream.Position = 0; }
			}

			// Prosegue con la verifica per gli eventi di form classici
			string arg = request.Form["__EVENTARGUMENT"].ValidTrimmedString("");
			if(arg.Length > 0)
			{
				type = "FormEvent";
				result.Add(arg);
			}

			// Compone l'argomento con il tipo di evento (eventuale)
			result.Insert(0, (type != null) ? request.RequestType + type.AddRoundBrackets() : request.RequestType);

			return result.ToArray();
		}

		private string DebugElapsed()
		{
			return (m_chrono != null) ? m_chrono.Elapsed.ToAutoUnitString() : "";
		}

		#endregion

		#region Operatività

		/// <summary>
		/// Esegue l'analisi d'avvio della richiesta Web corrente.
		/// </summary>
		internal static void Begin(HttpRequest request, HttpResponse response)
		{
			try
			{
				using((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					using(UseRequest(request, response))
					{
						// Verifica se la richiesta corrente corrisponde alla compilazione di una pagina asp specifica per il metodo get e controlla l'identificativo di pagina
						if(!IsPost && PathHelper.FileExists(request.PhysicalPath))
						{
							try
							{
								WPage page = PageParser.GetCompiledPageInstance(request.Path, request.PhysicalPath, HttpContext.Current) as WPage;
								if(page != null && page.Id == null)
								{
									response.Redirect(WPage.EmbedId(request.Url.PathAndQuery, WPage.NewId), true);
									return;
								}
							}
							catch { }
						}

						// Accetta la richiesta
						WRequest wr = new WRequest();
						lock(s_lock)
						s_wrs.Add(request, wr);

						// Aggiunge gli argomenti di debug
						Fault.DebugSessionInit(SessionId, wr.m_number);
						Fault.DebugMethod(DebugParams());

						// Avvia gli eventi del servizio remoto
						WGlobal.Service.Begin(request, response);
					}
				}
			}
			catch(Exception exc) { Fault.Catch(exc); }
		}

		/// <summary>
		/// Esegue l'analisi di stato della richiesta Web corrente.
		/// </summary>
		internal static void AcquireState(HttpRequest request, HttpResponse response)
		{
			try
			{
				AppCore.UpdateThreadCultures();
				using((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					using(UseRequest(request, response))
					{
						WRequest wr;
						lock(s_lock)
						{
							wr = s_wrs[request] as WRequest;
							if(wr == null) return;
						}
						Fault.DebugSessionInit(SessionId, wr.m_number);

						// Chiude gli eventi del servizio remoto
						WGlobal.Service.End(request, response);
					}
				}
			}
			catch(Exception exc) { Fault.Catch(exc); }
		}

		/// <summary>
		/// Esegue l'analisi di chiusura della richiesta Web corrente.
		/// </summary>
		internal static void End(HttpRequest request, HttpResponse response)
		{
			try
			{
				using((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					using(UseRequest(request, response))
					{
						lock(s_lock)
						{
							WRequest wr = s_wrs[request] as WRequest;
							if(wr == null) return;

							s_wrs.Remove(request);

							// Aggiunge gli argomenti di debug
							Fault.DebugSessionInit(SessionId, wr.m_number);
							Fault.DebugMethod(wr.DebugElapsed());
						}
					}
				}
			}
			catch(Exception exc) { Fault.Catch(exc); }
		}

		#endregion
	}
}
