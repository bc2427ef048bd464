/*
 * Enumerates the reasons a license check can fail, each tied through EnumString to an Italian
 * message shown to the user.
 */
namespace ValroVex.Security
{
    public enum LicenseExceptionCode
    {
        [EnumString("Licenza non trovata")]
        LicenseNotFound,
        [EnumString("Nome applicazione non valido")]
        InvalidAppName,
        [EnumString("La licenza non è valida")]
        InvalidLicense,
        [EnumString("Inserire la chiave d'attivazione")]
        MissingKey,
        [EnumString("Chiave d'attivazione non valida")]
        InvalidKey,
        [EnumString("La chiave è scaduta")]
        ExpiredKey,
        [EnumString("Tipo della licenza non valido")]
        InvalidType,
        /// <summary>
        /// The message for BadRagioneSociale states a minimum of 4 characters for the company name,
        /// so any check that raises this code should use the same limit.
        /// </summary>
        [EnumString("La ragione sociale deve avere almeno 4 caratteri")]
        BadRagioneSociale,
        [EnumString("Inserire la Partita IVA/Codice Fiscale corretta/o")]
        BadPartitaIVA,
        [EnumString("Inserire il codice cliente")]
        BadCodiceCliente,
        [EnumString("La licenza non è coerente con l'anagrafica")]
        LicenseMismatch,
        /// <summary>
        /// ReleaseMismatch reports a license issued for a release other than the application's own,
        /// which is a separate case from LicenseMismatch against the customer record.
        /// </summary>
        [EnumString("La licenza non è della stessa release dell'applicativo")]
        ReleaseMismatch,
        [EnumString("La licenza è scaduta")]
        ExpiredLicense,
        [EnumString("Nella licenza non è attivo questo modulo")]
        InactiveModule,
        [EnumString("La versione dimostrativa è scaduta")]
        DemoExpired,
        [EnumString("Violazione di licenza d'uso")]
        LicenseViolation,
        /// <summary>
        /// Undefined, the generic license error, is last, so the enum's default value is
        /// LicenseNotFound and not Undefined.
        /// </summary>
        [EnumString("Errore di licenza generico")]
        Undefined
    }
}
