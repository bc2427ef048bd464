using System;
using System.Globalization;
using System.Security.Cryptography;

namespace ValroVex
{
  /// <summary>
  /// Valore variante: contiene un valore di qualunque tipo (null e DBNull compresi) con le informazioni
  /// di formattazione da usare nelle conversioni.
  /// </summary>
  [Serializable]
  public partial struct Any : IComparable, IEquatable<Any>
  {
    private readonly object m_value;
    private readonly IFormatProvider m_provider;

    public static readonly Any Null = default(Any);

    public Any(object value, IFormatProvider provider = null)
    {
      if (value is Any)
      {
        var a = (Any)value;
        value = a.m_value;
        provider = provider ?? a.m_provider;
      }
      m_value = value;
      m_provider = provider;
    }

    public Any(object value, AnyCulture culture) : this(value, GetCulture(culture)) { }

    public Any(string value) : this((object)value) { }

    public static CultureInfo GetCulture(AnyCulture culture)
    {
      switch (culture)
      {
        case AnyCulture.CurrentUI: return CultureInfo.CurrentUICulture;
        case AnyCulture.InstalledUI: return CultureInfo.InstalledUICulture;
        case AnyCulture.Invariant: return CultureInfo.InvariantCulture;
        default: return CultureInfo.CurrentCulture;
      }
    }

    #region Properties

    /// <summary>Valore contenuto (null se vuoto, DBNull se nullo di database).</summary>
    public object Value => m_value;

    /// <summary>Valore per i database: DBNull al posto di null.</summary>
    public object DBValue => m_value ?? DBNull.Value;

    public IFormatProvider FormatProvider => m_provider ?? CultureInfo.CurrentCulture;

    public Type Type => m_value?.GetType();

    public bool IsNull => m_value == null || m_value is DBNull;

    public bool IsDBNull => m_value is DBNull;

    public bool IsEmpty => IsNull || (m_value is string && ((string)m_value).Length == 0);

    public bool IsNumeric => !IsNull && !IsEnum && GetTypeKind(Type) == TypeKind.Numeric;

    public bool IsString => m_value is string;

    public bool IsEnum => m_value is Enum;

    public bool IsDateTime => m_value is DateTime;

    #endregion

    #region Conversions

    /// <summary>Converte nel tipo indicato; un valore non convertibile genera l'eccezione.</summary>
    public Any ConvertTo(Type type) => new Any(m_value.ConvertByType(type, m_provider), m_provider);

    /// <summary>Converte nel tipo indicato; un valore non convertibile restituisce <see cref="Null"/>.</summary>
    public Any TryConvertTo(Type type)
    {
      try { return IsDBNull ? this : ConvertTo(type); }
      catch { return Null; }
    }

    public T To<T>(T defValue = default(T))
    {
      if (IsNull) return defValue;
      object o = m_value.TryConvertByType(typeof(T), m_provider);
      return (o == null) ? defValue : (T)o;
    }

    /// <summary>Stesso valore con formattazione invariante.</summary>
    public Any ToInvariant() => new Any(m_value, CultureInfo.InvariantCulture);

    /// <summary>Data del valore: inizio del giorno o, con <paramref name="end"/>, ultimo secondo del giorno.</summary>
    public Any ToDate(bool end)
    {
      if (IsNull) return this;
      DateTime d = ((DateTime)ConvertTo(typeof(DateTime)).m_value).Date;
      return new Any(end ? d.AddDays(1).AddSeconds(-1) : d, m_provider);
    }

    public string Format(string format)
    {
      if (IsNull) return "";
      var f = m_value as IFormattable;
      return (f != null) ? f.ToString(format, FormatProvider) : ToString();
    }

    public override string ToString()
    {
      if (IsNull) return "";
      return Convert.ToString(m_value, FormatProvider);
    }

    public static implicit operator Any(string value) => new Any(value);
    public static implicit operator Any(bool value) => new Any(value);
    public static implicit operator Any(char value) => new Any(value);
    public static implicit operator Any(byte value) => new Any(value);
    public static implicit operator Any(short value) => new Any(value);
    public static implicit operator Any(int value) => new Any(value);
    public static implicit operator Any(uint value) => new Any(value);
    public static implicit operator Any(long value) => new Any(value);
    public static implicit operator Any(ulong value) => new Any(value);
    public static implicit operator Any(float value) => new Any(value);
    public static implicit operator Any(double value) => new Any(value);
    public static implicit operator Any(decimal value) => new Any(value);
    public static implicit operator Any(DateTime value) => new Any(value);
    public static implicit operator Any(TimeSpan value) => new Any(value);
    public static implicit operator Any(Guid value) => new Any(value);
    public static implicit operator Any(DBNull value) => new Any(value);
    public static implicit operator Any(byte[] value) => new Any(value);
    public static implicit operator Any(Enum value) => new Any(value);

