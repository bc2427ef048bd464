/*
 * Wraps one data row as a read-only pair holding its SYS_SERIALE text and SYS_RECORD number, both
 * read once in the constructor and never changed afterwards.
 */
using System.Data;
using System.Data.Common;

using ValroVex.Data;
using ValroVex.Threading;

namespace ValroVex.EDM
{
    internal sealed class ArchivioLinksRecord
    {
        #region Archivio

        public ArchivioLinksRecord(DataRow row)
        {
            SysSeriale = (string)row.GetValue("SYS_SERIALE");
            SysRecord = (int)row.GetValue("SYS_RECORD");
        }

        public string SysSeriale { get; private set; }

        public int SysRecord { get; private set; }

        #endregion
    }
}
