using System;
using System.Collections.Generic;
using System.Linq;
using ValroVex;
using ValroVex.Data;
using ValroVex.EDM;
using ExtNet = Ext.Net;

namespace DocPortalExt.UI
{
    /// <summary>Argomenti dell'evento Change di ArchivioMediaGrid: l'archivio media scelto.</summary>
    public class ArchivioMediaEventArgs : EventArgs
    {
        public string Serial { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Archivi media: gli archivi con responsabili CNIPA (DB_ELENCO_UTENTI_CNIPA), il loro titolare e il firmatario.
    /// </summary>
    public class ArchivioMediaGrid : System.Web.UI.UserControl
    {
        protected ExtNet.GridPanel gridArchivioMedia;
        protected ExtNet.Store storeArchivioMedia;

        public event EventHandler<ArchivioMediaEventArgs> Change;

        protected void OnStoreReadData(object sender, ExtNet.StoreReadDataEventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                    if (Global.IsLogin)
                        this.storeArchivioMedia.Data = GetItems(EDMCore.Config);
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }

        protected void OnGridSelect(object sender, ExtNet.DirectEventArgs e)
        {
            Change?.Invoke(this, new ArchivioMediaEventArgs { Serial = e.ExtraParams["Serial"], Name = e.ExtraParams["Name"] });
        }

        /// <summary>Le righe degli archivi media che l'utente può aprire: archivio, titolare, firmatario CNIPA.</summary>
        internal static List<object> GetItems(EDMConfig config)
        {
            var result = new List<object>();
            using (var cnipa = new DbElencoUtentiCNIPA(config))
            using (var utenti = new Utenti(config))
            {
                if (!cnipa.Open())
                    return result;
                foreach (var group in cnipa.GroupBy(r => r.SysSeriale))
                {
                    if (!config.Permesso(PermessiUtente.ApriDb, group.Key))
                        continue;
                    DbElencoRecord arc = DbElenco.GetItem(config, group.Key);
                    if (arc == null)
                        continue;
                    var titolare = new ArchivioMediaTitolare { CF = arc.CodFis, PIVA = arc.PIVA, Denomination = Denomination(config, arc.CodFis) };
                    var firme = new List<ArchivioMediaCNIPA>();
                    foreach (var row in group)
                        if (utenti.OpenRowById(row.IdUtente) && !utenti.IsEmpty)
                        {
                            UtentiRecord u = utenti.Row;
                            string signer = "{0} {1}".With(u.CNIPA.Cognome, u.CNIPA.Nome).Trim();
                            firme.Add(new ArchivioMediaCNIPA { Signer = signer.ValidString(u.UtenteCompleto), Verified = u.GetValue(UtentiRecord._AIPA_SYS_INFO_OK_, false) });
                        }
                    result.Add(new
                    {
                        SYS_SERIALE = arc.SysSeriale,
                        ARCHIVIO = arc.Archivio,
                        ANNO = arc.Anno,
                        TITOLARE_CF = titolare.CF,
                        TITOLARE_DENOMINAZIONE = titolare.Denomination,
                        TITOLARE_PIVA = titolare.PIVA,
                        FIRMATARI = string.Join(", ", firme.Select(f => f.Signer)),
                        VERIFICATO = firme.Count > 0 && firme.All(f => f.Verified)
                    });
                }
            }
            return result;
        }

        private static string Denomination(EDMConfig config, string cf)
        {
            if (cf.IsNullOrEmpty())
                return null;
            using (var anag = new FiscoAnagrafiche(config) { Filter = new QueryCondition().SetColumn(FiscoAnagraficheRecord._ContribuenteCodFisc_, QueryOperator.Equal, cf).ToString() })
                return anag.Open() && !anag.IsEmpty ? anag.Row.GetValue<string>(FiscoAnagraficheRecord._ContribuenteDenominazione_, null) : null;
        }
    }
}
