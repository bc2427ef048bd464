using System.Web;

using Ext.Net;
using ValroVex;
using ValroVex.PolicyAccess;
using ValroVex.FileSystem;

 namespace DocPortalExt.Handlers
{
    public enum ArchivioExceptionCode
    {
        [EnumString("CannotDeleteRecord")]
        CannotDeleteRecord,
        [EnumString("NotAllDeleted")]
        NotAllDeleted

    }
    
    
}
