using System;
using System.Collections.Generic;
using System.Web.Hosting;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Threading;
using ValroVex.WebEDM;

namespace DocPortalExt
{
	/// <summary>
	/// Applicazione DocPortalExt (Global.asax).
	/// </summary>
	public class Global : WEDMGlobal
	{
		/// <summary>
		/// Lavori in background della applicazione (estrazione delle pagine TIFF...), annullati alla chiusura.
		/// </summary>
		public static readonly SynchronizedCollection<Job> Jobs = new SynchronizedCollection<Job>();

		/// <summary>
		/// Vero se la sessione corrente ha un utente collegato a un database.
		/// </summary>
		public static bool IsLogin
		{
			get { return EDMCore.Config.CheckExists() && EDMCore.Config.IsLogin; }
		}

		/// <summary>
		/// Cartella (sotto la radice web) dei documenti esportati e caricati dalle pagine.
		/// </summary>
		public static PathItem PathDocument { get { return WebFolder("~/Temp/Documents"); } }

		/// <summary>
		/// Cartella (sotto la radice web) dei documenti esportati dai servizi web.
		/// </summary>
		public static PathItem PathDocumentService { get { return WebFolder("~/Temp/Service"); } }

		private static PathItem WebFolder(string url)
		{
			PathItem path = HostingEnvironment.MapPath(url);
			if (path.IsSet && !path.DirectoryExists()) path.CreateDirectory();
			return path;
		}

		/// <summary>
		/// Apre per la sessione corrente il database del percorso condiviso specificato; restituisce l'errore, o null.
		/// </summary>
		/// <param name="password">Password del database: non usata, la descrizione del percorso condiviso porta le proprie credenziali.</param>
		public static Exception SetEDMConfig(PathItem path, string password)
		{
			EDMConfig config = new EDMConfig();
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					EDMCore.DisposeConfig();
					if (!config.Init(path)) throw new InvalidOperationException(string.Format("Database non accessibile: {0}", path));
					EDMCore.Config = config;
				}
				return null;
			}
			catch (Exception ex)
			{
				config.Dispose();
				Fault.CatchAndDebug(ex, path);
				return ex;
			}
		}

		protected override void OnApplicationStart()
		{
			base.OnApplicationStart();
			// Servizi remoti dei client EDM: la coppia di chiavi RSA del login è generata al primo avvio
			Service = new EDMRemoteService(WebFolder("~/App_Data").Append("RSARemoteKeys.xml"), WebFolder("~/PublicKey").Append("RSARemotePublicKey.xml"));
			CreateThemes();
		}

		protected override void OnApplicationEnd()
		{
			foreach (Job job in new List<Job>(Jobs)) job.Cancel();
			base.OnApplicationEnd();
		}
	}
}
