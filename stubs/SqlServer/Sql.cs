// Stands in for SQL Server (none can be had here): T-SQL text split into statements and rewritten for SQLite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
  enum K { Word, Quoted, Str, Num, Var, Op }

  sealed class Tok
  {
    public K Kind; public string Text, Val; public int Pos, End;
    public string U { get { return Kind == K.Word ? Text.ToUpperInvariant() : null; } }
    public bool Is(string s) { return Kind == K.Word ? string.Equals(Text, s, StringComparison.OrdinalIgnoreCase) : Kind == K.Op && Text == s; }
    public bool IsName { get { return Kind == K.Word || Kind == K.Quoted; } }
    public string Name { get { return Kind == K.Quoted ? Val : Text; } }
    public override string ToString() { return Text; }
  }

  static class Lexer
  {
    public static List<Tok> Scan(string s)
    {
      var r = new List<Tok>(); int i = 0, n = s.Length;
      while (i < n)
      {
        char c = s[i];
        if (char.IsWhiteSpace(c)) { i++; continue; }
        if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
        if (c == '/' && i + 1 < n && s[i + 1] == '*')
        { int depth = 0;
          do { if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { depth++; i += 2; } else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { depth--; i += 2; } else i++; } while (i < n && depth > 0);
          continue; }
        int st = i; var t = new Tok { Pos = st };
        if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
        if (c == '\'')
        { var sb = new StringBuilder(); i++;
          while (true)
          { if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
            if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
            sb.Append(s[i++]); }
          t.Kind = K.Str; t.Val = sb.ToString(); }
        else if (c == '[' || c == '"')
        { char e = c == '[' ? ']' : '"'; var sb = new StringBuilder(); i++;
          while (true)
          { if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
            if (s[i] == e) { if (i + 1 < n && s[i + 1] == e) { sb.Append(e); i += 2; continue; } i++; break; }
            sb.Append(s[i++]); }
          t.Kind = K.Quoted; t.Val = sb.ToString(); }
        else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
        { if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X')) { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
          else
          { while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
            if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2])))) { i += 2; while (i < n && char.IsDigit(s[i])) i++; } }
          t.Kind = K.Num; }
        else if (c == '@')
        { i++; if (i < n && s[i] == '@') i++;
          while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
          t.Kind = K.Var; }
        else if (char.IsLetter(c) || c == '_' || c == '#')
        { while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
          t.Kind = K.Word; }
        else
        { t.Kind = K.Op; i++;
          if (i < n)
          { var two = s.Substring(st, 2);
            if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" || two == "||" || two == "+=" || two == "-=") i++; } }
        t.End = i; t.Text = s.Substring(st, i - st);
        if (t.Kind == K.Var) t.Val = t.Text;
        r.Add(t);
      }
      return r;
    }
  }

  /// <summary>A piece of a batch: a statement, an IF, or a BEGIN...END block.</summary>
  class Node { }
  sealed class Stmt : Node { public List<Tok> T; public Stmt(List<Tok> t) { T = t; } }
  sealed class Block : Node { public List<Node> Items = new List<Node>(); }
  sealed class IfNode : Node { public List<Tok> Cond; public Node Then, Else; }
  sealed class WhileNode : Node { public List<Tok> Cond; public Node Body; }

  static class Splitter
  {
    static readonly HashSet<string> Starts = new HashSet<string> { "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "EXEC", "EXECUTE", "CREATE", "DROP",
      "ALTER", "USE", "BEGIN", "COMMIT", "ROLLBACK", "IF", "ELSE", "END", "PRINT", "RETURN", "TRUNCATE", "WHILE", "SAVE", "GRANT", "RAISERROR", "DENY", "BREAK", "CONTINUE", "DBCC", "CHECKPOINT" };

    public static List<List<Tok>> Split(List<Tok> toks)
    {
      var r = new List<List<Tok>>(); var cur = new List<Tok>(); int depth = 0, cases = 0;
      Action flush = () => { if (cur.Count > 0) r.Add(cur); cur = new List<Tok>(); };
      for (int i = 0; i < toks.Count; i++)
      {
        var t = toks[i];
        if (depth == 0 && t.Is(";")) { flush(); continue; }
        if (depth == 0 && t.Kind == K.Word && cur.Count > 0 && Starts.Contains(t.U) && StartsNew(t.U, cur, cases)) flush();
        cur.Add(t);
        if (t.Is("(")) depth++;
        else if (t.Is(")")) depth--;
        else if (t.Is("CASE")) cases++;
        else if (t.Is("END") && cases > 0) cases--;
        else if (depth == 0 && cur.Count == 1 && (t.Is("ELSE") || t.Is("END") || (t.Is("BEGIN") && !(i + 1 < toks.Count && (toks[i + 1].Is("TRAN") || toks[i + 1].Is("TRANSACTION") || toks[i + 1].Is("DISTRIBUTED")))))) flush();
        if (cur.Count == 2 && (cur[0].Is("CREATE") || cur[0].Is("ALTER")) && (t.Is("PROC") || t.Is("PROCEDURE") || t.Is("VIEW") || t.Is("FUNCTION") || t.Is("TRIGGER")))
        { cur.AddRange(toks.Skip(i + 1)); break; }
      }
      flush();
      return r;
    }

    static bool StartsNew(string kw, List<Tok> cur, int cases)
    {
      var head = cur[0].U; var prev = cur[cur.Count - 1];
      switch (kw)
      {
        case "SELECT":
          if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")) return false;
          if (head == "INSERT" && !cur.Any(x => x.Is("VALUES") || x.Is("SELECT"))) return false;
          return true;
        case "UPDATE": case "DELETE": return !(prev.Is("ON") && (head == "CREATE" || head == "ALTER"));
        case "SET":
          if (head == "UPDATE" && !cur.Any(x => x.Is("SET"))) return false;
          return head != "ALTER" && !prev.Is("DELETE") && !prev.Is("UPDATE");
        case "DROP": case "ALTER": return head != "ALTER";
        case "EXEC": case "EXECUTE": return head != "INSERT";
        case "ELSE": case "END": return cases == 0;
        default: return true;
      }
    }

    public static Block Tree(List<List<Tok>> stmts)
    {
      int i = 0; var b = new Block();
      while (i < stmts.Count) b.Items.Add(Parse(stmts, ref i));
      return b;
    }

    static Node Parse(List<List<Tok>> s, ref int i)
    {
      var t = s[i++];
      if (t.Count == 1 && t[0].Is("BEGIN"))
      { var b = new Block();
        while (i < s.Count && !(s[i].Count == 1 && s[i][0].Is("END"))) b.Items.Add(Parse(s, ref i));
        if (i >= s.Count) throw new SqlError(102, "Incorrect syntax near 'BEGIN'. A BEGIN has no END.");
        i++; return b; }
      if (t[0].Is("IF"))
      { if (i >= s.Count) throw new SqlError(102, "Incorrect syntax near '" + t[t.Count - 1].Text + "'.");
        var n = new IfNode { Cond = t.Skip(1).ToList(), Then = Parse(s, ref i) };
        if (i < s.Count && s[i].Count == 1 && s[i][0].Is("ELSE")) { i++; n.Else = Parse(s, ref i); }
        return n; }
      if (t[0].Is("WHILE"))
      { if (i >= s.Count) throw new SqlError(102, "Incorrect syntax near '" + t[t.Count - 1].Text + "'.");
        return new WhileNode { Cond = t.Skip(1).ToList(), Body = Parse(s, ref i) }; }
      if (t[0].Is("ELSE") || t[0].Is("END")) throw new SqlError(156, "Incorrect syntax near the keyword '" + t[0].Text.ToUpperInvariant() + "'.");
      return new Stmt(t);
    }
  }

  /// <summary>What a rewritten statement needs: the catalog tables it reads and the variables it uses.</summary>
  sealed class Rewrite
  {
    public readonly StringBuilder Sb = new StringBuilder();
    public readonly HashSet<string> Virtuals = new HashSet<string>();
    public readonly HashSet<string> Vars = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    public override string ToString() { return Sb.ToString(); }
  }

  static class Translator
  {
    public const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
    static readonly Regex DateLike = new Regex(@"^\s*(\d{4}-?\d{2}-?\d{2}([ T]\d{1,2}:\d{2}(:\d{2}(\.\d+)?)?)?|\d{1,2}:\d{2}(:\d{2}(\.\d+)?)?)\s*$");
    static readonly HashSet<string> Hints = new HashSet<string> { "NOLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "PAGLOCK", "XLOCK", "READUNCOMMITTED", "READCOMMITTED", "NOWAIT", "SERIALIZABLE", "REPEATABLEREAD" };

    /// <summary>The catalog views the stand-in serves (SQL Server name → temp table).</summary>
    public static readonly Dictionary<string, string> SysViews = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { "INFORMATION_SCHEMA.TABLES", "#is_tables" }, { "INFORMATION_SCHEMA.COLUMNS", "#is_columns" }, { "INFORMATION_SCHEMA.VIEWS", "#is_views" },
      { "SYS.INDEXES", "#sys_indexes" }, { "SYS.INDEX_COLUMNS", "#sys_index_columns" }, { "SYS.FOREIGN_KEYS", "#sys_foreign_keys" },
      { "SYS.FOREIGN_KEY_COLUMNS", "#sys_foreign_key_columns" }, { "SYS.DATABASES", "#sys_databases" }, { "SYSDATABASES", "#sysdatabases" },
      { "SYS.OBJECTS", "#sys_objects" }, { "SYS.TABLES", "#sys_tables" }, { "SYS.COLUMNS", "#sys_columns" }, { "SYSOBJECTS", "#sysobjects" },
      { "SYS.PROCEDURES", "#sys_procedures" }, { "SYSCOLUMNS", "#syscolumns" },
    };

    // SQLite would take an unknown "name" for a string; `name` is always a name.
    public static string Quote(string name) { return "`" + name.Replace("`", "``") + "`"; }
    public static string Lit(string s) { return "'" + s.Replace("'", "''") + "'"; }

    public static int Close(List<Tok> t, int open)
    {
      int depth = 0;
      for (int i = open; i < t.Count; i++)
      { if (t[i].Is("(")) depth++; else if (t[i].Is(")") && --depth == 0) return i; }
      throw new SqlError(102, "Incorrect syntax near '" + t[t.Count - 1].Text + "'.");
    }

    /// <summary>Reads a possibly qualified object name (db.dbo.name, dbo.name, sys.x) at i; returns the name and moves i past it.</summary>
    public static List<string> Parts(List<Tok> t, ref int i)
    {
      var parts = new List<string>();
      while (true)
      {
        if (i < t.Count && t[i].IsName) parts.Add(t[i++].Name); else parts.Add("");
        if (i + 1 < t.Count && t[i].Is(".") && (t[i + 1].IsName || t[i + 1].Is("."))) { i++; continue; }
        break;
      }
      return parts;
    }

    /// <summary>Reads a possibly qualified object name (db.dbo.name, dbo.name, sys.x) at i; returns the name and moves i past it.</summary>
    public static string ObjectName(List<Tok> t, ref int i, out string schema)
    {
      var parts = Parts(t, ref i);
      schema = parts.Count > 1 ? parts[parts.Count - 2] : "";
      return parts[parts.Count - 1];
    }

    static string SqliteType(string decl)
    {
      try { return Col.Of(decl).Affinity.Split(' ')[0]; } catch (SqlError) { return "TEXT"; }
    }

    public static Rewrite Run(List<Tok> t, Session s, int from = 0, int to = -1, Rewrite r = null)
    {
      r = r ?? new Rewrite(); if (to < 0) to = t.Count;
      var limits = new Dictionary<int, string>(); int depth = 0;
      var sb = r.Sb;
      for (int i = from; i < to; i++)
      {
        var x = t[i]; var prev = i > from ? t[i - 1] : null;
        if (sb.Length > 0 && sb[sb.Length - 1] != '(' && !x.Is(")") && !x.Is(",") && !x.Is(".") && !(prev != null && prev.Is("."))) sb.Append(' ');
        switch (x.Kind)
        {
          case K.Str:
            sb.Append(Lit(x.Val));
            if (!DateLike.IsMatch(x.Val)) sb.Append(" COLLATE NOCASE");
            break;
          case K.Num:
            if (x.Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) sb.Append("X'").Append(x.Text.Substring(2)).Append(x.Text.Length % 2 == 1 ? "0'" : "'");
            else sb.Append(x.Text);
            break;
          case K.Var:
            if (x.Text.StartsWith("@@")) sb.Append(GlobalVar(x.Text.Substring(2).ToUpperInvariant(), s));
            else { sb.Append(x.Text); r.Vars.Add(x.Text); }
            break;
          case K.Op:
            if (x.Text == "(") { depth++; sb.Append('('); }
            else if (x.Text == ")")
            { if (limits.TryGetValue(depth, out var lim)) { sb.Append(" LIMIT ").Append(lim); limits.Remove(depth); }
              depth--; sb.Append(')'); }
            else if (x.Text == "+" && (IsStringy(prev, s) || (i + 1 < to && IsStringy(t[i + 1], s)))) sb.Append("||");
            else sb.Append(x.Text);
            break;
          default:
            {
              // qualified names: catalog views, dbo./db.. prefixes
              int j = i;
              var seg = Parts(t, ref j);
              var name = seg[seg.Count - 1]; var schema = seg.Count > 1 ? seg[seg.Count - 2] : "";
              if (j - i > 1 || x.Kind == K.Quoted || SysViews.ContainsKey(name))
              {
                var key = (schema.Equals("dbo", StringComparison.OrdinalIgnoreCase) || schema == "" ? "" : schema + ".") + name;
                if (j - i > 1 && (schema.Equals("sys", StringComparison.OrdinalIgnoreCase) || schema.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase) || SysViews.ContainsKey(key)))
                { if (!SysViews.TryGetValue(key, out var v)) throw new SqlError(208, "Invalid object name '" + schema + "." + name + "'.");
                  r.Virtuals.Add(v); sb.Append("temp.").Append(Quote(v)); i = j - 1; break; }
                if (j - i == 1 && x.Kind == K.Word && SysViews.TryGetValue(name, out var v1) && !(i + 1 < to && t[i + 1].Is("(")))
                { r.Virtuals.Add(v1); sb.Append("temp.").Append(Quote(v1)); break; }
                // keep a column qualifier (t.col): only the dbo/db prefixes go
                while (seg.Count > 1 && (seg[0] == "" || seg[0].Equals("dbo", StringComparison.OrdinalIgnoreCase) || (seg.Count > 2 && s.IsDatabase(seg[0]))))
                  seg.RemoveAt(0);
                sb.Append(string.Join(".", seg.Select(Quote))); i = j - 1; break;
              }
              var u = x.U;
              bool call = i + 1 < to && t[i + 1].Is("(");
              if (call && (u == "CAST" || u == "CONVERT" || u == "TRY_CAST" || u == "TRY_CONVERT"))
              { int close = Close(t, i + 1); string type; int a, b;
                if (u.EndsWith("CONVERT"))
                { int comma = TopComma(t, i + 2, close); if (comma < 0) throw new SqlError(102, "Incorrect syntax near 'CONVERT'.");
                  type = SqliteType(t[i + 2].Name); a = comma + 1; b = TopComma(t, a, close); if (b < 0) b = close; }
                else
                { int asi = -1; int d2 = 0; for (int k = i + 2; k < close; k++) { if (t[k].Is("(")) d2++; else if (t[k].Is(")")) d2--; else if (d2 == 0 && t[k].Is("AS")) asi = k; }
                  if (asi < 0) throw new SqlError(102, "Incorrect syntax near 'CAST'.");
                  type = SqliteType(t[asi + 1].Name); a = i + 2; b = asi; }
                sb.Append("CAST(");
                var inner = Run(t, s, a, b, new Rewrite()); sb.Append(inner.Sb); foreach (var v in inner.Vars) r.Vars.Add(v); foreach (var v in inner.Virtuals) r.Virtuals.Add(v);
                sb.Append(" AS ").Append(type).Append(')'); i = close; break; }
              if ((call && (u == "GETDATE" || u == "SYSDATETIME")) || u == "CURRENT_TIMESTAMP")
              { sb.Append(Now); if (call) i = Close(t, i + 1); break; }
              if (call && u == "COUNT_BIG") { sb.Append("count"); break; }
              if (call && u == "ISNULL") { sb.Append("ifnull"); break; }
              if ((u == "SELECT" || u == "DISTINCT" || u == "ALL") && i + 1 < to && t[i + 1].Is("TOP"))
              { sb.Append(x.Text); i += 2; string lim;
                if (t[i].Is("(")) { int c = Close(t, i); lim = Sub(t, s, i + 1, c, r); i = c; }
                else lim = t[i].Text;
                if (i + 1 < to && t[i + 1].Is("PERCENT")) throw new SqlError(40000, "TOP ... PERCENT is not supported by the SQL Server stand-in.");
                if (i + 2 < to && t[i + 1].Is("WITH") && t[i + 2].Is("TIES")) i += 2;
                limits[depth] = lim; break; }
              if (u == "WITH" && i + 2 < to && t[i + 1].Is("(") && Hints.Contains(t[i + 2].U ?? "")) { i = Close(t, i + 1); break; }
              if (u == "COLLATE" && i + 1 < to) { i++; break; }
              sb.Append(x.Text);
              break;
            }
        }
      }
      if (limits.TryGetValue(depth, out var l0)) sb.Append(" LIMIT ").Append(l0);
      return r;
    }

    static string Sub(List<Tok> t, Session s, int a, int b, Rewrite r)
    {
      var inner = Run(t, s, a, b, new Rewrite());
      foreach (var v in inner.Vars) r.Vars.Add(v);
      return "(" + inner + ")";
    }

    public static int TopComma(List<Tok> t, int a, int b)
    {
      int d = 0;
      for (int k = a; k < b; k++) { if (t[k].Is("(")) d++; else if (t[k].Is(")")) d--; else if (d == 0 && t[k].Is(",")) return k; }
      return -1;
    }

    static bool IsStringy(Tok t, Session s)
    {
      if (t == null) return false;
      if (t.Kind == K.Str) return true;
      return t.Kind == K.Var && !t.Text.StartsWith("@@") && s.VarType(t.Text)?.IsText == true;
    }

    static string GlobalVar(string name, Session s)
    {
      switch (name)
      {
        case "IDENTITY": return "scope_identity()";
        case "VERSION": return Lit(Session.Version);
        case "ROWCOUNT": return s.RowCount.ToString();
        case "TRANCOUNT": return s.TranCount.ToString();
        case "SPID": return s.Spid.ToString();
        case "ERROR": return "0";
        case "SERVERNAME": case "SERVICENAME": return Lit(name == "SERVERNAME" ? Environment.MachineName : "MSSQLSERVER");
        case "LANGUAGE": return "'us_english'";
        case "FETCH_STATUS": return "-1";
        default: throw new SqlError(137, "Must declare the scalar variable \"@@" + name + "\".");
      }
    }
  }
}
