using System;
using System.Collections.Generic;
using System.Linq;

namespace DocPortalExt
{
	/// <summary>Archivio aperto in una pagina: seriale e record da selezionare all'apertura.</summary>
	[Serializable]
	public class ArchivioItem
	{
		public ArchivioItem(string serial, int sysRecord = -1) { Serial = serial; SysRecord = sysRecord; }
		public string Serial { get; set; }
		public int SysRecord { get; set; }
	}

	/// <summary>Archivi aperti nella pagina (riaperti a ogni richiesta).</summary>
	[Serializable]
	public class ArchivioList : List<ArchivioItem>
	{
		public ArchivioItem this[string serial] { get { return this.FirstOrDefault(a => string.Equals(a.Serial, serial, StringComparison.OrdinalIgnoreCase)); } }

		public bool HasSerial(string serial) { return this[serial] != null; }

		public void Remove(string serial) { RemoveAll(a => string.Equals(a.Serial, serial, StringComparison.OrdinalIgnoreCase)); }
	}

	/// <summary>Riga dell'elenco archivi.</summary>
	public class ArchivioInfo
	{
		public string Serial { get; set; }
		public string Name { get; set; }
	}
}
