/*
 * Gives a typed view of one user row. The string constants name the columns, and each property
 * reads or writes its column through the base record's GetValue and SetValue. Getters that cast
 * give null for a missing string, but the bool, int and DateTime getters unbox and throw on a null
 * value. The constructor attaches a CNIPA object bound to this record, and the static Admin
 * property builds an unsaved administrator record.
 */
using System;
using ValroVex.EDM;

namespace ValroVex.EDM
{
    public sealed class UtentiRecord : EDMRecord<Utenti, UtentiRecord>
    {
        /// <summary>
        /// These are the keys used by every GetValue and SetValue call below, so editing a value
        /// here changes which column a property maps to.
        /// </summary>
        public const string _ID_UTENTE_ = "ID_UTENTE";
        public const string _UTENTE_ = "UTENTE";
        public const string _UTENTE_COMPLETO_ = "UTENTE_COMPLETO";
        public const string _PASSWORD_ = "PASSWORD";
        public const string _ADMIN_ = "ADMIN";
        public const string _SICUREZZA_ = "SICUREZZA";
        public const string _AIPA_COGNOME_ = "AIPA_COGNOME";
        public const string _AIPA_NOME_ = "AIPA_NOME";
        public const string _AIPA_COD_FISCALE_ = "AIPA_COD_FISCALE";
        public const string _AIPA_DATA_NASCITA_ = "AIPA_DATA_NASCITA";
        public const string _AIPA_LOCALITA_NASCITA_ = "AIPA_LOCALITA_NASCITA";
        public const string _AIPA_PROV_NASCITA_ = "AIPA_PROV_NASCITA";
        public const string _AIPA_STATO_NASCITA_ = "AIPA_STATO_NASCITA";
        public const string _AIPA_LOCALITA_RESIDENZA_ = "AIPA_LOCALITA_RESIDENZA";
        public const string _AIPA_INDIRIZZO_RESIDENZA_ = "AIPA_INDIRIZZO_RESIDENZA";
        public const string _AIPA_PROV_RESIDENZA_ = "AIPA_PROV_RESIDENZA";
        public const string _AIPA_CAP_RESIDENZA_ = "AIPA_CAP_RESIDENZA";
        public const string _AIPA_RESPONSABILE_ = "AIPA_RESPONSABILE";
        public const string _AIPA_INCARICO_AZIENDALE_ = "AIPA_INCARICO_AZIENDALE";
        public const string _AIPA_INIZIO_INCARICO_ = "AIPA_INIZIO_INCARICO";
        public const string _AIPA_FINE_INCARICO_ = "AIPA_FINE_INCARICO";
        public const string _AIPA_FIRMA_Q_ABILE_ = "AIPA_FIRMA_Q_ABILE";
        public const string _AIPA_FIRMA_S_ABILE_ = "AIPA_FIRMA_S_ABILE";
        public const string _AIPA_ORGANIZZAZIONE_ = "AIPA_ORGANIZZAZIONE";
        public const string _AIPA_CERT_STORE_ = "AIPA_CERT_STORE";
        public const string _AIPA_CERT_Q_DEFAULT_ = "AIPA_CERT_Q_DEFAULT";
        public const string _AIPA_CERT_S_DEFAULT_ = "AIPA_CERT_S_DEFAULT";
        public const string _AIPA_SYS_INFO_OK_ = "AIPA_SYS_INFO_OK";
        public const string _EMAIL_ = "EMAIL";
        public const string _SECRET_KEY_ = "SECRET_KEY";
        public const string _USID_ = "USID";
        public const string _SYS_WEB_ = "SYS_WEB";
        public const string _SYS_LASTVIEWUPD_ = "SYS_LASTVIEWUPD";

        /// <summary>
        /// Each record gets its own UtentiRecordCNIPA, built with a reference back to this
        /// instance, and the private setter keeps it from being replaced later.
        /// </summary>
        public UtentiRecord() : base() { CNIPA = new UtentiRecordCNIPA(this); }

        /// <summary>
        /// Id has no setter and, unlike the casting getters, uses the two-argument GetValue
        /// overload with -1 as its second argument.
        /// </summary>
        public int Id { get { return GetValue(_ID_UTENTE_, -1); } }
        public string Utente { get { return (string)GetValue(_UTENTE_); } set { SetValue(_UTENTE_, value); } }
        public string UtenteCompleto { get { return (string)GetValue(_UTENTE_COMPLETO_); } set { SetValue(_UTENTE_COMPLETO_, value); } }
        public string Password { get { return (string)GetValue(_PASSWORD_); } set { SetValue(_PASSWORD_, value); } }
        public bool IsAdmin { get { return (bool)GetValue(_ADMIN_); } set { SetValue(_ADMIN_, value); } }
        public int Sicurezza { get { return (int)GetValue(_SICUREZZA_); } set { SetValue(_SICUREZZA_, value); } }
        public UtentiRecordCNIPA CNIPA { get; private set; }

        public string EMail { get { return (string)GetValue(_EMAIL_); } set { SetValue(_EMAIL_, value); } }
        /// <summary>
        /// Like Id, SecretKey uses the two-argument GetValue overload instead of a cast.
        /// </summary>
        public int SecretKey { get { return GetValue(_SECRET_KEY_, 1073741823); } set { SetValue(_SECRET_KEY_, value); } }
        public string USID { get { return (string)GetValue(_USID_); } set { SetValue(_USID_, value); } }

        public bool SysWeb { get { return (bool)GetValue(_SYS_WEB_); } set { SetValue(_SYS_WEB_, value); } }
        public DateTime SysLastViewUpd { get { return (DateTime)GetValue(_SYS_LASTVIEWUPD_); } set { SetValue(_SYS_LASTVIEWUPD_, value); } }

        /// <summary>
        /// A new record is built on every access, so edits to one returned instance don't carry
        /// over, and both Utente and Password hold the column-name constant "ADMIN".
        /// </summary>
        public static UtentiRecord Admin
        {
            get
            {
                return new UtentiRecord { Utente = _ADMIN_, UtenteCompleto = "Amministratore Generale", Password = _ADMIN_, IsAdmin = true, Sicurezza = 1 };
            }
        }

        /// <summary>
        /// Throws InvalidOperationException with the full user name when IsAdmin is false and
        /// otherwise returns without effect.
        /// </summary>
        public void IsNotAdminException()
        { if (!IsAdmin) throw new InvalidOperationException("L'utente '" + UtenteCompleto + "' non è un amministratore di sistema"); }

        /// <summary>
        /// True when UtenteIntermediari.GetIntermediariOf, given the record's Config and this user,
        /// returns a count above zero.
        /// </summary>
        public bool HasIntermediari { get { return UtenteIntermediari.GetIntermediariOf(Config, this) > 0; } }

        /// <summary>
        /// Formats Id as eight lowercase, zero-padded hex digits: 255 gives "000000ff" and -1 gives
        /// "ffffffff".
        /// </summary>
        public string FileId { get { return Id.ToString("x8"); } }

    }
}
