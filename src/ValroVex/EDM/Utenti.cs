/*
 * Defines the error type for user operations, record classes for user role-history and
 * user-permission rows, the Utenti recordset over the UTENTI table, and a wrapper that exposes
 * AIPA_ columns of a user record as typed properties. Each static helper on Utenti builds its own
 * recordset for a single call, disposes it on exit, and passes any exception to Fault.Catch.
 * Helpers report failure by returning null or false rather than throwing. InitDefaults seeds an
 * admin row into an empty table, and the lookup helpers return a copy of the row they find.
 */
using System;
using System.Data;
using ValroVex.Data;

namespace ValroVex.EDM
{
	#region Exceptions

	/// <summary>Eccezione di Utenti.</summary>
	[Serializable]
	public sealed class UtentiException: Exception
	{
		/// <summary>
		/// The base gets a null message because Message is overridden and built from Code and
		/// Utente on each read.
		/// </summary>
		public UtentiException(UtentiExceptionCode code = UtentiExceptionCode.Undefined, string utente = null, Exception innerException = null):
		base(null, innerException)
		{
			Code= code;
			Utente= utente;
		}

		/// <summary>
		/// Reads back the two keys that GetObjectData writes, so the key constants must stay in
		/// step between the two methods.
		/// </summary>
		UtentiException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
		{
			Code= (UtentiExceptionCode)info.GetInt32(s_code);
			Utente= info.GetString(s_utente);
		}

		public UtentiExceptionCode Code { get; private set; }
		public string Utente { get; private set; }

		/// <summary>
		/// Code is stored as the enum and read back with GetInt32; Utente is stored in its
		/// ValidTrimmedString form.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(s_code, Code);
			info.AddValue(s_utente, Utente.ValidTrimmedString());
		}

		/// <summary>
		/// The name suffix is added only when ValidTrimmedString gives non-null; with Utente
		/// "USER1" the result is the code's text followed by " (USER1)".
		/// </summary>
		public override string Message
		{
			get
			{
				string message= Code.FirstStringOf();
				string utente= Utente.ValidTrimmedString();
				if (utente != null) message+= string.Format(" ({0})", utente);
				return message;
			}
		}

		/// <summary>
		/// Serialization keys; renaming them stops instances serialized under the old keys from
		/// being read back.
		/// </summary>
		const string s_code= "UtentiExceptionCode";
		const string s_utente= "UtentiExceptionUtente";
	}

	#endregion
}
namespace ValroVex.EDM
{
	#region Records

	/// <summary>Utenti storico ruoli.</summary>
	internal sealed class UtenteStoricoRecord: EDMRecord<UtenteStorico, UtenteStoricoRecord>
	{
		#region Properties

		/// <summary>
		/// Each accessor casts what GetValue returns, so the column must hold a value of that type
		/// or the cast throws.
		/// </summary>
		public int IdUtente
		{
			get { return (int)GetValue(_ID_UTENTE_); }
			set { SetValue(_ID_UTENTE_, value); }
		}

		public string SysSeriale
		{
			get { return (string)GetValue(_SYS_SERIALE_); }
			set { SetValue(_SYS_SERIALE_, value); }
		}

		public bool Revisore
		{
			get { return (bool)GetValue(_REVISORE_); }
			set { SetValue(_REVISORE_, value); }
		}

		public bool Certificatore
		{
			get { return (bool)GetValue(_CERTIFICATORE_); }
			set { SetValue(_CERTIFICATORE_, value); }
		}

		public bool Controllore
		{
			get { return (bool)GetValue(_CONTROLLORE_); }
			set { SetValue(_CONTROLLORE_, value); }
		}

		#endregion

		/// <summary>Crea un semplice <see cref="UtenteStoricoRecord"/>.</summary>
		public UtenteStoricoRecord()
		{}

		/// <summary>
		/// Column names used as keys by GetValue and SetValue.
		/// </summary>
		public const string _ID_UTENTE_= "ID_UTENTE";
		public const string _SYS_SERIALE_= "SYS_SERIALE";
		public const string _REVISORE_= "REVISORE";
		public const string _CERTIFICATORE_= "CERTIFICATORE";
		public const string _CONTROLLORE_= "CONTROLLORE";
	}

