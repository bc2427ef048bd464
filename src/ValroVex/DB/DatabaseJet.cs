using System;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using ValroVex.OS;

namespace ValroVex.DB
{
  /// <summary>
  /// Database Access (Jet) in un file .mdb, attraverso OleDb e ADOX.
  /// </summary>
  public sealed class DatabaseJet : Database
  {
    private string m_name, m_pass, m_system;

    public DatabaseJet() { Clear(); }
    public DatabaseJet(Database database)
    { var jet = database as DatabaseJet;
      if (jet == null) Clear();
      else
      { Name = jet.Name;
        Password = jet.Password;
        SystemDatabase = jet.SystemDatabase;
        RowLocking = jet.RowLocking;
      }
    }
    public DatabaseJet(string connectionString) { FromString(connectionString); }

    public override DatabaseEngine Engine { get { return DatabaseEngine.Jet; } }
    public override string BitwiseAnd { get { return "BAND"; } }
    public override string BitwiseOr { get { return "BOR"; } }
    public override string BitwiseNot { get { return "BNOT"; } }
    public override string BitwiseXor { get { return "BXOR"; } }

    /// <summary>File del database.</summary>
    public override string Name { get { return m_name; } set { m_name = value.ValidTrimmedString(); } }
    public string Password { get { return m_pass; } set { m_pass = value.ValidString(); } }
    /// <summary>File di sistema (workgroup) per la sicurezza utente.</summary>
    public string SystemDatabase { get { return m_system; } set { m_system = value.ValidTrimmedString(); } }
    public bool RowLocking { get; set; }

    public override string Description { get { return !IsSet ? "Non impostato" : String.Format("Jet: '{0}'", Name); } }
    public override bool IsSet { get { return !Name.IsNullOrEmpty(); } }

    public override void Clear()
    { Name = "";
      Password = "";
      SystemDatabase = "";
      RowLocking = true;
    }

    public override Database Clone() { return new DatabaseJet(this); }

    private static string Key(OleDbParams p) { return EnumStringAttribute.FirstStringOf(p); }

    protected override void OnFromString(string connectionString)
    { var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
      Func<string, string> get = _k => builder.ContainsKey(_k) ? builder[_k] as string : null;
      Name = get("Data Source");
      Password = get(Key(OleDbParams.DatabasePassword));
      SystemDatabase = get(Key(OleDbParams.SystemDatabase));
      RowLocking = get(Key(OleDbParams.DatabaseLockingMode)) != ((int)OleDbLockingMode.PageLevel).ToString();
    }

    protected override string OnToString(DataAccess access)
    { var builder = new DbConnectionStringBuilder();
      builder["Provider"] = Key(OleDbParams.Provider);
      builder["Data Source"] = Name;
      builder[Key(OleDbParams.Mode)] = EnumStringAttribute.FirstStringOf(access == DataAccess.Read ? OleDbMode.Read : OleDbMode.ShareDenyNone);
      builder[Key(OleDbParams.DatabaseLockingMode)] = (int)(RowLocking ? OleDbLockingMode.RowLevel : OleDbLockingMode.PageLevel);
      if (!Password.IsNullOrEmpty()) builder[Key(OleDbParams.DatabasePassword)] = Password;
      if (!SystemDatabase.IsNullOrEmpty()) builder[Key(OleDbParams.SystemDatabase)] = SystemDatabase;
      return builder.ConnectionString;
    }

    protected override void OnLoadFromConfig(IConfigSection section)
    { Name = section.GetValue("File");
      Password = section.GetValue("Password");
      SystemDatabase = section.GetValue("SystemDatabase");
    }

    protected override void OnSaveToConfig(IConfigSection section)
    { section.SetValue("File", Name, DataEncrypt.Default);
      section.SetValue("Password", Password, DataEncrypt.Default);
      section.SetValue("SystemDatabase", SystemDatabase, DataEncrypt.Default);
    }

    public override DbConnection NewDbConnection(string connectionString = null) { return new OleDbConnection(connectionString); }
    public override DbCommand NewDbCommand(string commandText = null, DbConnection conn = null) { return new OleDbCommand(commandText, conn as OleDbConnection); }
    public override DbDataAdapter NewDbDataAdapter(string commandText = null, DbConnection conn = null) { return new OleDbDataAdapter(commandText, conn as OleDbConnection); }
    public override RecordsetUpdater NewRecordsetUpdater(string selectCommand = null) { return new RecordsetUpdaterJet(this, selectCommand); }
    public override DatabaseManager NewDatabaseManager(DataAccess access = DataAccess.Read) { return new DatabaseManagerJet(this, access); }
    public override void ReleasePool() { OleDbConnection.ReleaseObjectPool(); }

    protected override bool OnCheckExists() { return File.Exists(Name); }
    protected override void OnCreate() { new ADOX.Catalog().Create(ToString(DataAccess.Updatable)); }
    protected override void OnDrop() { File.Delete(Name); }

    private sealed class RecordsetUpdaterJet : RecordsetUpdater
    {
      public RecordsetUpdaterJet(DatabaseJet database, string selectCommand) : base(database, selectCommand) { }

      protected override string ParameterMarker(string name) => "?";

      protected override void OnOpen(DbDataAdapter adapter)
      { var da = (OleDbDataAdapter)adapter;
        da.RowUpdating += (s, e) => OnRowUpdating(e);
        da.RowUpdated += (s, e) => OnRowUpdated(e);
      }
    }
  }
}
