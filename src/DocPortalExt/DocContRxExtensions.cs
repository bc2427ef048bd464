using ValroVex.DB;
using ValroVex.EDM;

namespace DocPortalExt
{
	public static class DocContRxExtensions
	{
		/// <summary>
		/// Database EDM del seriale specificato (dai database recenti), o null se non trovato o non accessibile.
		/// </summary>
		public static Database GetDbBySerial(this string serial)
		{
			EDMRecent recent = EDMCore.FindRecent(serial);
			if (recent == null) return null;
			EDMConfig config = new EDMConfig();
			return config.Init(recent.SharedPath) ? config.Database : null;
		}
	}
}
