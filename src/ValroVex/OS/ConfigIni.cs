#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

#endregion

namespace ValroVex.OS
{
	/// <summary>
	/// Gestore della configurazione di applicazione nel formato .INI
	/// </summary>
	internal class ConfigIni : ConfigIniSection, IConfig
	{
		//=================================================================
		#region Costruttori

		/// <summary>
		/// Crea un gestore della configurazione senza caricare il file indicato
		/// </summary>
		/// <param name="path">Il completo di device, percorso e nome del file</param>
		public ConfigIni(PathItem path)
		{
			// Impostazione dei campi
			FilePath = path;
			m_params = new IniParams();

			// Pulizia
			Clear();
		}

		#endregion

		//=================================================================
		#region Metodi di creazione statici

		/// <summary>
		/// Crea il nome di un file di configurazione standard
		/// </summary>
		/// <param name="assembly">Il nome dell'assembly. Se nullo vale
		/// <see cref="AppCore.MainInfo"/>.Name</param>
		public static string DefaultFileName(string assembly = null)
		{
			// Crea il nome del file di default
			return PathHelper.AppendExtensionTo(StringExtensions.ValidTrimmedString
				(assembly, AppCore.MainInfo.Name), "ini");
		}

		/// <summary>
		/// Crea il nome completo di un file di configurazione standard condiviso da tutti gli utenti
		/// </summary>
		/// <param name="file">Il nome del file. Se nullo vale
		/// <see cref="DefaultFileName"/>(<paramref name="assembly"/>)</param>
		/// <param name="assembly">Il nome dell'assembly.</param>
		/// <param name="company">La compagnia titolare dell'applicazione</param>
		/// <remarks>Se anche <paramref name="assembly"/> è nullo allora viene usato il nome
		/// dell'assembly che ha fatto partire l'applicazione (<see cref="AppCore.MainInfo"/>)</remarks>
		public static PathItem DefaultSharedFile(string file = null, string assembly = null,
			string company = null)
		{
			// Se il file non è specificato allora prende quello di default
			if (StringExtensions.IsNullOrEmpty(file, true)) file = DefaultFileName(assembly);

			// Ritorna il path completo
			return PathItem.AssemblySharedData(assembly, company).Append(file);
		}

		/// <summary>
		/// Crea il gestore del file di configurazione standard condiviso da tutti gli utenti
		/// </summary>
		/// <param name="file">Il nome del file. Se nullo vale
		/// <see cref="DefaultFileName"/>(<paramref name="assembly"/>)</param>
		/// <param name="assembly">Il nome dell'assembly.
		/// Se nullo vale <see cref="AppCore.MainInfo"/>.Name</param>
		/// <param name="company">La compagnia titolare dell'applicazione</param>
		public static ConfigIni DefaultShared(string file = null, string assembly = null,
			string company = null)
		{
			// Crea il gestore
			return new ConfigIni(DefaultSharedFile(file, assembly, company));
		}

		/// <summary>
		/// Crea il nome di un file di configurazione standard valido per l'utente corrente
		/// </summary>
		/// <param name="file">Il nome del file. Se nullo vale
		/// <see cref="DefaultFileName"/>(<paramref name="assembly"/>)</param>
		/// <param name="assembly">Il nome dell'assembly. Se nullo vale
		/// <see cref="AppCore.MainInfo"/>.Name</param>
		/// <param name="company">La compagnia titolare dell'applicazione</param>
		public static PathItem DefaultUserFile(string file = null, string assembly = null,
			string company = null)
		{
			// Se il file non è specificato allora prende quello di default
			if (StringExtensions.IsNullOrEmpty(file, true)) file = DefaultFileName(assembly);

			// Ritorna il path completo
			return PathItem.AssemblyUserData(assembly, company).Append(file);
		}

