using System;

namespace ValroVex.DB
{
  /// <summary>
  /// Lettura e modifica dello schema di un database (tabelle, colonne, chiavi, viste); i motori implementano gli hook.
  /// </summary>
  public abstract class DatabaseManager : IDisposable
  {
    protected readonly Database m_db;
    protected readonly DatabaseConnection m_dbc;
    private bool m_open;

    protected DatabaseManager(Database database, DataAccess access = DataAccess.Read)
    { Database.IsNotSetException(database);
      m_db = database;
      m_dbc = new DatabaseConnection(m_db, access);
    }

    public void Dispose()
    { if (m_open) OnClose();
      m_open = false;
      m_dbc.Dispose();
    }

    protected virtual void OnOpen() { }
    protected virtual void OnClose() { }

    // apre la connessione alla prima operazione
    private T Run<T>(Func<T> action)
    { if (!m_open)
      { m_dbc.Open();
        OnOpen();
        m_open = true;
      }
      return action();
    }
    private void Run(Action action) { Run(() => { action(); return true; }); }

    protected abstract string[] OnGetTablesNames(string name);
    protected abstract TableColumnCollection OnGetTableColumns(string name);
    protected abstract TableKeyCollection OnGetTableKeys(string name, bool includeForeign);
    protected abstract void OnCreateTable(TableSchema table);
    protected abstract void OnDropTable(string name);
    protected abstract void OnRenameTable(string name, string newName);
    protected abstract void OnAddColumn(TableSchema table, TableColumn column);
    protected abstract void OnAlterColumn(TableSchema table, TableColumnChanges changes);
    protected abstract void OnDropColumn(TableSchema table, TableColumn column);
    protected abstract void OnRenameColumn(TableSchema table, TableColumn column);
    protected abstract void OnAddKey(TableSchema table, TableKey key);
    protected abstract void OnDropKey(TableSchema table, TableKey key);
    protected abstract string[] OnGetViewsNames(string name);
    protected abstract ViewSchema OnGetView(string name);
    protected abstract void OnCreateView(ViewSchema view);
    protected abstract void OnDropView(string name);

    public string[] GetTablesNames(string name = null) => Run(() => OnGetTablesNames(name));
    public bool TableExists(string name) => !name.IsNullOrEmpty() && GetTablesNames(name).Length > 0;
    public TableColumnCollection GetTableColumns(string name) => Run(() => OnGetTableColumns(name));
    public TableKeyCollection GetTableKeys(string name, bool includeForeign = false) => Run(() => OnGetTableKeys(name, includeForeign));
    public void CreateTable(TableSchema table) => Run(() => OnCreateTable(table));
    public void DropTable(string name) => Run(() => OnDropTable(name));
    public void RenameTable(string name, string newName) => Run(() => OnRenameTable(name, newName));
    public void AddColumn(TableSchema table, TableColumn column) => Run(() => OnAddColumn(table, column));
    public void AlterColumn(TableSchema table, TableColumnChanges changes) => Run(() => OnAlterColumn(table, changes));
    public void DropColumn(TableSchema table, TableColumn column) => Run(() => OnDropColumn(table, column));
    public void RenameColumn(TableSchema table, TableColumn column) => Run(() => OnRenameColumn(table, column));
    public void AddKey(TableSchema table, TableKey key) => Run(() => OnAddKey(table, key));
    public void DropKey(TableSchema table, TableKey key) => Run(() => OnDropKey(table, key));
    public string[] GetViewsNames(string name = null) => Run(() => OnGetViewsNames(name));
    public ViewSchema GetView(string name) => Run(() => OnGetView(name));
    public void CreateView(ViewSchema view) => Run(() => OnCreateView(view));
    public void DropView(string name) => Run(() => OnDropView(name));
  }
}
