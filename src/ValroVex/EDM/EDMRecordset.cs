using ValroVex.DB;

namespace ValroVex.EDM
{
	/////////////////////////////////////////////////////////////////////////////
	// EDMRecordset: tabella del database EDM aperto (EDMConfig)
	/////////////////////////////////////////////////////////////////////////////

	public abstract class EDMRecordset<TRecordset, TRecord> : Recordset<TRecordset, TRecord>
		where TRecordset : EDMRecordset<TRecordset, TRecord>
		where TRecord : EDMRecord<TRecordset, TRecord>, new()
	{
		/// <summary>Tabella <paramref name="source"/> del database di <paramref name="config"/>
		/// (se nullo, la configurazione della sessione corrente).</summary>
		protected EDMRecordset(EDMConfig config, string source)
			: base(null, source)
		{
			Config = config ?? EDMCore.Config;
		}

		public EDMConfig Config { get; private set; }

		protected override Database OnInitDatabase(Database database)
		{
			Config.NotExistsException();
			return Config.Database;
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	// EDMRecord: riga di un EDMRecordset, anche staccata (copia) con la sua configurazione
	/////////////////////////////////////////////////////////////////////////////

	public abstract class EDMRecord<TRecordset, TRecord> : Record<TRecordset, TRecord>
		where TRecordset : EDMRecordset<TRecordset, TRecord>
		where TRecord : EDMRecord<TRecordset, TRecord>, new()
	{
		EDMConfig m_config;

		public EDMConfig Config
		{
			get { return Source != null ? Source.Config : m_config; }
		}

		protected virtual bool HasConfig
		{
			get { return Config.CheckExists(); }
		}

		protected override void OnPostAttach()
		{
			base.OnPostAttach();
			if (Source != null) m_config = Source.Config;
		}

		protected override void OnPostCopyValuesTo(TRecord target)
		{
			base.OnPostCopyValuesTo(target);
			((EDMRecord<TRecordset, TRecord>)target).m_config = Config;
		}
	}
}
