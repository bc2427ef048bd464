/*
 * Declares the shared vocabulary at the library root. Two COM-visible interfaces cover
 * application-wide services (main path, user name, title, event logging, network preload,
 * clearing) and fault handling (actions, severity, debug log, formatting of a caught exception).
 * The enums beside them classify values by kind, name measurement units with their scale prefixes,
 * and give options for automatic time-span units. Unit and scale members carry their symbols and
 * per-unit settings as attributes, so code that formats a value reads those attributes and needs
 * no separate tables.
 */
using System;
using ValroVex.OS;
using System.Runtime.InteropServices;

namespace ValroVex
{
	#region " Interfaces "
	
	[ComVisible(true)]
	internal interface _IAppCore
	{
		string MainPath {get;}
		bool SetMainPath(string path);
		string CurrentUserName {get;}
		string Title {get; set;}

		/// <summary>
		/// Passing only a message logs an Info entry with id 0.
		/// </summary>
		bool LogEvent(string message, AppLogType type = AppLogType.Info, int id = 0);
		void PreloadNetwork();
		void Clear();
	}

	/// <summary>
	/// Declares its own Dispose instead of extending IDisposable, so the method is part of the
	/// interface that COM sees.
	/// </summary>
	[ComVisible(true)]
	internal interface _IFault
	{
		void Dispose();
		void SetActions(FaultActions actions, FaultSeverity severity = FaultSeverity.Warning);
		FaultDebugLog DebugLog {get; set;}
		string FormatCaught(ExceptionFormat format = ExceptionFormat.Full);
	}

	#endregion

	#region " Enums "

	/// <summary>
	/// Empty and DBNull are separate members, so a missing value and a database null stay
	/// distinguishable.
	/// </summary>
	public enum TypeKind
	{
		Empty,
		Numeric,
		Boolean,
		Char,
		String,
		DateTime,
		DBNull,
		Object
	}

	public enum ValueUnits
	{
		Undefined,
		Generic,
		Percentage,
		/// <summary>
		/// IECBytes and Bytes share the symbol "B" and differ only in attributes: IECBytes adds a
		/// 1024 divisor and the IEC flag. Both turn Submultiples off, and Meters and Grams set
		/// MidScale.
		/// </summary>
		[EnumString("B")] [EnumValue(1024, Id = UnitID.Divisor)] [EnumValue(true, Id = UnitID.IEC)] [EnumValue(false, Id = UnitID.Submultiples)] IECBytes,
		[EnumString("B")] [EnumValue(false, Id = UnitID.Submultiples)] Bytes,
		[EnumString("m")] [EnumValue(true, Id = UnitID.MidScale)] Meters,
		[EnumString("g")] [EnumValue(true, Id = UnitID.MidScale)] Grams,
		/// <summary>
		/// Units from here on carry only a symbol, with no EnumValue settings.
		/// </summary>
		[EnumString("V")] Volts,
		[EnumString("A")] Amperes,
		[EnumString("W")] Watts,
		[EnumString("Ω")] Ohms,
		[EnumString("F")] Farads
	}

	/// <summary>
	/// Values are ordered step ranks, not powers of ten: Kilo is 3 and Mega is 4. Comparing by
	/// number ranks prefixes, for example Milli (-3) &lt; Unit (0) &lt; Kilo (3). Unit has no
	/// symbol, and Deca is the only two-letter symbol.
	/// </summary>
	public enum ValueScale
	{
		[EnumString("Y")]  Yotta = 10,
		[EnumString("Z")]  Zetta = 9,
		[EnumString("E")]  Exa   = 8,
		[EnumString("P")]  Peta  = 7,
		[EnumString("T")]  Tera  = 6,
		[EnumString("G")]  Giga  = 5,
		[EnumString("M")]  Mega  = 4,
		[EnumString("k")]  Kilo  = 3,
		[EnumString("h")]  Hecto = 2,
		[EnumString("da")] Deca  = 1,
		Unit			 = 0,
		[EnumString("d")]  Deci  =  -1,
		[EnumString("c")]  Centi =  -2,
		[EnumString("m")]  Milli =  -3,
		[EnumString("µ")]  Micro =  -4,
		[EnumString("n")]  Nano  =  -5,
		[EnumString("p")]  Pico  =  -6,
		[EnumString("f")]  Femto =  -7,
		[EnumString("a")]  Atto  =  -8,
		[EnumString("z")]  Zepto =  -9,
		[EnumString("y")]  Yocto = -10
	}

	/// <summary>
	/// Each key selects one EnumValue attribute on a ValueUnits member, and each key reads the
	/// value type noted beside it.
	/// </summary>
	internal enum UnitID
	{
		Divisor,   // [int] divisor between scale steps
		IEC,       // [bool] true if IEC binary prefix applies
		Submultiples, // [bool] true if submultiples of value units apply
		MidScale	// [bool] true if [ValueScale.Unit] precedes [ValueScale.Milli]
	}

	/// <summary>
	/// Flags combine, so ExcludeMS | ShortFormat is 3, while Default (0) sets neither.
	/// </summary>
	[Flags]
	internal enum TimeSpanAutoUnit
	{
		Default		= 0,
		ExcludeMS   = 1,
		ShortFormat = 2
	}

	#endregion
}
