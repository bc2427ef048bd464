// Stands in for SQL Server (none can be had here): databases as SQLite files, the SQL Server catalog over them, T-SQL functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
  /// <summary>The databases: master.sqlite lists them, one SQLite file each.</summary>
  static class Engine
  {
    public static string DataDir;
    public static readonly List<Session> Sessions = new List<Session>();
    static readonly object L = new object();
    static readonly Dictionary<string, KeyValuePair<string, int>> s_dbs = new Dictionary<string, KeyValuePair<string, int>>(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<string, int> s_conn = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase), s_schema = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<string, KeyValuePair<int, Catalog>> s_cats = new Dictionary<string, KeyValuePair<int, Catalog>>(StringComparer.OrdinalIgnoreCase);
    static SqliteConnection s_master;

    const string SideTables = "CREATE TABLE IF NOT EXISTS __objs(id INTEGER PRIMARY KEY, name TEXT COLLATE NOCASE, type TEXT, tbl TEXT COLLATE NOCASE, def TEXT);" +
      "CREATE TABLE IF NOT EXISTS __cols(tbl TEXT COLLATE NOCASE, col TEXT COLLATE NOCASE, ord INTEGER, type TEXT, len INTEGER, prec INTEGER, scale INTEGER, nullable INTEGER, ident INTEGER, seed INTEGER, incr INTEGER, def TEXT, dsql TEXT);" +
      "CREATE TABLE IF NOT EXISTS __fks(name TEXT COLLATE NOCASE, tbl TEXT COLLATE NOCASE, cols TEXT, reftbl TEXT COLLATE NOCASE, refcols TEXT, ondel INTEGER, onupd INTEGER);";

    public static void Init(string dir)
    {
      DataDir = dir; Directory.CreateDirectory(dir);
      Functions.Register();
      s_master = Open("master");
      Session.Exec(s_master, "CREATE TABLE IF NOT EXISTS __databases(name TEXT COLLATE NOCASE PRIMARY KEY, dbid INTEGER, crdate TEXT)");
      using (var cmd = s_master.CreateCommand())
      { cmd.CommandText = "SELECT name, dbid FROM __databases";
        using (var r = cmd.ExecuteReader()) while (r.Read()) s_dbs[r.GetString(0)] = new KeyValuePair<string, int>(r.GetString(0), Convert.ToInt32(r.GetValue(1))); }
    }

    public static string FilePath(string db)
    {
      return Path.Combine(DataDir, (db.Equals("master", StringComparison.OrdinalIgnoreCase) ? "master" : Uri.EscapeDataString(db.ToLowerInvariant())) + ".sqlite");
    }

    public static bool Exists(string db) { lock (L) return db.Equals("master", StringComparison.OrdinalIgnoreCase) || s_dbs.ContainsKey(db); }
    public static string CanonicalName(string db) { lock (L) return s_dbs.TryGetValue(db, out var e) ? e.Key : "master"; }

    public static List<object[]> List()
    {
      lock (L)
      {
        var r = new List<object[]> { new object[] { "master", 1 }, new object[] { "tempdb", 2 }, new object[] { "model", 3 }, new object[] { "msdb", 4 } };
        r.AddRange(s_dbs.Values.OrderBy(x => x.Value).Select(x => new object[] { x.Key, x.Value }));
        return r;
      }
    }

    public static int Generation(string db) { lock (L) return s_conn.TryGetValue(db, out var g) ? g : 0; }
    public static void Changed(string db) { lock (L) s_schema[db] = (s_schema.TryGetValue(db, out var g) ? g : 0) + 1; }

    public static SqliteConnection Open(string db)
    {
      var c = new SqliteConnection("Data Source=" + FilePath(db) + ";Version=3;Default Timeout=30");
      c.Open();
      foreach (var s in SideTables.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) Session.Exec(c, s);
      return c;
    }

    public static Catalog Catalog(Session s)
    {
      int gen;
      lock (L)
      { gen = s_schema.TryGetValue(s.Db, out var g) ? g : 0;
        if (s_cats.TryGetValue(s.Db, out var e) && e.Key == gen) return e.Value; }
      var cat = SqlServerStandIn.Catalog.Load(s.Conn());
      lock (L) s_cats[s.Db] = new KeyValuePair<int, Catalog>(gen, cat);
      return cat;
    }

    public static void CreateDatabase(string name)
    {
      lock (L)
      {
        if (Exists(name)) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
        if (name.Length == 0 || name.Length > 128) throw new SqlError(102, "Incorrect syntax near 'DATABASE'.");
        foreach (var f in new[] { "", "-wal", "-shm" }) File.Delete(FilePath(name) + f);
        Open(name).Dispose();
        int id = s_dbs.Count == 0 ? 5 : s_dbs.Values.Max(x => x.Value) + 1;
        using (var cmd = s_master.CreateCommand())
        { cmd.CommandText = "INSERT INTO __databases(name, dbid, crdate) VALUES (@n, @i, @d)";
          cmd.Parameters.Add(new SqliteParameter("@n", name)); cmd.Parameters.Add(new SqliteParameter("@i", id)); cmd.Parameters.Add(new SqliteParameter("@d", Functions.FormatDate(DateTime.Now)));
          cmd.ExecuteNonQuery(); }
        s_dbs[name] = new KeyValuePair<string, int>(name, id);
        s_conn[name] = Generation(name) + 1; Changed(name);
      }
    }

    public static void DropDatabase(string name, Session self)
    {
      lock (L)
      {
        if (name.Equals("master", StringComparison.OrdinalIgnoreCase)) throw new SqlError(3708, "Cannot drop the database 'master' because it is a system database.");
        if (!s_dbs.ContainsKey(name)) throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
        lock (Sessions)
          if (Sessions.Any(x => name.Equals(x.Db, StringComparison.OrdinalIgnoreCase)))
            throw new SqlError(3702, "Cannot drop database \"" + name + "\" because it is currently in use.");
        self.CloseConn(name);
        using (var cmd = s_master.CreateCommand())
        { cmd.CommandText = "DELETE FROM __databases WHERE name = @n"; cmd.Parameters.Add(new SqliteParameter("@n", name)); cmd.ExecuteNonQuery(); }
        s_dbs.Remove(name);
        s_conn[name] = Generation(name) + 1; Changed(name);
        foreach (var f in new[] { "", "-wal", "-shm" }) try { File.Delete(FilePath(name) + f); } catch (IOException) { }
      }
    }
  }

  sealed class IndexInfo
  {
    public string Name, Sqlite; public int Id; public bool Unique, Primary, UniqueCnst;
    public List<KeyValuePair<string, bool>> Cols = new List<KeyValuePair<string, bool>>();
  }

  sealed class FkInfo { public string Name, Table, Ref; public int Id; public string[] Cols, RefCols; public int OnDelete, OnUpdate; }

  sealed class TableInfo
  {
    public string Name, Def; public int Id; public bool View;
    public List<Col> Cols = new List<Col>();
    public List<IndexInfo> Idx = new List<IndexInfo>();
    public Col Identity { get { return Cols.FirstOrDefault(c => c.Ident); } }
    public Col Find(string c) { return Cols.FirstOrDefault(x => x.Name.Equals(c, StringComparison.OrdinalIgnoreCase)); }
    public IndexInfo Key { get { return Idx.FirstOrDefault(i => i.Primary) ?? Idx.FirstOrDefault(i => i.Unique); } }
  }

  sealed class ObjInfo { public int Id; public string Name, Type, Table, Def; }

  /// <summary>The SQL Server view of one database: tables with their declared columns, indexes, keys, procedures, object ids.</summary>
  sealed class Catalog
  {
    public readonly Dictionary<string, TableInfo> Tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
    public readonly List<ObjInfo> Objs = new List<ObjInfo>();
    public readonly List<FkInfo> Fks = new List<FkInfo>();
    public Dictionary<string, long> Seq = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

    public TableInfo Find(string name) { return name != null && Tables.TryGetValue(name, out var t) ? t : null; }
    public ObjInfo Obj(string name, string type = null)
    {
      return Objs.FirstOrDefault(o => o.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && (type == null || o.Type == type));
    }
    public ObjInfo Obj(long id) { return Objs.FirstOrDefault(o => o.Id == id); }

    public static List<object[]> Query(SqliteConnection c, string sql)
    {
      var r = new List<object[]>();
      using (var cmd = c.CreateCommand())
      { cmd.CommandText = sql;
        using (var rd = cmd.ExecuteReader())
          while (rd.Read()) { var row = new object[rd.FieldCount]; rd.GetValues(row); r.Add(row); } }
      return r;
    }

    static int I(object v) { return v is DBNull || v == null ? 0 : Convert.ToInt32(v); }

    public static Catalog Load(SqliteConnection c)
    {
      var cat = new Catalog();
      foreach (var o in Query(c, "SELECT id, name, type, tbl, def FROM __objs ORDER BY id"))
        cat.Objs.Add(new ObjInfo { Id = I(o[0]), Name = (string)o[1], Type = (string)o[2], Table = o[3] as string, Def = o[4] as string });
      var master = Query(c, "SELECT type, name, tbl_name, sql FROM sqlite_master ORDER BY rowid");
      int next = cat.Objs.Count == 0 ? 1013578649 : cat.Objs.Max(o => o.Id) + 1;
      Func<string, string, string, ObjInfo> obj = (name, type, tbl) =>
      {
        var o = cat.Objs.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && x.Type == type && (tbl == null || tbl.Equals(x.Table, StringComparison.OrdinalIgnoreCase)));
        if (o == null)
        { o = new ObjInfo { Id = next, Name = name, Type = type, Table = tbl }; next += 16001; cat.Objs.Add(o);
          using (var cmd = c.CreateCommand())
          { cmd.CommandText = "INSERT INTO __objs(id, name, type, tbl) VALUES (@i, @n, @t, @b)";
            cmd.Parameters.Add(new SqliteParameter("@i", o.Id)); cmd.Parameters.Add(new SqliteParameter("@n", name));
            cmd.Parameters.Add(new SqliteParameter("@t", type)); cmd.Parameters.Add(new SqliteParameter("@b", (object)tbl ?? DBNull.Value));
            cmd.ExecuteNonQuery(); } }
        return o;
      };
      foreach (var m in master)
      {
        var type = (string)m[0]; var name = (string)m[1];
        if ((type != "table" && type != "view") || name.StartsWith("__") || name.StartsWith("sqlite_")) continue;
        var o = obj(name, type == "view" ? "V" : "U", null);
        cat.Tables[name] = new TableInfo { Name = name, Id = o.Id, View = type == "view", Def = o.Def };
      }
      foreach (var r in Query(c, "SELECT tbl, col, type, len, prec, scale, nullable, ident, seed, incr, def, dsql FROM __cols ORDER BY tbl, ord"))
      {
        var t = cat.Find((string)r[0]); if (t == null) continue;
        var col = Col.Of((string)r[2], I(r[3]), I(r[4]), I(r[5]));
        col.Name = (string)r[1]; col.Null = I(r[6]) != 0; col.Ident = I(r[7]) != 0; col.Seed = I(r[8]); col.Incr = I(r[9]); col.Default = r[10] as string; col.DefaultSql = r[11] as string;
        t.Cols.Add(col);
      }
      // a column's default is a constraint object of its own (DF__table__column, not kept)
      foreach (var t in cat.Tables.Values)
        foreach (var col in t.Cols.Where(x => x.Default != null)) { cat.Objs.Add(new ObjInfo { Id = next, Name = "DF__" + t.Name + "__" + col.Name, Type = "D", Table = t.Name, Def = col.Name }); next += 16001; }
      foreach (var t in cat.Tables.Values.Where(x => x.Cols.Count == 0))
        foreach (var r in Query(c, "PRAGMA table_info(" + Translator.Quote(t.Name) + ")"))
        {
          var decl = ((r[2] as string) ?? "").ToUpperInvariant();
          var col = Col.Of(decl.Contains("INT") ? "int" : decl.Contains("REAL") || decl.Contains("FLOA") || decl.Contains("DOUB") ? "float" : decl.Contains("BLOB") ? "varbinary" : "nvarchar", decl.Contains("BLOB") ? -1 : 4000);
          col.Name = (string)r[1]; col.Null = I(r[3]) == 0; t.Cols.Add(col);
        }
      foreach (var m in master)
      {
        if ((string)m[0] != "index" || m[3] is DBNull) continue;
        var t = cat.Find((string)m[2]); var sq = (string)m[1];
        if (t == null || !sq.StartsWith(t.Name + ".", StringComparison.OrdinalIgnoreCase)) continue;
        var ix = new IndexInfo { Name = sq.Substring(t.Name.Length + 1), Sqlite = sq, Unique = ((string)m[3]).StartsWith("CREATE UNIQUE", StringComparison.OrdinalIgnoreCase) };
        var k = cat.Objs.FirstOrDefault(o => (o.Type == "PK" || o.Type == "UQ") && o.Name.Equals(ix.Name, StringComparison.OrdinalIgnoreCase) && t.Name.Equals(o.Table, StringComparison.OrdinalIgnoreCase));
        ix.Primary = k?.Type == "PK"; ix.UniqueCnst = k?.Type == "UQ";
        foreach (var r in Query(c, "PRAGMA index_xinfo(" + Translator.Quote(sq) + ")"))
          if (I(r[5]) == 1) ix.Cols.Add(new KeyValuePair<string, bool>(t.Find((string)r[2])?.Name ?? (string)r[2], I(r[3]) != 0));
        t.Idx.Add(ix);
      }
      foreach (var t in cat.Tables.Values)
      { int id = 2; foreach (var ix in t.Idx) ix.Id = ix.Primary ? 1 : id++;
        t.Idx.Sort((a, b) => a.Id.CompareTo(b.Id)); }
      foreach (var r in Query(c, "SELECT name, tbl, cols, reftbl, refcols, ondel, onupd FROM __fks"))
      {
        var o = cat.Objs.FirstOrDefault(x => x.Type == "F" && x.Name.Equals((string)r[0], StringComparison.OrdinalIgnoreCase));
        cat.Fks.Add(new FkInfo { Name = (string)r[0], Id = o?.Id ?? 0, Table = (string)r[1], Cols = ((string)r[2]).Split(','), Ref = (string)r[3], RefCols = ((string)r[4]).Split(','), OnDelete = I(r[5]), OnUpdate = I(r[6]) });
      }
      return cat;
    }

    public void LoadSeq(SqliteConnection c)
    {
      Seq = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
      if (Query(c, "SELECT 1 FROM sqlite_master WHERE name = 'sqlite_sequence'").Count > 0)
        foreach (var r in Query(c, "SELECT name, seq FROM sqlite_sequence")) Seq[(string)r[0]] = Convert.ToInt64(r[1]);
    }

    /// <summary>A table named the way T-SQL functions take names: 'x', '[x]', 'dbo.x', 'db.dbo.[x]'.</summary>
    public TableInfo Named(string text)
    {
      var t = ObjNamed(text); return t == null ? null : Find(t);
    }

    public static string ObjNamed(string text)
    {
      if (text == null) return null;
      try { var toks = Lexer.Scan(text); int i = 0; return Translator.ObjectName(toks, ref i, out _); } catch (SqlError) { return text; }
    }

    public long? IdentCurrent(TableInfo t)
    {
      var id = t?.Identity; if (id == null) return null;
      return Seq.TryGetValue(t.Name, out var s) && s >= id.Seed ? s : id.Seed;
    }

    // ---- catalog views (materialized as temp tables when a statement reads them)

    static Col C(string name, string type, int len = 0) { var c = Col.Of(type, len); c.Name = name; return c; }
    static Col[] Sn(params string[] names) { return names.Select(n => C(n, "sysname")).ToArray(); }

    public static readonly Dictionary<string, Col[]> Views = new Dictionary<string, Col[]>(StringComparer.OrdinalIgnoreCase)
    {
      { "#is_tables", Sn("TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME").Concat(new[] { C("TABLE_TYPE", "varchar", 10) }).ToArray() },
      { "#is_columns", Sn("TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME").Concat(new[] { C("ORDINAL_POSITION", "int"), C("COLUMN_DEFAULT", "nvarchar", 4000),
          C("IS_NULLABLE", "varchar", 3), C("DATA_TYPE", "nvarchar", 128), C("CHARACTER_MAXIMUM_LENGTH", "int"), C("CHARACTER_OCTET_LENGTH", "int"), C("NUMERIC_PRECISION", "tinyint"),
          C("NUMERIC_PRECISION_RADIX", "smallint"), C("NUMERIC_SCALE", "int"), C("DATETIME_PRECISION", "smallint"), C("COLLATION_NAME", "sysname") }).ToArray() },
      { "#is_views", Sn("TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME").Concat(new[] { C("VIEW_DEFINITION", "nvarchar", 4000), C("CHECK_OPTION", "varchar", 7), C("IS_UPDATABLE", "varchar", 2) }).ToArray() },
      { "#sys_indexes", new[] { C("object_id", "int"), C("name", "sysname"), C("index_id", "int"), C("type", "tinyint"), C("type_desc", "nvarchar", 60), C("is_unique", "bit"),
          C("is_primary_key", "bit"), C("is_unique_constraint", "bit"), C("is_disabled", "bit") } },
      { "#sys_index_columns", new[] { C("object_id", "int"), C("index_id", "int"), C("index_column_id", "int"), C("column_id", "int"), C("key_ordinal", "tinyint"),
          C("is_descending_key", "bit"), C("is_included_column", "bit") } },
      { "#sys_foreign_keys", new[] { C("name", "sysname"), C("object_id", "int"), C("parent_object_id", "int"), C("referenced_object_id", "int"), C("type", "char", 2),
          C("delete_referential_action", "tinyint"), C("update_referential_action", "tinyint") } },
      { "#sys_foreign_key_columns", new[] { C("constraint_object_id", "int"), C("constraint_column_id", "int"), C("parent_object_id", "int"), C("parent_column_id", "int"),
          C("referenced_object_id", "int"), C("referenced_column_id", "int") } },
      { "#sys_databases", new[] { C("name", "sysname"), C("database_id", "int"), C("create_date", "datetime"), C("collation_name", "sysname"), C("state", "tinyint") } },
      { "#sysdatabases", new[] { C("name", "sysname"), C("dbid", "smallint"), C("crdate", "datetime"), C("filename", "nvarchar", 260) } },
      { "#sys_objects", new[] { C("name", "sysname"), C("object_id", "int"), C("type", "char", 2), C("type_desc", "nvarchar", 60), C("parent_object_id", "int"), C("schema_id", "int") } },
      { "#sys_tables", new[] { C("name", "sysname"), C("object_id", "int"), C("type", "char", 2), C("schema_id", "int") } },
      { "#sys_procedures", new[] { C("name", "sysname"), C("object_id", "int"), C("type", "char", 2), C("schema_id", "int") } },
      { "#sys_columns", new[] { C("object_id", "int"), C("name", "sysname"), C("column_id", "int"), C("is_nullable", "bit"), C("is_identity", "bit"), C("max_length", "smallint") } },
      { "#syscolumns", new[] { C("id", "int"), C("name", "sysname"), C("colid", "smallint"), C("cdefault", "int") } },
      { "#sysobjects", new[] { C("name", "sysname"), C("id", "int"), C("xtype", "char", 2), C("type", "char", 2), C("parent_obj", "int") } },
    };

    static object Prec(Col c)
    {
      switch (c.Type) { case "int": return 10; case "bigint": return 19; case "smallint": return 5; case "tinyint": return 3; case "float": return 53; case "real": return 24;
        case "money": return 19; case "smallmoney": return 10; case "decimal": return c.Prec; default: return DBNull.Value; }
    }

    static string TypeCode(string t) { return t.Length == 1 ? t + " " : t; }   // char(2): one-letter types padded
    static string TypeDesc(string t)
    {
      switch (t) { case "U": return "USER_TABLE"; case "V": return "VIEW"; case "P": return "SQL_STORED_PROCEDURE"; case "PK": return "PRIMARY_KEY_CONSTRAINT";
        case "UQ": return "UNIQUE_CONSTRAINT"; case "D": return "DEFAULT_CONSTRAINT"; default: return "FOREIGN_KEY_CONSTRAINT"; }
    }

    public IEnumerable<object[]> Rows(string view, string db)
    {
      Func<int, int, string, string> cd = (tid, ord, n) => n;
      switch (view)
      {
        case "#is_tables":
          return Tables.Values.Select(t => new object[] { db, "dbo", t.Name, t.View ? "VIEW" : "BASE TABLE" });
        case "#is_columns":
          return Tables.Values.SelectMany(t => t.Cols.Select((c, i) => new object[] { db, "dbo", t.Name, c.Name, i + 1, (object)c.Default ?? DBNull.Value, c.Null ? "YES" : "NO", c.Decl,
            c.IsText || c.Type == "varbinary" ? (object)c.Len : DBNull.Value, c.IsText || c.Type == "varbinary" ? (object)(c.Len < 0 ? -1 : c.Type == "nvarchar" ? c.Len * 2 : c.Len) : DBNull.Value,
            Prec(c), Prec(c) is DBNull ? DBNull.Value : (object)(c.Type == "float" || c.Type == "real" ? 2 : 10),
            c.Type == "decimal" ? c.Scale : c.Type.EndsWith("money") ? 4 : Prec(c) is DBNull || c.Type == "float" || c.Type == "real" ? (object)DBNull.Value : 0,
            c.IsDate ? (object)(c.Type == "date" ? 0 : 3) : DBNull.Value, c.IsText ? "SQL_Latin1_General_CP1_CI_AS" : (object)DBNull.Value }));
        case "#is_views":
          return Tables.Values.Where(t => t.View).Select(t => new object[] { db, "dbo", t.Name, (object)t.Def ?? DBNull.Value, "NONE", "NO" });
        case "#sys_indexes":
          return Tables.Values.Where(t => !t.View).SelectMany(t => t.Idx.Select(x => new object[] { t.Id, x.Name, x.Id, x.Primary ? 1 : 2, x.Primary ? "CLUSTERED" : "NONCLUSTERED",
            x.Unique, x.Primary, x.UniqueCnst, false }));
        case "#sys_index_columns":
          return Tables.Values.Where(t => !t.View).SelectMany(t => t.Idx.SelectMany(x => x.Cols.Select((c, i) => new object[] { t.Id, x.Id, i + 1,
            t.Cols.FindIndex(k => k.Name.Equals(c.Key, StringComparison.OrdinalIgnoreCase)) + 1, i + 1, c.Value, false })));
        case "#sys_foreign_keys":
          return Fks.Select(f => new object[] { f.Name, f.Id, Find(f.Table)?.Id ?? 0, Find(f.Ref)?.Id ?? 0, "F ", f.OnDelete, f.OnUpdate });
        case "#sys_foreign_key_columns":
          return Fks.SelectMany(f => f.Cols.Select((c, i) => new object[] { f.Id, i + 1, Find(f.Table)?.Id ?? 0, (Find(f.Table)?.Cols.FindIndex(k => k.Name.Equals(c, StringComparison.OrdinalIgnoreCase)) ?? -1) + 1,
            Find(f.Ref)?.Id ?? 0, (Find(f.Ref)?.Cols.FindIndex(k => k.Name.Equals(f.RefCols.ElementAtOrDefault(i) ?? "", StringComparison.OrdinalIgnoreCase)) ?? -1) + 1 }));
        case "#sys_databases":
          return Engine.List().Select(d => new object[] { d[0], d[1], new DateTime(2012, 2, 10), "SQL_Latin1_General_CP1_CI_AS", 0 });
        case "#sysdatabases":
          return Engine.List().Select(d => new object[] { d[0], d[1], new DateTime(2012, 2, 10), Engine.FilePath((string)d[0]) });
        case "#sys_objects": case "#sysobjects":
          var objs = Objs.Where(o => o.Type != "V" && o.Type != "U" || Find(o.Name) != null).Select(o => new { o, parent = o.Table == null ? 0 : Find(o.Table)?.Id ?? 0 });
          return view == "#sysobjects" ? objs.Select(x => new object[] { x.o.Name, x.o.Id, TypeCode(x.o.Type), TypeCode(x.o.Type), x.parent })
            : objs.Select(x => new object[] { x.o.Name, x.o.Id, TypeCode(x.o.Type), TypeDesc(x.o.Type), x.parent, 1 });
        case "#sys_tables":
          return Tables.Values.Where(t => !t.View).Select(t => new object[] { t.Name, t.Id, "U ", 1 });
        case "#sys_procedures":
          return Objs.Where(o => o.Type == "P").Select(o => new object[] { o.Name, o.Id, "P ", 1 });
        case "#sys_columns":
          return Tables.Values.SelectMany(t => t.Cols.Select((c, i) => new object[] { t.Id, c.Name, i + 1, c.Null, c.Ident, c.Len < 0 ? -1 : c.Type == "nvarchar" ? c.Len * 2 : c.Len }));
        case "#syscolumns":
          return Tables.Values.SelectMany(t => t.Cols.Select((c, i) => new object[] { t.Id, c.Name, i + 1,
            Objs.FirstOrDefault(o => o.Type == "D" && t.Name.Equals(o.Table, StringComparison.OrdinalIgnoreCase) && c.Name.Equals(o.Def, StringComparison.OrdinalIgnoreCase))?.Id ?? 0 }));
      }
      return new object[0][];
    }
  }

  /// <summary>T-SQL functions, LIKE and the collations, registered with SQLite.</summary>
  static class Functions
  {
    static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.FFF",
      "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd H:mm:ss", "yyyy-MM-dd H:mm", "HH:mm:ss.FFFFFFF", "HH:mm:ss", "HH:mm", "H:mm:ss", "H:mm" };

    public static DateTime? ParseDate(string s)
    {
      if (s == null) return null;
      s = s.Trim();
      if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out var d))
        return d.Year == 1 && d.Month == 1 && d.Day == 1 && !s.Contains("-") && s.Length <= 16 && s.Contains(":") ? new DateTime(1900, 1, 1) + d.TimeOfDay : d;
      if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
      return null;
    }

    public static DateTime Round300(DateTime t)
    {
      long ms300 = (long)Math.Round(t.TimeOfDay.Ticks / 10000m * 0.3m);
      return t.Date.AddTicks((long)Math.Round(ms300 * 10000m / 0.3m / 10000m) * 10000);
    }

    public static string FormatDate(DateTime t)
    {
      t = Round300(t);
      return t.ToString(t.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    static readonly Dictionary<string, Regex> s_like = new Dictionary<string, Regex>();

    /// <summary>T-SQL LIKE: % _ [set] [^set] [a-z], case-insensitive.</summary>
    public static bool Like(string value, string pattern, string escape = null)
    {
      var key = pattern + "\0" + escape; Regex re;
      lock (s_like)
        if (!s_like.TryGetValue(key, out re))
        {
          var sb = new StringBuilder("^"); char? esc = string.IsNullOrEmpty(escape) ? (char?)null : escape[0];
          for (int i = 0; i < pattern.Length; i++)
          {
            char c = pattern[i];
            if (esc == c && i + 1 < pattern.Length) sb.Append(Regex.Escape(pattern[++i].ToString()));
            else if (c == '%') sb.Append(".*");
            else if (c == '_') sb.Append('.');
            else if (c == '[' && pattern.IndexOf(']', i + 2 <= pattern.Length ? Math.Min(i + 2, pattern.Length) : pattern.Length) is int j && j > i)
            {
              var set = pattern.Substring(i + 1, j - i - 1); bool neg = set.StartsWith("^") && set.Length > 1;
              if (neg) set = set.Substring(1);
              sb.Append(neg ? "[^" : "[");
              foreach (var ch in set) sb.Append(ch == '-' ? "-" : (ch == '\\' || ch == ']' || ch == '[' || ch == '^') ? "\\" + ch : ch.ToString());
              sb.Append(']'); i = j;
            }
            else sb.Append(Regex.Escape(c.ToString()));
          }
          sb.Append('$');
          s_like[key] = re = new Regex(sb.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }
      return re.IsMatch(value);
    }

    public static int CompareText(string a, string b)
    {
      return CultureInfo.InvariantCulture.CompareInfo.Compare(a.TrimEnd(' '), b.TrimEnd(' '), CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth);
    }

    public static void Register()
    {
      foreach (var t in typeof(Functions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
        if (t.IsSubclassOf(typeof(SqliteFunction))) SqliteFunction.RegisterFunction(t);
    }

    static Session S { get { return Session.Current; } }
    static Catalog Cat { get { return Session.Current.Cat; } }
    static bool Nul(object o) { return o == null || o is DBNull; }
    static string Str(object o) { return Nul(o) ? null : o is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(o, CultureInfo.InvariantCulture); }
    static long Lng(object o) { return Convert.ToInt64(o is string s ? decimal.Parse(s, CultureInfo.InvariantCulture) : o, CultureInfo.InvariantCulture); }
    static object Db(object o) { return o ?? DBNull.Value; }
    static object B(bool b) { return b ? 1L : 0L; }

    /// <summary>One T-SQL function by name.</summary>
    static object Call(string name, object[] a)
    {
      switch (name)
      {
        case "like": return Nul(a[0]) || Nul(a[1]) ? DBNull.Value : B(Like(Str(a[1]), Str(a[0]), a.Length > 2 ? Str(a[2]) : null));
        case "upper": return Nul(a[0]) ? DBNull.Value : (object)Str(a[0]).ToUpperInvariant();
        case "lower": return Nul(a[0]) ? DBNull.Value : (object)Str(a[0]).ToLowerInvariant();
        case "len": return Nul(a[0]) ? DBNull.Value : (object)(long)Str(a[0]).TrimEnd(' ').Length;
        case "datalength": return Nul(a[0]) ? DBNull.Value : (object)(long)(a[0] is byte[] b ? b.Length : a[0] is string s0 ? s0.Length * 2 : 8);
        case "charindex":
          { if (Nul(a[0]) || Nul(a[1])) return DBNull.Value;
            int start = a.Length > 2 && !Nul(a[2]) ? Math.Max(1, (int)Lng(a[2])) : 1; var h = Str(a[1]);
            return start > h.Length ? 0L : (long)(CultureInfo.InvariantCulture.CompareInfo.IndexOf(h, Str(a[0]), start - 1, CompareOptions.IgnoreCase) + 1); }
        case "left": case "right":
          { if (Nul(a[0]) || Nul(a[1])) return DBNull.Value; var s = Str(a[0]); int n = (int)Math.Min(Math.Max(0, Lng(a[1])), s.Length);
            return name == "left" ? s.Substring(0, n) : s.Substring(s.Length - n); }
        case "substring":
          { if (Nul(a[0])) return DBNull.Value; var s = Str(a[0]); long st = Lng(a[1]) - 1, n = Lng(a[2]);
            if (st < 0) { n += st; st = 0; } if (st >= s.Length || n <= 0) return ""; return s.Substring((int)st, (int)Math.Min(n, s.Length - st)); }
        case "isnull": return Nul(a[0]) ? a[1] : a[0];
        case "getdate": return FormatDate(DateTime.Now);
        case "getutcdate": return FormatDate(DateTime.UtcNow);
        case "newid": return Guid.NewGuid().ToString("D").ToUpperInvariant();
        case "scope_identity": return S.LastIdentity ?? DBNull.Value;
        case "ident_current": return Db(Cat.IdentCurrent(Cat.Named(Str(a[0]))));
        case "ident_seed": return Db(Cat.Named(Str(a[0]))?.Identity?.Seed);
        case "ident_incr": return Db(Cat.Named(Str(a[0]))?.Identity?.Incr);
        case "object_id":
          { var n = Catalog.ObjNamed(Str(a[0])); if (n == null || n.StartsWith("#")) return DBNull.Value;
            var sv = Translator.SysViews.Keys.ToList().FindIndex(k => k.Equals(n, StringComparison.OrdinalIgnoreCase) || k.EndsWith("." + n, StringComparison.OrdinalIgnoreCase));
            if (sv >= 0) return (long)(-101 - sv);
            var t = a.Length > 1 ? Str(a[1])?.Trim().ToUpperInvariant() : null;
            var o = Cat.Obj(n, t == "U" || t == "V" || t == "P" || t == "PK" || t == "UQ" || t == "F" ? t : null);
            return o == null || (o.Type == "U" || o.Type == "V") && Cat.Find(o.Name) == null ? DBNull.Value : (object)(long)o.Id; }
        case "object_name": { var o = Nul(a[0]) ? null : Cat.Obj(Lng(a[0])); return o == null ? DBNull.Value : (object)o.Name; }
        case "col_name":
          { var o = Nul(a[0]) ? null : Cat.Obj(Lng(a[0])); var t = o == null ? null : Cat.Find(o.Name); int i = Nul(a[1]) ? 0 : (int)Lng(a[1]);
            return t == null || i < 1 || i > t.Cols.Count ? DBNull.Value : (object)t.Cols[i - 1].Name; }
        case "columnproperty":
          { var o = Nul(a[0]) ? null : Cat.Obj(Lng(a[0])); var c = o == null ? null : Cat.Find(o.Name)?.Find(Str(a[1]));
            if (c == null) return DBNull.Value;
            switch ((Str(a[2]) ?? "").ToLowerInvariant())
            { case "isidentity": return B(c.Ident); case "allowsnull": return B(c.Null); case "precision": return (long)(c.IsText ? c.Len : c.Prec > 0 ? c.Prec : 10);
              case "scale": return (long)c.Scale; case "iscomputed": return 0L; case "columnid": return (long)(Cat.Find(o.Name).Cols.IndexOf(c) + 1); default: return DBNull.Value; } }
        case "objectproperty":
          { var o = Nul(a[0]) ? null : Cat.Obj(Lng(a[0])); if (o == null) return DBNull.Value; var t = Cat.Find(o.Name);
            switch ((Str(a[1]) ?? "").ToLowerInvariant())
            { case "isusertable": case "istable": return B(o.Type == "U"); case "isview": return B(o.Type == "V"); case "isprocedure": return B(o.Type == "P");
              case "isprimarykey": return B(o.Type == "PK"); case "isuniquecnst": return B(o.Type == "UQ"); case "isforeignkey": return B(o.Type == "F");
              case "tablehasidentity": return B(t?.Identity != null); case "tablehasprimarykey": return B(t?.Idx.Any(x => x.Primary) == true);
              case "cnstisdeletecascade": return B(Cat.Fks.Any(f => f.Id == o.Id && f.OnDelete == 1)); case "cnstisupdatecascade": return B(Cat.Fks.Any(f => f.Id == o.Id && f.OnUpdate == 1));
              default: return DBNull.Value; } }
        case "serverproperty":
          switch ((Str(a[0]) ?? "").ToLowerInvariant())
          { case "productversion": return "11.0.2100.60"; case "productlevel": return "RTM"; case "edition": return "Express Edition (64-bit)";
            case "engineedition": return 4L; case "machinename": case "servername": return Environment.MachineName; case "collation": return "SQL_Latin1_General_CP1_CI_AS";
            case "isintegratedsecurityonly": return 0L; default: return DBNull.Value; }
        case "db_name":
          { if (a.Length == 0 || Nul(a[0])) return S.Db; var id = Lng(a[0]); var d = Engine.List().FirstOrDefault(x => Convert.ToInt64(x[1]) == id); return d == null ? DBNull.Value : d[0]; }
        case "db_id":
          { var n = a.Length == 0 || Nul(a[0]) ? S.Db : Str(a[0]); var d = Engine.List().FirstOrDefault(x => ((string)x[0]).Equals(n, StringComparison.OrdinalIgnoreCase)); return d == null ? DBNull.Value : (object)Convert.ToInt64(d[1]); }
        case "suser_sname": case "user_name": case "suser_name": return name == "user_name" ? "dbo" : S.LoginName;
      }
      throw new SqlError(195, "'" + name + "' is not a recognized built-in function name.");
    }

    abstract class F : SqliteFunction
    {
      string m_name;
      public override object Invoke(object[] args)
      {
        return Call(m_name ?? (m_name = ((SqliteFunctionAttribute)GetType().GetCustomAttributes(typeof(SqliteFunctionAttribute), false)[0]).Name), args);
      }
    }

    [SqliteFunction(Name = "like", Arguments = -1, FuncType = FunctionType.Scalar)] sealed class FLike : F { }
    [SqliteFunction(Name = "upper", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FUpper : F { }
    [SqliteFunction(Name = "lower", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FLower : F { }
    [SqliteFunction(Name = "len", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FLen : F { }
    [SqliteFunction(Name = "datalength", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FDataLength : F { }
    [SqliteFunction(Name = "charindex", Arguments = -1, FuncType = FunctionType.Scalar)] sealed class FCharIndex : F { }
    [SqliteFunction(Name = "left", Arguments = 2, FuncType = FunctionType.Scalar)] sealed class FLeft : F { }
    [SqliteFunction(Name = "right", Arguments = 2, FuncType = FunctionType.Scalar)] sealed class FRight : F { }
    [SqliteFunction(Name = "substring", Arguments = 3, FuncType = FunctionType.Scalar)] sealed class FSubstring : F { }
    [SqliteFunction(Name = "isnull", Arguments = 2, FuncType = FunctionType.Scalar)] sealed class FIsNull : F { }
    [SqliteFunction(Name = "getdate", Arguments = 0, FuncType = FunctionType.Scalar)] sealed class FGetDate : F { }
    [SqliteFunction(Name = "getutcdate", Arguments = 0, FuncType = FunctionType.Scalar)] sealed class FGetUtcDate : F { }
    [SqliteFunction(Name = "newid", Arguments = 0, FuncType = FunctionType.Scalar)] sealed class FNewId : F { }
    [SqliteFunction(Name = "scope_identity", Arguments = 0, FuncType = FunctionType.Scalar)] sealed class FScopeIdentity : F { }
    [SqliteFunction(Name = "ident_current", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FIdentCurrent : F { }
    [SqliteFunction(Name = "ident_seed", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FIdentSeed : F { }
    [SqliteFunction(Name = "ident_incr", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FIdentIncr : F { }
    [SqliteFunction(Name = "object_id", Arguments = -1, FuncType = FunctionType.Scalar)] sealed class FObjectId : F { }
    [SqliteFunction(Name = "object_name", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FObjectName : F { }
    [SqliteFunction(Name = "col_name", Arguments = 2, FuncType = FunctionType.Scalar)] sealed class FColName : F { }
    [SqliteFunction(Name = "columnproperty", Arguments = 3, FuncType = FunctionType.Scalar)] sealed class FColumnProperty : F { }
    [SqliteFunction(Name = "objectproperty", Arguments = 2, FuncType = FunctionType.Scalar)] sealed class FObjectProperty : F { }
    [SqliteFunction(Name = "serverproperty", Arguments = 1, FuncType = FunctionType.Scalar)] sealed class FServerProperty : F { }
    [SqliteFunction(Name = "db_name", Arguments = -1, FuncType = FunctionType.Scalar)] sealed class FDbName : F { }
    [SqliteFunction(Name = "db_id", Arguments = -1, FuncType = FunctionType.Scalar)] sealed class FDbId : F { }
    [SqliteFunction(Name = "suser_sname", Arguments = 0, FuncType = FunctionType.Scalar)] sealed class FSuserSname : F { }
    [SqliteFunction(Name = "user_name", Arguments = 0, FuncType = FunctionType.Scalar)] sealed class FUserName : F { }

    /// <summary>Text compares as SQL_Latin1_General_CP1_CI_AS: case-insensitive, trailing spaces ignored.</summary>
    [SqliteFunction(Name = "NOCASE", FuncType = FunctionType.Collation)]
    sealed class NoCase : SqliteFunction { public override int Compare(string a, string b) { return CompareText(a, b); } }

    /// <summary>datetime values stored as text compare as dates, at datetime's 1/300 s precision.</summary>
    [SqliteFunction(Name = "DT", FuncType = FunctionType.Collation)]
    sealed class Dt : SqliteFunction
    {
      public override int Compare(string a, string b)
      {
        var x = ParseDate(a); var y = ParseDate(b);
        return x != null && y != null ? Round300(x.Value).CompareTo(Round300(y.Value)) : string.CompareOrdinal(a, b);
      }
    }
  }
}
