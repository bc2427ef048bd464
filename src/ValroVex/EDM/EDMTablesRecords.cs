/*
 * Defines two sealed record types on EDMRecord<,> that expose table columns as typed properties.
 * Each property reads through GetValue and writes through SetValue, keyed by the string constants
 * of its class. PermessiRecord holds a permission profile: a description plus twelve boolean
 * rights. Its Set method switches a chosen subset of those rights to one value according to
 * PermessiUtente flags, and TuttiIDiritti builds a record with every right granted.
 * SecretLevRecord pairs an id with a description, and ChiaveUniversale builds one with id 1.
 */
#pragma warning disable 1591 // XML commenti mancanti


namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// PermessiRecord
	/////////////////////////////////////////////////////////////////////////////

	sealed class PermessiRecord : EDMRecord<Permessi, PermessiRecord>
	{
		/// <summary>
		/// Column names used as keys for GetValue and SetValue; each property below reads and
		/// writes the column named by its matching constant.
		/// </summary>
		public const string _ID_PERMESSO_ = "ID_PERMESSO";
		public const string _PERMESSO_ = "PERMESSO";
		public const string _APRI_DB_ = "APRI_DB";
		public const string _CREA_DB_ = "CREA_DB";
		public const string _VARIA_DB_ = "VARIA_DB";
		public const string _CANCELLA_DB_ = "CANCELLA_DB";
		public const string _SBLOCCA_DB_ = "SBLOCCA_DB";
		public const string _IMPORT_DB_ = "IMPORT_DB";
		public const string _EXPORT_DB_ = "EXPORT_DB";
		public const string _STAMPA_FILE_ = "STAMPA_FILE";
		public const string _CREA_REC_ = "CREA_REC";
		public const string _VARIA_REC_ = "VARIA_REC";
		public const string _CANCELLA_REC_ = "CANCELLA_REC";
		public const string _STAMPA_REC_ = "STAMPA_REC";

		#region Construction

		public PermessiRecord()
		{
		}

		#endregion

		#region Properties

		public int Id
		{
			// Id is read-only here and goes through the generic GetValue with -1 as second
			// argument, while the other properties cast the untyped GetValue result directly.
			get { return GetValue<int>(_ID_PERMESSO_, -1); }
		}

		public string Permesso
		{
			get { return (string)GetValue(_PERMESSO_); }
			set { SetValue(_PERMESSO_, value); }
		}

		public bool ApriDb
		{
			// The bool getters unbox the stored object with a direct cast, so a column value that
			// is null or not a boxed bool throws instead of yielding false.
			get { return (bool)GetValue(_APRI_DB_); }
			set { SetValue(_APRI_DB_, value); }
		}

		public bool CreaDb
		{
			get { return (bool)GetValue(_CREA_DB_); }
			set { SetValue(_CREA_DB_, value); }
		}

		public bool VariaDb
		{
			get { return (bool)GetValue(_VARIA_DB_); }
			set { SetValue(_VARIA_DB_, value); }
		}

		public bool CancellaDb
		{
			get { return (bool)GetValue(_CANCELLA_DB_); }
			set { SetValue(_CANCELLA_DB_, value); }
		}

		public bool SbloccaDb
		{
			get { return (bool)GetValue(_SBLOCCA_DB_); }
			set { SetValue(_SBLOCCA_DB_, value); }
		}

		public bool ImportDb
		{
			get { return (bool)GetValue(_IMPORT_DB_); }
			set { SetValue(_IMPORT_DB_, value); }
		}

		public bool ExportDb
		{
			get { return (bool)GetValue(_EXPORT_DB_); }
			set { SetValue(_EXPORT_DB_, value); }
		}

		public bool StampaFile
		{
			get { return (bool)GetValue(_STAMPA_FILE_); }
			set { SetValue(_STAMPA_FILE_, value); }
		}

		public bool CreaRec
		{
			get { return (bool)GetValue(_CREA_REC_); }
			set { SetValue(_CREA_REC_, value); }
		}

		public bool VariaRec
		{
			get { return (bool)GetValue(_VARIA_REC_); }
			set { SetValue(_VARIA_REC_, value); }
		}

		public bool CancellaRec
		{
			get { return (bool)GetValue(_CANCELLA_REC_); }
			set { SetValue(_CANCELLA_REC_, value); }
		}

		public bool StampaRec
		{
			get { return (bool)GetValue(_STAMPA_REC_); }
			set { SetValue(_STAMPA_REC_, value); }
		}

		/// <summary>
		/// Builds a new record on each access, so callers can change the result without affecting
		/// later reads; it sets the description and all twelve rights to true and leaves Id unset.
		/// </summary>
		public static PermessiRecord TuttiIDiritti
		{
			get
			{
				return new PermessiRecord()
				{
					Permesso = "Tutti i diritti",
					ApriDb = true,
					CreaDb = true,
					VariaDb = true,
					CancellaDb = true,
					SbloccaDb = true,
					ImportDb = true,
					ExportDb = true,
					StampaFile = true,
					CreaRec = true,
					VariaRec = true,
					CancellaRec = true,
					StampaRec = true
				};
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Each right is assigned only when permessi contains all bits of its matching flag, as
		/// tested by HasFlag; rights whose flag is absent keep their current value, so flags
		/// combined with | let one call grant or revoke several rights at once.
		/// </summary>
		public void Set(PermessiUtente permessi, bool value)
		{
			if (permessi.HasFlag(PermessiUtente.ApriDb)) ApriDb = value;
			if (permessi.HasFlag(PermessiUtente.CreaDb)) CreaDb = value;
			if (permessi.HasFlag(PermessiUtente.VariaDb)) VariaDb = value;
			if (permessi.HasFlag(PermessiUtente.CancellaDb)) CancellaDb = value;
			if (permessi.HasFlag(PermessiUtente.SbloccaDb)) SbloccaDb = value;
			if (permessi.HasFlag(PermessiUtente.ImportDb)) ImportDb = value;
			if (permessi.HasFlag(PermessiUtente.ExportDb)) ExportDb = value;
			if (permessi.HasFlag(PermessiUtente.StampaFile)) StampaFile = value;
			if (permessi.HasFlag(PermessiUtente.CreaRec)) CreaRec = value;
			if (permessi.HasFlag(PermessiUtente.VariaRec)) VariaRec = value;
			if (permessi.HasFlag(PermessiUtente.CancellaRec)) CancellaRec = value;
			if (permessi.HasFlag(PermessiUtente.StampaRec)) StampaRec = value;
		}

		#endregion
	}

	/////////////////////////////////////////////////////////////////////////////
	// SecretLevRecord
	/////////////////////////////////////////////////////////////////////////////

	sealed class SecretLevRecord : EDMRecord<SecretLev, SecretLevRecord>
	{
		public const string _ID_SECRET_LEV_ = "ID_SECRET_LEV";
		public const string _SECRET_LEV_ = "SECRET_LEV";

		#region Construction

		public SecretLevRecord()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Unlike PermessiRecord.Id, this id is writable and is read with a direct int cast, with
		/// no fallback value.
		/// </summary>
		public int Id
		{
			get { return (int)GetValue(_ID_SECRET_LEV_); }
			set { SetValue(_ID_SECRET_LEV_, value); }
		}

		public string Descrizione
		{
			get { return (string)GetValue(_SECRET_LEV_); }
			set { SetValue(_SECRET_LEV_, value); }
		}

		/// <summary>
		/// Each access returns a new record with id 1 and a fixed description; nothing here stores
		/// it.
		/// </summary>
		public static SecretLevRecord ChiaveUniversale
		{
			get { return new SecretLevRecord() { Id = 1, Descrizione = "< CHIAVE UNIVERSALE >" }; }
		}

		#endregion
	}
}