    public static implicit operator Any(OS.PathItem value) => new Any(value.IsSet ? value.String : null);

    public static implicit operator string(Any value) => value.IsNull ? null : (value.m_value as string ?? value.ToString());
    public static explicit operator bool(Any value) => value.Cast<bool>();
    public static explicit operator char(Any value) => value.Cast<char>();
    public static explicit operator byte(Any value) => value.Cast<byte>();
    public static explicit operator short(Any value) => value.Cast<short>();
    public static explicit operator int(Any value) => value.Cast<int>();
    public static explicit operator uint(Any value) => value.Cast<uint>();
    public static explicit operator long(Any value) => value.Cast<long>();
    public static explicit operator ulong(Any value) => value.Cast<ulong>();
    public static explicit operator float(Any value) => value.Cast<float>();
    public static explicit operator double(Any value) => value.Cast<double>();
    public static explicit operator decimal(Any value) => value.Cast<decimal>();
    public static explicit operator DateTime(Any value) => value.Cast<DateTime>();
    public static explicit operator TimeSpan(Any value) => value.Cast<TimeSpan>();
    public static explicit operator Guid(Any value) => value.Cast<Guid>();
    public static explicit operator byte[](Any value) => value.m_value as byte[];
    public static explicit operator OS.PathItem(Any value) => new OS.PathItem((string)value);

    private T Cast<T>()
    {
      if (IsNull) return default(T);
      object v = m_value;
      if (v is Enum && typeof(T) != typeof(string)) v = Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
      if (typeof(T) == typeof(TimeSpan) && !(v is TimeSpan))
        return (T)(object)((v is string) ? TimeSpan.Parse((string)v, FormatProvider) : new TimeSpan(Convert.ToInt64(v, FormatProvider)));
      return (T)v.ConvertByType(typeof(T), m_provider);
    }

    #endregion

    #region Comparison

