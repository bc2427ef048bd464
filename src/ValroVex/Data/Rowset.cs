using System;
using System.Data;

namespace ValroVex.Data
{
  /// <summary>
  /// Insieme di record in memoria (DataTable) con posizione corrente, modifica, layout e aggiornamenti a blocchi.
  /// </summary>
  public class Rowset : IDisposable
  {
    private int m_position = -1;
    private int m_updates;
    private string m_idColumn, m_parentIdColumn, m_descColumn;

    public Rowset(DataTable table = null)
    { Table = table ?? new DataTable();
      RowEvents = true;
      Table.TableNewRow += (s, e) => { if (RowEvents) OnRowCreating(e); };
      Table.ColumnChanged += (s, e) => { if (RowEvents) OnColumnChanged(e); };
    }

    public void Dispose()
    { Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    { if (!IsDisposed)
      { IsDisposed = true;
        Layout = null;
        if (disposing) Table.Dispose();
      }
    }

    public bool IsDisposed { get; private set; }

    #region Dati

    public DataTable Table { get; private set; }
    public DataColumnCollection Columns { get { return Table.Columns; } }
    public DataColumn[] PrimaryKey { get { return Table.PrimaryKey; } }
    public DataColumn IdentityColumn { get { return Table.GetIdentityColumn(); } }
    public DataColumn GetColumn(string name) { return Table.GetColumn(name); }

    public virtual int Count { get { return Table.Rows.Count; } }
    public bool IsEmpty { get { return Count == 0; } }
    public virtual bool IsReadOnly { get; set; }
    public bool RowEvents { get; set; }

    public DataRow this[int index] { get { return Table.Rows[index]; } }

    protected void _ReadOnlyException()
    { if (IsReadOnly) throw new RowsetException(RowsetExceptionCode.ReadOnly);
    }

    public virtual string IdColumn { get { return m_idColumn; } set { m_idColumn = value.ValidTrimmedString(); } }
    public virtual string ParentIdColumn { get { return m_parentIdColumn; } set { m_parentIdColumn = value.ValidTrimmedString(); } }
    public virtual string DescColumn { get { return m_descColumn; } set { m_descColumn = value.ValidTrimmedString(); } }
    public string NameColumn { get; set; }
    public string GuidColumn { get; set; }

    #endregion

    #region Posizione corrente

    public DataRow Row
    { get { return m_position >= 0 && m_position < Table.Rows.Count ? Table.Rows[m_position] : null; }
    }

    public bool IsBOF { get { return m_position < 0; } }

    protected virtual bool OnMove(RowsetMove position)
    { int count = Table.Rows.Count;
      switch (position)
      { case RowsetMove.BOF:      m_position = -1; break;
        case RowsetMove.First:    m_position = 0; break;
        case RowsetMove.Previous: if (m_position >= 0) m_position--; break;
        case RowsetMove.Next:     if (m_position < count) m_position++; break;
        case RowsetMove.Last:     m_position = count - 1; break;
        case RowsetMove.EOF:      m_position = count; break;
      }
      return Row != null;
    }

    public void MoveBOF() { OnMove(RowsetMove.BOF); }
    public bool MoveFirst() { return OnMove(RowsetMove.First); }
    public bool MoveNext() { return OnMove(RowsetMove.Next); }

    #endregion

    #region Modifica

    protected virtual void OnRowCreating(DataTableNewRowEventArgs e)
    { _ReadOnlyException();
    }

    protected virtual void OnColumnChanged(DataColumnChangeEventArgs e)
    { }

    public DataRow NewRow() { return Table.NewRow(); }

    public void Add(DataRow row) { Table.Rows.Add(row); }

    protected virtual void OnBeginUpdates() { }
    protected virtual void OnUpdate() { Table.AcceptChanges(); }
    protected virtual void OnEndUpdates() { }

    public void BeginUpdates()
    { if (m_updates++ == 0) OnBeginUpdates();
    }

    public void EndUpdates()
    { if (m_updates > 0 && --m_updates == 0) OnEndUpdates();
    }

    public bool Update()
    { try
      { using (Fault.ActionThrow(FaultSeverity.Warning))
        { _ReadOnlyException();
          BeginUpdates();
          try { OnUpdate(); }
          finally { EndUpdates(); }
          return true;
        }
      }
      catch (Exception ex)
      { Fault.Catch(ex);
        return false;
      }
    }

    public void CancelUpdate() { Table.RejectChanges(); }

    #endregion

    #region Layout

    public RowsetLayout Layout { get; private set; }
    public bool HasLayout { get { return Layout != null; } }

    public virtual void EnableLayout(RowsetLayout layout = null)
    { Layout = layout ?? new RowsetLayout(this);
    }

    #endregion

    #region Condizioni sulle colonne chiave

    private QueryCondition ColumnIs(string column, RowsetExceptionCode missing, QueryOperator op, Any value)
    { if (column.IsNullOrEmpty()) throw new RowsetException(missing);
      return Table.Columns.Contains(column) ? new QueryCondition().SetColumn(Table.Columns[column], op, value) : new QueryCondition().SetColumn(column, op, value);
    }

    public QueryCondition IdIs(QueryOperator op, Any id) => ColumnIs(IdColumn, RowsetExceptionCode.MissingIdColumn, op, id);
    public QueryCondition ParentIdIs(QueryOperator op, Any parent) => ColumnIs(ParentIdColumn, RowsetExceptionCode.MissingParentIdColumn, op, parent);
    public QueryCondition DescIs(QueryOperator op, Any desc) => ColumnIs(DescColumn, RowsetExceptionCode.MissingDescColumn, op, desc);
    public QueryCondition NameIs(QueryOperator op, Any name) => ColumnIs(NameColumn, RowsetExceptionCode.MissingNameColumn, op, name);
    public QueryCondition GuidIs(QueryOperator op, Guid guid) => ColumnIs(GuidColumn, RowsetExceptionCode.MissingGuidColumn, op, guid.ToString());

    #endregion
  }

  [Serializable]
  public sealed class RowsetException : Exception
  {
    public RowsetException(RowsetExceptionCode code = RowsetExceptionCode.Undefined) : base(EnumStringAttribute.FirstStringOf(code))
    { Code = code;
    }

    public RowsetExceptionCode Code { get; private set; }
  }

  /// <summary>
  /// Corrispondenza tra colonne di destinazione e colonne sorgente (RowsetMerger).
  /// </summary>
  internal sealed class ColumnMap : System.Collections.Generic.List<ColumnMap.Item>
  {
    public sealed class Item
    { public Item(string target, string source) { Target = target; Source = source; }
      public string Target { get; private set; }
      public string Source { get; private set; }
    }

    public void Add(string target, string source) { Add(new Item(target, source)); }

    public int IndexOf(string target) { return FindIndex(_i => _i.Target.EqualsNoCase(target)); }
  }
}
