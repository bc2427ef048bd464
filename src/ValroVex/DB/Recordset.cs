/*
 * Loads the rows of a SQL SELECT into the inherited Rowset table and lets typed records read and
 * write them. Settings such as Source, Filter, Sort, access and paging can be changed only while
 * the recordset is closed. Open copies those settings, clones the database, builds OpenSelect and
 * fills the table schema, and prepares a RecordsetUpdater when access is Updatable. Reload then
 * reads rows through a DbDataReader, either all at once or one per MoveNext in Sequential mode.
 * Paging first runs a nested sequential Recordset over the id column and turns the chosen ids into
 * an IN filter. Record wraps one DataRow, or holds its own values while detached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Dynamic;
using System.Web;
using System.Web.UI;
using ValroVex.Data;
using ValroVex.Threading;
using Newtonsoft.Json;

namespace ValroVex.DB
{
  public class Recordset : Rowset
  {

    /// <summary>
    /// Database given to the constructor; Open passes it through OnInitDatabase and keeps a clone
    /// in m_db.
    /// </summary>
    private Database m_database;
    /// <summary>
    /// Configured values behind Source, SourceParams, Filter and Sort; Open snapshots them into
    /// m_source, m_sourceParams, m_filter and m_sort.
    /// </summary>
    private string   m_openSource;
    private string   m_openParams;
    private string   m_openFilter;
    private string   m_openSort;

    protected DataAccess           m_access;
    protected bool                 m_skipLoad;
    protected bool                 m_preloadCount;
    protected bool                 m_sequential;
    protected RecordsetPageIndexBy m_pageIndexBy;
    protected int                  m_pageIndex;
    protected int                  m_pageSize;
    protected Any                  m_pageWithId;

    
    /// <summary>
    /// Non-null only between a successful Open and Close; IsOpen tests this field.
    /// </summary>
    private  Database m_db;
    protected string  m_source;
    protected string  m_sourceParams;
    protected string  m_filter;
    protected string  m_sort;

    /// <summary>
    /// Cached result of GetSourceCount; -1 means not yet computed, and Close sets it back to -1.
    /// </summary>
    private int m_sourceCount;
    /// <summary>
    /// SELECT run by BeginRead: OpenSelect, or the paged query built by Reload.
    /// </summary>
    private string m_drselect;
    /// <summary>
    /// Set by Reload only when PreloadCount is on; Count calls it lazily while a reader is active.
    /// </summary>
    private Func<int> DRCount;
    private DatabaseConnection m_drdc;
    private DbCommand m_drc;
    private DbDataReader m_dr;
    /// <summary>
    /// Count value taken from DRCount; -1 means DRCount has not been asked yet for the current
    /// reader.
    /// </summary>
    private int m_drcount;


    /// <summary>
    /// Per-thread depth of nested Open calls, used only to tag debug output; each Open restores the
    /// value it found.
    /// </summary>
    [ThreadStatic]
    private static int s_nested;


    public Recordset(Database database, string source = null)
    { m_database = database;
      // InitParams calls Close, so a new recordset starts closed with default settings.
      InitParams(source);
    }

    protected override void Dispose(bool disposing)
    { if (!IsDisposed)
      { InitParams(null);
        m_database = null;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Counts the rows a source returns by wrapping it in SELECT COUNT(1). Any failure is passed to
    /// Fault.Catch, and the method then returns 0.
    /// </summary>
    public static int GetRecordCount(Database database, string source, string filter = null)
    { int count = 0;
      source = source.ValidString("");
      if (source.Length > 0)
      { try
        { using (Fault.ActionThrow(FaultSeverity.Warning))
          { Fault.DebugInit(default(Any));
            // A trailing ORDER BY is cut only when it comes after the last ')'. "SELECT * FROM T
            // ORDER BY A" loses its sort. In "SELECT * FROM (SELECT TOP 5 * FROM T ORDER BY A) Q"
            // the ORDER BY is before the ')', so it stays.
            int i = source.LastIndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase);
            int p = source.LastIndexOf(')');
            if (i >= 0 && i > p) source = source.Substring(0, i);
            if (source.Length > 0) source = QuerySelect.SimpleAllColumns(source, filter);
            if (source.Length > 0)
            { using (Fault.ActionThrow(FaultSeverity.Warning))
              { using (DatabaseConnection dc = new DatabaseConnection(database))
                { source = String.Format("SELECT COUNT(1) FROM ({0}) AS CountTable", source);
                  // The scalar is cast straight to int, so the provider must return COUNT as an
                  // int.
                  count  = (int)dc.ExecuteScalar(source);
                }
              }
            }
            Fault.DebugMethod(count, source);
          }
        }
        catch (Exception ex)
        { Fault.Catch(ex);
        }
      }
      return count;
    }

    /// <summary>
    /// SchemaOnly with KeyInfo asks the provider for column and key metadata without fetching rows;
    /// returns null if the query fails or yields no schema table.
    /// </summary>
    public static RecordsetSchema GetSchema(Database database, string source, string filter = null)
    { RecordsetSchema schema = null;
      source = QuerySelect.SimpleAllColumns(source, filter);
      if (source.Length > 0)
      { try
        { using (Fault.ActionThrow(FaultSeverity.Warning))
          { using (DatabaseConnection dc = new DatabaseConnection(database))
            { dc.Open();
              CommandBehavior options = CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo;
              using (DbCommand dbc = dc.NewDbCommand(source))
              { using (DbDataReader dbr = dbc.ExecuteReader(options))
                { var table = dbr.GetSchemaTable();
                  if (table != null) schema = (RecordsetSchema)table;
                }
              }
            }
          }
        }
        catch (Exception ex)
        { Fault.Catch(ex, source);
        }
      }
      return schema;
    }


    /// <summary>
    /// True only while m_db is set, that is from a successful Open until Close.
    /// </summary>
    public bool IsOpen
    { get { return (m_db != null); }
    }

    public bool IsOpenRow { get; private set; }

    protected void _IsNotOpenException()
    { if (!IsOpen) throw new RecordsetException(RecordsetExceptionCode.NotOpen);
    }

    /// <summary>
    /// Returns true only when the recordset is not disposed and closed. When it is open, a
    /// ClosedOnlyParam exception is handed to Fault.Catch with the property name, and false tells
    /// the setter to skip the assignment.
    /// </summary>
    internal protected bool _ClosedOnlyException(params Any[] values)
    { var result = !IsDisposed;
      if (result)
      { result = !IsOpen;
        if (!result) Fault.Catch(new RecordsetException(RecordsetExceptionCode.ClosedOnlyParam), values);
      }
      return result;
    }

    public override string IdColumn
    { get { return base.IdColumn; }
      set { if (_ClosedOnlyException("IdColumn")) base.IdColumn = value; }
    }

    public override string ParentIdColumn
    { get { return base.ParentIdColumn; }
      set { if (_ClosedOnlyException("ParentIdColumn")) base.ParentIdColumn = value; }
    }

    public override string DescColumn
    { get { return base.DescColumn; }
      set { if (_ClosedOnlyException("DescColumn")) base.DescColumn = value; }
    }


    public string Source
    { get { return m_openSource.ValidTrimmedString(""); }
      set { if (_ClosedOnlyException("Source")) m_openSource = value; }
    }

    public string SourceParams
    { get { return m_openParams.ValidTrimmedString(""); }
      set { if (_ClosedOnlyException("SourceParams")) m_openParams = value; }
    }

    public string Filter
    { get { return m_openFilter.ValidTrimmedString(""); }
      set { if (_ClosedOnlyException("Filter")) m_openFilter = value; }
    }

    public string Sort
    { get { return m_openSort.ValidTrimmedString(""); }
      set { if (_ClosedOnlyException("Sort")) m_openSort = value; }
    }


    public DataAccess Access
    { get { return m_access; }
      set { if (_ClosedOnlyException("DataAccess")) m_access = value; }
    }

    public bool SkipLoad
    { get { return IsOpenRow ? false : m_skipLoad; }
      set { if (_ClosedOnlyException("SkipLoad")) m_skipLoad = value; }
    }

    public bool PreloadCount
    { get { return IsOpenRow ? false : m_preloadCount; }
      set { if (_ClosedOnlyException("PreloadCount")) m_preloadCount = value; }
    }

    public bool Sequential
    { get { return IsOpenRow ? false : m_sequential; }
      set { if (_ClosedOnlyException("Sequential")) m_sequential = value; }
    }

    public RecordsetPageIndexBy PageIndexBy
    { get { return m_pageIndexBy; }
      set { if (_ClosedOnlyException("PageIndexBy")) m_pageIndexBy = value; }
    }

    public int PageIndex
    { get { return IsOpenRow || m_pageIndex <= 0 ? 0 : m_pageIndex; }
      set { if (_ClosedOnlyException("PageIndex")) m_pageIndex = value; }
    }

    public int PageSize
    { get { return IsOpenRow || m_pageSize <= 0 ? 0 : m_pageSize; }
      set { if (_ClosedOnlyException("PageSize")) m_pageSize = value; }
    }

    public Any PageWithId
    { get { return IsOpenRow ? Any.Null : m_pageWithId; }
      set { if (_ClosedOnlyException("PageWithId")) m_pageWithId = value; }
    }


    /// <summary>
    /// Close must run first: every setter below goes through _ClosedOnlyException and would be
    /// ignored while the recordset is open.
    /// </summary>
    private void InitParams(string source = null)
    { Close();
      Source         = source;
      SourceParams   = null;
      Filter         = null;
      Sort           = null;
      Access         = DataAccess.Read;
      SkipLoad       = false;
      PreloadCount   = false;
      Sequential     = false;
      PageIndexBy    = RecordsetPageIndexBy.Page;
      PageIndex      = 0;
      PageSize       = 0;
      PageWithId     = Any.Null;
    }

    protected virtual Database OnInitDatabase(Database database)
    { return database;
    }

    /// <summary>
    /// Returns a clone, so callers cannot change the connection settings this open recordset uses;
    /// null when closed.
    /// </summary>
    public Database Database
    { get
      { if (!IsOpen) return null;
        return m_db.Clone();
      }
    }

    public string OpenSelect { get; private set; }
    public RecordsetUpdater Updater { get; private set; }
    /// <summary>
    /// Writes through this property are ignored; only Open and Close change the read-only state,
    /// through base.IsReadOnly.
    /// </summary>
    public override bool IsReadOnly { get { return base.IsReadOnly; } set {} }

    /// <summary>
    /// Opens a fresh connection, command and reader for m_drselect after discarding any earlier
    /// reader and all rows. It resets the lazy count and puts the base cursor at BOF.
    /// </summary>
    private void BeginRead()
    { TerminateRead();
      Table.Clear();
      m_drdc = new DatabaseConnection(m_db);
      m_drdc.Open();
      m_drc = m_drdc.NewDbCommand(m_drselect);
      m_dr = m_drc.ExecuteReader();
      m_drcount = -1;
      base.OnMove(RowsetMove.BOF);
    }

    /// <summary>
    /// Appends one row from the reader, copying fields by ordinal, so the reader's column order
    /// must match the schema filled by Open. In Sequential mode the table is first emptied, so it
    /// holds only the current row. Row events are off while adding, and AcceptChanges marks the row
    /// unchanged. A failure deletes the partial row and rethrows. Returns false at the end of the
    /// data.
    /// </summary>
    private bool ReadNext()
    { DataRow row = null;
      try
      { RowEvents = false;
        if (Sequential) Table.Clear();
        if (m_dr.Read())
        { row = NewRow();
          for (int i = 0; i < m_dr.FieldCount; i++) row[i] = m_dr[i];
          Add(row);
          row.AcceptChanges();
        }
      }
      catch
      { if (row != null)
        { row.Delete();
          row = null;
        }
        throw;
      }
      finally
      { RowEvents = true;
      }
      return row != null;
    }

    private void TerminateRead()
    { if (m_dr != null)
      { if (m_dr.HasRows) m_drc.Cancel();
        Any.DisposeAndNull(ref m_dr);
      }
      Any.DisposeAndNull(ref m_drc);
      Any.DisposeAndNull(ref m_drdc);
    }


    /// <summary>
    /// Computes the count once per open and reuses it until refresh is true. Both source and filter
    /// apply, but sorting and paging are ignored.
    /// </summary>
    public int GetSourceCount(bool refresh = false)
    { if (m_sourceCount < 0 || refresh)
      { try
        { using (Fault.ActionThrow(FaultSeverity.Warning))
          { _IsNotOpenException();
            m_sourceCount = GetRecordCount(m_db, m_source, m_filter);
          }
        }
        catch (Exception ex)
        { if (IsOpen) m_sourceCount = 0;
          Fault.Catch(ex);
        }
      }
      return m_sourceCount;
    }

    public override int Count
    { get
      { int rc = base.Count;
        // While a reader is active (Sequential mode or during loading), a positive preloaded count
        // replaces the number of rows in the table.
        if (m_dr != null)
        { if (m_drcount < 0) m_drcount = (DRCount != null) ? DRCount() : 0;
          if (m_drcount > 0) rc = m_drcount;
        }
        return rc;
      }
    }

    protected TableKeyCollection _GetSourceKeys(bool includeForeign = false)
    { TableKeyCollection keys = null;
      try
      { using (Fault.ActionThrow(FaultSeverity.Warning))
        { _IsNotOpenException();
          using (DatabaseManager dm = m_db.NewDatabaseManager())
          { keys = dm.GetTableKeys(m_source, includeForeign);
          }
        }
      }
      catch (Exception ex)
      { Fault.Catch(ex);
      }
      return keys;
    }

    /// <summary>
    /// Works in two phases. The first chooses m_drselect, cutting a page out of the source when
    /// PageSize is positive. The second reads rows through BeginRead, either all at once or leaving
    /// the reader open for Sequential mode. On any failure or cancel the table is cleared and false
    /// is returned.
    /// </summary>
    public bool Reload()
    { var success = !IsDisposed;
      if (success)
      { try
        { using (Fault.ActionThrow(FaultSeverity.Warning))
          { _IsNotOpenException();
            using (TaskControl tc = new TaskControl("Identificazione record"))
            { DRCount = null;
              int pageSize = PageSize;
              if (pageSize > 0)
              { string filter = QueryCondition.ForNoRows;
                DataColumn idc = IdentityColumn;
                if (idc == null) throw new RowsetException(RowsetExceptionCode.MissingIdColumn);
                string idColumnName = idc.ColumnName;
                var qp = new QueryParam();
                var ids = new ParamCollection(", ");
                tc.Begin();
                // Helper recordset that reads only the id column, one row at a time, with the same
                // source, filter and sort.
                using (Recordset r = new Recordset(m_db))
                { r.Source = m_source;
                  r.SourceParams = idColumnName;
                  r.Filter = m_filter;
                  r.Sort = m_sort;
                  r.Sequential = true;
                  r.Open(null, false);
                  bool byPage = (PageIndexBy == RecordsetPageIndexBy.Page);
                  int pageFirstRow = PageIndex;
                  // By page, PageIndex counts pages: PageIndex 2 with PageSize 10 skips 20 rows.
                  // By row, PageIndex is the row offset itself.
                  if (byPage) pageFirstRow *= pageSize;
                  int i = 0;
                  long firstIndex = 0;
                  Any pageWithId = PageWithId;
                  // With no PageWithId the page is accepted at once. Otherwise ids are gathered
                  // only once that id has been seen.
                  bool idFound = pageWithId.IsNull;
                  while (ids.Count < pageSize && r.MoveNext() && tc.Success)
                  { if (i >= pageFirstRow)
                    { Any v = r.Row.GetValue(0);
                      if (!idFound) idFound = v.Equals(pageWithId);
                      // By page, the collected ids are dropped at each page boundary until the id
                      // appears. With PageSize 3 and the id on row 4, rows 0 and 1 are dropped at
                      // row 2, and rows 3, 4 and 5 are kept, with firstIndex 3. By row, the ids
                      // are dropped on every row, so the window starts at the id itself.
                      if (!idFound && (!byPage || ids.Count == pageSize - 1))
                        ids.Clear();
                      else
                      { if (ids.Count == 0) firstIndex = i;
                        qp.SetDataValue(v);
                        // The value is converted to the id column's type so that QueryParam
                        // renders it as a literal of that type in the IN list.
                        qp.ConvertDataValueTo(idc.DataType);
                        ids.Add(qp.ToString());
                      }
                    }
                    tc.Update(++i);
                  }
                  if (!idFound)
                    ids.Clear();
                  else
                  { if (byPage) firstIndex /= pageSize;
                    m_pageIndex = (int)firstIndex;
                  }
                  if (ids.Count > 0) filter = new QueryCondition().SetColumn(idColumnName, QueryOperator.In, ids.ToString());
                }
                // The paged query replaces m_filter with the IN list; the original filter was
                // already applied by the helper recordset.
                m_drselect = QuerySelect.Simple(m_sourceParams, m_source, filter, m_sort);
                if (PreloadCount) DRCount = () => GetRecordCount(m_db, m_source, filter);
              }
              else
              { m_drselect = OpenSelect;
                if (PreloadCount) DRCount = () => GetSourceCount();
              }
            }
            // In Sequential mode the reader is left open after BeginRead, and OnMove fetches rows
            // on demand. Otherwise all rows are loaded inside BeginLoadData and the reader is
            // released.
            using (TaskControl tc = new TaskControl("Lettura record"))
            { if (tc.Success)
              { BeginRead();
                if (!Sequential)
                { try
                  { Table.BeginLoadData();
                    // Progress total comes from Count, which is the preloaded count when
                    // PreloadCount is on, and otherwise the empty table's count.
                    tc.Begin(Count);
                    while (ReadNext() && tc.Update(Table.Rows.Count))
                    { /* NO-OP */
                    }
                  } 
                  finally
                  { tc.Complete();
                    Table.EndLoadData();
                    TerminateRead();
                  }
                }
              }
              if (tc.Canceled) throw new RecordsetException(RecordsetExceptionCode.LoadCanceled);
            }
          }
        }
        catch (Exception ex)
        { success = false;
          Table.Clear();
          Fault.Catch(ex);
        }
      }
      return success;
    }

    protected virtual void OnOpening(TaskControl tc)
    { }

    protected virtual void OnOpen(TaskControl tc)
    { }

    /// <summary>
    /// Sequence: close, resolve and clone the database, snapshot the settings, call the OnOpening
    /// hook, and build OpenSelect. Next it prepares the updater or tests the connection, fills the
    /// schema, configures the identity column, loads rows unless SkipLoad, and calls the OnOpen
    /// hook. Any failure closes the recordset again and returns false.
    /// </summary>
    public bool Open(string source = null, bool row = false)
    { var success = !IsDisposed;
      if (success)
      { int nested = s_nested++;
        try
        { using (Fault.ActionThrow(FaultSeverity.Warning))
          { Fault.DebugInit(nested > 0 ? String.Format("+{0}", nested) : null);
            using (TaskControl tc = new TaskControl("Apertura recordset"))
            { Close();
              m_db = OnInitDatabase(m_database);
              Database.IsNotSetException(m_db);
              m_db = m_db.Clone();
              IsOpenRow = row;
              // A non-empty source argument overrides the configured Source for this open only.
              m_source = source.ValidTrimmedString(Source);
              m_sourceParams = SourceParams;
              m_filter = Filter;
              m_sort = IsOpenRow ? "" : Sort;
              OnOpening(tc);
              // Cleared again after OnOpening, so a single-row open runs without ORDER BY even if
              // the hook set a sort.
              if (IsOpenRow) m_sort = "";
              OpenSelect = QuerySelect.Simple(m_sourceParams, m_source, m_filter, m_sort);
              if (OpenSelect.Length == 0) throw new RecordsetException(RecordsetExceptionCode.MissingSelect);
              // Only Updatable access creates an updater and makes the rowset writable; other
              // access only checks that a read connection works.
              if (m_access == DataAccess.Updatable)
              { // prepara "Updater"
                Updater = m_db.NewRecordsetUpdater(OpenSelect);
                Updater.Open();
                base.IsReadOnly = false;
              }
              else m_db.TryConnection(DataAccess.Read);
              // esegue lo schema di Select per ottenere una struttura da riempire successivamente
              using (DatabaseConnection dc = new DatabaseConnection(m_db))
              { dc.Open();
                using (DbDataAdapter da = dc.NewDbDataAdapter(OpenSelect))
                { da.FillSchema(Table, SchemaType.Mapped);
                }
                if (Table.TableName.IsNullOrEmpty()) Table.TableName = "Unknown";
                Table.DefaultView.RowFilter = null;
              }
              DataColumn idc = IdentityColumn;
              if (idc != null)
              { idc.AutoIncrementSeed = -1;
                idc.AutoIncrementStep = -1;
                if (!IsReadOnly) Updater.SetKey(RecordsetUpdaterKey.Auto, idc.ColumnName);
              }
              if (tc.Canceled) throw new RecordsetException(RecordsetExceptionCode.OpenCanceled);                  
            }
            if (!SkipLoad)
            { Reload();
              // A single-row open fails with TooManyRows when the source yields more than one row,
              // and otherwise moves to that row.
              if (IsOpenRow)
              { if (Count > 1) throw new RowsetException(RowsetExceptionCode.TooManyRows);
                MoveFirst();
              }
            }
            using (TaskControl tc = new TaskControl("Post-apertura recordset"))
            { OnOpen(tc);
              if (tc.Canceled) throw new RecordsetException(RecordsetExceptionCode.OpenCanceled);
            }
            Fault.DebugMethod(Count, OpenSelect);
          }
        }
        catch (Exception ex)
        { success = false;
          // Closing here means a failed Open never leaves the recordset half open.
          Close();
          Fault.Catch(ex, Source);
        }
        finally
        { s_nested = nested;
        }
      }
      return success;
    }

    public bool OpenRow(string source = null)
    { return Open(source, true);
    }

    /// <summary>
    /// Close is needed before setting Filter because that setter works only while closed; a null
    /// condition returns false without opening.
    /// </summary>
    private bool OpenBy(QueryCondition condition, string source = null, bool row = false)
    { var success = !IsDisposed && condition != null;
      if (success)
      { Close();
        Filter = condition;
        success = Open(source, row);
      }
      return success;
    }

    public bool OpenByParentId(Any parent, string source = null) => OpenBy(ParentIdIs(QueryOperator.Equal, parent), source);
    public bool OpenByDesc(string desc, string source = null)    => OpenBy(DescIs(QueryOperator.Like, desc), source);

    public bool OpenRowById(Any id, string source = null)          => OpenBy(IdIs(QueryOperator.Equal, id), source, true);
    public bool OpenRowByGuid(Guid guid, string source = null)     => OpenBy(GuidIs(QueryOperator.Equal, guid), source, true);
    public bool OpenRowByName(string name, string source = null)   => OpenBy(NameIs(QueryOperator.Equal, name), source, true);
    

    /// <summary>
    /// In Sequential mode only forward movement is possible. Going to BOF restarts the reader
    /// unless already there. Next loads one row into the emptied table and puts the base cursor at
    /// BOF, so the base Next lands on that row. Previous, Last and EOF throw.
    /// </summary>
    protected override bool OnMove(RowsetMove position)
    { if (IsOpen)
      { switch (position)
        { case RowsetMove.BOF :
            if (Sequential && !IsBOF) 
              BeginRead();
            else 
            { }
            break;

          case RowsetMove.Next :
            if (Sequential)
            { ReadNext();
              base.OnMove(RowsetMove.BOF);
            }
            else
            { }
            break;

          case RowsetMove.Previous :
          case RowsetMove.Last :
          case RowsetMove.EOF :
            if (Sequential) throw new RecordsetException(RecordsetExceptionCode.NotValidIfSequential);
            break;
        }
      }
      return base.OnMove(position);
    }

    /// <summary>
    /// Updates are sent through the Updater built by Open, so they require the recordset to have
    /// been opened with Updatable access.
    /// </summary>
    protected override void OnBeginUpdates()
    { base.OnBeginUpdates();
      _IsNotOpenException();
      Updater.ConnectionOpen();
    }

    protected override void OnUpdate()
    { _IsNotOpenException();
      Updater.Update(Table);
    }

    /// <summary>
    /// Only writable recordsets have an updater connection to close.
    /// </summary>
    protected override void OnEndUpdates()
    { if (!IsReadOnly) Updater.ConnectionClose();
      base.OnEndUpdates();
    }


    protected virtual void OnClose()
    { }

    /// <summary>
    /// Errors in OnClose are passed to Fault.Try and do not stop the rest of Close. With leaveData
    /// the loaded rows and schema stay in Table, while the updater, reader, layout, count cache and
    /// open state are still cleared.
    /// </summary>
    public void Close(bool leaveData = false)
    { if (!IsDisposed)
      { Fault.Try(OnClose);
        if (Updater != null)
        { Updater.Dispose();
          Updater = null;
        }
        TerminateRead();
        if (HasLayout) Layout.Clear();
        if (!leaveData)
        { Table.Reset();
          Table.TableName = null;
        }
        m_sourceCount = -1;
        IsOpenRow = false;
        base.IsReadOnly = true;
        OpenSelect = "";
        m_db = null;
      }
    }

  }

  /// <summary>
  /// A typed view of one row. When attached, values are read and written on the DataRow. When
  /// detached, values go to a private hashtable keyed by the lowercased parsed column name, which
  /// also keeps the name's original spelling.
  /// </summary>
  public abstract class Record<TRecordset, TRecord> : IValuesStore
    where TRecordset : Recordset<TRecordset, TRecord>
    where TRecord : Record<TRecordset, TRecord>, new()
  { private struct ColumnData
    { public string Name;
      public Any    Value;
    }

    private Hashtable m_columns;

    /// <summary>
    /// New records start detached, with an empty value store.
    /// </summary>
    protected Record()
    { Attach();
    }

    public DataRow    Row    { get; private set; }
    public TRecordset Source { get; private set; }

    public bool IsAttached
    { get { return Row != null; }
    }

    protected void _DetachedException()
    { if (!IsAttached) throw new RecordsetException(RecordsetExceptionCode.Detached);
    }


    public bool Delete()
    { try
      { using (Fault.ActionThrow(FaultSeverity.Warning))
        { _DetachedException();
          Row.Delete();
          return true;
        }
      }
      catch (Exception ex)
      { Fault.Catch(ex);
        return false;
      }
    }

    public bool IsDeleted
    { get { return IsAttached ? Row.RowState == DataRowState.Deleted : false; }
    }

    protected void _DeletedException()
    { _DetachedException();
      if (IsDeleted) throw new RecordsetException(RecordsetExceptionCode.Deleted);
    }


    protected virtual void OnPostAttach()
    { }

    /// <summary>
    /// Every call discards previously held detached values. Source is kept only when a row is
    /// given, and a detached record gets a fresh empty store.
    /// </summary>
    internal void Attach(DataRow row = null, TRecordset source = null)
    { if (m_columns != null)
      { m_columns.Clear();
        m_columns = null;
      }
      Row     = row;
      Source  = (row != null) ? source : null;
      if (!IsAttached) m_columns = new Hashtable();
      OnPostAttach();
    }

    public string[] GetColumnsNames()
    { var names = new List<string>();
      // Attached records report every column of the row's table; detached records report only the
      // names set so far.
      if (IsAttached)
      { var schema = Row.Table.Columns;
        foreach (DataColumn d in schema) names.Add(d.ColumnName);
      }
      else
      { foreach (ColumnData v in m_columns.Values) names.Add(v.Name);
      }
      return names.ToArray();
    }
    string[] IValuesStore.GetKeys()
    { return GetColumnsNames();
    }

    private string ColumnName(string name)
    { return Query.ParseName(name.ValidTrimmedString(""));
    }

    public Any GetValue(string name)
    { if (IsAttached) return Row.GetValue(name);
      // Lookup is case-insensitive because keys are lowercased; a name that was never set yields
      // Any.Null.
      object value = m_columns[ColumnName(name).ToLower()];
      if (value == null) return Any.Null;
      return ((ColumnData)value).Value;
    }
    public T GetValue<T>(string name, T defValue) => GetValue(name).To(defValue);

    /// <summary>
    /// Returns false through Fault.Catch for a null or blank name or a failed row write. Detached
    /// writes to the same name, in any case, overwrite the earlier value.
    /// </summary>
    public bool SetValue(string name, Any value)
    { try
      { using (Fault.ActionThrow(FaultSeverity.Warning))
        { if (name.IsNullOrEmpty(true)) throw new RowsetException(RowsetExceptionCode.MissingColumnName);
          name = ColumnName(name);
          if (IsAttached)
            Row.SetValue(name, value);
          else
            m_columns[name.ToLower()] = new ColumnData { Name = name, Value = value };
          return true;
        }
      }
      catch (Exception ex)
      { Fault.Catch(ex);
        return false;
      }
    }


    protected virtual void OnPostCopyValuesTo(TRecord target)
    { }

    public bool CopyValuesTo(TRecord target)
    { try
      { using (Fault.ActionThrow(FaultSeverity.Warning))
        { if (target == null) throw new RowsetException(RowsetExceptionCode.RowNotSpecified);
          // The target's identity column is skipped so that copying does not overwrite its id. A
          // detached target has no Source, so every column is copied, including any id.
          var idc = target.Source?.IdentityColumn; string idn = idc?.ColumnName;
          var names = GetColumnsNames();
          foreach (var n in names)
            if (idn == null || !n.EqualsNoCase(idn)) target.SetValue(n, GetValue(n));
          OnPostCopyValuesTo(target);
          return true;
        }
      }
      catch (Exception ex)
      { Fault.Catch(ex);
        return false;
      }
    }

    protected virtual void OnPostCopy(TRecord target)
    { }

    /// <summary>
    /// Returns a new detached TRecord filled from this record. The record is returned even if
    /// copying or OnPostCopy fails.
    /// </summary>
    public TRecord Copy()
    { var record = new TRecord();
      using (Fault.ActionNone(FaultSeverity.Information))
      { CopyValuesTo(record);
      }
      Fault.Try(() => OnPostCopy(record));
      return record;
    }

  }
}
