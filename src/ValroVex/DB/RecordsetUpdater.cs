using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using ValroVex.Data;

namespace ValroVex.DB
{
  /// <summary>
  /// Riporta nel database le modifiche di un recordset aperto su una sola tabella: INSERT, UPDATE e DELETE
  /// composti dallo schema della select, con le colonne chiave scelte da <see cref="SetKey"/>.
  /// </summary>
  public abstract class RecordsetUpdater : IDisposable
  {
    private sealed class Column
    { public string Name, Base;
      public bool IsKey, IsUpdatable;
    }

    private readonly Database m_db;
    private readonly List<Column> m_columns = new List<Column>();
    private DatabaseConnection m_dc;
    private DbDataAdapter m_da;
    private string m_table;
    private string[] m_keys;
    private string m_identity;

    protected RecordsetUpdater(Database database, string selectCommand)
    { m_db = database;
      SelectCommand = selectCommand;
    }

    public string SelectCommand { get; private set; }

    public event EventHandler<RowUpdatingEventArgs> RowUpdating;
    public event EventHandler<RowUpdatedEventArgs> RowUpdated;

    /// <summary>Collega gli eventi dell'adattatore del motore a <see cref="OnRowUpdating"/> e <see cref="OnRowUpdated"/>.</summary>
    protected abstract void OnOpen(DbDataAdapter adapter);

    /// <summary>Segnaposto del parametro nel testo del comando.</summary>
    protected virtual string ParameterMarker(string name) => name;

    protected virtual string IdentityCommand => "SELECT @@IDENTITY";

    /// <summary>Stato dello schema letto da <see cref="Open"/>: aggiornamenti possibili solo se SelfUpdatable.</summary>
    public RecordsetUpdaterState State
    { get { return m_da == null ? RecordsetUpdaterState.Closed : m_schemaState != RecordsetUpdaterState.SelfUpdatable ? m_schemaState : m_keys.Length > 0 ? m_schemaState : RecordsetUpdaterState.MissingKey; }
    }
    private RecordsetUpdaterState m_schemaState;

    public void Open()
    { Dispose();
      m_dc = new DatabaseConnection(m_db, DataAccess.Updatable);
      DataTable schema;
      m_dc.Open();
      try
      { using (var cmd = m_dc.NewDbCommand(SelectCommand))
        using (var dr = cmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo)) schema = dr.GetSchemaTable();
      }
      finally { m_dc.Close(); }
      Func<DataRow, string, object> value = (_row, _name) => schema.Columns.Contains(_name) ? _row[_name] : null;
      var tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      if (schema != null) foreach (DataRow row in schema.Rows)
      { string name = value(row, "ColumnName") as string, bname = value(row, "BaseColumnName") as string, table = value(row, "BaseTableName") as string;
        if (true.Equals(value(row, "IsHidden")) || name.IsNullOrEmpty()) continue;
        if (!table.IsNullOrEmpty()) tables.Add(table);
        m_columns.Add(new Column
        { Name = name, Base = bname.IsNullOrEmpty() ? name : bname,
          IsKey = true.Equals(value(row, "IsKey")),
          IsUpdatable = !bname.IsNullOrEmpty() && !true.Equals(value(row, "IsReadOnly")) && !true.Equals(value(row, "IsAutoIncrement")) && !true.Equals(value(row, "IsRowVersion"))
        });
      }
      m_table = tables.FirstOrDefault();
      m_da = m_dc.NewDbDataAdapter(SelectCommand);
      OnOpen(m_da);
      SetKey(RecordsetUpdaterKey.PrimaryKey);
      m_schemaState = schema == null ? RecordsetUpdaterState.IncompleteSchema
        : tables.Count != 1 ? (tables.Count == 0 ? RecordsetUpdaterState.MissingTableName : RecordsetUpdaterState.JoinNotSupported)
        : !m_columns.Any(_c => _c.IsUpdatable) ? RecordsetUpdaterState.MissingColumns : RecordsetUpdaterState.SelfUpdatable;
    }

    /// <summary>
    /// Sceglie le colonne che identificano il record: la chiave primaria, una colonna (Identity/Auto, valore letto dopo l'inserimento;
    /// Custom, elenco separato da virgole) o la chiave primaria più una colonna di versione (Version).
    /// </summary>
    public void SetKey(RecordsetUpdaterKey key, string columns = null)
    { var names = columns.ValidTrimmedString("").Split(',').Select(_n => Query.ParseName(_n)).Where(_n => !_n.IsNullOrEmpty());
      var pk = m_columns.Where(_c => _c.IsKey).Select(_c => _c.Name);
      switch (key)
      { case RecordsetUpdaterKey.PrimaryKey: names = pk; break;
        case RecordsetUpdaterKey.Version: names = pk.Concat(names); break;
        case RecordsetUpdaterKey.Identity:
        case RecordsetUpdaterKey.Auto: m_identity = names.FirstOrDefault(); break;
      }
      m_keys = names.ToArray();
      m_da.InsertCommand = m_da.UpdateCommand = m_da.DeleteCommand = null;
    }