    public static int Compare(Any x, Any y, AnyNumericCompare mode = AnyNumericCompare.ByValue)
    {
      if (x.IsNull || y.IsNull) return (x.IsNull ? 0 : 1) - (y.IsNull ? 0 : 1);
      object a = x.m_value, b = y.m_value;
      bool na = x.IsNumeric || x.IsEnum, nb = y.IsNumeric || y.IsEnum;
      if (na && nb)
      {
        if (mode == AnyNumericCompare.ByType)
        {
          int t = Type.GetTypeCode(a.GetType()).CompareTo(Type.GetTypeCode(b.GetType()));
          if (t != 0) return t;
        }
        try { return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture)); }
        catch (OverflowException) { return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture)); }
      }
      if (a.GetType() == b.GetType() && a is IComparable && !(a is string)) return ((IComparable)a).CompareTo(b);
      if (na != nb || a.GetType() != b.GetType())
      {
        // tipi diversi: prova a portare il secondo al tipo del primo
        object c = b.TryConvertByType(a.GetType(), y.m_provider);
        if (c != null && a is IComparable && !(a is string)) return ((IComparable)a).CompareTo(c);
      }
      return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
    }

    public static int Compare<T>(T x, T y, AnyNumericCompare mode) where T : class
    {
      if (x is IComparable<T>) return ((IComparable<T>)x).CompareTo(y);
      return Compare(new Any(x), new Any(y), mode);
    }

    public int CompareTo(object obj) => Compare(this, new Any(obj));

    public bool Equals(Any other) => Compare(this, other) == 0;

    public override bool Equals(object obj) => Equals(new Any(obj));

    /// <summary>Uguaglianza del testo, con distinzione fra maiuscole e minuscole.</summary>
    public bool EqualsCase(Any other) => (IsNull == other.IsNull) && string.Equals(ToString(), other.ToString(), StringComparison.Ordinal);

    public bool EqualsCase(string other) => EqualsCase(new Any(other));

    public override int GetHashCode() => IsNull ? 0 : (IsNumeric ? Convert.ToDouble(m_value, CultureInfo.InvariantCulture).GetHashCode() : m_value.GetHashCode());

    public static bool operator ==(Any x, Any y) => x.Equals(y);
    public static bool operator !=(Any x, Any y) => !x.Equals(y);
    public static bool operator ==(Any x, string y) => x.Equals(new Any(y));
    public static bool operator !=(Any x, string y) => !x.Equals(new Any(y));
    public static bool operator ==(string x, Any y) => y.Equals(new Any(x));
    public static bool operator !=(string x, Any y) => !y.Equals(new Any(x));

    #endregion

    #region Static helpers

    public static TypeKind GetTypeKind(Type type)
    {
      if (type == null) return TypeKind.Empty;
      type = Nullable.GetUnderlyingType(type) ?? type;
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.Empty: return TypeKind.Empty;
        case TypeCode.DBNull: return TypeKind.DBNull;
        case TypeCode.Boolean: return TypeKind.Boolean;
        case TypeCode.Char: return TypeKind.Char;
        case TypeCode.String: return TypeKind.String;
        case TypeCode.DateTime: return TypeKind.DateTime;
        case TypeCode.Object: return TypeKind.Object;
        default: return TypeKind.Numeric;
      }
    }

    public static TypeCode GetTypeCode(Type type) => Type.GetTypeCode(type == null ? null : (Nullable.GetUnderlyingType(type) ?? type));

    public static Type GetType(TypeCode code)
    {
      switch (code)
      {
        case TypeCode.Empty: return null;
        case TypeCode.Object: return typeof(object);
        case TypeCode.DBNull: return typeof(DBNull);
        default: return Type.GetType("System." + code.ToString());
      }
    }

    /// <summary>Allineamento di un tipo nelle colonne: -1 centro (booleani), 0 destra (numeri e date), 1 sinistra.</summary>
    public static int GetTypeAlignment(Type type)
    {
      switch (GetTypeKind(type))
      {
        case TypeKind.Boolean: return -1;
        case TypeKind.Numeric:
        case TypeKind.DateTime: return 0;
        default: return 1;
      }
    }

    /// <summary>Altezza in pixel di un campo di immissione per il tipo (testo multiriga per le stringhe se richiesto).</summary>
    public static int GetHeight(Type type, bool multiline) => (multiline && GetTypeKind(type) == TypeKind.String) ? 66 : 22;

    public static void DisposeAndNull<T>(ref T obj) where T : class
    {
      T o = obj;
      obj = null;
      o.DisposeIfValid();
    }

    public static void Swap<T>(ref T a, ref T b)
    {
      T t = a;
      a = b;
      b = t;
    }

    public static T InRange<T>(T value, T min, T max) where T : IComparable<T>
    {
      if (value.CompareTo(min) < 0) return min;
      if (value.CompareTo(max) > 0) return max;
      return value;
    }

    public static HashAlgorithm NewHashAlgorithm(HashAlgorithmType type)
    {
      switch (type)
      {
        case HashAlgorithmType.CRC32: return new Crc32();
        case HashAlgorithmType.SHA1: return SHA1.Create();
        case HashAlgorithmType.MD5: return MD5.Create();
        case HashAlgorithmType.SHA256: return SHA256.Create();
        case HashAlgorithmType.SHA384: return SHA384.Create();
        case HashAlgorithmType.SHA512: return SHA512.Create();
        default: return null;
      }
    }

    #endregion
  }

  /// <summary>CRC-32 (IEEE 802.3) come HashAlgorithm.</summary>
  internal sealed class Crc32 : HashAlgorithm
  {
    private static readonly uint[] s_table = BuildTable();
    private uint m_crc = 0xFFFFFFFF;

    public Crc32() { HashSizeValue = 32; }

    private static uint[] BuildTable()
    {
      var t = new uint[256];
      for (uint i = 0; i < 256; i++)
      {
        uint c = i;
        for (int k = 0; k < 8; k++) c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
        t[i] = c;
      }
      return t;
    }

    public override void Initialize() { m_crc = 0xFFFFFFFF; }

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
      for (int i = ibStart; i < ibStart + cbSize; i++) m_crc = s_table[(m_crc ^ array[i]) & 0xFF] ^ (m_crc >> 8);
    }

    protected override byte[] HashFinal()
    {
      uint c = ~m_crc;
      return new[] { (byte)(c >> 24), (byte)(c >> 16), (byte)(c >> 8), (byte)c };
    }
  }
}
