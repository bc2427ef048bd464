using System.Web;
using Ext.Net;
using ValroVex;
using ValroVex.Threading;
using ValroVex.Good.Media;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.BarRicMan;
using ValroVex.Media;
using ValroVex.Application;
using ValroVex.Services.ExtNet;
using ValroVex.Web;
using ValroVex.WebEDM;
using ValroVex.DistributionUnits;
using ValroVex.Printers;
using ValroVex.DB;
using ValroVex.Good.Media.Voci;

public partial class DocPortal : TGestionePage
{
}
