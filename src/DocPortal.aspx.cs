using System.Web;
using Ext.Net;
using ValroVex;
using ValroVex.Threading;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Web;
using ValroVex.WebEDM;
using ValroVex.DB;

public partial class DocPortal : TGestionePage
{
}