    // comando con i parametri creati da param(colonna, versione) nell'ordine del testo
    private DbCommand NewCommand(Func<Func<Column, DataRowVersion, string>, string> text)
    { var cmd = m_db.NewDbCommand(null, m_dc.Connection);
      int n = 0;
      cmd.CommandText = text((_c, _v) =>
      { var p = cmd.CreateParameter();
        p.ParameterName = "@p" + (++n);
        p.SourceColumn = _c.Name;
        p.SourceVersion = _v;
        cmd.Parameters.Add(p);
        return ParameterMarker(p.ParameterName);
      });
      return cmd;
    }

    public int Update(DataTable table)
    { if (m_da == null) throw new RecordsetException(RecordsetExceptionCode.UpdaterNotOpen);
      if (State != RecordsetUpdaterState.SelfUpdatable)
        throw new RecordsetException(RecordsetExceptionCode.NotSelfUpdatable, new InvalidOperationException(EnumStringAttribute.FirstStringOf(State)));
      if (m_da.InsertCommand == null)
      { var tb = Query.FormatName(m_table);
        Func<Column, string> name = _c => Query.FormatName(_c.Base);
        var set = m_columns.Where(_c => _c.IsUpdatable && table.Columns.Contains(_c.Name)).ToList();
        var keys = m_keys.Select(_k => m_columns.First(_c => _c.Name.EqualsNoCase(_k))).ToList();
        Func<Func<Column, DataRowVersion, string>, string> where = _p => String.Join(" AND ", keys.Select(_c => name(_c) + " = " + _p(_c, DataRowVersion.Original)));
        m_da.InsertCommand = NewCommand(_p => $"INSERT INTO {tb} ({String.Join(", ", set.Select(name))}) VALUES ({String.Join(", ", set.Select(_c => _p(_c, DataRowVersion.Current)))})");
        m_da.UpdateCommand = NewCommand(_p => $"UPDATE {tb} SET {String.Join(", ", set.Select(_c => name(_c) + " = " + _p(_c, DataRowVersion.Current)))} WHERE {where(_p)}");
        m_da.DeleteCommand = NewCommand(_p => $"DELETE FROM {tb} WHERE {where(_p)}");
      }
      return m_da.Update(table);
    }

    protected void OnRowUpdating(RowUpdatingEventArgs e)
    { RowUpdating?.Invoke(this, e);
      // Mono lega i parametri prima dell'evento: li rilegge dalla riga, che l'evento può aver cambiato (come fa .NET)
      if (e.Command != null && e.Row != null && e.Row.RowState != DataRowState.Deleted)
        foreach (DbParameter p in e.Command.Parameters)
          if (!String.IsNullOrEmpty(p.SourceColumn) && e.Row.Table.Columns.Contains(p.SourceColumn))
            p.Value = e.Row[p.SourceColumn, p.SourceVersion];
    }

    protected void OnRowUpdated(RowUpdatedEventArgs e)
    { if (e.StatementType == StatementType.Insert && e.Status == UpdateStatus.Continue && m_identity != null && e.Row.Table.Columns.Contains(m_identity))
      { using (var cmd = m_db.NewDbCommand(IdentityCommand, (DbConnection)e.Command.Connection))
        { cmd.Transaction = (DbTransaction)e.Command.Transaction;
          var column = e.Row.Table.Columns[m_identity];
          bool ro = column.ReadOnly;
          column.ReadOnly = false;
          try { e.Row[column] = Convert.ChangeType(cmd.ExecuteScalar(), column.DataType); }
          finally { column.ReadOnly = ro; }
        }
      }
      RowUpdated?.Invoke(this, e);
    }

    public void ConnectionOpen() { if (m_dc != null) m_dc.Open(); }
    public void ConnectionClose() { if (m_dc != null) m_dc.Close(); }

    public void Dispose()
    { if (m_da != null)
      { foreach (var cmd in new DbCommand[] { m_da.InsertCommand, m_da.UpdateCommand, m_da.DeleteCommand, m_da.SelectCommand }) cmd.DisposeIfValid();
        m_da.Dispose();
        m_da = null;
      }
      if (m_dc != null) m_dc.Dispose();
      m_dc = null;
      m_columns.Clear();
    }
  }

  internal sealed class RecordsetUpdaterSql : RecordsetUpdater
  {
    public RecordsetUpdaterSql(DatabaseSql database, string selectCommand) : base(database, selectCommand)
    { }

    protected override void OnOpen(DbDataAdapter adapter)
    { var da = (SqlDataAdapter)adapter;
      da.RowUpdating += (s, e) => OnRowUpdating(e);
      da.RowUpdated += (s, e) => OnRowUpdated(e);
    }
  }
}
