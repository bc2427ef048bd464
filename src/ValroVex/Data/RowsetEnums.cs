/*
 * Declares the enums for row sets: cursor moves, internal append and check modes, HTML table
 * parts, and the error codes, each code tied to an Italian message by EnumString.
 */
using ValroVex.DB;

namespace ValroVex.Data
{
	#region " Enums "
	
	public enum RowsetMove
	{
		/// <summary>
		/// Values run from 0 to 5 in cursor order, so BOF sits before First and EOF after Last, and
		/// a numeric comparison follows position.
		/// </summary>
		BOF			= 0,
		First		= 1,
		Previous	= 2,
		Next		= 3,
		Last		= 4,
		EOF			= 5
	}

	internal enum RowsetAction
	{
		Append,
		Overwrite,
		Skip
	}

	internal enum RowsetCheck
	{
		None,
		Identity,
		PrimaryKey,
		Custom
	}
	
	public enum RowsetExceptionCode
	{
		/// <summary>
		/// Codes are pinned from 0 to 16, each with its own Italian message. Undefined, the last,
		/// is the generic error.
		/// </summary>
		[EnumString("Tabella non specificata")]       TableNotSpecified = 0,
		[EnumString("Record non specificato")]        RowNotSpecified = 1,
		[EnumString("Colonna non specificata")]       ColumnNotSpecified = 2,
		[EnumString("Nome colonna non specificato")]  MissingColumnName = 3,
		[EnumString("Nome colonna ID mancante")]      MissingIdColumn = 4,
		[EnumString("Nome colonna GUID mancante")]    MissingGuidColumn = 5,
		[EnumString("Nome colonna nome univoco mancante")] MissingNameColumn = 6,
		[EnumString("Nome colonna ID genitore mancante")]  MissingParentIdColumn = 7,
		[EnumString("Nome colonna dscrizione mancante")]   MissingDescColumn = 8,
		[EnumString("La colonna non appartiene al record specificato")] ColumnMismatch = 9,
		[EnumString("Colonna non trovata")]											    ColumnNotFound = 10,
		[EnumString("Filtro record non specificato")]    MissingFilter = 11,
		[EnumString("Record non trovato")]               RowNotFound = 12,
		[EnumString("Trovati più di un record")]         TooManyRows = 13,
		[EnumString("Dati in sola lettura")]             ReadOnly = 14,
		[EnumString("Valore non valido")]                InvalidValue = 15,
		[EnumString("Errore non specificato")]           Undefined = 16
	}

	public enum RowsetHtmlTableElement
	{
		Table,
		Header,
		HeaderColumn,
		Row,
		Column
	}

	#endregion
}
