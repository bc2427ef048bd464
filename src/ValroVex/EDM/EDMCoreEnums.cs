/*
 * Declares the enums of the EDM core: the base application, the modules, default folder names, the
 * settings storage kind and the flags for what an update refreshes. Base apps and modules each
 * carry two EnumString texts keyed by EDMCoreId: a Title for display and a Name that is often
 * shorter.
 */
using ValroVex.OS;

namespace ValroVex.EDM
{
	internal enum EDMBaseApp
	{
		/// <summary>
		/// Unknown has an Italian Title and an English Name, while the other two give a product
		/// title and a short name.
		/// </summary>
		[EnumString("Archivia Plus", Id = EDMCoreId.Title)] [EnumString("Archivia", Id = EDMCoreId.Name)] Archivia,
		[EnumString("ArchiMedia", Id = EDMCoreId.Title)] [EnumString("ArchiMed", Id = EDMCoreId.Name)] ArchiMedia,
		[EnumString("Sconosciuto", Id = EDMCoreId.Title)] [EnumString("Unknown", Id = EDMCoreId.Name)] Unknown
	}

	internal enum EDMCoreId
	{
		Title,
		Name
	}

	public enum EDMDefaultPath
	{
		[EnumString("Run")] Run = 0,
		[EnumString("Help")] Help,
		[EnumString("Profili")] Profili,
		[EnumString("Logs")] Logs,
		[EnumString("Schemi")] Schemi,
		[EnumString("Logotipi")] Logotipi,
		[EnumString("Spools")] Spools,
		[EnumString("AreaSto")] AreaSto,
		[EnumString("BasiOCR")] BasiOCR,
		[EnumString("Setup")] Setup,
		[EnumString("Modelli")] Modelli,
		[EnumString("Certificati")] Certificati,
		[EnumString("Xml")] Xml
	}

	public enum EDMModule
	{
		/// <summary>
		/// Default is -1, so it sits below every other module, and Base through SQLServer run from
		/// 0 to 10. The last three set high bits: ArchiConfig is 1&lt;&lt;8 = 256, ArchiTel is 9 +
		/// 512 = 521, and ArchiScan is 256 + 512 = 768. ArchiTel's low byte, 9, equals ArchiFirma's
		/// value.
		/// </summary>
		[EnumString("Default", Id = EDMCoreId.Title)] [EnumString("Default", Id = EDMCoreId.Name)]			Default = -1,
		[EnumString("Base", Id = EDMCoreId.Title)] [EnumString("Base", Id = EDMCoreId.Name)]				Base = 0,
		[EnumString("ArchiSpool", Id = EDMCoreId.Title)] [EnumString("ArchiSpo", Id = EDMCoreId.Name)]		ArchiSpool = 1,
		[EnumString("ArchiMaster", Id = EDMCoreId.Title)] [EnumString("ArchiMas", Id = EDMCoreId.Name)]		ArchiMaster = 2,
		[EnumString("ArchiProto", Id = EDMCoreId.Title)] [EnumString("ArchiPro", Id = EDMCoreId.Name)]			ArchiProto = 3,
		[EnumString("ArchiJoin", Id = EDMCoreId.Title)] [EnumString("ArchiJoi", Id = EDMCoreId.Name)]			ArchiJoin = 4,
		[EnumString("ArchiPrint", Id = EDMCoreId.Title)] [EnumString("ArchiPri", Id = EDMCoreId.Name)]			ArchiPrint = 5,
		[EnumString("ArchiFax", Id = EDMCoreId.Title)] [EnumString("ArchiFax", Id = EDMCoreId.Name)]		ArchiFax = 6,
		[EnumString("ArchiStorico", Id = EDMCoreId.Title)] [EnumString("ArchiSto", Id = EDMCoreId.Name)]		ArchiStorico = 7,
		[EnumString("ArchiSend", Id = EDMCoreId.Title)] [EnumString("ArchiSend", Id = EDMCoreId.Name)]		ArchiSend = 8,
		[EnumString("ArchiFirm@", Id = EDMCoreId.Title)] [EnumString("ArchiFir", Id = EDMCoreId.Name)]		ArchiFirma = 9,
		[EnumString("SQLServer", Id = EDMCoreId.Title)] [EnumString("SQLServer", Id = EDMCoreId.Name)]		SQLServer = 10,
		[EnumString("ArchiConfig", Id = EDMCoreId.Title)] [EnumString("ArchiCfg", Id = EDMCoreId.Name)]		ArchiConfig = 1 << 8,
		[EnumString("ArchiTel", Id = EDMCoreId.Title)] [EnumString("ArchiTel", Id = EDMCoreId.Name)]			ArchiTel = 9 + (1 << 9),
		[EnumString("ArchiScan", Id = EDMCoreId.Title)] [EnumString("ArchiScan", Id = EDMCoreId.Name)]		ArchiScan = (1 << 8) + (1 << 9)
	}

	internal enum EDMSettingsKind
	{
		Registry,
		Xml
	}

	/// <summary>
	/// Culture, UICulture and Theme take separate bits (1, 2 and 4), so they can be combined; for
	/// example, Culture | Theme = 5. All is 0xFF = 255, which sets those three bits and every other
	/// bit of the low byte.
	/// </summary>
	[System.Flags]
	internal enum EDMUpdateItems
	{
		Culture   = 1,
		UICulture = 2,
		Theme	  = 4,
		All		  = 0xFF
	}
}
