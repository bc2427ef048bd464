using System;
using System.Globalization;
using System.Web;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Web;

namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// EDMConfig: il database EDM aperto da un percorso condiviso e il suo utente
	/////////////////////////////////////////////////////////////////////////////

	public sealed class EDMConfig : IDisposable
	{
		/// <summary>Descrizione del database nel percorso condiviso (ConfigXml, sezione "Database":
		/// Engine, Server, IntegratedSecurity, User, Password, Name, DbSeriale, Descrizione).</summary>
		public const string DescriptorFile = "Database.xml";

		UtentiRecord m_utente;
		License m_license;
		string m_logHost;

		public EDMConfig()
		{
			Cache = new DataStore();
		}

		#region Database

		public Database Database { get; private set; }
		public PathItem SharedPath { get; private set; }
		public DatabaseEngine Engine { get; private set; }
		public string DbSeriale { get; private set; }
		public string Descrizione { get; private set; }
		public DataStore Cache { get; private set; }

		internal bool IsInit { get { return Database != null; } }

		public bool Init(PathItem sharedPath)
		{
			bool ok = false;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					Clear();
					if (!sharedPath.IsSet) throw new ArgumentException("Percorso condiviso non specificato");
					PathItem file = sharedPath.Append(DescriptorFile);
					if (!file.FileExists()) throw new InvalidOperationException(string.Format("Descrizione del database '{0}' non trovata", file));
					var xml = new ConfigXml(file);
					xml.Load();
					IConfigSection section = xml.Section("Database");
					SharedPath = sharedPath;
					DatabaseEngine engine;
					Engine = Enum.TryParse((string)section.GetValue("Engine"), true, out engine) ? engine : DatabaseEngine.Sql;
					DbSeriale = ((string)section.GetValue("DbSeriale")).ValidTrimmedString();
					Descrizione = ((string)section.GetValue("Descrizione")).ValidTrimmedString();
					if (Engine != DatabaseEngine.Sql) throw new NotSupportedException("Database Access (Jet) non disponibile");
					Database db = new DatabaseSql();
					db.LoadFromConfig(section);
					if (!db.CheckExists()) throw new InvalidOperationException(string.Format("Il database {0} non esiste", db.Description));
					Descrizione = Descrizione ?? db.Description;
					Database = db;
					ok = true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, sharedPath);
			}
			return ok;
		}

		void Clear()
		{
			m_utente = null;
			m_license = null;
			Cache.Clear(true);
			Database = null;
			SharedPath = PathItem.Empty;
			DbSeriale = null;
			Descrizione = null;
		}

		public PathItem DefaultPath(EDMDefaultPath path)
		{
			return SharedPath.Append(EnumStringAttribute.FirstStringOf(path));
		}

		public bool UpdateRecent(string activationKey, string alias)
		{
			this.NotExistsException();
			using (EDMCoreSettings settings = EDMCore.Settings)
			{
				EDMCoreSettingsGeneral general = settings.General;
				EDMRecent recent = general.GetRecent(SharedPath) ?? new EDMRecent { SharedPath = SharedPath };
				recent.DbSeriale = DbSeriale;
				recent.Descrizione = Descrizione;
				if (activationKey != null) recent.ActivationKey = activationKey;
				if (alias != null) recent.Alias = alias;
				return general.UpdateRecent(recent);
			}
		}

		public void Dispose()
		{
			Clear();
		}

		#endregion

		#region Utente

		public bool IsLogin { get { return m_utente != null; } }

		public UtentiRecord Utente { get { return m_utente; } }

		public string NomeUtente { get { return IsLogin ? m_utente.Utente : null; } }

		public string NomeUtenteCompleto { get { return IsLogin ? m_utente.UtenteCompleto : null; } }

		public void IsNotLoginException()
		{
			if (!IsLogin) throw new UtentiException(UtentiExceptionCode.IsNotLogin);
		}

		// Le password possono arrivare cifrate (Encrypt): si confrontano in chiaro
		static bool SamePassword(string password, string stored)
		{
			return password.ValidString("").Decrypt().EqualsCase(stored.ValidString("").Decrypt());
		}

		public bool Login(string nome, string password, bool web)
		{
			bool ok = false;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					m_utente = null;
					Cache.Clear(true);
					this.NotExistsException();
					UtentiRecord utente = Utenti.GetUtente(this, nome);
					if (utente == null) throw new UtentiException(UtentiExceptionCode.UtenteNotFound, nome);
					if (!SamePassword(password, utente.Password)) throw new UtentiException(UtentiExceptionCode.WrongPassword, utente.Utente);
					if (web && !utente.GetValue(UtentiRecord._SYS_WEB_, false)) throw new UtentiException(UtentiExceptionCode.NotWebUtente, utente.Utente);
					m_utente = utente;
					ok = true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, nome);
			}
			if (ok && EDMCore.Config == this) EDMCore.UpdateSession(this);
			return ok;
		}

		public bool NewPassword(string oldPassword, string newPassword)
		{
			bool ok = false;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					IsNotLoginException();
					if (!SamePassword(oldPassword, m_utente.Password)) throw new UtentiException(UtentiExceptionCode.WrongOldPassword, NomeUtente);
					UtentiRecord utente = m_utente.Copy();
					utente.Password = newPassword;
					if (Utenti.UpdateUtente(this, utente))
					{
						m_utente = utente;
						ok = true;
					}
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
			}
			return ok;
		}

		/// <summary>Vero se un profilo di permessi dell'utente (collegato all'archivio <paramref name="seriale"/>,
		/// se indicato) concede tutti i permessi richiesti.</summary>
		public bool Permesso(PermessiUtente permesso, string seriale = null)
		{
			bool ok = false;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					IsNotLoginException();
					string k = string.Format("Permesso_{0}_{1:x}_{2}", m_utente.FileId, (uint)permesso, seriale);
					object cached = Cache[k];
					if (cached != null) return (bool)cached;
					var m = new ParamCollection(" AND ");
					foreach (PermessiUtente p in Enum.GetValues(typeof(PermessiUtente)))
						if (p != PermessiUtente.Tutti && p != 0 && permesso.HasFlag(p))
							m.Add(string.Format("([{0}] <> 0)", Permessi.ColumnName(p)));
					m.Add(string.Format("[ID_PERMESSO] IN (SELECT [ID_PERMESSO] FROM [UTENTE_PERMESSI] WHERE [ID_UTENTE] = {0})", m_utente.Id));
					if (!seriale.IsNullOrEmpty(true))
						m.Add(string.Format("[ID_PERMESSO] IN (SELECT [ID_PERMESSO] FROM [DB_PERMESSI] WHERE {0})",
							(string)(Query)new QueryCondition().SetColumn("SYS_SERIALE", QueryOperator.Equal, seriale.Trim())));
					ok = Recordset.GetRecordCount(Database, Permessi._TABLE_, m.ToString()) > 0;
					Cache[k] = ok;
				}
			}
			catch (Exception ex)
			{
				ok = false;
				Fault.Catch(ex, permesso, seriale);
			}
			return ok;
		}

		public void PermessoException(PermessiUtente permesso, string seriale = null)
		{
			if (!Permesso(permesso, seriale))
				throw new InvalidOperationException(string.Format("L'utente '{0}' non detiene il permesso di {1}", NomeUtenteCompleto, Permessi.Description(permesso)));
		}

		/// <summary>Impostazioni dell'utente collegato (salvate alla chiusura); null senza login.</summary>
		public EDMSettings Settings
		{
			get { return IsLogin ? new EDMSettings(this) : null; }
		}

		#endregion

		#region Presentazione (impostazioni dell'utente)

		T FromSettings<T>(Func<EDMSettingsGeneral, T> get, T defValue)
		{
			T result = defValue;
			if (IsLogin)
				using (Fault.ActionNone(FaultSeverity.Information))
				using (EDMSettings settings = Settings)
					result = get(settings.Utente.General);
			return result;
		}

		void ToSettings(Action<EDMSettingsGeneral> set)
		{
			if (IsLogin)
				using (Fault.ActionNone(FaultSeverity.Information))
				using (EDMSettings settings = Settings)
					set(settings.Utente.General);
		}

		public Theme Theme
		{
			get { return FromSettings(_g => new Theme(_g.ThemeFullName), Theme.Default); }
			set { ToSettings(_g => _g.ThemeFullName = value.FullName); }
		}

		public CultureInfo Culture
		{
			get { return FromSettings(_g => _g.Culture, null); }
			set { ToSettings(_g => _g.Culture = value); }
		}

		public CultureInfo UICulture
		{
			get { return FromSettings(_g => _g.UICulture, null); }
			set { ToSettings(_g => _g.UICulture = value); }
		}

		#endregion

		#region Log

		public string LogHost
		{
			get { return m_logHost ?? (HttpContext.Current != null ? WSession.ClientFullName(true) : Environment.MachineName); }
			set { m_logHost = value; }
		}

		public bool LogEvent(SysLogDescrizione descrizione, string seriale = null, int record = -1, string fileName = null)
		{
			bool ok = false;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				using (SysLog log = new SysLog(this))
				{
					log.Access = DataAccess.Updatable;
					log.SkipLoad = true;
					if (log.Open())
					{
						SysLogRecord row = log.AddNewRow(null);
						row.SetValue(SysLogRecord._DATA_, DateTime.Now);
						row.SetValue(SysLogRecord._HOST_, LogHost != null ? (Any)LogHost : DBNull.Value);
						row.SetValue(SysLogRecord._UTENTE_, NomeUtente);
						row.SetValue(SysLogRecord._DESCRIZIONE_, descrizione.FirstStringOf());
						row.SetValue(SysLogRecord._SERIALE_, seriale != null ? (Any)seriale : DBNull.Value);
						row.SetValue(SysLogRecord._RECORD_, record);
						row.SetValue(SysLogRecord._FILENAME_, fileName != null ? (Any)fileName : DBNull.Value);
						ok = log.Update();
					}
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, descrizione);
			}
			return ok;
		}

		#endregion

		#region Licenza

		/// <summary>Licenza del prodotto base, dal file [percorso condiviso]/[BaseName].lic.</summary>
		public License BaseLicense
		{
			get { return m_license ?? (m_license = License.Load(SharedPath.Append(EDMCore.BaseName).NewExtension("lic"))); }
		}

		/// <summary>Documenti gestiti per archivio: nessuno senza una licenza valida.</summary>
		public int Documents
		{
			get { return BaseLicense.Type == LicenseType.Undefined ? 0 : int.MaxValue; }
		}

		public void CheckLicense(EDMModule module)
		{
			this.NotExistsException();
			BaseLicense.Check();
		}

		/// <summary>Blocca una copia d'uso del modulo (file di blocco nel percorso condiviso).</summary>
		public void LockCopy(EDMModule module)
		{
			CheckLicense(module);
			string name = EDMCore.GetModuleName(module == EDMModule.Default ? EDMCore.Module : module);
			if (!LockFile.Lock(SharedPath.Append(name).NewExtension("lck"), LogHost))
				throw new LicenseException(LicenseExceptionCode.LicenseViolation, "Copia d'uso già in uso");
		}

		#endregion
	}

	public static class EDMConfigExtensions
	{
		/// <summary>Vero se la configurazione esiste ed è aperta sul suo database.</summary>
		public static bool CheckExists(this EDMConfig config)
		{
			return config != null && config.IsInit;
		}

		public static void NotExistsException(this EDMConfig config)
		{
			if (!config.CheckExists()) throw new InvalidOperationException("Database EDM non aperto");
		}
	}
}
