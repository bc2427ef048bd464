/*
 * Enumerations and interfaces for the EDM archive layer. They cover where a document opens, which
 * file of an entry is written or read and from where, export naming, window layouts, user errors,
 * audit log texts, permission flags, signature and timestamp file kinds, dictionaries and scan
 * functions. IDizionario exposes a dictionary as a Rowset, with entries reached by row or
 * position, lookup by column value, and an age. IDizionarioEntry reads named values. Two
 * COM-visible interfaces expose the remote client and recent archive records.
 */
using ValroVex.Data;
using ValroVex.OS;
using System;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;

namespace ValroVex.EDM
{
	public enum EDMLoadDocumentoIn {
		RightPanel = 0,
		CenterPanel,
		NewWindow
	}

	public enum ArchivioSetFile
	{
		File,
		File2
	}

	/// <summary>
	/// Adds Pdf to the two files that ArchivioSetFile can target, so Pdf can be read but never
	/// written.
	/// </summary>
	public enum ArchivioGetFile
	{
		File,
		File2,
		Pdf
	}

	public enum ArchivioGetFileLocation
	{
		Auto,
		Local,
		Mastered
	}

	public enum ArchivioExportNameType
	{
		Current,
		Origine,
		Complete
	}

	public enum EDMHorizontalLayout
	{
		TwoPanels,
		ThreePanels
	}

	public enum EDMVerticalLayout
	{
		Default,
		Iconless,
		Headerless,
		Maximized,
		LeftCommandsMaximized,
		RightCommandsMaximized
	}

	internal enum UtenteStoricoLevel {
		[EnumString("revisore")] Revisore = 0,
		[EnumString("certificatore")] Certificatore = 1,
		[EnumString("controllore")] Controllore = 2
	}

	/// <summary>
	/// IsNotLogin is 0 and the rest follow in order. Undefined (7) is the generic fallback.
	/// </summary>
	public enum UtentiExceptionCode
	{
		[EnumString("Login non effettuato")] IsNotLogin = 0,
		[EnumString("L'utente non è stato specificato")] MissingUtente,
		[EnumString("L'utente non è registrato")] UtenteNotFound,
		[EnumString("Nessun utente corrisponde all'utente di sistema")] USIDNotFound,
		[EnumString("L'utente non è abilitato all'accesso Web")] NotWebUtente,
		[EnumString("Password errata")] WrongPassword,
		[EnumString("Vecchia password errata")] WrongOldPassword,
		[EnumString("Errore gestione utenti generico")] Undefined
	}

	public enum SysLogDescrizione
	{
		[EnumString("Accesso utente")] Login = 0,
		[EnumString("Accesso utente da DocFinder")] DocFinderLogin,
		[EnumString("Accesso utente da TeamPortal")] TeamPortalLogin,
		[EnumString("Accesso fallito")] LoginFailed,
		[EnumString("Apertura archivio")] OpenArchivio,
		[EnumString("Visualizzazione documento")] ViewDocumento,
		[EnumString("Download documento")] DownloadDocumento
	}

	public enum DbElencoType {Archivi, Fascicoli}
	public enum DbElencoTreeResult {Match, IsContained, Unknown}
	public enum DbElencoTreeStateUsage {Yes, No}

	internal enum DbQueryTipo
	{
		Undefined,
		UserFilter,
		SQLCompose
	}

	internal enum PermessiId
	{
		Name,
		Desc
	}

