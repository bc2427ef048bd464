/*
 * Names the error cases for archive handling; each member carries an EnumString text, and the
 * first two simply repeat their member names.
 */
using System.Web;

using Ext.Net;
using ValroVex;

 namespace DocPortalExt.Handlers
{
    public enum ArchivioExceptionCode
    {
        [EnumString("CannotDeleteRecord")]
        CannotDeleteRecord,
        [EnumString("NotAllDeleted")]
        NotAllDeleted,
        [EnumString("Archivio non disponibile")]
        CannotOpenArchive,
        [EnumString("Dizionario non trovato")]
        MissingDizionario

    }
    
    
}
