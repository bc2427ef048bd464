/*
 * Recordset and typed record for DB_DOSSIER_LINK. Each row links a folder, given by SYS_DS_SERIALE
 * and SYS_DS_RECORD, to a document, given by SYS_SERIALE and SYS_RECORD. ArchivioLinks reads these
 * columns through its s_fCartella and s_fDocumento pairs to go from a document to its folders or
 * back.
 */
using System;

namespace ValroVex.EDM
{
    internal sealed class DbDossierLink : EDMRecordset<DbDossierLink, DbDossierLinkRecord>
    {
        public DbDossierLink(EDMConfig config = null) : base(config, _TABLE_) { }

        public const String _TABLE_ = "DB_DOSSIER_LINK";
    }
    internal sealed class DbDossierLinkRecord : EDMRecord<DbDossierLink, DbDossierLinkRecord>
    {
        public String SysDsSeriale
        {
            get { return (String)GetValue(_SYS_DS_SERIALE_); }
            set { SetValue(_SYS_DS_SERIALE_, value); }
        }
        public Int32 SysDsRecord
        {
            get { return (Int32)GetValue(_SYS_DS_RECORD_); }
            set { SetValue(_SYS_DS_RECORD_, value); }
        }

        public String SysSeriale
        {
            get { return (String)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }
        public Int32 SysRecord
        {
            get { return (Int32)GetValue(_SYS_RECORD_); }
            set { SetValue(_SYS_RECORD_, value); }
        }

        public const String
            _SYS_DS_SERIALE_ = "SYS_DS_SERIALE",
            _SYS_DS_RECORD_ = "SYS_DS_RECORD",

            _SYS_SERIALE_ = "SYS_SERIALE",
            _SYS_RECORD_ = "SYS_RECORD";
    }
}
