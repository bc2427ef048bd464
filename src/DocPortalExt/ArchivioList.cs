using System;
using System.Collections.Generic;
using ValroVex;

namespace DocPortalExt
{
    /// <summary>Un archivio aperto nella pagina (seriale e record da mostrare)</summary>
    [Serializable]
    public class ArchivioItem
    {
        public ArchivioItem(string serial, int sysRecord = -1)
        {
            Serial = serial;
            SysRecord = sysRecord;
        }
        public string Serial { get; set; }
        public int SysRecord { get; set; }
    }

    /// <summary>Gli archivi aperti nella pagina, tenuti nel ViewState</summary>
    [Serializable]
    public class ArchivioList : List<ArchivioItem>
    {
        public ArchivioItem this[string serial]
        {
            get { return Find(a => a.Serial.EqualsNoCase(serial)); }
        }

        public bool HasSerial(string serial)
        {
            return this[serial] != null;
        }

        public bool Remove(string serial)
        {
            return RemoveAll(a => a.Serial.EqualsNoCase(serial)) > 0;
        }
    }

    /// <summary>Un archivio dell'elenco (ricerca per nome)</summary>
    public class ArchivioInfo
    {
        public string Serial { get; set; }
        public string Name { get; set; }
    }
}
