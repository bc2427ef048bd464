/*
 * Recordset and typed record for DB_DOSSIER_ASSOC rows, each pairing a dossier serial with an
 * archive serial and carrying two subdossier flags. The base classes do the reading and writing;
 * these properties only map names to columns.
 */
using System;

namespace ValroVex.EDM
{
    internal sealed class DbDossierAssoc : EDMRecordset<DbDossierAssoc, DbDossierAssocRecord>
    {
        public DbDossierAssoc(EDMConfig config = null) : base(config, _TABLE_) { }

        public const String _TABLE_ = "DB_DOSSIER_ASSOC";
    }
    internal sealed class DbDossierAssocRecord : EDMRecord<DbDossierAssoc, DbDossierAssocRecord>
    {
        public String SysSerialeDos
        {
            get { return (String)GetValue(_SYS_SERIALE_DOS_); }
            set { SetValue(_SYS_SERIALE_DOS_, value); }
        }
        public String SysSerialeArc
        {
            get { return (String)GetValue(_SYS_SERIALE_ARC_); }
            set { SetValue(_SYS_SERIALE_ARC_, value); }
        }

        /// <summary>
        /// The flags are cast directly from GetValue, so a missing value raises an exception
        /// instead of reading as false.
        /// </summary>
        public Boolean SubdossierUpdate
        {
            get { return (Boolean)GetValue(_SUBDOSSIER_UPDATE_); }
            set { SetValue(_SUBDOSSIER_UPDATE_, value); }
        }
        public Boolean SubdossierCreate
        {
            get { return (Boolean)GetValue(_SUBDOSSIER_CREATE_); }
            set { SetValue(_SUBDOSSIER_CREATE_, value); }
        }

        public const String
            _SYS_SERIALE_DOS_ = "SYS_SERIALE_DOS",
            _SYS_SERIALE_ARC_ = "SYS_SERIALE_ARC",
            _SUBDOSSIER_UPDATE_ = "SUBDOSSIER_UPDATE",
            _SUBDOSSIER_CREATE_ = "SUBDOSSIER_CREATE";
    }
}
