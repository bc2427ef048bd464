using System;
using System.Data;
using System.Data.Common;
using ValroVex.OS;

namespace ValroVex.DB
{
  /// <summary>
  /// Descrizione di un database (motore, connessione, configurazione) e fabbrica degli oggetti ADO.NET del suo motore.
  /// </summary>
  public abstract class Database
  {
    public abstract DatabaseEngine Engine { get; }
    public abstract string BitwiseAnd { get; }
    public abstract string BitwiseOr { get; }
    public abstract string BitwiseNot { get; }
    public abstract string BitwiseXor { get; }

    public abstract string Name { get; set; }
    public abstract string Description { get; }
    public abstract bool IsSet { get; }

    public abstract void Clear();
    public abstract Database Clone();

    public abstract DbConnection NewDbConnection(string connectionString = null);
    public abstract DbCommand NewDbCommand(string commandText = null, DbConnection conn = null);
    public abstract DbDataAdapter NewDbDataAdapter(string commandText = null, DbConnection conn = null);
    public abstract RecordsetUpdater NewRecordsetUpdater(string selectCommand = null);
    public abstract DatabaseManager NewDatabaseManager(DataAccess access = DataAccess.Read);
    public abstract void ReleasePool();

    protected abstract void OnFromString(string connectionString);
    protected abstract string OnToString(DataAccess access);
    protected abstract void OnLoadFromConfig(IConfigSection section);
    protected abstract void OnSaveToConfig(IConfigSection section);
    protected abstract bool OnCheckExists();
    protected abstract void OnCreate();
    protected abstract void OnDrop();

    public static void IsNotSetException(Database database)
    { if (database == null || !database.IsSet) throw new InvalidOperationException("Database non impostato");
    }

    public void FromString(string connectionString)
    { Clear();
      if (!connectionString.IsNullOrEmpty()) OnFromString(connectionString);
    }

    /// <summary>Stringa di connessione per l'accesso richiesto.</summary>
    public string ToString(DataAccess access) => OnToString(access);

    public override string ToString() => Description;

    public void LoadFromConfig(IConfigSection section)
    { Clear();
      OnLoadFromConfig(section);
    }

    public void SaveToConfig(IConfigSection section) => OnSaveToConfig(section);

    public bool CheckExists() { IsNotSetException(this); return OnCheckExists(); }
    public void Create() { IsNotSetException(this); OnCreate(); }
    public void Drop() { IsNotSetException(this); ReleasePool(); OnDrop(); }

    /// <summary>Apre e chiude una connessione: eccezione se il database non è raggiungibile.</summary>
    public void TryConnection(DataAccess access = DataAccess.Read)
    { using (var dc = new DatabaseConnection(this, access)) dc.Open();
    }
  }

  /// <summary>
  /// Connessione a un database con i comandi e gli adattatori del suo motore.
  /// </summary>
  public sealed class DatabaseConnection : IDisposable
  {
    private readonly Database m_db;

    public DatabaseConnection(Database database, DataAccess access = DataAccess.Read)
    { Database.IsNotSetException(database);
      m_db = database;
      Connection = database.NewDbConnection(database.ToString(access));
    }

    public DbConnection Connection { get; private set; }
    public bool IsOpen { get { return Connection.State != ConnectionState.Closed; } }

    public void Open() { if (!IsOpen) Connection.Open(); }
    public void Close() { Connection.Close(); }
    public void Dispose() { Connection.Dispose(); }

    public DbCommand NewDbCommand(string commandText) => m_db.NewDbCommand(commandText, Connection);
    public DbDataAdapter NewDbDataAdapter(string commandText) => m_db.NewDbDataAdapter(commandText, Connection);

    // apre la connessione se necessario e la richiude se non era aperta
    private T Run<T>(Func<T> action)
    { bool open = IsOpen;
      Open();
      try { return action(); }
      finally { if (!open) Close(); }
    }

    public int Execute(string commandText)
    { return Run(() => { using (var cmd = NewDbCommand(commandText)) return cmd.ExecuteNonQuery(); });
    }

    public Any ExecuteScalar(string commandText)
    { return Run(() => { using (var cmd = NewDbCommand(commandText)) return cmd.ExecuteScalar().ToAny(); });
    }

    public T ExecuteScalar<T>(string commandText, T defValue) => ExecuteScalar(commandText).To(defValue);

    public DataTable GetSchema(string collectionName, params string[] restrictions)
    { return Run(() => Connection.GetSchema(collectionName, restrictions));
    }
  }
}
