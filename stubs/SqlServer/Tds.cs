// Stands in for SQL Server (none can be had here): the TDS 7.4 wire format as Mono's System.Data.SqlClient speaks it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
  /// <summary>A column or variable type as SQL Server knows it, with the result-set flags.</summary>
  sealed class Col
  {
    public string Name = "", Decl = "int", Type = "int"; // Decl: declared name (ntext...); Type: wire type
    public int Len, Prec, Scale;                         // Len in characters/bytes, -1 = max
    public bool Null = true, Ident, Key, Hidden, Expr;
    public string Table, Base;                           // base table/column (browse mode)
    public string Default, DefaultSql;                   // as SQL Server shows it; as SQLite takes it
    public long Seed = 1, Incr = 1;

    public Col Clone() { return (Col)MemberwiseClone(); }
    public Col AsNullable() { Null = true; return this; }

    public static Col Of(string decl, int len = 0, int prec = 0, int scale = 0)
    {
      var c = new Col { Decl = decl.ToLowerInvariant(), Len = len, Prec = prec, Scale = scale };
      switch (c.Decl)
      {
        case "int": case "bigint": case "smallint": case "tinyint": case "bit": case "float": case "real": case "money":
        case "smallmoney": case "datetime": case "smalldatetime": case "date": case "uniqueidentifier": case "varchar": case "nvarchar": case "varbinary":
          c.Type = c.Decl; break;
        case "decimal": case "numeric": c.Type = "decimal"; if (c.Prec == 0) { c.Prec = 18; } break;
        case "char": c.Type = "varchar"; break;
        case "nchar": c.Type = "nvarchar"; break;
        case "text": c.Type = "varchar"; c.Len = -1; break;
        case "ntext": case "xml": case "sql_variant": c.Type = "nvarchar"; c.Len = -1; break;
        case "sysname": c.Type = "nvarchar"; c.Len = 128; break;
        case "image": c.Type = "varbinary"; c.Len = -1; break;
        case "binary": c.Type = "varbinary"; break;
        case "timestamp": case "rowversion": c.Type = "varbinary"; c.Len = 8; break;
        case "time": case "datetime2": case "datetimeoffset": c.Type = "datetime"; break;
        default: throw new SqlError(2715, "Column, parameter, or variable: cannot find data type " + decl + ".");
      }
      if ((c.Type == "varchar" || c.Type == "nvarchar" || c.Type == "varbinary") && c.Len == 0) c.Len = c.Type == "varbinary" || c.Decl == "char" || c.Decl == "nchar" || c.Decl == "binary" ? 1 : 30;
      return c;
    }

    public bool IsText { get { return Type == "varchar" || Type == "nvarchar"; } }
    public bool IsDate { get { return Type == "datetime" || Type == "smalldatetime" || Type == "date"; } }

    /// <summary>The SQLite column type, with the collation that gives SQL Server's comparisons.</summary>
    public string Affinity
    {
      get
      {
        switch (Type)
        {
          case "int": case "bigint": case "smallint": case "tinyint": case "bit": return "INTEGER";
          case "float": case "real": case "money": case "smallmoney": case "decimal": return "DOUBLE"; // Mono.Data.Sqlite reads REAL as Single
          case "varbinary": return "BLOB";
          case "datetime": case "smalldatetime": case "date": return "TEXT COLLATE DT";
          default: return "TEXT COLLATE NOCASE";
        }
      }
    }

    public string TypeText
    {
      get
      {
        if (Decl == "decimal" || Decl == "numeric") return Decl + "(" + Prec + "," + Scale + ")";
        if (Decl == "varchar" || Decl == "nvarchar" || Decl == "char" || Decl == "nchar" || Decl == "varbinary" || Decl == "binary")
          return Decl + "(" + (Len < 0 ? "max" : Len.ToString()) + ")";
        return Decl;
      }
    }

    /// <summary>A SQLite (or parameter) value as the .NET value SqlClient gives for this type.</summary>
    public object ToClr(object v)
    {
      if (v == null || v is DBNull) return DBNull.Value;
      var ci = CultureInfo.InvariantCulture;
      switch (Type)
      {
        case "int": return Convert.ToInt32(Num(v), ci);
        case "bigint": return Convert.ToInt64(Num(v), ci);
        case "smallint": return Convert.ToInt16(Num(v), ci);
        case "tinyint": return Convert.ToByte(Num(v), ci);
        case "bit":
          if (v is string s) return s.Equals("true", StringComparison.OrdinalIgnoreCase) || (s != "0" && !s.Equals("false", StringComparison.OrdinalIgnoreCase) && s != "");
          return Convert.ToDouble(v, ci) != 0;
        case "float": return Convert.ToDouble(Num(v), ci);
        case "real": return Convert.ToSingle(Num(v), ci);
        case "money": case "smallmoney": return Math.Round(Convert.ToDecimal(Num(v), ci), 4);
        case "decimal": return Math.Round(Convert.ToDecimal(Num(v), ci), Scale);
        case "datetime": case "smalldatetime": case "date":
          { var d = v is DateTime dt ? dt : Functions.ParseDate(Convert.ToString(v, ci)) ?? throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            return Type == "date" ? d.Date : Functions.Round300(d); }
        case "uniqueidentifier":
          if (v is Guid) return v;
          if (v is byte[] b && b.Length == 16) return new Guid(b);
          try { return new Guid(Convert.ToString(v, ci).Trim()); } catch { throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier."); }
        case "varbinary":
          if (v is byte[]) return v;
          return Encoding.Unicode.GetBytes(Convert.ToString(v, ci));
        default:
          if (v is byte[] bb) return Encoding.UTF8.GetString(bb);
          if (v is DateTime t) return t.ToString("MMM d yyyy h:mmtt", ci);
          if (v is bool bo) return bo ? "1" : "0";
          if (v is double dd) return dd.ToString("R", ci);
          return Convert.ToString(v, ci);
      }
    }

    static object Num(object v)
    {
      if (v is string s)
      {
        s = s.Trim();
        if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
        throw new SqlError(245, "Conversion failed when converting the varchar value '" + s + "' to data type int.");
      }
      if (v is bool b) return b ? 1 : 0;
      return v;
    }

    /// <summary>A .NET value as stored in SQLite (dates as sortable text, bits as 0/1, Guids as upper-case text).</summary>
    public static object ToSqlite(object v)
    {
      switch (v)
      {
        case null: return DBNull.Value;
        case bool b: return b ? 1L : 0L;
        case decimal d: return (double)d;
        case float f: return (double)f;
        case DateTime t: return Functions.FormatDate(t);
        case Guid g: return g.ToString("D").ToUpperInvariant();
        case byte by: return (long)by;
        case short sh: return (long)sh;
        case int i: return (long)i;
        default: return v;
      }
    }
  }

  /// <summary>An error sent back as an ERROR token (SqlClient raises SqlException).</summary>
  sealed class SqlError : Exception
  {
    public readonly int Number; public readonly byte Class;
    public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
  }

  /// <summary>Writes the tokens of a tabular response.</summary>
  sealed class TdsWriter
  {
    public readonly MemoryStream S = new MemoryStream();
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);

    public void B(int v) { S.WriteByte((byte)v); }
    public void U16(int v) { B(v); B(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Bytes(byte[] b) { S.Write(b, 0, b.Length); }
    public void Uni(string s) { Bytes(Encoding.Unicode.GetBytes(s)); }
    public void BVar(string s) { s = s ?? ""; B(s.Length); Uni(s); }
    public void USVar(string s) { s = s ?? ""; U16(s.Length); Uni(s); }

    public void EnvChange(int type, string nv, string ov)
    {
      nv = nv ?? ""; ov = ov ?? "";
      B(0xE3); U16(3 + 2 * nv.Length + 2 * ov.Length); B(type); BVar(nv); BVar(ov);
    }

    public void EnvChangeBytes(int type, byte[] nv, byte[] ov)
    {
      B(0xE3); U16(3 + nv.Length + ov.Length); B(type); B(nv.Length); Bytes(nv); B(ov.Length); Bytes(ov);
    }

    public void Message(bool error, int number, string msg, byte cls, string proc = "", int line = 1)
    {
      msg = msg ?? ""; proc = proc ?? "";
      const string server = "SQLSTANDIN";
      B(error ? 0xAA : 0xAB);
      U16(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * server.Length + 1 + 2 * proc.Length + 4);
      I32(number); B(1); B(cls); USVar(msg); BVar(server); BVar(proc); I32(line);
    }

    public void LoginAck()
    {
      const string prog = "Microsoft SQL Server";
      B(0xAD); U16(1 + 4 + 1 + 2 * prog.Length + 4);
      B(1); B(0x74); B(0); B(0); B(4); // TDS 7.4
      BVar(prog); B(11); B(0); B(2100 >> 8); B(2100 & 0xFF); // 11.00.2100
    }

    public const int DoneMore = 1, DoneError = 2, DoneCount = 0x10, DoneAttn = 0x20;
    public void Done(int token, int status, int cmd, long count) { B(token); U16(status); U16(cmd); I64(count); }
    public void ReturnStatus(int v) { B(0x79); I32(v); }

    public void ColMetadata(IList<Col> cols)
    {
      B(0x81); U16(cols.Count);
      foreach (var c in cols)
      {
        I32(0);
        int flags = c.Null ? 1 : 0;
        if (c.Ident) flags |= 0x10;
        else if (!c.Expr) flags |= 0x08;
        U16(flags);
        TypeInfo(c);
        BVar(c.Name);
      }
    }

    static int DecLen(int p) { return p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17; }

    static readonly Dictionary<string, int> FixedTypes = new Dictionary<string, int> { { "tinyint", 0x30 }, { "smallint", 0x34 }, { "int", 0x38 }, { "bigint", 0x7F },
      { "bit", 0x32 }, { "real", 0x3B }, { "float", 0x3E }, { "money", 0x3C }, { "smallmoney", 0x7A }, { "datetime", 0x3D }, { "smalldatetime", 0x3A } };

    // NOT NULL columns of fixed-length types go as the fixed TDS types, without length bytes (SqlClient reads them so).
    static bool Fixed(Col c) { return !c.Null && FixedTypes.ContainsKey(c.Type); }

    void TypeInfo(Col c)
    {
      if (Fixed(c)) { B(FixedTypes[c.Type]); return; }
      switch (c.Type)
      {
        case "int": B(0x26); B(4); break;
        case "bigint": B(0x26); B(8); break;
        case "smallint": B(0x26); B(2); break;
        case "tinyint": B(0x26); B(1); break;
        case "bit": B(0x68); B(1); break;
        case "float": B(0x6D); B(8); break;
        case "real": B(0x6D); B(4); break;
        case "money": B(0x6E); B(8); break;
        case "smallmoney": B(0x6E); B(4); break;
        case "decimal": B(0x6A); B(DecLen(c.Prec)); B(c.Prec); B(c.Scale); break;
        case "datetime": B(0x6F); B(8); break;
        case "smalldatetime": B(0x6F); B(4); break;
        case "date": B(0x28); break;
        case "uniqueidentifier": B(0x24); B(16); break;
        case "varchar": B(0xA7); U16(c.Len < 0 || c.Len > 8000 ? 0xFFFF : c.Len); Bytes(Collation); break;
        case "varbinary": B(0xA5); U16(c.Len < 0 || c.Len > 8000 ? 0xFFFF : c.Len); break;
        default: B(0xE7); U16(c.Len < 0 || c.Len > 4000 ? 0xFFFF : c.Len * 2); Bytes(Collation); break;
      }
    }

    public void Row(IList<Col> cols, object[] values)
    {
      B(0xD1);
      for (int i = 0; i < cols.Count; i++) Value(cols[i], values[i]);
    }

    void Value(Col c, object v)
    {
      bool nul = v == null || v is DBNull;
      if (Fixed(c))
      { if (nul) throw new SqlError(515, "NULL in the NOT NULL column '" + c.Name + "'.");
        var ms = new TdsWriter(); ms.Value(c.Clone().AsNullable(), v);
        var b = ms.S.ToArray(); S.Write(b, 1, b.Length - 1); return; }
      switch (c.Type)
      {
        case "int": case "bigint": case "smallint": case "tinyint":
          { int n = c.Type == "int" ? 4 : c.Type == "bigint" ? 8 : c.Type == "smallint" ? 2 : 1;
            if (nul) { B(0); break; }
            long x = Convert.ToInt64(v); B(n); for (int i = 0; i < n; i++) B((int)(x >> (8 * i))); break; }
        case "bit": if (nul) B(0); else { B(1); B((bool)v ? 1 : 0); } break;
        case "float": if (nul) B(0); else { B(8); Bytes(BitConverter.GetBytes((double)v)); } break;
        case "real": if (nul) B(0); else { B(4); Bytes(BitConverter.GetBytes((float)v)); } break;
        case "money": case "smallmoney":
          { if (nul) { B(0); break; }
            long x = (long)decimal.Round((decimal)v * 10000m);
            if (c.Type == "money") { B(8); I32((int)(x >> 32)); I32((int)x); } else { B(4); I32((int)x); } break; }
        case "decimal":
          { if (nul) { B(0); break; }
            var d = Math.Round((decimal)v, c.Scale);
            var m = decimal.Truncate(Math.Abs(d) * Pow10(c.Scale));
            var bits = decimal.GetBits(m);
            int len = DecLen(c.Prec); B(len); B(d < 0 ? 0 : 1);
            for (int i = 0; i < len - 1; i++) B(i < 12 ? bits[i / 4] >> (8 * (i % 4)) : 0);
            break; }
        case "datetime": case "smalldatetime":
          { if (nul) { B(0); break; }
            var t = (DateTime)v; var base0 = new DateTime(1900, 1, 1);
            int days = (int)(t.Date - base0).TotalDays;
            if (c.Type == "smalldatetime") { B(4); U16(days); U16((int)t.TimeOfDay.TotalMinutes); break; }
            long ticks = (long)Math.Round(t.TimeOfDay.Ticks / 10000m * 0.3m);
            if (ticks >= 25920000) { days++; ticks -= 25920000; }
            B(8); I32(days); I32((int)ticks); break; }
        case "date":
          { if (nul) { B(0); break; }
            int days = (int)(((DateTime)v).Date - DateTime.MinValue).TotalDays; B(3); B(days); B(days >> 8); B(days >> 16); break; }
        case "uniqueidentifier": if (nul) B(0); else { B(16); Bytes(((Guid)v).ToByteArray()); } break;
        case "varbinary": Var(c, nul ? null : (byte[])v); break;
        case "varchar": Var(c, nul ? null : Cp1252.GetBytes((string)v)); break;
        default: Var(c, nul ? null : Encoding.Unicode.GetBytes((string)v)); break;
      }
    }

    static decimal Pow10(int n) { decimal r = 1; while (n-- > 0) r *= 10; return r; }

    void Var(Col c, byte[] b)
    {
      bool plp = c.Len < 0 || c.Len > (c.Type == "nvarchar" ? 4000 : 8000);
      if (!plp) { if (b == null) U16(0xFFFF); else { U16(b.Length); Bytes(b); } return; }
      if (b == null) { I64(-1); return; }
      I64(b.Length); if (b.Length > 0) { I32(b.Length); Bytes(b); } I32(0);
    }
  }

  /// <summary>Reads a client message (login, RPC parameters).</summary>
  sealed class TdsReader
  {
    readonly byte[] d; public int P;
    public TdsReader(byte[] data, int pos = 0) { d = data; P = pos; }
    public bool End { get { return P >= d.Length; } }
    public int B() { return d[P++]; }
    public int U16() { int v = d[P] | d[P + 1] << 8; P += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(d, P); P += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(d, P); P += 8; return v; }
    public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(d, P, b, 0, n); P += n; return b; }
    public string Uni(int chars) { var s = Encoding.Unicode.GetString(d, P, chars * 2); P += chars * 2; return s; }
    public string BVar() { return Uni(B()); }

    public void SkipAllHeaders() { int total = BitConverter.ToInt32(d, P); P += total; }

    /// <summary>TYPE_INFO of an RPC parameter.</summary>
    public Col TypeInfo(out int tds, out int maxLen)
    {
      tds = B(); maxLen = 0;
      switch (tds)
      {
        case 0x1F: return Col.Of("int");
        case 0x30: maxLen = 1; return Col.Of("tinyint");
        case 0x32: maxLen = 1; return Col.Of("bit");
        case 0x34: maxLen = 2; return Col.Of("smallint");
        case 0x38: maxLen = 4; return Col.Of("int");
        case 0x7F: maxLen = 8; return Col.Of("bigint");
        case 0x3B: maxLen = 4; return Col.Of("real");
        case 0x3E: maxLen = 8; return Col.Of("float");
        case 0x3C: maxLen = 8; return Col.Of("money");
        case 0x7A: maxLen = 4; return Col.Of("smallmoney");
        case 0x3D: maxLen = 8; return Col.Of("datetime");
        case 0x3A: maxLen = 4; return Col.Of("smalldatetime");
        case 0x26: maxLen = B(); return Col.Of(maxLen == 8 ? "bigint" : maxLen == 2 ? "smallint" : maxLen == 1 ? "tinyint" : "int");
        case 0x68: maxLen = B(); return Col.Of("bit");
        case 0x6D: maxLen = B(); return Col.Of(maxLen == 4 ? "real" : "float");
        case 0x6E: maxLen = B(); return Col.Of(maxLen == 4 ? "smallmoney" : "money");
        case 0x6F: maxLen = B(); return Col.Of(maxLen == 4 ? "smalldatetime" : "datetime");
        case 0x24: maxLen = B(); return Col.Of("uniqueidentifier");
        case 0x6A: case 0x6C: case 0x37: case 0x3F: { maxLen = B(); int p = B(), s = B(); return Col.Of("decimal", 0, p, s); }
        case 0x28: return Col.Of("date");
        case 0x29: case 0x2A: case 0x2B: B(); return Col.Of(tds == 0x29 ? "time" : "datetime2");
        case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
          { maxLen = U16(); bool chr = tds != 0xA5 && tds != 0xAD; if (chr) P += 5;
            bool uni = tds == 0xE7 || tds == 0xEF;
            return Col.Of(chr ? (uni ? "nvarchar" : "varchar") : "varbinary", maxLen == 0xFFFF ? -1 : uni ? maxLen / 2 : maxLen); }
        case 0x23: case 0x63: case 0x22: case 0x62:
          { maxLen = I32(); if (tds != 0x22 && tds != 0x62) P += 5; return Col.Of(tds == 0x23 ? "text" : tds == 0x22 ? "image" : "ntext"); }
        case 0xF1: { if (B() != 0) { BVar(); BVar(); U16(); P += 0; } return Col.Of("xml"); }
        default: throw new SqlError(8009, "The incoming TDS RPC stream is incorrect: unsupported type 0x" + tds.ToString("X2") + ".");
      }
    }

    public object Value(Col c, int tds, int maxLen)
    {
      switch (tds)
      {
        case 0x1F: return DBNull.Value;
        case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3C: case 0x7A: case 0x3D: case 0x3A:
          return Fixed(c, maxLen);
        case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
          { int n = B(); return n == 0 ? DBNull.Value : Fixed(c, n); }
        case 0x6A: case 0x6C: case 0x37: case 0x3F:
          { int n = B(); if (n == 0) return DBNull.Value;
            int sign = B(); var m = new int[4]; for (int i = 0; i < n - 1; i++) m[i / 4] |= B() << (8 * (i % 4));
            var v = new decimal(m[0], m[1], m[2], sign == 0, (byte)c.Scale); return v; }
        case 0x28: { int n = B(); if (n == 0) return DBNull.Value; int days = B() | B() << 8 | B() << 16; return DateTime.MinValue.AddDays(days); }
        case 0x29: case 0x2A: case 0x2B:
          { int n = B(); if (n == 0) return DBNull.Value; var raw = Bytes(n); // scale assumed 7
            int tl = tds == 0x29 ? n : tds == 0x2A ? n - 3 : n - 5; long t = 0;
            for (int i = tl - 1; i >= 0; i--) t = t << 8 | raw[i];
            if (tds == 0x29) return new DateTime(1900, 1, 1).AddTicks(t);
            int days = raw[tl] | raw[tl + 1] << 8 | raw[tl + 2] << 16;
            return DateTime.MinValue.AddDays(days).AddTicks(t); }
        case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD: case 0xF1:
          { byte[] b;
            if (maxLen == 0xFFFF || tds == 0xF1) b = Plp();
            else { int n = U16(); b = n == 0xFFFF ? null : Bytes(n); }
            return Decode(tds, b); }
        case 0x23: case 0x63: case 0x22: case 0x62:
          { int n = I32(); if (n == -1) return DBNull.Value; return Decode(tds == 0x63 || tds == 0x62 ? 0xE7 : tds == 0x23 ? 0xA7 : 0xA5, Bytes(n)); }
      }
      return DBNull.Value;
    }

    byte[] Plp()
    {
      long total = I64(); if (total == -1) return null;
      var ms = new MemoryStream();
      for (int n = I32(); n != 0; n = I32()) ms.Write(Bytes(n), 0, n);
      return ms.ToArray();
    }

    static object Decode(int tds, byte[] b)
    {
      if (b == null) return DBNull.Value;
      if (tds == 0xA5 || tds == 0xAD) return b;
      if (tds == 0xA7 || tds == 0xAF) return Encoding.GetEncoding(1252).GetString(b);
      return Encoding.Unicode.GetString(b);
    }

    object Fixed(Col c, int n)
    {
      switch (c.Type)
      {
        case "tinyint": return (byte)B();
        case "bit": return B() != 0;
        case "smallint": return (short)U16();
        case "int": return I32();
        case "bigint": return I64();
        case "real": { var v = BitConverter.ToSingle(d, P); P += 4; return v; }
        case "float": { var v = BitConverter.ToDouble(d, P); P += 8; return v; }
        case "money": { long hi = I32(); long lo = (uint)I32(); return (decimal)(hi << 32 | lo) / 10000m; }
        case "smallmoney": return I32() / 10000m;
        case "datetime": { int days = I32(); long t = (uint)I32(); return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(t * 10000m / 0.3m)); }
        case "smalldatetime": { int days = U16(); int mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
        case "uniqueidentifier": return new Guid(Bytes(16));
      }
      P += n; return DBNull.Value;
    }
  }
}
