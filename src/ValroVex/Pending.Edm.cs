// Pending (edm): members the EDM code calls that belong to ValroVex core (OS/ObjectExtensions);
// to be reconciled by the lead with core's types.
using ValroVex.OS;

namespace ValroVex
{
	static class PendingEdmExtensions
	{
		/// <summary>Vero se il riferimento è impostato (src/ValroVex/EDM/CustomTabellaRecord.cs).</summary>
		public static bool IsNotNull(this object value) => value != null;

		/// <summary>Le ultime <paramref name="count"/> estensioni del percorso (src/ValroVex/EDM/Archivio.2.cs).</summary>
		public static string Extensions(this PathItem path, int count) => PathHelper.ExtensionsOf(path, count);
	}
}