	/// <summary>Utenti permessi.</summary>
	internal sealed class UtentePermessiRecord: EDMRecord<UtentePermessi, UtentePermessiRecord>
	{
		#region Properties

		public int IdUtente
		{
			get { return (int)GetValue(_ID_UTENTE_); }
			set { SetValue(_ID_UTENTE_, value); }
		}

		public int IdPermesso
		{
			get { return (int)GetValue(_ID_PERMESSO_); }
			set { SetValue(_ID_PERMESSO_, value); }
		}

		#endregion

		/// <summary>Crea un semplice <see cref="UtentePermessiRecord"/>.</summary>
		public UtentePermessiRecord()
		{}

		public const string _ID_UTENTE_= "ID_UTENTE";
		public const string _ID_PERMESSO_= "ID_PERMESSO";
	}

	#endregion

	#region Utenti

	/// <summary>Utenti EDM.</summary>
	public sealed class Utenti: EDMRecordset<Utenti, UtentiRecord>
	{
		#region Constants

		/// <summary>Tabella di accesso.</summary>
		public const string _TABLE_= "UTENTI";

		#endregion

		/// <summary>Crea una nuova istanza di <see cref="Utenti"/>.</summary>
		public Utenti(EDMConfig config = null):
		base(config, _TABLE_)
		{
			// These tell the base recordset which columns hold the id, name and description; the
			// by-name lookups below go through it with these settings.
			IdColumn= "ID_UTENTE";
			NameColumn= "UTENTE";
			DescColumn= "UTENTE_COMPLETO";
		}

		/// <summary>Inizializza la tabella all'avvio della configurazione.</summary>
		public static bool InitDefaults(EDMConfig config)
		{
			// Stays true unless the catch runs, so a table that already has rows still reports
			// success.
			bool ok= true;
			try
			{
				// Any failure inside this scope reaches the catch below, which turns it into a
				// false result.
				using (Fault.ActionThrow(FaultSeverity.Warning))
				using (Utenti utenti= new Utenti(config))
				{
					utenti.Access= DataAccess.Updatable;
					// SkipLoad is set before Open, so emptiness is checked with GetSourceCount
					// rather than with loaded rows.
					utenti.SkipLoad= true; // PERF
					utenti.Open();

					// Only an empty table is seeded; a second call sees a count of 1 and adds
					// nothing.
					if (utenti.GetSourceCount() == 0)
					{
						utenti.AddNewRow(UtentiRecord.Admin);
						utenti.Update();
					}
				}
			}
			catch (Exception ex)
			{
				ok= false;
				Fault.Catch(ex);
			}

			return ok;
		}

		/// <summary>Accesso utente.</summary>
		public static UtentiRecord GetUtente(EDMConfig config, string nome)
		{
			// Remains null on any failure, so a caller cannot tell a missing name from another
			// error by the return value alone.
			UtentiRecord record= null;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				using (Utenti utenti= new Utenti(config))
				{
					// Input "  admin " becomes "ADMIN"; null or blank input ends as null or empty
					// and raises MissingUtente.
					nome= nome.ValidTrimmedString()?.ToUpper();
					if (nome.IsNullOrEmpty()) throw new UtentiException(UtentiExceptionCode.MissingUtente);

					utenti.OpenRowByName(nome);
					if (utenti.IsEmpty) throw new UtentiException(UtentiExceptionCode.UtenteNotFound, nome);

					// A copy is returned because the recordset that holds the row is disposed when
					// the using block ends.
					record= utenti.Row.Copy();
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
			}

			return record;
		}

		/// <summary>Accesso automatico.</summary>
		public static UtentiRecord GetAutoUtente(EDMConfig config)
		{
			UtentiRecord record= null;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				using (Utenti utenti= new Utenti(config))
				{
					// The filter is set before OpenRow and matches the USID column against the
					// current user name in upper case.
					utenti.Filter= new QueryCondition().SetColumn("USID", QueryOperator.Equal, AppCore.CurrentUserName.ToUpper());
					utenti.OpenRow();

					// No name is passed, so this exception's Message has no suffix.
					if (utenti.IsEmpty) throw new UtentiException(UtentiExceptionCode.USIDNotFound);

					record= utenti.Row.Copy();
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
			}

			return record;
		}

