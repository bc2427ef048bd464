// Stands in for SQL Server (none can be had here): the server program, one session per client connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
  static class Program
  {
    static int Main(string[] args)
    {
      int port = 14330; string data = "run/sqldata";
      for (int i = 0; i + 1 < args.Length; i += 2)
      { if (args[i] == "--port") port = int.Parse(args[i + 1]); else if (args[i] == "--data") data = args[i + 1]; }
      Engine.Init(Path.GetFullPath(data));
      var listener = new TcpListener(IPAddress.Loopback, port);
      listener.Start();
      Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}, databases in {1}", port, Engine.DataDir);
      while (true)
      {
        var client = listener.AcceptTcpClient();
        var th = new Thread(() => new Session(client).Run()) { IsBackground = true };
        th.Start();
      }
    }
  }

  sealed class Var { public Col Type; public object Value = DBNull.Value; }

  /// <summary>Variables of a batch or of a procedure call.</summary>
  sealed class Scope
  {
    public readonly Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
    public bool InProc; public int Return;
  }

  sealed class ReturnSignal : Exception { public ReturnSignal() : base("RETURN") { } }

  sealed partial class Session
  {
    public const string Version = "Microsoft SQL Server 2012 - 11.0.2100.60 (X64) \n\tFeb 10 2012 19:39:15 \n\tCopyright (c) Microsoft Corporation\n\tExpress Edition (64-bit) (SQL Server stand-in on SQLite)\n";
    [ThreadStatic] public static Session Current;
    public static readonly bool Log = Environment.GetEnvironmentVariable("SQLSTANDIN_LOG") == "1";
    static int s_spid = 50;

    readonly TcpClient m_tcp; readonly NetworkStream m_ns;
    int m_packetSize = 4096; byte m_packetId;
    public readonly int Spid = Interlocked.Increment(ref s_spid);
    public volatile string Db = "master";
    public string LoginName = "sa", LoginDb = "master";
    public int RowCount, TranCount;
    public object LastIdentity;
    public bool NoCount, FmtOnly, Browse;
    public string IdentityInsert;
    public Scope Sc = new Scope();
    TdsWriter w;
    readonly Dictionary<string, KeyValuePair<int, SqliteConnection>> m_conns = new Dictionary<string, KeyValuePair<int, SqliteConnection>>(StringComparer.OrdinalIgnoreCase);
    SqliteConnection m_tran; long m_tranId;

    public Session(TcpClient tcp) { m_tcp = tcp; m_tcp.NoDelay = true; m_ns = tcp.GetStream(); }

    public void Run()
    {
      Current = this;
      Engine.Sessions.Add(this);
      try
      {
        while (true)
        {
          int type, status;
          var msg = Read(out type, out status);
          if (msg == null) break;
          w = new TdsWriter();
          if (Log) Console.WriteLine("[{0}] type {1:X2} status {2:X2}: {3}", Spid, type, status, type == 1 || type == 3 ? new string(Encoding.Unicode.GetString(msg, 0, msg.Length & ~1).Where(ch => ch >= ' ' && ch < 0x7F).ToArray()) : "");
          if ((status & 0x18) != 0) Reset();
          bool close = false;
          try
          {
            switch (type)
            {
              case 0x12: PreLogin(); break;
              case 0x10: close = !Login(msg); break;
              case 0x01: { var r = new TdsReader(msg); r.SkipAllHeaders(); Batch(Encoding.Unicode.GetString(msg, r.P, msg.Length - r.P), new Scope(), "", 1); break; }
              case 0x03: Rpc(msg); break;
              case 0x0E: Tm(msg); break;
              case 0x06: w.Done(0xFD, TdsWriter.DoneAttn, 0, 0); break;
              default: throw new SqlError(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect.", 20);
            }
          }
          catch (Exception e) when (!(e is IOException))
          { var se = e as SqlError ?? new SqlError(50000, "SQL Server stand-in: " + e.Message);
            if (Log) Console.WriteLine("[{0}] error {1}: {2}", Spid, se.Number, se is SqlError && e == se ? e.Message : e.ToString());
            w.Message(true, se.Number, se.Message, se.Class); w.Done(0xFD, TdsWriter.DoneError, 0, 0); }
          Send(w.S.ToArray());
          if (close) break;
        }
      }
      catch (IOException) { }
      catch (ObjectDisposedException) { }
      catch (Exception e) { Console.Error.WriteLine("session {0}: {1}", Spid, e); }
      finally
      {
        Engine.Sessions.Remove(this);
        foreach (var c in m_conns.Values) c.Value.Dispose();
        m_tcp.Close();
      }
    }

    byte[] Read(out int type, out int status)
    {
      var ms = new MemoryStream(); type = status = 0;
      var h = new byte[8];
      do
      {
        if (!Fill(h, 8)) return null;
        type = h[0]; status = h[1] | status & 0x18;
        int len = h[2] << 8 | h[3];
        var p = new byte[len - 8];
        if (!Fill(p, p.Length)) return null;
        ms.Write(p, 0, p.Length);
      } while ((h[1] & 1) == 0);
      return ms.ToArray();
    }

    bool Fill(byte[] b, int n)
    {
      for (int o = 0; o < n;) { int k = m_ns.Read(b, o, n - o); if (k <= 0) return false; o += k; }
      return true;
    }

    void Send(byte[] data)
    {
      int max = m_packetSize - 8, o = 0;
      do
      {
        int n = Math.Min(max, data.Length - o);
        var p = new byte[n + 8];
        p[0] = 4; p[1] = (byte)(o + n >= data.Length ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
        p[4] = (byte)(Spid >> 8); p[5] = (byte)Spid; p[6] = ++m_packetId;
        Array.Copy(data, o, p, 8, n);
        m_ns.Write(p, 0, p.Length);
        o += n;
      } while (o < data.Length);
    }

    void PreLogin()
    {
      // VERSION, ENCRYPTION (not supported), INSTOPT, MARS (off)
      byte[] opts = { 0, 1, 2, 4 }; int[] lens = { 6, 1, 1, 1 };
      int off = opts.Length * 5 + 1;
      for (int i = 0; i < opts.Length; i++) { w.B(opts[i]); w.B(off >> 8); w.B(off); w.B(0); w.B(lens[i]); off += lens[i]; }
      w.B(0xFF);
      w.Bytes(new byte[] { 11, 0, 2100 >> 8, 2100 & 0xFF, 0, 0 }); w.B(2); w.B(0); w.B(0);
    }

    bool Login(byte[] m)
    {
      var r = new TdsReader(m);
      Func<int, string> field = at => { r.P = at; int o = r.U16(), n = r.U16(); r.P = o; return r.Uni(n); };
      int size = BitConverter.ToInt32(m, 8);
      var user = field(40); var db = field(68);
      if (user.Length == 0 && (m[25] & 0x80) != 0) user = "Administrator";
      LoginName = user.Length > 0 ? user : "sa";
      if (db.Length == 0) db = "master";
      if (!Engine.Exists(db))
      {
        w.Message(true, 4060, "Cannot open database \"" + db + "\" requested by the login. The login failed.", 11);
        w.Message(true, 18456, "Login failed for user '" + LoginName + "'.", 14);
        w.Done(0xFD, TdsWriter.DoneError, 0, 0);
        return false;
      }
      Db = LoginDb = Engine.CanonicalName(db);
      w.EnvChange(1, Db, "master");
      w.Message(false, 5701, "Changed database context to '" + Db + "'.", 0);
      w.EnvChangeBytes(7, TdsWriter.Collation, new byte[0]);
      w.EnvChange(2, "us_english", "");
      w.Message(false, 5703, "Changed language setting to us_english.", 0);
      w.LoginAck();
      if (size >= 512 && size <= 32767) m_packetSize = size;
      w.EnvChange(4, m_packetSize.ToString(), "4096");
      w.Done(0xFD, 0, 0, 0);
      return true;
    }

    void Reset()
    {
      if (m_tran != null) { try { Exec(m_tran, "ROLLBACK"); } catch { } m_tran = null; TranCount = 0; }
      Db = LoginDb; NoCount = FmtOnly = Browse = false; IdentityInsert = null; LastIdentity = null; Sc = new Scope();
    }

    public bool IsDatabase(string name) { return Engine.Exists(name); }

    /// <summary>The SQLite connection of the current (or named) database of this session.</summary>
    public SqliteConnection Conn(string db = null)
    {
      db = db ?? Db;
      int gen = Engine.Generation(db);
      if (m_conns.TryGetValue(db, out var kv))
      { if (kv.Key == gen) return kv.Value;
        kv.Value.Dispose(); m_conns.Remove(db); }
      if (!Engine.Exists(db)) throw new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
      var c = Engine.Open(db);
      m_conns[db] = new KeyValuePair<int, SqliteConnection>(gen, c);
      return c;
    }

    public void CloseConn(string db)
    {
      if (m_conns.TryGetValue(db, out var kv)) { kv.Value.Dispose(); m_conns.Remove(db); }
    }

    public static void Exec(SqliteConnection c, string sql)
    {
      using (var cmd = c.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
    }

    // ---- transactions (TM requests and BEGIN TRAN/COMMIT/ROLLBACK in text)

    byte[] TranBytes(long id) { return BitConverter.GetBytes(id); }

    public void BeginTran()
    {
      if (TranCount++ > 0) return;
      m_tran = Conn(); Exec(m_tran, "BEGIN");
      m_tranId = DateTime.UtcNow.Ticks;
      w.EnvChangeBytes(8, TranBytes(m_tranId), new byte[0]);
    }

    public void EndTran(bool commit)
    {
      if (TranCount == 0) throw new SqlError(commit ? 3902 : 3903, "The " + (commit ? "COMMIT" : "ROLLBACK") + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
      if (commit && --TranCount > 0) return;
      TranCount = 0;
      try { Exec(m_tran, commit ? "COMMIT" : "ROLLBACK"); } finally { m_tran = null; }
      w.EnvChangeBytes(commit ? 9 : 10, new byte[0], TranBytes(m_tranId));
    }

    void Tm(byte[] m)
    {
      var r = new TdsReader(m); r.SkipAllHeaders();
      int req = r.U16();
      switch (req)
      {
        case 5: BeginTran(); break;
        case 7: EndTran(true); break;
        case 8: EndTran(false); break;
        case 9: break;
        default: throw new SqlError(4002, "Unsupported transaction manager request " + req + ".");
      }
      w.Done(0xFD, 0, 0, 0);
    }

    // ---- RPC: sp_executesql and stored procedures

    void Rpc(byte[] m)
    {
      var r = new TdsReader(m); r.SkipAllHeaders();
      int n = r.U16(); string name;
      if (n == 0xFFFF)
      { int id = r.U16();
        name = id == 10 ? "sp_executesql" : throw new SqlError(2812, "Could not find stored procedure id " + id + ".", 16); }
      else name = r.Uni(n);
      r.U16();
      var args = new List<KeyValuePair<string, Var>>();
      while (!r.End && r.B() is int first)
      {
        r.P--;
        if (first == 0x80 || first == 0xFF) break;
        var pname = r.BVar(); r.B();
        int tds, maxLen; var type = r.TypeInfo(out tds, out maxLen);
        var v = new Var { Type = type, Value = r.Value(type, tds, maxLen) };
        args.Add(new KeyValuePair<string, Var>(pname, v));
      }
      var sc = new Scope { InProc = true };
      try
      {
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
          if (args.Count == 0) throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
          for (int i = 2; i < args.Count; i++) sc.Vars[args[i].Key] = args[i].Value;
          try { Batch(args[0].Value.Value as string ?? "", sc, "", 0); } catch (ReturnSignal) { }
        }
        else CallProc(name, args, sc);
        w.ReturnStatus(sc.Return);
        w.Done(0xFE, 0, 0, 0);
      }
      catch (Exception ex) when (!(ex is IOException))
      {
        var e = ex as SqlError ?? new SqlError(50000, "SQL Server stand-in: " + ex.Message);
        if (Log) Console.WriteLine("[{0}] error {1}: {2}", Spid, e.Number, ex == e ? e.Message : ex.ToString());
        w.Message(true, e.Number, e.Message, e.Class, name);
        w.Done(0xFE, TdsWriter.DoneError, 0, 0);
      }
    }

    public Col VarType(string name)
    {
      return Sc.Vars.TryGetValue(name, out var v) ? v.Type : null;
    }
  }
}
