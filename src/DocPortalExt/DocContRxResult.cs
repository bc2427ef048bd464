using System.Web;
using Ext.Net;
using ValroVex;
using ValroVex.Text;
using ValroVex.IO;
using ValroVex.Good;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.DB;
using ValroVex.Drawing;
using ValroVex.Good.Media;
using ValroVex.MAW.Communications;
using ValroVex.Communications.MSMQ;
using ValroVex.Threading;
using ValroVex.Services.ExtNet;
using ValroVex.Xml;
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