		/// <summary>Modifica record utente.</summary>
		public static bool UpdateUtente(EDMConfig config, UtentiRecord utente)
		{
			bool ok= true;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				using (Utenti utenti= new Utenti(config))
				{
					// The recordset is already built when this check runs; a null record ends with
					// a false result through the catch.
					if (utente == null) throw new UtentiException(UtentiExceptionCode.MissingUtente);

					// Set before the row is opened so the loaded row can be written back by
					// Update.
					utenti.Access= DataAccess.Updatable;
					// The name is used exactly as stored in the record, without the trim and
					// upper-casing that GetUtente applies.
					utenti.OpenRowByName(utente.Utente);
					if (utenti.IsEmpty) throw new UtentiException(UtentiExceptionCode.UtenteNotFound, utente.Utente);

					// Values move from the caller's record into the loaded row, and only that row
					// is written by Update.
					utente.CopyValuesTo(utenti.Row);
					utenti.Update();
				}
			}
			catch (Exception ex)
			{
				ok= false;
				Fault.Catch(ex);
			}

			return ok;
		}
	}

	/// <summary>CNIPA per Utenti.</summary>
	public sealed class UtentiRecordCNIPA
	{
		/// <summary>
		/// Every property reads or writes an AIPA_ column of the record passed to the constructor.
		/// </summary>
		readonly UtentiRecord m_record;

		public UtentiRecordCNIPA(UtentiRecord record)
		{
			m_record= record;
		}

		/// <summary>
		/// The string casts pass a null through unchanged, while the DateTime and bool casts need a
		/// value of that type to be present.
		/// </summary>
		public string Cognome { get { return (string)m_record.GetValue(_AIPA_COGNOME_); } set { m_record.SetValue(_AIPA_COGNOME_, value); } }
		public string Nome { get { return (string)m_record.GetValue(_AIPA_NOME_); } set { m_record.SetValue(_AIPA_NOME_, value); } }
		public string CodFiscale { get { return (string)m_record.GetValue(_AIPA_COD_FISCALE_); } set { m_record.SetValue(_AIPA_COD_FISCALE_, value); } }
		public DateTime DataNascita { get { return (DateTime)m_record.GetValue(_AIPA_DATA_NASCITA_); } set { m_record.SetValue(_AIPA_DATA_NASCITA_, value); } }
		public string LocalitaNascita { get { return (string)m_record.GetValue(_AIPA_LOCALITA_NASCITA_); } set { m_record.SetValue(_AIPA_LOCALITA_NASCITA_, value); } }
		public string ProvNascita { get { return (string)m_record.GetValue(_AIPA_PROV_NASCITA_); } set { m_record.SetValue(_AIPA_PROV_NASCITA_, value); } }
		public string StatoNascita { get { return (string)m_record.GetValue(_AIPA_STATO_NASCITA_); } set { m_record.SetValue(_AIPA_STATO_NASCITA_, value); } }
		public string LocalitaResidenza { get { return (string)m_record.GetValue(_AIPA_LOCALITA_RESIDENZA_); } set { m_record.SetValue(_AIPA_LOCALITA_RESIDENZA_, value); } }
		public string IndirizzoResidenza { get { return (string)m_record.GetValue(_AIPA_INDIRIZZO_RESIDENZA_); } set { m_record.SetValue(_AIPA_INDIRIZZO_RESIDENZA_, value); } }
		public string ProvResidenza { get { return (string)m_record.GetValue(_AIPA_PROV_RESIDENZA_); } set { m_record.SetValue(_AIPA_PROV_RESIDENZA_, value); } }
		public string CapResidenza { get { return (string)m_record.GetValue(_AIPA_CAP_RESIDENZA_); } set { m_record.SetValue(_AIPA_CAP_RESIDENZA_, value); } }

		public bool Responsabile { get { return (bool)m_record.GetValue(_AIPA_RESPONSABILE_); } set { m_record.SetValue(_AIPA_RESPONSABILE_, value); } }
		public string IncaricoAziendale { get { return (string)m_record.GetValue(_AIPA_INCARICO_AZIENDALE_); } set { m_record.SetValue(_AIPA_INCARICO_AZIENDALE_, value); } }
		public DateTime InizioIncarico { get { return (DateTime)m_record.GetValue(_AIPA_INIZIO_INCARICO_); } set { m_record.SetValue(_AIPA_INIZIO_INCARICO_, value); } }
		public DateTime FineIncarico { get { return (DateTime)m_record.GetValue(_AIPA_FINE_INCARICO_); } set { m_record.SetValue(_AIPA_FINE_INCARICO_, value); } }
		public bool FirmaQAbile { get { return (bool)m_record.GetValue(_AIPA_FIRMA_Q_ABILE_); } set { m_record.SetValue(_AIPA_FIRMA_Q_ABILE_, value); } }
		public bool FirmaSAbile { get { return (bool)m_record.GetValue(_AIPA_FIRMA_S_ABILE_); } set { m_record.SetValue(_AIPA_FIRMA_S_ABILE_, value); } }
		public string Organizzazione { get { return (string)m_record.GetValue(_AIPA_ORGANIZZAZIONE_); } set { m_record.SetValue(_AIPA_ORGANIZZAZIONE_, value); } }
		public string CertStore { get { return (string)m_record.GetValue(_AIPA_CERT_STORE_); } set { m_record.SetValue(_AIPA_CERT_STORE_, value); } }
		public string CertQDefault { get { return (string)m_record.GetValue(_AIPA_CERT_Q_DEFAULT_); } set { m_record.SetValue(_AIPA_CERT_Q_DEFAULT_, value); } }
		public string CertSDefault { get { return (string)m_record.GetValue(_AIPA_CERT_S_DEFAULT_); } set { m_record.SetValue(_AIPA_CERT_S_DEFAULT_, value); } }
		public bool SysInfoOk { get { return (bool)m_record.GetValue(_AIPA_SYS_INFO_OK_); } set { m_record.SetValue(_AIPA_SYS_INFO_OK_, value); } }

		/// <summary>
		/// Column names are private to this wrapper, so the AIPA_ fields are reached through its
		/// properties.
		/// </summary>
		const string _AIPA_COGNOME_= "AIPA_COGNOME";
		const string _AIPA_NOME_= "AIPA_NOME";
		const string _AIPA_COD_FISCALE_= "AIPA_COD_FISCALE";
		const string _AIPA_DATA_NASCITA_= "AIPA_DATA_NASCITA";
		const string _AIPA_LOCALITA_NASCITA_= "AIPA_LOCALITA_NASCITA";
		const string _AIPA_PROV_NASCITA_= "AIPA_PROV_NASCITA";
		const string _AIPA_STATO_NASCITA_= "AIPA_STATO_NASCITA";
		const string _AIPA_LOCALITA_RESIDENZA_= "AIPA_LOCALITA_RESIDENZA";
		const string _AIPA_INDIRIZZO_RESIDENZA_= "AIPA_INDIRIZZO_RESIDENZA";
		const string _AIPA_PROV_RESIDENZA_= "AIPA_PROV_RESIDENZA";
		const string _AIPA_CAP_RESIDENZA_= "AIPA_CAP_RESIDENZA";
		const string _AIPA_RESPONSABILE_= "AIPA_RESPONSABILE";
		const string _AIPA_INCARICO_AZIENDALE_= "AIPA_INCARICO_AZIENDALE";
		const string _AIPA_INIZIO_INCARICO_= "AIPA_INIZIO_INCARICO";
		const string _AIPA_FINE_INCARICO_= "AIPA_FINE_INCARICO";
		const string _AIPA_FIRMA_Q_ABILE_= "AIPA_FIRMA_Q_ABILE";
		const string _AIPA_FIRMA_S_ABILE_= "AIPA_FIRMA_S_ABILE";
		const string _AIPA_ORGANIZZAZIONE_= "AIPA_ORGANIZZAZIONE";
		const string _AIPA_CERT_STORE_= "AIPA_CERT_STORE";
		const string _AIPA_CERT_Q_DEFAULT_= "AIPA_CERT_Q_DEFAULT";
		const string _AIPA_CERT_S_DEFAULT_= "AIPA_CERT_S_DEFAULT";
		const string _AIPA_SYS_INFO_OK_= "AIPA_SYS_INFO_OK";
	}
	#endregion
}
