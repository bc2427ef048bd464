using ValroVex.Data;
using ValroVex.DB;

namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// Tabelle minori: permessi, livelli di segretezza, ruoli e permessi utente, intermediari, log
	/////////////////////////////////////////////////////////////////////////////

	sealed class Permessi : EDMRecordset<Permessi, PermessiRecord>
	{
		public const string _TABLE_ = "PERMESSI";

		public Permessi(EDMConfig config = null) : base(config, _TABLE_)
		{
			IdColumn = PermessiRecord._ID_PERMESSO_;
			DescColumn = PermessiRecord._PERMESSO_;
		}

		public static string Description(PermessiUtente permesso)
		{
			return EnumStringAttribute.FirstStringByIdOf(permesso, PermessiId.Desc);
		}

		public static string ColumnName(PermessiUtente permesso)
		{
			return EnumStringAttribute.FirstStringByIdOf(permesso, PermessiId.Name);
		}
	}

	sealed class SecretLev : EDMRecordset<SecretLev, SecretLevRecord>
	{
		public const string _TABLE_ = "SECRET_LEV";

		public SecretLev(EDMConfig config = null) : base(config, _TABLE_)
		{
			IdColumn = SecretLevRecord._ID_SECRET_LEV_;
			DescColumn = SecretLevRecord._SECRET_LEV_;
		}
	}

	sealed class UtenteStorico : EDMRecordset<UtenteStorico, UtenteStoricoRecord>
	{
		public const string _TABLE_ = "UTENTE_STORICO";

		public UtenteStorico(EDMConfig config = null) : base(config, _TABLE_)
		{
			ParentIdColumn = UtenteStoricoRecord._ID_UTENTE_;
		}
	}

	sealed class UtentePermessi : EDMRecordset<UtentePermessi, UtentePermessiRecord>
	{
		public const string _TABLE_ = "UTENTE_PERMESSI";

		public UtentePermessi(EDMConfig config = null) : base(config, _TABLE_)
		{
			ParentIdColumn = UtentePermessiRecord._ID_UTENTE_;
		}
	}

	static class UtenteIntermediari
	{
		public const string _TABLE_ = "UTENTE_INTERMEDIARI";

		/// <summary>Numero degli intermediari (anagrafiche) assegnati all'utente.</summary>
		public static int GetIntermediariOf(EDMConfig config, UtentiRecord utente)
		{
			config = config ?? EDMCore.Config;
			config.NotExistsException();
			return Recordset.GetRecordCount(config.Database, _TABLE_,
				new QueryCondition().SetColumn("ID_UTENTE", QueryOperator.Equal, utente.Id));
		}
	}

	/// <summary>Registro degli eventi (tabella SYS_LOG), letto a pagine con filtro e ordine.</summary>
	public sealed class SysLog : EDMRecordset<SysLog, SysLogRecord>
	{
		public const string _TABLE_ = "SYS_LOG";

		public SysLog(EDMConfig config = null) : base(config, _TABLE_)
		{
			IdColumn = SysLogRecord._ID_LOG_;
			DescColumn = SysLogRecord._DESCRIZIONE_;
		}
	}

	public sealed class SysLogRecord : EDMRecord<SysLog, SysLogRecord>
	{
		public const string _ID_LOG_ = "ID_LOG";
		public const string _DATA_ = "DATA";
		public const string _HOST_ = "HOST";
		public const string _UTENTE_ = "UTENTE";
		public const string _DESCRIZIONE_ = "DESCRIZIONE";
		public const string _SERIALE_ = "SERIALE";
		public const string _RECORD_ = "RECORD";
		public const string _FILENAME_ = "FILENAME";
	}
}
