// Stands in for SQL Server (none can be had here): T-SQL statements carried out on SQLite, results sent as SQL Server sends them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
  sealed partial class Session
  {
    public Catalog Cat;
    string m_text = "";
    static bool Eq(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
    static string Q(string n) { return Translator.Quote(n); }

    public void Batch(string sql, Scope sc, string proc, int top)
    {
      var prev = Sc; var prevText = m_text; Sc = sc; m_text = sql;
      var opts = new object[] { NoCount, FmtOnly, Browse, IdentityInsert }; // SET options end with their procedure (or sp_executesql) scope
      try
      {
        var tree = Splitter.Tree(Splitter.Split(Lexer.Scan(sql)));
        try { foreach (var n in tree.Items) Run(n); }
        catch (ReturnSignal) { if (sc.InProc) throw; }
      }
      finally
      { Sc = prev; m_text = prevText;
        if (sc.InProc) { NoCount = (bool)opts[0]; FmtOnly = (bool)opts[1]; Browse = (bool)opts[2]; IdentityInsert = (string)opts[3]; } }
      if (top == 1) w.Done(0xFD, 0, 0, 0);
    }

    void Run(Node n)
    {
      switch (n)
      {
        case Block b: foreach (var x in b.Items) Run(x); break;
        case IfNode f: if (Cond(f.Cond)) Run(f.Then); else if (f.Else != null) Run(f.Else); break;
        case WhileNode wn: for (int g = 0; Cond(wn.Cond); g++) { if (g > 1000000) throw new SqlError(50000, "WHILE loop limit reached."); Run(wn.Body); } break;
        case Stmt s: Statement(s.T); break;
      }
    }

    void Done(int cmd, long count, bool withCount)
    {
      if (withCount) RowCount = (int)count;
      w.Done(Sc.InProc ? 0xFF : 0xFD, TdsWriter.DoneMore | (withCount && !NoCount ? TdsWriter.DoneCount : 0), cmd, withCount ? count : 0);
    }

    void Statement(List<Tok> t)
    {
      Cat = Engine.Catalog(this);
      try
      {
        switch (t[0].U ?? "")
        {
          case "SELECT": Select(t); break;
          case "INSERT": case "UPDATE": case "DELETE": Dml(t); break;
          case "SET": Set(t); break;
          case "DECLARE": Declare(t); break;
          case "EXEC": case "EXECUTE": ExecStmt(t); break;
          case "CREATE": Create(t); break;
          case "DROP": Drop(t); break;
          case "ALTER": Alter(t); break;
          case "USE": Use(t.Count > 1 ? t[1].Name : ""); break;
          case "BEGIN": BeginTran(); Done(0, 0, false); break;
          case "COMMIT": EndTran(true); Done(0, 0, false); break;
          case "ROLLBACK": EndTran(false); Done(0, 0, false); break;
          case "SAVE": case "GRANT": case "DENY": case "CHECKPOINT": break;
          case "DBCC":
            { if (!t[1].Is("CHECKIDENT")) break;
              int i = 3; var ti = Table(Catalog.ObjNamed(t[i].Kind == K.Str ? t[i].Val : t[i].Name)); i++;
              if (ti.Identity == null) throw new SqlError(7997, "'" + ti.Name + "' does not contain an identity column.");
              if (i + 3 < t.Count && t[i + 1].Is("RESEED"))
              { var v = Convert.ToInt64(Eval(t, i + 3, Translator.Close(t, 2)));
                Exec(Conn(), "DELETE FROM sqlite_sequence WHERE name = " + Translator.Lit(ti.Name) + "; INSERT INTO sqlite_sequence(name, seq) VALUES (" + Translator.Lit(ti.Name) + ", " + v + ")"); }
              break; }
          case "PRINT": w.Message(false, 0, Convert.ToString(Eval(t, 1, t.Count), CultureInfo.InvariantCulture), 0); break;
          case "RAISERROR":
            { int c = Translator.Close(t, 1); int a = Translator.TopComma(t, 2, c); var msg = Convert.ToString(Eval(t, 2, a < 0 ? c : a), CultureInfo.InvariantCulture);
              int b = a < 0 ? -1 : Translator.TopComma(t, a + 1, c); int sev = a < 0 ? 16 : Convert.ToInt32(Eval(t, a + 1, b < 0 ? c : b));
              if (sev <= 10) { w.Message(false, 50000, msg, (byte)sev); break; }
              throw new SqlError(50000, msg, (byte)Math.Min(sev, 18)); }
          case "RETURN": if (t.Count > 1) Sc.Return = Convert.ToInt32(Eval(t, 1, t.Count)); throw new ReturnSignal();
          case "TRUNCATE":
            { int i = 2; var ti = Table(Translator.ObjectName(t, ref i, out _));
              Exec(Conn(), "DELETE FROM " + Q(ti.Name));
              if (ti.Identity != null) Exec(Conn(), "DELETE FROM sqlite_sequence WHERE name = " + Translator.Lit(ti.Name));
              Done(0, 0, false); break; }
          default: throw new SqlError(102, "Incorrect syntax near '" + t[0].Text + "'.");
        }
      }
      catch (SqliteException e) { throw Map(e); }
    }

    SqlError Map(SqliteException e)
    {
      var m = e.Message; Func<string, string> after = p => m.Substring(m.IndexOf(p) + p.Length).Trim();
      if (m.Contains("no such table: ")) return new SqlError(208, "Invalid object name '" + after("no such table: ") + "'.");
      if (m.Contains("no such column: ")) return new SqlError(207, "Invalid column name '" + after("no such column: ").Split('.').Last() + "'.");
      if (m.Contains("no such function: ")) return new SqlError(195, "'" + after("no such function: ") + "' is not a recognized built-in function name.");
      if (m.Contains("UNIQUE constraint failed: "))
      {
        var cols = after("UNIQUE constraint failed: ").Split(',').Select(x => x.Trim()).ToList();
        var tn = cols[0].Split('.')[0]; var ti = Cat?.Find(tn);
        var cn = cols.Select(x => x.Substring(x.IndexOf('.') + 1)).ToList();
        var ix = ti?.Idx.FirstOrDefault(x => x.Cols.Select(k => k.Key).SequenceEqual(cn, StringComparer.OrdinalIgnoreCase));
        if (ix != null && !ix.Primary && !ix.UniqueCnst) return new SqlError(2601, "Cannot insert duplicate key row in object 'dbo." + tn + "' with unique index '" + ix.Name + "'.", 14);
        return new SqlError(2627, "Violation of " + (ix != null && !ix.Primary ? "UNIQUE KEY" : "PRIMARY KEY") + " constraint '" + (ix?.Name ?? tn) + "'. Cannot insert duplicate key in object 'dbo." + tn + "'.", 14);
      }
      if (m.Contains("NOT NULL constraint failed: "))
      { var tc = after("NOT NULL constraint failed: ").Split('.');
        return new SqlError(515, "Cannot insert the value NULL into column '" + tc.Last() + "', table '" + Db + ".dbo." + tc[0] + "'; column does not allow nulls. INSERT fails."); }
      if (m.Contains("syntax error") || m.Contains("incomplete input")) return new SqlError(102, "Incorrect syntax: " + m.Replace("SQLite error", "").Trim());
      if (m.Contains("already exists")) return new SqlError(2714, "There is already an object with that name in the database: " + m.Replace("SQLite error", "").Trim());
      if (m.Contains("locked") || m.Contains("busy")) return new SqlError(1222, "Lock request time out period exceeded.");
      return new SqlError(50000, m.Replace("SQLite error", "").Trim());
    }

    TableInfo Table(string name)
    {
      return Cat.Find(name) ?? throw new SqlError(208, "Invalid object name '" + name + "'.");
    }

    // ---- running rewritten SQL

    void Materialize(IEnumerable<string> views)
    {
      foreach (var v in views)
      {
        var cols = Catalog.Views[v];
        Exec(Conn(), "DROP TABLE IF EXISTS temp." + Q(v) + "; CREATE TEMP TABLE " + Q(v) + " (" + string.Join(", ", cols.Select(c => Q(c.Name) + " " + c.Affinity)) + ")");
        using (var cmd = Conn().CreateCommand())
        {
          cmd.CommandText = "INSERT INTO temp." + Q(v) + " VALUES (" + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")";
          foreach (var row in Cat.Rows(v, Db))
          { cmd.Parameters.Clear();
            for (int i = 0; i < cols.Length; i++) cmd.Parameters.Add(new SqliteParameter("@p" + i, Col.ToSqlite(row[i])));
            cmd.ExecuteNonQuery(); }
        }
      }
    }

    SqliteCommand Command(Rewrite rw)
    {
      Cat = Engine.Catalog(this);
      Materialize(rw.Virtuals);
      var text = rw.ToString();
      if (text.IndexOf("ident_current", StringComparison.OrdinalIgnoreCase) >= 0) Cat.LoadSeq(Conn());
      var c = Conn().CreateCommand(); c.CommandText = text;
      foreach (var v in rw.Vars)
      {
        if (!Sc.Vars.TryGetValue(v, out var x)) throw new SqlError(137, "Must declare the scalar variable \"" + v + "\".");
        c.Parameters.Add(new SqliteParameter(v, Col.ToSqlite(x.Value)));
      }
      return c;
    }

    object Eval(List<Tok> t, int a, int b)
    {
      var rw = new Rewrite(); rw.Sb.Append("SELECT");
      Translator.Run(t, this, a, b, rw);
      using (var c = Command(rw)) return c.ExecuteScalar() ?? DBNull.Value;
    }

    bool Cond(List<Tok> t)
    {
      var rw = new Rewrite(); rw.Sb.Append("SELECT CASE WHEN");
      Translator.Run(t, this, 0, t.Count, rw); rw.Sb.Append(" THEN 1 ELSE 0 END");
      try { using (var c = Command(rw)) return Convert.ToInt64(c.ExecuteScalar()) == 1; }
      catch (SqliteException e) { throw Map(e); }
    }

    // ---- SELECT

    sealed class Item { public int A, B, E; public bool Alias, ColumnRef; }

    static readonly HashSet<string> ListEnd = new HashSet<string> { "FROM", "WHERE", "GROUP", "ORDER", "UNION", "INTO", "HAVING", "EXCEPT", "INTERSECT", "OPTION", "FOR" };

    static List<Item> Items(List<Tok> t)
    {
      int i = 1;
      if (i < t.Count && (t[i].Is("ALL") || t[i].Is("DISTINCT"))) i++;
      if (i < t.Count && t[i].Is("TOP"))
      { i++; i = t[i].Is("(") ? Translator.Close(t, i) + 1 : i + 1;
        if (i < t.Count && t[i].Is("PERCENT")) i++;
        if (i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Is("TIES")) i += 2; }
      var r = new List<Item>(); int a = i, d = 0;
      for (; i <= t.Count; i++)
      {
        bool end = i == t.Count || (d == 0 && t[i].Kind == K.Word && ListEnd.Contains(t[i].U));
        if (end || (d == 0 && t[i].Is(",")))
        {
          var it = new Item { A = a, B = i, E = i };
          int n = i - a;
          if (n >= 3 && t[i - 2].Is("AS")) { it.Alias = true; it.E = i - 2; }
          else if (n >= 2 && t[i - 1].IsName && !t[i - 1].Is("END") && !t[i - 2].Is(".") && (t[i - 2].Kind != K.Op || t[i - 2].Is(")"))) { it.Alias = true; it.E = i - 1; }
          it.ColumnRef = Enumerable.Range(it.A, it.E - it.A).All(k => t[k].IsName || t[k].Is(".") || t[k].Is("*"));
          r.Add(it); a = i + 1;
          if (end) break;
        }
        else if (t[i].Is("(")) d++;
        else if (t[i].Is(")")) d--;
      }
      return r;
    }

    void Select(List<Tok> t)
    {
      if (t.Count > 2 && t[t.Count - 2].Is("FOR") && t[t.Count - 1].Is("BROWSE"))
      { var b = Browse; Browse = true; try { Select(t.GetRange(0, t.Count - 2)); } finally { Browse = b; } return; }
      var items = Items(t);
      if (items.Count > 0 && t[items[0].A].Kind == K.Var && items[0].E - items[0].A > 2 && t[items[0].A + 1].Is("=")) { AssignSelect(t, items); return; }
      var rw = Translator.Run(t, this);
      using (var cmd = Command(rw))
      using (var rd = cmd.ExecuteReader(FmtOnly ? CommandBehavior.SchemaOnly : CommandBehavior.Default))
      {
        var schema = rd.GetSchemaTable();
        var rows = new List<object[]>();
        if (!FmtOnly) while (rd.Read()) { var row = new object[rd.FieldCount]; for (int i = 0; i < row.Length; i++) row[i] = rd.GetValue(i); rows.Add(row); }
        var cols = new List<Col>();
        for (int i = 0; i < rd.FieldCount; i++) cols.Add(Describe(rd, schema.Rows[i], t, items.Count == rd.FieldCount ? items[i] : null, rows, i));
        Result(cols, rows);
      }
    }

    Col Describe(SqliteDataReader rd, DataRow sr, List<Tok> t, Item it, List<object[]> rows, int i)
    {
      var bt = sr["BaseTableName"] as string; var bc = sr["BaseColumnName"] as string; var name = rd.GetName(i);
      Col c = null;
      if (!string.IsNullOrEmpty(bt) && !string.IsNullOrEmpty(bc))
      {
        if (Catalog.Views.TryGetValue(bt, out var vc)) { c = vc.FirstOrDefault(x => Eq(x.Name, bc))?.Clone(); if (c != null) c.Expr = true; }
        else
        { var ti = Cat.Find(bt); var tc = ti?.Find(bc);
          if (tc != null)
          { c = tc.Clone(); c.Table = ti.Name; c.Base = tc.Name;
            c.Key = ti.Key?.Cols.Any(k => Eq(k.Key, tc.Name)) == true; } }
      }
      if (c == null)
      {
        c = (it == null ? null : ItemType(t, it)) ?? ValueType(rows, i);
        c = c.Clone(); c.Expr = true; c.Null = true;
        if (it != null && !it.Alias && !it.ColumnRef) name = "";
      }
      c.Name = name;
      return c;
    }

    Col ItemType(List<Tok> t, Item it)
    {
      int a = it.A, b = it.E; if (a >= b) return null;
      var f = t[a];
      if (b - a == 1)
      {
        if (f.Kind == K.Var)
          switch (f.Text.ToUpperInvariant())
          { case "@@IDENTITY": return Col.Of("numeric", 0, 38, 0);
            case "@@VERSION": return Col.Of("nvarchar", 300);
            case "@@SERVERNAME": case "@@SERVICENAME": case "@@LANGUAGE": return Col.Of("nvarchar", 128);
            default: return f.Text.StartsWith("@@") ? Col.Of("int") : VarType(f.Text); }
        if (f.Kind == K.Str) return Col.Of(f.Text.StartsWith("N", StringComparison.OrdinalIgnoreCase) ? "nvarchar" : "varchar", Math.Max(1, f.Val.Length));
        if (f.Kind == K.Num)
        { if (int.TryParse(f.Text, out _)) return Col.Of("int");
          var digits = f.Text.Replace(".", "").TrimStart('0').Length; int sc = f.Text.Contains(".") ? f.Text.Length - f.Text.IndexOf('.') - 1 : 0;
          return f.Text.Contains("E") || f.Text.Contains("e") ? Col.Of("float") : Col.Of("numeric", 0, Math.Max(digits, Math.Max(sc, 1)), sc); }
        if (f.Is("NULL")) return Col.Of("int");
        if (f.Is("CURRENT_TIMESTAMP")) return Col.Of("datetime");
      }
      var u = f.U;
      if (u != null && b > a + 2 && t[a + 1].Is("(") && Translator.Close(t, a + 1) == b - 1)
      {
        switch (u)
        {
          case "CAST": case "TRY_CAST":
            { int d = 0; for (int k = a + 2; k < b - 1; k++) { if (t[k].Is("(")) d++; else if (t[k].Is(")")) d--; else if (d == 0 && t[k].Is("AS")) { int p = k + 1; return ParseType(t, ref p); } } break; }
          case "CONVERT": case "TRY_CONVERT": { int p = a + 2; return ParseType(t, ref p); }
          case "COUNT": return Col.Of("int");
          case "COUNT_BIG": return Col.Of("bigint");
          case "SCOPE_IDENTITY": case "IDENT_CURRENT": case "IDENT_SEED": case "IDENT_INCR": return Col.Of("numeric", 0, 38, 0);
          case "GETDATE": case "SYSDATETIME": case "GETUTCDATE": return Col.Of("datetime");
          case "LEN": case "CHARINDEX": case "OBJECT_ID": case "COLUMNPROPERTY":
          case "OBJECTPROPERTY": case "DB_ID": case "DATALENGTH": return Col.Of("int");
          case "OBJECT_NAME": case "COL_NAME": case "DB_NAME": case "SUSER_SNAME": case "USER_NAME": case "SERVERPROPERTY": return Col.Of("nvarchar", 128);
          case "NEWID": return Col.Of("uniqueidentifier");
          case "MAX": case "MIN": case "SUM": case "AVG": case "ISNULL": case "COALESCE": case "ABS": case "UPPER": case "LOWER": case "LTRIM": case "RTRIM":
            { int e = Translator.TopComma(t, a + 2, b - 1); if (e < 0) e = b - 1;
              var inner = new Item { A = a + 2, E = e, B = e, ColumnRef = Enumerable.Range(a + 2, e - a - 2).All(k => t[k].IsName || t[k].Is(".")) };
              var r = ItemType(t, inner); if (r != null && u == "AVG" && r.Type == "decimal") r = Col.Of("decimal", 0, 38, 6);
              return r; }
        }
      }
      for (int k = a; k < b; k++)
        if (t[k].Is("SCOPE_IDENTITY") || t[k].Is("IDENT_CURRENT") || t[k].Is("IDENT_INCR") || t[k].Is("IDENT_SEED") || (t[k].Kind == K.Var && t[k].Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)))
          return Col.Of("numeric", 0, 38, 0);
      if (it.ColumnRef && t[b - 1].IsName)
      { var cn = t[b - 1].Name;
        foreach (var x in t) if (x.IsName && Cat.Find(x.Name) is TableInfo ti && ti.Find(cn) is Col col) return col; }
      return null;
    }

    static Col ValueType(List<object[]> rows, int i)
    {
      bool big = false, dbl = false, str = false, blob = false; int len = 1;
      foreach (var r in rows)
      {
        var v = r[i];
        if (v is long l) { if (l < int.MinValue || l > int.MaxValue) big = true; }
        else if (v is double) dbl = true;
        else if (v is byte[]) blob = true;
        else if (v is string s) { str = true; len = Math.Max(len, s.Length); }
      }
      if (str) return Col.Of("nvarchar", len > 4000 ? -1 : 4000);
      if (blob) return Col.Of("varbinary", -1);
      return Col.Of(dbl ? "float" : big ? "bigint" : "int");
    }

    void Result(List<Col> cols, List<object[]> rows)
    {
      var values = rows.Select(r => cols.Select((c, i) => c.ToClr(r[i])).ToArray()).ToList();
      w.ColMetadata(cols);
      if (Browse)
      {
        var tables = cols.Where(c => c.Table != null).Select(c => c.Table).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        w.B(0xA4); w.U16(tables.Sum(x => 3 + 2 * x.Length));
        foreach (var x in tables) { w.B(1); w.USVar(x); }
        var extra = cols.Where(c => c.Base != null && c.Base != c.Name).Sum(c => 1 + 2 * c.Base.Length);
        w.B(0xA5); w.U16(cols.Count * 3 + extra);
        for (int i = 0; i < cols.Count; i++)
        {
          var c = cols[i]; bool diff = c.Base != null && c.Base != c.Name;
          w.B(i + 1); w.B(c.Table == null ? 0 : tables.FindIndex(x => Eq(x, c.Table)) + 1);
          w.B((c.Table == null ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (c.Hidden ? 0x10 : 0) | (diff ? 0x20 : 0));
          if (diff) w.BVar(c.Base);
        }
      }
      foreach (var v in values) w.Row(cols, v);
      Done(0xC1, rows.Count, true);
    }

    void AssignSelect(List<Tok> t, List<Item> items)
    {
      var vars = new List<string>(); var toks = t.Take(items[0].A).ToList();
      for (int i = 0; i < items.Count; i++)
      {
        var it = items[i];
        if (!(t[it.A].Kind == K.Var && t[it.A + 1].Is("="))) throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
        vars.Add(t[it.A].Text);
        if (i > 0) toks.Add(new Tok { Kind = K.Op, Text = "," });
        toks.AddRange(t.Skip(it.A + 2).Take(it.B - it.A - 2));
      }
      toks.AddRange(t.Skip(items.Last().B));
      long n = 0;
      using (var cmd = Command(Translator.Run(toks, this)))
      using (var rd = cmd.ExecuteReader())
        while (rd.Read())
        { n++;
          for (int i = 0; i < vars.Count; i++)
          { if (!Sc.Vars.TryGetValue(vars[i], out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + vars[i] + "\".");
            v.Value = v.Type.ToClr(rd.GetValue(i)); } }
      Done(0xC1, n, true);
    }

    // ---- INSERT / UPDATE / DELETE

    void Dml(List<Tok> t)
    {
      if (FmtOnly) return;
      var h = t[0].U; int code = h == "INSERT" ? 0xC3 : h == "DELETE" ? 0xC4 : 0xC5;
      var rw = new Rewrite(); TableInfo target = null;
      if (h == "INSERT")
      {
        int i = 1; if (t[i].Is("INTO")) i++;
        target = Table(Translator.ObjectName(t, ref i, out _));
        rw.Sb.Append("INSERT INTO ").Append(Q(target.Name));
        bool on = Eq(IdentityInsert, target.Name); var id = target.Identity;
        if (i < t.Count && t[i].Is("("))
        {
          int c = Translator.Close(t, i);
          var names = t.Skip(i + 1).Take(c - i - 1).Where(x => x.IsName).Select(x => x.Name).ToList();
          if (id != null && !on && names.Any(x => Eq(x, id.Name)))
            throw new SqlError(544, "Cannot insert explicit value for identity column in table '" + target.Name + "' when IDENTITY_INSERT is set to OFF.");
          rw.Sb.Append(" (").Append(string.Join(", ", names.Select(Q))).Append(")"); i = c + 1;
        }
        else if (id != null && i < t.Count && !t[i].Is("DEFAULT"))
        {
          if (on) throw new SqlError(8101, "An explicit value for the identity column in table '" + target.Name + "' can only be specified when a column list is used and IDENTITY_INSERT is ON.");
          rw.Sb.Append(" (").Append(string.Join(", ", target.Cols.Where(x => !x.Ident).Select(x => Q(x.Name)))).Append(")");
        }
        Translator.Run(t, this, i, t.Count, rw);
      }
      else if (h == "DELETE")
      {
        int i = 1; if (t[i].Is("FROM")) i++;
        rw.Sb.Append("DELETE FROM");
        Translator.Run(t, this, i, t.Count, rw);
      }
      else Translator.Run(t, this, 0, t.Count, rw);
      long n;
      using (var cmd = Command(rw)) n = cmd.ExecuteNonQuery();
      if (target?.Identity != null && n > 0)
        using (var cmd = Conn().CreateCommand()) { cmd.CommandText = "SELECT last_insert_rowid()"; LastIdentity = cmd.ExecuteScalar(); }
      Done(code, n, true);
    }

    // ---- SET, DECLARE, USE

    static bool On(List<Tok> t, int i) { return i < t.Count && t[i].Is("ON"); }

    void Set(List<Tok> t)
    {
      if (t.Count > 2 && t[1].Kind == K.Var)
      {
        if (!Sc.Vars.TryGetValue(t[1].Text, out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + t[1].Text + "\".");
        if (!t[2].Is("=")) throw new SqlError(102, "Incorrect syntax near '" + t[2].Text + "'.");
        v.Value = v.Type.ToClr(Eval(t, 3, t.Count)); return;
      }
      switch (t.Count > 1 ? t[1].U : "")
      {
        case "NOCOUNT": NoCount = On(t, 2); break;
        case "FMTONLY": FmtOnly = On(t, 2); break;
        case "NO_BROWSETABLE": Browse = On(t, 2); break;
        case "IDENTITY_INSERT":
          { int i = 2; var ti = Table(Translator.ObjectName(t, ref i, out _));
            if (On(t, i))
            { if (IdentityInsert != null && !Eq(IdentityInsert, ti.Name)) throw new SqlError(8107, "IDENTITY_INSERT is already ON for table '" + Db + ".dbo." + IdentityInsert + "'. Cannot perform SET operation for table '" + ti.Name + "'.");
              if (ti.Identity == null) throw new SqlError(8106, "Table '" + ti.Name + "' does not have the identity property. Cannot perform SET operation.");
              IdentityInsert = ti.Name; }
            else if (Eq(IdentityInsert, ti.Name)) IdentityInsert = null;
            break; }
      }
    }

    /// <summary>A type as written in T-SQL: name, (n), (max), (p, s).</summary>
    public static Col ParseType(List<Tok> t, ref int i)
    {
      var name = t[i++].Name; int len = 0, prec = 0, scale = 0;
      if (i < t.Count && t[i].Is("("))
      {
        int c = Translator.Close(t, i);
        var args = t.Skip(i + 1).Take(c - i - 1).Where(x => !x.Is(",")).Select(x => x.Is("MAX") ? -1 : int.Parse(x.Text)).ToList();
        i = c + 1;
        var low = name.ToLowerInvariant();
        if (low == "decimal" || low == "numeric") { prec = args[0]; scale = args.Count > 1 ? args[1] : 0; }
        else if (low == "float") { if (args.Count > 0 && args[0] <= 24) name = "real"; }
        else if (args.Count > 0) len = args[0];
      }
      return Col.Of(name, len, prec, scale);
    }

    void Declare(List<Tok> t)
    {
      int i = 1;
      while (i < t.Count)
      {
        var name = t[i++].Text;
        if (t[i].Is("AS")) i++;
        if (t[i].Is("TABLE") || t[i].Is("CURSOR")) throw new SqlError(40000, "Table variables and cursors are not supported by the SQL Server stand-in.");
        var v = new Var { Type = ParseType(t, ref i) };
        if (i < t.Count && t[i].Is("="))
        { int c = Translator.TopComma(t, i + 1, t.Count); if (c < 0) c = t.Count;
          v.Value = v.Type.ToClr(Eval(t, i + 1, c)); i = c; }
        Sc.Vars[name] = v;
        if (i < t.Count && t[i].Is(",")) i++;
      }
    }

    void Use(string db)
    {
      if (!Engine.Exists(db)) throw new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
      var old = Db; Db = Engine.CanonicalName(db);
      w.EnvChange(1, Db, old);
      w.Message(false, 5701, "Changed database context to '" + Db + "'.", 0);
    }

    // ---- EXEC and procedures

    void ExecStmt(List<Tok> t)
    {
      int i = 1; string ret = null;
      if (t[i].Kind == K.Var && i + 1 < t.Count && t[i + 1].Is("=")) { ret = t[i].Text; i += 2; }
      if (t[i].Is("("))
      { int c = Translator.Close(t, i); var sql = Convert.ToString(Eval(t, i + 1, c), CultureInfo.InvariantCulture);
        Batch(sql, new Scope { InProc = Sc.InProc }, "", 0); return; }
      var name = Translator.ObjectName(t, ref i, out _);
      var args = new List<KeyValuePair<string, Var>>();
      while (i < t.Count)
      {
        string pn = null;
        if (t[i].Kind == K.Var && i + 1 < t.Count && t[i + 1].Is("=")) { pn = t[i].Text; i += 2; }
        int c = Translator.TopComma(t, i, t.Count); if (c < 0) c = t.Count;
        int e = c; if (e - 1 > i && (t[e - 1].Is("OUTPUT") || t[e - 1].Is("OUT"))) e--;
        Var v;
        if (e - i == 1 && t[i].Is("DEFAULT")) v = null;
        else if (e - i == 1 && t[i].Kind == K.Word && !t[i].Is("NULL")) v = new Var { Type = Col.Of("nvarchar", 4000), Value = t[i].Text };
        else if (e - i == 1 && t[i].Kind == K.Var && !t[i].Text.StartsWith("@@"))
        { if (!Sc.Vars.TryGetValue(t[i].Text, out var x)) throw new SqlError(137, "Must declare the scalar variable \"" + t[i].Text + "\".");
          v = new Var { Type = x.Type, Value = x.Value }; }
        else v = new Var { Type = Col.Of("sql_variant"), Value = Eval(t, i, e) };
        args.Add(new KeyValuePair<string, Var>(pn, v));
        i = c + 1;
      }
      var sc = new Scope { InProc = true };
      if (Eq(name, "sp_executesql"))
      {
        if (args.Count == 0 || args[0].Value == null) throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
        var decl = args.Count > 1 && args[1].Value != null ? Lexer.Scan(Convert.ToString(args[1].Value.Value)) : new List<Tok>();
        var types = new List<KeyValuePair<string, Col>>();
        for (int k = 0; k < decl.Count;) { var pn = decl[k++].Text; if (decl[k].Is("AS")) k++; types.Add(new KeyValuePair<string, Col>(pn, ParseType(decl, ref k)));
          while (k < decl.Count && !decl[k].Is(",")) k++; k++; }
        for (int k = 2; k < args.Count; k++)
        { var tp = args[k].Key != null ? types.FirstOrDefault(x => Eq(x.Key, args[k].Key)) : types.ElementAtOrDefault(k - 2);
          if (tp.Key == null) throw new SqlError(8145, "Parameter " + (args[k].Key ?? "#" + (k - 1)) + " is not a parameter for procedure sp_executesql.");
          sc.Vars[tp.Key] = new Var { Type = tp.Value, Value = tp.Value.ToClr(args[k].Value?.Value) }; }
        try { Batch(Convert.ToString(args[0].Value.Value), sc, "", 0); } catch (ReturnSignal) { }
      }
      else CallProc(name, args, sc);
      if (ret != null && Sc.Vars.TryGetValue(ret, out var rv)) rv.Value = rv.Type.ToClr(sc.Return);
      w.ReturnStatus(sc.Return);
      w.Done(0xFE, TdsWriter.DoneMore, 0xE0, 0);
    }

    public void CallProc(string name, List<KeyValuePair<string, Var>> args, Scope sc)
    {
      Cat = Engine.Catalog(this); name = Catalog.ObjNamed(name);
      if (FmtOnly) return;
      var p = Cat.Obj(name, "P") ?? throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
      var t = Lexer.Scan(p.Def);
      int i = 2; Translator.ObjectName(t, ref i, out _);
      if (i < t.Count && t[i].Is("(")) i++;
      var pars = new List<KeyValuePair<string, Var>>();
      while (i < t.Count && !t[i].Is("AS") && t[i].Kind == K.Var)
      {
        var pn = t[i++].Text; if (t[i].Is("AS")) i++;
        var v = new Var { Type = ParseType(t, ref i), Value = null };
        if (i < t.Count && t[i].Is("="))
        { int e = i + 1; while (e < t.Count && !t[e].Is(",") && !t[e].Is("AS") && !t[e].Is("OUTPUT") && !t[e].Is("OUT") && !t[e].Is(")") && !t[e].Is("READONLY")) e++;
          v.Value = Eval(t, i + 1, e); i = e; }
        while (i < t.Count && (t[i].Is("OUTPUT") || t[i].Is("OUT") || t[i].Is("READONLY") || t[i].Is(")"))) i++;
        pars.Add(new KeyValuePair<string, Var>(pn, v));
        if (i < t.Count && t[i].Is(",")) i++;
      }
      if (i >= t.Count) throw new SqlError(102, "Incorrect syntax in procedure '" + name + "'.");
      var body = p.Def.Substring(t[i].End);
      int pos = 0;
      foreach (var a in args)
      {
        int k = a.Key == null ? pos++ : pars.FindIndex(x => Eq(x.Key, a.Key));
        if (k < 0 || k >= pars.Count) throw new SqlError(8144, "Procedure or function " + name + " has too many arguments specified.");
        if (a.Value != null) pars[k] = new KeyValuePair<string, Var>(pars[k].Key, new Var { Type = pars[k].Value.Type, Value = a.Value.Value ?? DBNull.Value });
      }
      foreach (var x in pars)
      {
        if (x.Value.Value == null) throw new SqlError(201, "Procedure or function '" + name + "' expects parameter '" + x.Key + "', which was not supplied.");
        sc.Vars[x.Key] = new Var { Type = x.Value.Type, Value = x.Value.Type.ToClr(x.Value.Value) };
      }
      try { Batch(body, sc, name, 0); } catch (ReturnSignal) { }
    }

    // ---- DDL

    sealed class TableDef
    {
      public string Name, PkName; public List<Col> Cols = new List<Col>();
      public List<KeyValuePair<string, bool>> Pk;
      public List<KeyValuePair<string, List<KeyValuePair<string, bool>>>> Uniques = new List<KeyValuePair<string, List<KeyValuePair<string, bool>>>>();
      public List<FkInfo> Fks = new List<FkInfo>();
      public List<Col> Defaults = new List<Col>();
    }

    static string ColDdl(Col x)
    {
      return Q(x.Name) + " " + (x.Ident ? "INTEGER PRIMARY KEY AUTOINCREMENT" : x.Affinity + (x.Null ? "" : " NOT NULL") + (x.DefaultSql != null ? " DEFAULT " + x.DefaultSql : ""));
    }

    void InsertCols(string table, IEnumerable<Col> cols)
    {
      int ord = 1;
      using (var cmd = Conn().CreateCommand())
      {
        cmd.CommandText = "INSERT INTO __cols VALUES (@t, @c, @o, @ty, @l, @p, @s, @n, @i, @se, @in, @d, @q)";
        foreach (var x in cols)
        { cmd.Parameters.Clear();
          object[] vals = { table, x.Name, ord++, x.Decl, x.Len, x.Prec, x.Scale, x.Null ? 1 : 0, x.Ident ? 1 : 0, x.Seed, x.Incr, (object)x.Default ?? DBNull.Value, (object)x.DefaultSql ?? DBNull.Value };
          string[] ns = { "@t", "@c", "@o", "@ty", "@l", "@p", "@s", "@n", "@i", "@se", "@in", "@d", "@q" };
          for (int k = 0; k < ns.Length; k++) cmd.Parameters.Add(new SqliteParameter(ns[k], vals[k]));
          cmd.ExecuteNonQuery(); }
      }
    }

    /// <summary>Rebuilds a table with new column definitions (SQLite cannot alter columns), keeping rows, indexes and the identity counter.</summary>
    void Rebuild(TableInfo ti, List<Col> cols)
    {
      var c = Conn(); var l = Translator.Lit(ti.Name);
      var idx = Catalog.Query(c, "SELECT sql FROM sqlite_master WHERE type = 'index' AND tbl_name = " + l + " AND sql IS NOT NULL").Select(r => (string)r[0]).ToList();
      var seq = ti.Identity == null ? null : Catalog.Query(c, "SELECT seq FROM sqlite_sequence WHERE name = " + l).Select(r => r[0]).FirstOrDefault();
      var keep = string.Join(", ", cols.Where(x => ti.Find(x.Name) != null).Select(x => Q(x.Name)));
      Exec(c, "CREATE TABLE `__rebuild` (" + string.Join(", ", cols.Select(ColDdl)) + ")");
      Exec(c, "INSERT INTO `__rebuild` (" + keep + ") SELECT " + keep + " FROM " + Q(ti.Name));
      Exec(c, "DROP TABLE " + Q(ti.Name));
      Exec(c, "ALTER TABLE `__rebuild` RENAME TO " + Q(ti.Name));
      foreach (var x in idx) Exec(c, x);
      if (seq != null) Exec(c, "INSERT INTO sqlite_sequence(name, seq) VALUES (" + l + ", " + Convert.ToInt64(seq) + ")");
      Exec(c, "DELETE FROM __cols WHERE tbl = " + l);
      InsertCols(ti.Name, cols);
      Engine.Changed(Db);
    }

    static readonly Random s_rnd = new Random();
    static string Hex() { lock (s_rnd) return s_rnd.Next().ToString("X8") + s_rnd.Next().ToString("X8"); }

    static List<KeyValuePair<string, bool>> KeyCols(List<Tok> t, ref int i)
    {
      int c = Translator.Close(t, i); var r = new List<KeyValuePair<string, bool>>();
      for (int k = i + 1; k < c; k++)
        if (t[k].IsName && !t[k].Is("ASC") && !t[k].Is("DESC")) r.Add(new KeyValuePair<string, bool>(t[k].Name, k + 1 < c && t[k + 1].Is("DESC")));
      i = c + 1; return r;
    }

    void AddKey(TableDef d, bool pk, string name, List<KeyValuePair<string, bool>> cols)
    {
      if (!pk) { d.Uniques.Add(new KeyValuePair<string, List<KeyValuePair<string, bool>>>(name ?? "UQ__" + d.Name + "__" + Hex(), cols)); return; }
      if (d.Pk != null) throw new SqlError(8110, "Cannot add multiple PRIMARY KEY constraints to table '" + d.Name + "'.");
      d.PkName = name ?? "PK__" + d.Name + "__" + Hex(); d.Pk = cols;
    }

    static readonly Dictionary<string, int> Actions = new Dictionary<string, int> { { "NO", 0 }, { "CASCADE", 1 }, { "SET NULL", 2 }, { "SET DEFAULT", 3 } };

    int Fk(List<Tok> t, int i, string name, string[] cols, TableDef d)
    {
      i++; var fk = new FkInfo { Name = name ?? "FK__" + d.Name + "__" + Hex(), Table = d.Name, Cols = cols };
      fk.Ref = Translator.ObjectName(t, ref i, out _);
      fk.RefCols = i < t.Count && t[i].Is("(") ? KeyCols(t, ref i).Select(x => x.Key).ToArray() : cols;
      while (i + 2 < t.Count && t[i].Is("ON") && (t[i + 1].Is("DELETE") || t[i + 1].Is("UPDATE")))
      {
        var a = t[i + 2].U; int n = a == "SET" ? 4 : a == "NO" ? 4 : 3;
        int v = a == "CASCADE" ? 1 : a == "SET" ? (t[i + 3].Is("NULL") ? 2 : 3) : 0;
        if (t[i + 1].Is("DELETE")) fk.OnDelete = v; else fk.OnUpdate = v;
        i += n;
      }
      d.Fks.Add(fk); return i;
    }

    int ParseDefault(List<Tok> it, int i, Col col)
    {
      int e = it[i].Is("(") ? Translator.Close(it, i) + 1 : i + 1 < it.Count && it[i + 1].Is("(") ? Translator.Close(it, i + 1) + 1 : it[i].Is("-") || it[i].Is("+") ? i + 2 : i + 1;
      var text = m_text.Substring(it[i].Pos, it[e - 1].End - it[i].Pos).Trim();
      while (text.StartsWith("(") && text.EndsWith(")") && Translator.Close(Lexer.Scan(text), 0) == Lexer.Scan(text).Count - 1) text = text.Substring(1, text.Length - 2).Trim();
      col.Default = Regex.IsMatch(text, @"^[-+]?[\d.]+$") ? "((" + text + "))" : "(" + text + ")";
      col.DefaultSql = "(" + Translator.Run(it, this, i, e) + ")";
      return e;
    }

    void ParseItem(List<Tok> it, TableDef d)
    {
      int k = 0; string cname = null;
      if (it[0].Is("CONSTRAINT")) { cname = it[1].Name; k = 2; }
      if (it[k].Is("PRIMARY") || it[k].Is("UNIQUE"))
      { bool pk = it[k].Is("PRIMARY"); k += pk ? 2 : 1;
        while (it[k].Is("CLUSTERED") || it[k].Is("NONCLUSTERED")) k++;
        AddKey(d, pk, cname, KeyCols(it, ref k)); return; }
      if (it[k].Is("FOREIGN")) { k += 2; var cols = KeyCols(it, ref k).Select(x => x.Key).ToArray(); Fk(it, k, cname, cols, d); return; }
      if (it[k].Is("CHECK")) return;
      if (it[k].Is("DEFAULT"))
      { var dc = new Col(); int f = ParseDefault(it, k + 1, dc);
        if (f + 1 >= it.Count || !it[f].Is("FOR")) throw new SqlError(102, "Incorrect syntax near 'DEFAULT'.");
        dc.Name = it[f + 1].Name; d.Defaults.Add(dc); return; }
      int i = 1; var name = it[0].Name;
      if (it[i].Is("AS")) throw new SqlError(40000, "Computed columns are not supported by the SQL Server stand-in.");
      var col = ParseType(it, ref i); col.Name = name; cname = null;
      while (i < it.Count)
      {
        var x = it[i];
        if (x.Is("IDENTITY"))
        { col.Ident = true; col.Null = false; i++;
          if (i < it.Count && it[i].Is("("))
          { int c = Translator.Close(it, i); int m = Translator.TopComma(it, i + 1, c);
            col.Seed = Convert.ToInt64(Eval(it, i + 1, m < 0 ? c : m)); if (m > 0) col.Incr = Convert.ToInt64(Eval(it, m + 1, c)); i = c + 1; } }
        else if (x.Is("NOT") && i + 1 < it.Count && it[i + 1].Is("NULL")) { col.Null = false; i += 2; }
        else if (x.Is("NULL")) i++;
        else if (x.Is("CONSTRAINT")) { cname = it[i + 1].Name; i += 2; }
        else if (x.Is("PRIMARY") || x.Is("UNIQUE"))
        { bool pk = x.Is("PRIMARY"); i += pk ? 2 : 1;
          while (i < it.Count && (it[i].Is("CLUSTERED") || it[i].Is("NONCLUSTERED"))) i++;
          AddKey(d, pk, cname, new List<KeyValuePair<string, bool>> { new KeyValuePair<string, bool>(name, false) }); cname = null; }
        else if (x.Is("DEFAULT")) { i = ParseDefault(it, i + 1, col); cname = null; }
        else if (x.Is("REFERENCES")) i = Fk(it, i, cname, new[] { name }, d);
        else if (x.Is("CHECK")) i = Translator.Close(it, i + 1) + 1;
        else if (x.Is("COLLATE")) i += 2;
        else i++;
      }
      d.Cols.Add(col);
    }

    void Define(TableDef d, bool create)
    {
      var c = Conn();
      if (d.Cols.Count(x => x.Ident) > 1 || (!create && d.Cols.Any(x => x.Ident) && Table(d.Name).Identity != null))
        throw new SqlError(2744, "Multiple identity columns specified for table '" + d.Name + "'. Only one identity column is allowed per table.");
      var all = create ? d.Cols : Table(d.Name).Cols.Concat(d.Cols).ToList();
      foreach (var k in (d.Pk ?? new List<KeyValuePair<string, bool>>()).Concat(d.Uniques.SelectMany(u => u.Value)))
        if (!all.Any(x => Eq(x.Name, k.Key))) throw new SqlError(1911, "Column name '" + k.Key + "' does not exist in the target table or view.");
      if (d.Pk != null) foreach (var x in all.Where(x => d.Pk.Any(k => Eq(k.Key, x.Name)))) x.Null = false;
      if (create) { Exec(c, "CREATE TABLE " + Q(d.Name) + " (" + string.Join(", ", d.Cols.Select(ColDdl)) + ")"); InsertCols(d.Name, d.Cols); }
      else
      { var ti = Table(d.Name);
        foreach (var x in d.Cols)
          if (x.Ident || (!x.Null && x.DefaultSql == null)) throw new SqlError(4901, "ALTER TABLE only allows columns to be added that can contain nulls, or have a DEFAULT definition specified.");
        var cols = ti.Cols.Select(x => x.Clone()).Concat(d.Cols).ToList();
        foreach (var df in d.Defaults)
        { var x = cols.FirstOrDefault(k => Eq(k.Name, df.Name)) ?? throw new SqlError(1911, "Column name '" + df.Name + "' does not exist in the target table or view.");
          x.Default = df.Default; x.DefaultSql = df.DefaultSql; }
        if (d.Pk != null) foreach (var x in cols.Where(x => d.Pk.Any(k => Eq(k.Key, x.Name)))) x.Null = false;
        if (d.Cols.Count > 0 || d.Defaults.Count > 0 || d.Pk != null) Rebuild(ti, cols); }
      var id = d.Cols.FirstOrDefault(x => x.Ident);
      if (create) Obj(d.Name, "U", null, null);
      if (create && id != null && id.Seed != 1) Exec(c, "INSERT INTO sqlite_sequence(name, seq) VALUES (" + Translator.Lit(d.Name) + ", " + (id.Seed - 1) + ")");
      var keys = d.Uniques.Select(u => new { u.Key, u.Value, Pk = false }).ToList();
      if (d.Pk != null) keys.Insert(0, new { Key = d.PkName, Value = d.Pk, Pk = true });
      foreach (var k in keys)
      {
        if (Cat.Obj(k.Key, k.Pk ? "PK" : "UQ") != null) throw new SqlError(2714, "There is already an object named '" + k.Key + "' in the database.");
        Exec(c, "CREATE UNIQUE INDEX " + Q(d.Name + "." + k.Key) + " ON " + Q(d.Name) + " (" + string.Join(", ", k.Value.Select(x => Q(x.Key) + (x.Value ? " DESC" : " ASC"))) + ")");
        Obj(k.Key, k.Pk ? "PK" : "UQ", d.Name, null);
      }
      foreach (var f in d.Fks)
      {
        Exec(c, "INSERT INTO __fks VALUES (" + string.Join(", ", new[] { f.Name, f.Table, string.Join(",", f.Cols), f.Ref, string.Join(",", f.RefCols) }.Select(Translator.Lit)) + ", " + f.OnDelete + ", " + f.OnUpdate + ")");
        Obj(f.Name, "F", d.Name, null);
      }
      Engine.Changed(Db);
    }

    void Obj(string name, string type, string tbl, string def)
    {
      using (var cmd = Conn().CreateCommand())
      {
        cmd.CommandText = "INSERT INTO __objs(id, name, type, tbl, def) VALUES ((SELECT ifnull(max(id), 1013578649 - 16001) + 16001 FROM __objs), @n, @t, @b, @d)";
        cmd.Parameters.Add(new SqliteParameter("@n", name)); cmd.Parameters.Add(new SqliteParameter("@t", type));
        cmd.Parameters.Add(new SqliteParameter("@b", (object)tbl ?? DBNull.Value)); cmd.Parameters.Add(new SqliteParameter("@d", (object)def ?? DBNull.Value));
        cmd.ExecuteNonQuery();
      }
    }

    List<List<Tok>> SplitItems(List<Tok> t, int open, int close)
    {
      var r = new List<List<Tok>>(); int a = open + 1;
      while (a < close) { int c = Translator.TopComma(t, a, close); if (c < 0) c = close; r.Add(t.GetRange(a, c - a)); a = c + 1; }
      return r;
    }

    void Create(List<Tok> t)
    {
      var what = t.Count > 1 ? t[1].U : "";
      switch (what)
      {
        case "TABLE":
          { int i = 2; var name = Translator.ObjectName(t, ref i, out _);
            if (name.StartsWith("#")) throw new SqlError(40000, "Temporary tables are not supported by the SQL Server stand-in.");
            if (Cat.Find(name) != null || Cat.Obj(name) != null) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            if (i >= t.Count || !t[i].Is("(")) throw new SqlError(102, "Incorrect syntax near '" + name + "'.");
            var d = new TableDef { Name = name };
            foreach (var it in SplitItems(t, i, Translator.Close(t, i))) ParseItem(it, d);
            Define(d, true); break; }
        case "UNIQUE": case "CLUSTERED": case "NONCLUSTERED": case "INDEX":
          { int i = 1; bool uniq = false;
            while (!t[i].Is("INDEX")) { if (t[i].Is("UNIQUE")) uniq = true; i++; }
            var iname = t[++i].Name; i++;
            if (!t[i].Is("ON")) throw new SqlError(102, "Incorrect syntax near '" + t[i].Text + "'.");
            i++; var tname = Translator.ObjectName(t, ref i, out _);
            var ti = Cat.Find(tname) ?? throw new SqlError(1088, "Cannot find the object \"" + tname + "\" because it does not exist or you do not have permissions.");
            if (ti.Idx.Any(x => Eq(x.Name, iname))) throw new SqlError(1913, "The operation failed because an index or statistics with name '" + iname + "' already exists on table '" + ti.Name + "'.");
            var cols = KeyCols(t, ref i);
            foreach (var k in cols) if (ti.Find(k.Key) == null) throw new SqlError(1911, "Column name '" + k.Key + "' does not exist in the target table or view.");
            try { Exec(Conn(), "CREATE " + (uniq ? "UNIQUE " : "") + "INDEX " + Q(ti.Name + "." + iname) + " ON " + Q(ti.Name) + " (" + string.Join(", ", cols.Select(c => Q(c.Key) + (c.Value ? " DESC" : " ASC"))) + ")"); }
            catch (SqliteException e) when (e.Message.Contains("UNIQUE")) { throw new SqlError(1505, "The CREATE UNIQUE INDEX statement terminated because a duplicate key was found for the object name 'dbo." + ti.Name + "' and the index name '" + iname + "'."); }
            Engine.Changed(Db); break; }
        case "VIEW":
          { int i = 2; var name = Translator.ObjectName(t, ref i, out _);
            if (Cat.Obj(name) != null) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            while (!t[i].Is("AS")) i++;
            Exec(Conn(), "CREATE VIEW " + Q(name) + " AS " + Translator.Run(t, this, i + 1, t.Count));
            Obj(name, "V", null, m_text.Substring(t[0].Pos).Trim()); Engine.Changed(Db); break; }
        case "PROC": case "PROCEDURE":
          { int i = 2; var name = Translator.ObjectName(t, ref i, out _);
            if (Cat.Obj(name) != null) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            Obj(name, "P", null, m_text.Substring(t[0].Pos).Trim()); Engine.Changed(Db); break; }
        case "DATABASE":
          Engine.CreateDatabase(t[2].Name); break;
        default: throw new SqlError(343, "Unknown object type '" + (t.Count > 1 ? t[1].Text : "") + "' used in a CREATE, DROP, or ALTER statement.");
      }
      Done(0, 0, false);
    }

    void Drop(List<Tok> t)
    {
      var what = t.Count > 1 ? t[1].U : ""; int i = 2;
      bool ifExists = i + 1 < t.Count && t[i].Is("IF") && t[i + 1].Is("EXISTS"); if (ifExists) i += 2;
      var c = Conn();
      while (i < t.Count)
      {
        int start = i; var name = Translator.ObjectName(t, ref i, out var schema);
        switch (what)
        {
          case "TABLE": case "VIEW":
            { var ti = Cat.Find(name);
              if (ti == null || ti.View != (what == "VIEW"))
              { if (ifExists) break; throw new SqlError(3701, "Cannot drop the " + what.ToLowerInvariant() + " '" + name + "', because it does not exist or you do not have permission."); }
              Exec(c, "DROP " + what + " " + Q(ti.Name));
              var l = Translator.Lit(ti.Name);
              Exec(c, "DELETE FROM __cols WHERE tbl = " + l + "; DELETE FROM __fks WHERE tbl = " + l + "; DELETE FROM __objs WHERE tbl = " + l + " OR (name = " + l + " AND type IN ('U','V'))");
              if (ti.Identity != null) Exec(c, "DELETE FROM sqlite_sequence WHERE name = " + l);
              if (Eq(IdentityInsert, ti.Name)) IdentityInsert = null;
              break; }
          case "PROC": case "PROCEDURE":
            if (Cat.Obj(name, "P") == null) { if (ifExists) break; throw new SqlError(3701, "Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission."); }
            Exec(c, "DELETE FROM __objs WHERE type = 'P' AND name = " + Translator.Lit(name)); break;
          case "INDEX":
            { string tname = schema;
              if (i + 1 < t.Count && t[i].Is("ON")) { i++; tname = Translator.ObjectName(t, ref i, out _); }
              var ti = Cat.Find(tname); var ix = ti?.Idx.FirstOrDefault(x => Eq(x.Name, name));
              if (ix == null) { if (ifExists) break; throw new SqlError(3701, "Cannot drop the index '" + tname + "." + name + "', because it does not exist or you do not have permission."); }
              if (ix.Primary || ix.UniqueCnst) throw new SqlError(3723, "An explicit DROP INDEX is not allowed on index '" + tname + "." + name + "'. It is being used for PRIMARY KEY constraint enforcement.");
              Exec(c, "DROP INDEX " + Q(ix.Sqlite)); break; }
          case "DATABASE":
            Engine.DropDatabase(name, this); break;
          default: throw new SqlError(343, "Unknown object type '" + (t.Count > 1 ? t[1].Text : "") + "' used in a CREATE, DROP, or ALTER statement.");
        }
        if (i < t.Count && t[i].Is(",")) i++; else if (i == start) i++;
      }
      if (what != "DATABASE") Engine.Changed(Db);
      Done(0, 0, false);
    }

    void Alter(List<Tok> t)
    {
      var what = t.Count > 1 ? t[1].U : "";
      if (what == "PROC" || what == "PROCEDURE")
      { int i = 2; var name = Translator.ObjectName(t, ref i, out _);
        if (Cat.Obj(name, "P") == null) throw new SqlError(208, "Invalid object name '" + name + "'.");
        using (var cmd = Conn().CreateCommand())
        { cmd.CommandText = "UPDATE __objs SET def = @d WHERE type = 'P' AND name = @n";
          cmd.Parameters.Add(new SqliteParameter("@d", "CREATE" + m_text.Substring(t[0].End).TrimEnd())); cmd.Parameters.Add(new SqliteParameter("@n", name)); cmd.ExecuteNonQuery(); }
        Engine.Changed(Db); Done(0, 0, false); return; }
      if (what == "DATABASE") { Done(0, 0, false); return; }
      if (what != "TABLE") throw new SqlError(40000, "ALTER " + (t.Count > 1 ? t[1].Text : "") + " is not supported by the SQL Server stand-in.");
      int j = 2; var ti = Table(Translator.ObjectName(t, ref j, out _));
      var d = new TableDef { Name = ti.Name };
      if (t[j].Is("WITH")) j += 2;
      if (t[j].Is("ADD"))
      { j++;
        var items = new List<List<Tok>>(); int a = j;
        while (a < t.Count) { int c = Translator.TopComma(t, a, t.Count); if (c < 0) c = t.Count; items.Add(t.GetRange(a, c - a)); a = c + 1; }
        foreach (var it in items) ParseItem(it, d);
        if (d.Pk != null && ti.Idx.Any(x => x.Primary)) throw new SqlError(1779, "Table '" + ti.Name + "' already has a primary key defined on it.");
        Define(d, false);
      }
      else if (t[j].Is("DROP") && t[j + 1].Is("CONSTRAINT"))
      { j += 2; var cn = t[j].Name;
        var o = Cat.Objs.FirstOrDefault(x => Eq(x.Name, cn) && Eq(x.Table, ti.Name)) ?? throw new SqlError(3728, "'" + cn + "' is not a constraint.");
        if (o.Type == "PK" || o.Type == "UQ") Exec(Conn(), "DROP INDEX " + Q(ti.Name + "." + o.Name));
        if (o.Type == "D") Rebuild(ti, ti.Cols.Select(x => { var k = x.Clone(); if (Eq(x.Name, o.Def)) k.Default = k.DefaultSql = null; return k; }).ToList());
        Exec(Conn(), "DELETE FROM __fks WHERE name = " + Translator.Lit(cn) + "; DELETE FROM __objs WHERE id = " + o.Id);
        Engine.Changed(Db);
      }
      else if (t[j].Is("DROP") && t[j + 1].Is("COLUMN"))
      { var cn = t[j + 2].Name; if (ti.Find(cn) == null) throw new SqlError(4924, "ALTER TABLE DROP COLUMN failed because column '" + cn + "' does not exist in table '" + ti.Name + "'.");
        Exec(Conn(), "ALTER TABLE " + Q(ti.Name) + " DROP COLUMN " + Q(cn) + "; DELETE FROM __cols WHERE tbl = " + Translator.Lit(ti.Name) + " AND col = " + Translator.Lit(cn));
        Engine.Changed(Db); }
      else if (t[j].Is("CHECK") || t[j].Is("NOCHECK")) { }
      else if (t[j].Is("ALTER") && t[j + 1].Is("COLUMN"))
      { j += 2; var cn = t[j].Name; j++;
        var old = ti.Find(cn) ?? throw new SqlError(4924, "ALTER TABLE ALTER COLUMN failed because column '" + cn + "' does not exist in table '" + ti.Name + "'.");
        var nc = ParseType(t, ref j); nc.Name = old.Name; nc.Default = old.Default; nc.DefaultSql = old.DefaultSql; nc.Ident = old.Ident; nc.Seed = old.Seed; nc.Incr = old.Incr;
        nc.Null = !(j + 1 < t.Count && t[j].Is("NOT") && t[j + 1].Is("NULL"));
        Rebuild(ti, ti.Cols.Select(x => Eq(x.Name, cn) ? nc : x.Clone()).ToList()); }
      else throw new SqlError(40000, "This ALTER TABLE form is not supported by the SQL Server stand-in.");
      Done(0, 0, false);
    }
  }
}
