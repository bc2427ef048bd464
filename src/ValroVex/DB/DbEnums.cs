/*
 * Groups the enums of the database layer: engine choice, column and key shapes for table
 * definitions, recordset paging, missing-data policies and updater settings, SQL Server version
 * levels, and the Jet OLE DB connection keywords. Several enums tie each member to a text through
 * EnumString attributes. States and error codes get Italian messages, and the OLE DB options get
 * literal keyword strings. The internal enums stay inside the assembly, while the public ones are
 * part of its surface.
 */
using System;

namespace ValroVex.DB
{
	/// <summary>
	/// Two locking granularities, numbered implicitly so that PageLevel is 0 and RowLevel is 1.
	/// </summary>
	internal enum OleDbLockingMode
	{
		PageLevel,
		RowLevel
	}

	public enum DatabaseEngine
	{
		Sql,
		Jet
	}

	public enum TableColumnSize
	{
		Fixed,
		Variable,
		Long
	}

	public enum TableColumnDateTime
	{
		Default,
		Date,
		DateTime2,
		DateTimeOffset,
		SmallDateTime,
		Time,
		Timestamp
	}

	public enum TableColumnDecimal
	{
		Default,
		Money,
		SmallMoney
	}

	public enum TableKeyType
	{
		Index,
		Unique,
		Primary,
		Foreign
	}

	public enum TableKeyForeignAction
	{
		NoAction,
		Cascade,
		SetNull,
		SetDefault
	}

	public enum RecordsetPageIndexBy
	{
		Row,
		Page
	}

	public enum SchemaMissingColumns
	{
		Drop,
		Keep
	}

	public enum RecordsetMissingRows
	{
		Error,
		Skip,
		Delete
	}

	public enum RecordsetUpdaterState
	{
		/// <summary>
		/// Values are pinned from 0 to 6, so the numbers stay fixed even if members are reordered.
		/// Each state from Closed to MissingKey names a condition in which the updater is not
		/// self-updatable, and each carries an Italian message.
		/// </summary>
		[EnumString("Updater chiuso")]                Closed = 0,
		[EnumString("Schema incompleto")]             IncompleteSchema = 1,
		[EnumString("Aggiornamento JOIN non supportato")] JoinNotSupported = 2,
		[EnumString("Nome tabella mancante nello schema")] MissingTableName = 3,
		[EnumString("Colonne per l'aggiornamento mancanti nello schema")] MissingColumns = 4,
		[EnumString("Chiave per l'aggiornamento mancante/non impostata")] MissingKey = 5,
		[EnumString("Updater aperto e autonomo")]     SelfUpdatable = 6
	}

	public enum RecordsetUpdaterKey
	{
		Version,
		Identity,
		PrimaryKey,
		Custom,
		Auto
	}

	public enum RecordsetExceptionCode
	{
		/// <summary>
		/// Codes 0 to 15 are explicit and each is paired with an Italian message. Undefined, the
		/// last, carries the generic error text.
		/// </summary>
		[EnumString("Parametro modificabile solo a recordset chiuso")] ClosedOnlyParam = 0,
		[EnumString("Comando di apertura non specificato")] MissingSelect = 1,
		[EnumString("Il recordset non è aperto")] NotOpen = 2,
		[EnumString("Apertura recordset interrotta")] OpenCanceled = 3,
		[EnumString("Lettura record interrotta")]     LoadCanceled = 4,
		[EnumString("Operazione non valida in lettura sequenziale")] NotValidIfSequential = 5,
		[EnumString("L'updater non è aperto")]		UpdaterNotOpen = 6,
		[EnumString("Il recordset updater non è autonomo")]			NotSelfUpdatable = 7,
		[EnumString("Chiave duplicata")]								DuplicatedKey = 8,
		[EnumString("Violazione del vincolo di integrità referenziale")] ReferentialIntegrity = 9,
		[EnumString("Record non trovato durante l'aggiornamento")]   MissingUpdatedRecord = 10,
		[EnumString("Errore di concorrenza durante l'aggiornamento")] Concurrency = 11,
		[EnumString("Il record non è collegato a un recordset")]    Detached = 12,
		[EnumString("Il record è eliminato")] Deleted = 13,
		[EnumString("Errore database")] DbException = 14,
		[EnumString("Errore non specificato")] Undefined = 15
	}

	public enum SqlVersion
	{
		/// <summary>
		/// Implicit values rise from TooOld (0) through SQL2012 (5) to Untested (6), so the numbers
		/// follow release order with the two unlisted cases at the ends.
		/// </summary>
		TooOld,
		SQL2000,
		SQL2005,
		SQL2008,
		SQL2008R2,
		SQL2012,
		Untested
	}

	#region " OleDb.Jet Engine "

	internal enum OleDbParams
	{
		/// <summary>
		/// Provider holds a provider name rather than a property keyword. The remaining texts are
		/// Jet OLE DB connection property names.
		/// </summary>
		[EnumString("Microsoft.Jet.Oledb.4.0")]			Provider,
		[EnumString("Mode")]							Mode,
		[EnumString("Jet OLEDB:Compact Without Replica Repair")] CompactWithoutReplicaRepair,
		[EnumString("Jet OLEDB:Create System Database")] CreateSystemDatabase,
		[EnumString("Jet OLEDB:Database Locking Mode")] DatabaseLockingMode,
		[EnumString("Jet OLEDB:Database Password")]		DatabasePassword,
		[EnumString("Jet OLEDB:Don't Copy Locale on Compact")] DontCopyLocaleOnCompact,
		[EnumString("Jet OLEDB:Encrypt Database")]		EncryptDatabase,
		[EnumString("Jet OLEDB:Engine Type")]			EngineType,
		[EnumString("Jet OLEDB:Global Bulk Transactions")] GlobalBulkTransactions,
		[EnumString("Jet OLEDB:Link Provider String")]	LinkProviderString,
		[EnumString("Jet OLEDB:Global Partial Bulk Ops")] GlobalPartialBulkOps,
		[EnumString("Jet OLEDB:Registry Path")]			RegistryPath,
		[EnumString("Jet OLEDB:Remote Table Name")]		RemoteTableName,
		[EnumString("Jet OLEDB:SFP")]					SFP,
		[EnumString("Jet OLEDB:System Database")]		SystemDatabase
	}

	internal enum OleDbMode
	{
		/// <summary>
		/// The texts are the access and share words accepted as values of the OLE DB Mode property.
		/// </summary>
		[EnumString("Read")]								Read,
		[EnumString("Write")]								Write,
		[EnumString("Share Deny Read")]						ShareDenyRead,
		[EnumString("Share Deny Write")]					ShareDenyWrite,
		[EnumString("Share Exclusive")]						ShareExclusive,
		[EnumString("Share Deny None")]						ShareDenyNone
	}

	#endregion
}
