/*
 * Serves as the ASP.NET application base: it reads settings, hands the application's lifecycle
 * events to WSession, WRequest and subclass hooks, and builds the theme folders. Each request's
 * BeginRequest, AcquireRequestState and EndRequest events are passed on to WRequest.Begin,
 * AcquireState and End, in the order the pipeline raises them. CreateThemes walks every base,
 * interface and selection combination of a Theme and writes one folder per combination under
 * App_Themes. It copies the template there and rewrites CSS through CreateThemedCSS, and
 * ThemeDirectory later finds those folders for WPage.SetTheme. Static state shared across requests
 * is limited to the remote Service and the ApplicationUrl cached on the first request.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Configuration;
using ValroVex.OS;
using ValroVex.Threading;

namespace ValroVex.Web
{
	/// <summary>
	/// Classe <b>HttpApplication</b> specializzata dell'applicazione definita nei sorgenti MAW.
	/// Questa classe astratta contiene il codice gestionale principale dell'applicazione.
	/// </summary>
	[KeepPublic(true)]
	public abstract class WGlobal: HttpApplication
	{
		/// <summary>
		/// Impostazioni dichiarate nell'applicazione o nei file di configurazione Web.
		/// </summary>
		public static Any GetSetting(string key) { Any result = Any.Null; try { result = WebConfigurationManager.AppSettings[key].ToAny().Decrypt().ToInvariant(); } catch {} return result; }
		/// <summary>
		/// Impostazioni dichiarate nell'applicazione o nei file di configurazione Web.
		/// </summary>
		public static T GetSetting<T>(string key, T defValue) { return GetSetting(key).To(defValue); }

		#region Gestione dei dati

		/// <summary>
		/// Modalità di accesso ai dati generali di sessione corrente.
		/// </summary>
		protected static IDataStore SessionData { get { return WSession.Data; } }

		/// <summary>
		/// Backing field for Service, which the WRequest events use; the setter replaces null with
		/// a fresh RemoteService(null), so readers never get null.
		/// </summary>
		private static RemoteService m_service = new RemoteService(null);
		/// <summary>
		/// Servizio di accesso ai servizi di backend remoto.
		/// </summary>
		public static RemoteService Service { get { return m_service; } set { m_service = value ?? new RemoteService(null); } }

		#endregion

		#region Gestione dei temi

		/// <summary>
		/// Crea il foglio di stile traducendo quello del template.
		/// </summary>
		public static bool CreateThemedCSS(PathItem template, Theme theme, PathItem target, PathOverwrite overwrite = PathOverwrite.None)
		{
			// An unset target returns false at once, without logging anything through Fault.
			if (!target.IsSet) return false;
			try
			{
				using ((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					// Throwing inside the try sends the failure to Fault.Catch with both paths,
					// and the method returns false.
					if (!template.FileExists()) throw new FileNotFoundException("Template CSS inaccessibile");

					// With PathOverwrite.None the existing target is not deleted first; Forced
					// passes true to DeleteFile.
					if (overwrite != PathOverwrite.None) target.DeleteFile(overwrite == PathOverwrite.Forced);
					StringParser parser = new StringParser();
					parser.Delimiters.AddBlock("/*", "*/");
					using (StreamReader reader = new StreamReader(template))
					{
						using (StreamWriter writer = new StreamWriter(target))
						{
							string line;
							while ((line = reader.ReadLine()) != null)
							{
								// The template is parsed one line at a time, so each placeholder
								// comment is handled within its own line.
								parser.Parse(line);
								while (parser.Next())
								{
									ParserToken token = parser.Current;
									if (token.Type == ParserTokenType.Block)
									{
										string[] words = token.BlockInnerText.ToLower().Split('.');
										if (words.Length >= 2 && words[0].Trim().Equals("theme"))
										{
											string sourceColor = null;
											// Example: "theme.selection.active" splits into
											// ["theme","selection","active"], giving name
											// "selection" and member "active".
											string sourceColorName = words[1].Trim();
											// Palette entries use only two words, and any third
											// word is ignored for them.
											string sourceColorTo = (words.Length >= 3) ? words[2].Trim() : "";

											// An unknown name or member leaves sourceColor null,
											// and the comment is then written out unchanged.
											switch (sourceColorName)
											{
												#region Palette

												case "colorblack": sourceColor = Theme.ColorBlack.WebFormat(); break;
												case "colordarkgray": sourceColor = Theme.ColorDarkGray.WebFormat(); break;
												case "colordarkyellow": sourceColor = Theme.ColorDarkYellow.WebFormat(); break;
												case "colorgreen": sourceColor = Theme.ColorGreen.WebFormat(); break;
												case "colororange": sourceColor = Theme.ColorOrange.WebFormat(); break;
												case "colorred": sourceColor = Theme.ColorRed.WebFormat(); break;
												case "colorwhite": sourceColor = Theme.ColorWhite.WebFormat(); break;

												#endregion
												#region Theme: Base

												case "base":
													ThemeBase tbase = theme.Base;
													switch (sourceColorTo)
													{
														case "name": sourceColor = tbase.Name; break;
														case "description": sourceColor = tbase.Description; break;
														case "header": sourceColor = tbase.Header.WebFormat(); break;
														case "headertext": sourceColor = tbase.HeaderText.WebFormat(); break;
													}
													break;

												#endregion
												#region Theme: Interface

												case "interface":
													ThemeInterface tinterface = theme.Interface;
													switch (sourceColorTo)
													{
														case "name": sourceColor = tinterface.Name; break;
														case "description": sourceColor = tinterface.Description; break;
														case "basecolor": sourceColor = tinterface.BaseColor.WebFormat(); break;
														default:
															if (sourceColorTo.StartsWith("to"))
																sourceColor = tinterface.To((int)sourceColorTo.Substring(2).ToAny()).WebFormat();
															break;
													}
													break;

												#endregion
												#region Theme: Selection

												case "selection":
													ThemeSelection tselection = theme.Selection;
													switch (sourceColorTo)
													{
														case "name": sourceColor = tselection.Name; break;
														case "description": sourceColor = tselection.Description; break;
														case "normal": sourceColor = tselection.Normal.WebFormat(); break;
														case "selected": sourceColor = tselection.Selected.WebFormat(); break;
														case "active": sourceColor = tselection.Active.WebFormat(); break;
														case "special": sourceColor = tselection.Special.WebFormat(); break;
													}
													break;

												#endregion
											}

											// Aggiorna il testo sorgente alla posizione del blocco
											if (sourceColor != null)
											{
												int offset = token.Position, length = token.Text.Length;
												line = line.Substring(0, offset) + sourceColor + line.Substring(offset + length);
												// Re-parsing the changed line restarts the token
												// scan, because the old positions no longer match
												// the text; the replaced comment is gone, so the
												// scan moves on to later placeholders.
												parser.Parse(line);
											}
										}
									}
								}
								// Every line is written out, whether or not it held a placeholder.
								writer.WriteLine(line);
							}
						}
					}
				}
				return true;
			}
			catch (Exception exc) { Fault.Catch(exc, template, target); return false; }
		}

		/// <summary>
		/// Crea i temi.
		/// </summary>
		public static bool CreateThemes(PathItem template = default(PathItem))
		{
			try
			{
				using ((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					using (TaskControl task = new TaskControl("Creazione temi"))
					{
						// Verifica il template di input
						HttpServerUtility server = HttpContext.Current.GetServer();
						if (server == null) throw new InvalidOperationException("Contesto non valido per l'operazione");
						// Without an explicit template, the ~/Content/ThemeTemplate folder of the
						// site is used.
						if (!template.IsSet) template = server.MapPath("~/Content/ThemeTemplate");
						if (!template.DirectoryExists()) throw new DirectoryNotFoundException("La cartella del template non è accessibile");

						// Utilizza la cartella App_Themes
						PathItem baseTarget = server.MapPath("~/App_Themes");
						// Each generated theme folder is deleted and rebuilt, so the template must
						// not be the App_Themes folder itself.
						if (template == baseTarget) throw new InvalidOperationException("La cartella del template è uguale alla cartella dei temi");

						// Compone la struttura dei temi
						PathItemCollection content = template.Search(PathKinds.Files, true);
						Theme theme = default(Theme);
						// Progress is counted per base only, and the nested loops produce bases ×
						// interfaces × selections folders; for example 2 × 3 × 4 gives 24.
						int count = theme.AllowedBases.Count;
						task.Begin(count);
						for (int baseIndex = 0; baseIndex < count; baseIndex++)
						{
							theme.BaseIndex = baseIndex;
							// When task.Update returns false, generation stops before the next
							// base, leaving earlier bases complete and later ones untouched.
							if (!task.Update(baseIndex, theme.Base.Description)) break;
							for (int interfaceIndex = 0; interfaceIndex < theme.AllowedInterfaces.Length; interfaceIndex++)
							{
								theme.InterfaceIndex = interfaceIndex;
								for (int selectionIndex = 0; selectionIndex < theme.AllowedSelections.Length; selectionIndex++)
								{
									theme.SelectionIndex = selectionIndex;
									// Setting the three indexes changes theme.FullName, so each
									// combination gets its own folder name.
									PathItem target = baseTarget.Append(theme.FullName);
									// Deletion runs under a separate Fault scope at Information
									// severity, not inside the Warning-throwing scope around it.
									using ((Fault.ActionNone(FaultSeverity.Information))) target.DeleteTree(true);
									target.CreateDirectory();
									foreach (PathItem source in content)
									{
										// Keeps the file's path relative to the template, so
										// subfolders are rebuilt the same way inside each theme
										// folder.
										PathItem targetItem = target.Append(source.ParentSubPath(template).String);
										targetItem.CreateParentDirectory();
										// Only files whose extension compares equal to "css" go
										// through placeholder replacement, and all other files are
										// copied as they are.
										if (targetItem.Extension().Equals("css"))
											CreateThemedCSS(source, theme, targetItem, PathOverwrite.Forced);
										else
											source.CopyFileTo(targetItem, PathOverwrite.Forced);
									}
								}
							}
						}
					}
				}
				return true;
			}
			catch (Exception exc) { Fault.Catch(exc, template); return false; }
		}

		/// <summary>
		/// Restituisce la cartella del tema specificato.
		/// </summary>
		public static PathItem ThemeDirectory(Theme theme)
		{
			string temePath = theme.FullName;
			try
			{
				using ((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					HttpServerUtility server = HttpContext.Current.GetServer();
					if (server == null) throw new InvalidOperationException("Contesto non valido per l'operazione");
					// Resolves ~/App_Themes/<FullName> against the application's virtual root
					// before mapping it to a physical path.
					PathItem direct = server.MapPath(VirtualPathUtility.ToAbsolute("~/App_Themes/" + temePath, HttpRuntime.AppDomainAppVirtualPath));
					if (direct.DirectoryExists()) return direct;
				}
			}
			catch (Exception exc) { Fault.CatchAndDebug(exc, temePath); }
			// A missing folder, a missing server context or any failure all give PathItem.Empty;
			// WPage.SetTheme checks IsSet on this to fall back to the default theme.
			return PathItem.Empty;
		}

		#endregion

		#region Eventi globali

		/// <summary>
		/// Stays null until the first BeginRequest fills it, and is never recomputed after that.
		/// </summary>
		private static string m_applicationUrl = null;
		/// <summary>
		/// Indirizzo dell'applicazione web.
		/// </summary>
		public static string ApplicationUrl { get { return m_applicationUrl; } private set { m_applicationUrl = value; } }

		/// <summary>
		/// Aggancio all'evento di avvio dell'applicazione.
		/// </summary>
		protected virtual void OnApplicationStart() { }

		/// <summary>
		/// Evento di avvio dell'applicazione.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		protected void Application_Start(object sender, EventArgs e)
		{
			try
			{
				using ((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					// Uses the assembly of the base type of the running instance, meaning the
					// class one level above the concrete application type.
					AppCore.SetMainAssembly(GetType().BaseType.Assembly);
					// The DebugLog setting falls back to false when it is missing or cannot be
					// read, because GetSetting returns Any.Null on failure.
					Fault.DebugLog = GetSetting("DebugLog", false) ? FaultDebugLog.DirectoryFile : FaultDebugLog.None;
					Fault.DebugInit();
					Application[nameof(AppAssertion).Decrypt()] = (string)nameof(AppAssertion).Decrypt();
					// The session state is set before OnApplicationStart runs, so subclass startup
					// code can already use it.
					AppSession.SetState(WSession.State);
					OnApplicationStart();
					// The alive check starts only after the subclass hook has returned.
					WSession.StartAliveCheck();
					Fault.DebugMethod(AppCore.Title, "Release " + AppCore.MainInfo.Version);
				}
			}
			catch (Exception exc) { Fault.Catch(exc); }
		}

		/// <summary>
		/// Aggancio all'evento di chiusura dell'applicazione.
		/// </summary>
		protected virtual void OnApplicationEnd() { }

		/// <summary>
		/// Evento di chiusura dell'applicazione.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		protected void Application_End(object sender, EventArgs e)
		{
			try
			{
				using ((Fault.ActionThrow(FaultSeverity.Warning)))
				{
					Fault.DebugInit();
					// Stops the alive check before OnApplicationEnd, so the check no longer runs
					// while the subclass tears down.
					WSession.StopAliveCheck();
					OnApplicationEnd();
					Fault.DebugMethod();
				}
			}
			catch (Exception exc) { Fault.Catch(exc); }
			finally
			{
				// In the finally block, AppCore.Clear runs even when any shutdown step above
				// throws.
				AppCore.Clear();
			}
		}

		/// <summary>
		/// Evento di errore dell'applicazione.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true), SkipOnTrace()]
		protected void Application_Error(object sender, EventArgs e)
		{
			HttpServerUtility server = Server;
			Exception lastex = (server != null) ? server.GetLastError() : null;
			if (lastex != null)
			{
				Fault.CatchAndEventLog(FaultSeverity.Error, lastex);
				// Clearing the error after logging it stops ASP.NET from carrying on with its
				// default error handling for this request.
				server.ClearError();
			}
		}

		/// <summary>
		/// Aggancio all'evento di avvio di una nuova sessione.
		/// </summary>
		protected virtual void OnSessionStart() { }

		/// <summary>
		/// Evento d avvio di una nuova sessione.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		protected void Session_Start(object sender, EventArgs e) { WSession.Start(Session, OnSessionStart); }

		/// <summary>
		/// Aggancio all'evento di chiusura di una sessione.
		/// </summary>
		protected virtual void OnSessionEnd() { }

		/// <summary>
		/// Evento di chiusura di una sessione.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		protected void Session_End(object sender, EventArgs e) { WSession.End(Session, OnSessionEnd); }

		/// <summary>
		/// Evento di inizio elaborazione di una richiesta Web.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		protected void Application_BeginRequest(object sender, EventArgs e)
		{
			// WRequest.Begin may redirect a GET for a WPage that has no PageId, and this method
			// goes on to the URL step afterwards.
			WRequest.Begin(Request, Response);

			if (ApplicationUrl == null)
			{
				int port = Request.Url.Port;
				ApplicationUrl = string.Format("{0}://{1}{2}{3}",
					Request.Url.Scheme,
					new UriBuilder { Host = Request.ServerVariables["LOCAL_ADDR"] }.Host,
					(port == 80) ? "" : ":" + port,
					Request.ApplicationPath.TrimEnd('/'));
			}
		}

		/// <summary>
		/// Evento di acquisizione dello stato dell'applicazione.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		protected void Application_AcquireRequestState(object sender, EventArgs e) { WRequest.AcquireState(Request, Response); }

		/// <summary>
		/// Evento di fine elaborazione di una richiesta Web.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		protected void Application_EndRequest(object sender, EventArgs e) { WRequest.End(Request, Response); }

		#endregion
	}
}
