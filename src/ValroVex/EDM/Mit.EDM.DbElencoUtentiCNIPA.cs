/*
 * Recordset over the DB_ELENCO_UTENTI_CNIPA table, adding nothing beyond its base class's
 * behaviour.
 */
using System;

namespace ValroVex.EDM
{
    internal sealed class DbElencoUtentiCNIPA : EDMRecordset<DbElencoUtentiCNIPA, DbElencoUtentiCNIPARecord>
    {
        public DbElencoUtentiCNIPA(EDMConfig config = null) : base(config, _TABLE_) { }

        public const String _TABLE_ = "DB_ELENCO_UTENTI_CNIPA";
    }
}