	/// <summary>
	/// Each named permission is one bit, from 1 up to 1&lt;&lt;11 = 2048, so ApriDb | VariaRec = 1
	/// + 512 = 513. Tutti (0xFFFFFFFF) sets all 32 bits, which is more than the OR of the twelve
	/// named ones (4095). Each permission carries a code name and a description selected by
	/// PermessiId.
	/// </summary>
	[Flags()] public enum PermessiUtente : uint
	{
		Nessuno = 0,
		[EnumString("APRI_DB", Id = PermessiId.Name)]      [EnumString("consultazione dell'archivio", Id = PermessiId.Desc)] ApriDb = 1,
		[EnumString("CREA_DB", Id = PermessiId.Name)]      [EnumString("creazione degli archivi", Id = PermessiId.Desc)] CreaDb = 1 << 1,
		[EnumString("VARIA_DB", Id = PermessiId.Name)]     [EnumString("modifica dell'archivio", Id = PermessiId.Desc)] VariaDb = 1 << 2,
		[EnumString("CANCELLA_DB", Id = PermessiId.Name)]  [EnumString("cancellazione dell'archivio", Id = PermessiId.Desc)] CancellaDb = 1 << 3,
		[EnumString("SBLOCCA_DB", Id = PermessiId.Name)]   [EnumString("sbloccaggio dell'archivio", Id = PermessiId.Desc)] SbloccaDb = 1 << 4,
		[EnumString("IMPORT_DB", Id = PermessiId.Name)]    [EnumString("importazione di archivi esterni", Id = PermessiId.Desc)] ImportDb = 1 << 5,
		[EnumString("EXPORT_DB", Id = PermessiId.Name)]    [EnumString("esportazione dell'archivio", Id = PermessiId.Desc)] ExportDb = 1 << 6,
		[EnumString("STAMPA_FILE", Id = PermessiId.Name)]  [EnumString("elaborazione dei documenti", Id = PermessiId.Desc)] StampaFile = 1 << 7,
		[EnumString("CREA_REC", Id = PermessiId.Name)]	   [EnumString("inserimento di nuovi documenti", Id = PermessiId.Desc)] CreaRec = 1 << 8,
		[EnumString("VARIA_REC", Id = PermessiId.Name)]    [EnumString("modifica dei documenti", Id = PermessiId.Desc)] VariaRec = 1 << 9,
		[EnumString("CANCELLA_REC", Id = PermessiId.Name)] [EnumString("cancellazione dei documenti", Id = PermessiId.Desc)] CancellaRec = 1 << 10,
		[EnumString("STAMPA_REC", Id = PermessiId.Name)]   [EnumString("generazione report", Id = PermessiId.Desc)] StampaRec = 1 << 11,

		Tutti = 0xFFFFFFFF
	}

	/// <summary>
	/// Main is 0, meaning neither flag is set. Sign and Timestamp each carry two extension strings
	/// with no Id, and Sign | Timestamp is 3.
	/// </summary>
	[Flags()] public enum ArchivioFileType
	{
		Main = 0,
		[EnumString("p7m")]  [EnumString("p7s")]  Sign = 1,
		[EnumString("tst")]  [EnumString("tsr")]  Timestamp = 2
	}

	public enum DizionarioType
	{
		[EnumString("SYS_ANAG")] Anagrafiche = 0,
		[EnumString("SYS_TIPODOCF")] TipoDocF,
		[EnumString("SYS_REGISTRI")] Registri,
		/// <summary>
		/// Custom's string is written in angle brackets, unlike the table names above.
		/// </summary>
		[EnumString("<custom>")] Custom
	}

	public enum EDMScanFunction
	{
		Base = 0,
		OMR,
		OCR,
		OCRAdv,
		ICRAdv
	}

	/// <summary>
	/// Entries can be reached by DataRow or by index. SelectEntryByColumn returns one entry and
	/// SelectEntriesByColumn returns every match as an array.
	/// </summary>
	public interface IDizionario : IDisposable
	{
		Rowset Rowset {get;}
		IDizionarioEntry this[DataRow row] {get;}
		IDizionarioEntry this[int index] {get;}
		bool OpenFiltered();
		TimeSpan Age {get;}
		IDizionarioEntry SelectEntryByColumn(string column, Any value);
		IDizionarioEntry[] SelectEntriesByColumn(string column, Any value);
	}

	public interface IDizionarioEntry
	{
		string[] GetColumnsNames();
		Any GetValue(string name);
		T GetValue<T>(string name, T defValue);
	}

	[ComVisible(true)]
	internal interface _IEDMCore
	{
		/// <summary>
		/// Takes a URL and a public key and returns a remote client; CurrentClient exposes a client
		/// through the same interface.
		/// </summary>
		Remote._IEDMRemoteClient InitRemoteClient(string url, string publicKey);
		Remote._IEDMRemoteClient CurrentClient {get;}
	}

	[ComVisible(true)]
	internal interface _IEDMRecent
	{
		string SharedPath {get;}
		string DbSeriale {get;}
		string Descrizione {get;}
		string Alias {get;}
		bool HasAlias {get;}
	}
}
