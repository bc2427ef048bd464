/*
 * Recordset over the DB_ELENCO_PC table that adds nothing to its base class.
 */
using System;

namespace ValroVex.EDM
{
    internal sealed class DbElencoPC : EDMRecordset<DbElencoPC, DbElencoPCRecord>
    {
        public DbElencoPC(EDMConfig config = null) : base(config, _TABLE_) { }

        public const String _TABLE_ = "DB_ELENCO_PC";
    }
}
