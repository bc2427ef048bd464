/*
 * Lists failure results, each carrying an Italian message in its EnumString attribute: bad input
 * data, database not found, wrong password, user disabled, not connected or missing, and an
 * AutoSpool XML file not created.
 */
using System.Web;
using Ext.Net;
using ValroVex;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.DB;
using ValroVex.Threading;
using ValroVex.EDM;
using ValroVex.WebEDM;
using ValroVex.Web;

namespace DocPortalExt
{
    public enum DocContRxResult
    {
        [EnumString("I dati passati non sono corretti")]
        DataIncorrect,
        [EnumString("Database non trovato")]
        DbNotFound,
        [EnumString("Password non corretta")]
        PasswordIncorrect,
        [EnumString("Utente non abilitato")]
        UserDisabled,
        [EnumString("Utente non connesso")]
        UserNotConnected,
        [EnumString("L'utente non esiste")]
        UserNotFound,
        [EnumString("Il file XML per AutoSpool non è stato creato")]
        XmlFileNotCreate
    }
}
