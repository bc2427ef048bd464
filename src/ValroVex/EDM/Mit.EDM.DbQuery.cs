/*
 * Recordset and typed record for DB_QUERY rows, with ID_QUERY as the id column and QUERY as the
 * description column. The record maps each column to a typed property, and Id is the only
 * read-only one.
 */
using System;

namespace ValroVex.EDM
{
    internal sealed class DbQuery : EDMRecordset<DbQuery, DbQueryRecord>
    {
        /// <summary>
        /// Tells the base class which columns hold the id and the description of this table.
        /// </summary>
        public DbQuery(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = DbQueryRecord._ID_QUERY_;
            DescColumn = DbQueryRecord._QUERY_;
        }

        public const String _TABLE_ = "DB_QUERY";
    }
    internal sealed class DbQueryRecord : EDMRecord<DbQuery, DbQueryRecord>
    {
        /// <summary>
        /// Falls back to -1 through GetValue's default argument. The other value-type properties
        /// cast directly and raise an exception on a missing value.
        /// </summary>
        public Int32 Id
        {
            get { return GetValue<Int32>(_ID_QUERY_, -1); }
        }

        public String Query
        {
            get { return (String)GetValue(_QUERY_); }
            set { SetValue(_QUERY_, value); }
        }
        public String SysQuery
        {
            get { return (String)GetValue(_SYS_QUERY_); }
            set { SetValue(_SYS_QUERY_, value); }
        }

        /// <summary>
        /// SysSeriale, the three flags, IdUtente and TipoQuery are plain column mappings with no
        /// checks on their values.
        /// </summary>
        public String SysSeriale
        {
            get { return (String)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }
        public Boolean SysAttivo
        {
            get { return (Boolean)GetValue(_SYS_ATTIVO_); }
            set { SetValue(_SYS_ATTIVO_, value); }
        }
        public Boolean SysGeneral
        {
            get { return (Boolean)GetValue(_SYS_GENERAL_); }
            set { SetValue(_SYS_GENERAL_, value); }
        }
        public Boolean SysOr
        {
            get { return (Boolean)GetValue(_SYS_OR_); }
            set { SetValue(_SYS_OR_, value); }
        }

        public Int32 IdUtente
        {
            get { return (Int32)GetValue(_ID_UTENTE_); }
            set { SetValue(_ID_UTENTE_, value); }
        }
        public Int32 TipoQuery
        {
            get { return (Int32)GetValue(_TIPO_QUERY_); }
            set { SetValue(_TIPO_QUERY_, value); }
        }

        public const String
            _ID_QUERY_ = "ID_QUERY",
            _QUERY_ = "QUERY",
            _SYS_QUERY_ = "SYS_QUERY",

            _SYS_SERIALE_ = "SYS_SERIALE",
            _SYS_ATTIVO_ = "SYS_ATTIVO",
            _SYS_GENERAL_ = "SYS_GENERAL",
            _SYS_OR_ = "SYS_OR",

            _ID_UTENTE_ = "ID_UTENTE",
            _TIPO_QUERY_ = "TIPO_QUERY";
    }
}
