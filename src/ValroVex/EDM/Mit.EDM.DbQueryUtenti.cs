/*
 * Recordset over the DB_QUERYUTENTI table with no behaviour beyond its base class.
 */
using System;

namespace ValroVex.EDM
{
    internal sealed class DbQueryUtenti : EDMRecordset<DbQueryUtenti, DbQueryUtentiRecord>
    {
        public DbQueryUtenti(EDMConfig config = null) : base(config, _TABLE_) { }

        public const String _TABLE_ = "DB_QUERYUTENTI";
    }
}