		/// <summary>
		/// Crea il gestore di un file di configurazione standard valido per l'utente corrente
		/// </summary>
		/// <param name="file">Il nome del file. Se nullo vale
		/// <see cref="DefaultFileName"/>(<paramref name="assembly"/>)</param>
		/// <param name="assembly">Il nome dell'assembly.
		/// Se nullo vale <see cref="AppCore.MainInfo"/>.Name</param>
		/// <param name="company">La compagnia titolare dell'applicazione</param>
		public static ConfigIni DefaultUser(string file = null, string assembly = null,
			string company = null)
		{
			// Crea il gestore
			return new ConfigIni(DefaultUserFile(file, assembly, company));
		}

		#endregion

		//=================================================================
		#region Properties

		/// <summary>
		/// Il completo di device, percorso e nome del file
		/// </summary>
		public PathItem FilePath { get; private set; }

		#endregion

		//=================================================================
		#region Metodi pubblici

		/// <summary>
		/// Azzera il contenuto
		/// </summary>
		public void Clear()
		{
			// Esegue
			m_params.Lines.Clear();
			m_params.IsChanged = false;
		}

		/// <summary>
		/// Carica il contenuto da un file specifico
		/// </summary>
		public bool LoadFrom(PathItem path)
		{
			// Default
			bool Done = true;

			// Protegge la lettura
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					// Azzera per eliminare vecchi dati
					Clear();

					// Verifica che il nome file sia stato specificato
					if (!path.IsSet)
						throw new ArgumentException("Nome del file non specificato");

					// Verifica che sia leggibile
					if (!path.FileExists()) throw new FileNotFoundException
						("File di configurazione inaccessibile");

					// Apre il file
					using (StreamReader Strm = new StreamReader(path))
					{
						// Cicla la lettura delle linee
						string Line;
						while ((Line = Strm.ReadLine()) != null)
							m_params.Lines.Add(Line);
					} // using

				} // using
			}
			catch (Exception ex)
			{
				// Errore di inizializzazione
				Done = false; Clear();

				// Segnala l'errore ma non lo propaga
				Fault.Catch(ex, path);
			}

			// Ritorna l'esito
			return Done;
		}

		/// <summary>
		/// Carica il contenuto dal file di origine specificato in <see cref="FilePath"/>
		/// </summary>
		public bool Load()
		{
			// Carica
			if (FilePath.FileExists()) return LoadFrom(FilePath); else return true;
		}

		/// <summary>
		/// Salva il contenuto in un file specifico
		/// </summary>
		public bool SaveTo(PathItem path)
		{
			// Default
			bool Done = true;

			// Protegge la scrittura
			try
			{
				// Elabora
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					// Verifica che il nome file sia stato specificato
					if (!path.IsSet)
						throw new ArgumentException("Nome del file non specificato");

					// Apre il file
					using (StreamWriter Strm = new StreamWriter(path, false, new UTF8Encoding(false)))
					{
						// Cicla la scrittura delle linee
						for (int Count = 0; Count < m_params.Lines.Count; Count++)
							Strm.WriteLine(m_params.Lines[Count]);
					} // using

				} // using
			}
			catch (Exception ex)
			{
				// Segnala l'errore ma non lo propaga
				Done = false; Fault.Catch(ex, path);
			}

			// Ritorna l'esito
			return Done;
		}

		/// <summary>
		/// Salva il contenuto al percorso da dove è stato caricato
		/// </summary>
		public bool Save()
		{
			// Risolve
			PathItem path = FilePath;

			// Verifica che il percorso sia specificato
			bool Done = path.IsSet;

			// Salva SOLO se è stato fatto un qualche cambiamento ai dati
			if (Done && m_params.IsChanged)
			{
				// Esegue salvando nel file da dove è stato caricato e ne ritorna
				// il risultato
				Done = SaveTo(FilePath);

				// Se ha salvato resetta il flag di modifica
				if (Done) m_params.IsChanged = false;
			}

			// Ritorna l'esito
			return Done;
		}

		#endregion
	}
}
