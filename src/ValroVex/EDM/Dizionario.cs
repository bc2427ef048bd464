/*
 * Generic base for lookup tables: a recordset of typed entries that can be opened in a filtered
 * mode and searched by one column value. In filtered mode OnOpening turns the subclass's
 * _FilteredColumns into source parameters, and every open restarts the timer behind Age. The
 * explicit IDizionario members forward to the typed ones.
 */
using System;
using System.Data;
using ValroVex.Data;
using ValroVex.Threading;

namespace ValroVex.EDM
{
  internal abstract class Dizionario<TDizionario, TEntry> : EDMRecordset<TDizionario, TEntry>, IDizionario where TDizionario : Dizionario<TDizionario, TEntry> where TEntry : EDMRecord<TDizionario, TEntry>, IDizionarioEntry, new()
  {
    private bool m_filtered;
    private string[] m_filteredColumns;

    /// <inheritdoc cref="Dizionario{TDizionario,TEntry}"/>
    /// <param name="source"/>
    /// <param name="config"/>
    protected Dizionario(string source, EDMConfig config = null) : base(config, source)
    {
    }

    private readonly Chrono m_chrono = new Chrono(false);

    /// <remarks/>
    public bool Filtered { get { return m_filtered; } set { if (_ClosedOnlyException("Filtered")) m_filtered = value; } }
    /// <remarks/>
    protected string[] _FilteredColumns { get { return m_filteredColumns; } set { if (_ClosedOnlyException("_FilteredColumns")) m_filteredColumns = value; } }

    /// <remarks/>
    protected Rowset Rowset { get { return this; } }
    Rowset IDizionario.Rowset { get { return Rowset; } }

    /// <remarks/>
    IDizionarioEntry IDizionario.this[DataRow row] { get { return this[row]; } }
    IDizionarioEntry IDizionario.this[int index] { get { return this[index]; } }

    /// <remarks/>
    protected override void OnOpening(TaskControl tc)
    {
      // Source parameters already set take precedence. For example, columns
      // {"COD_REG","DESCRIZIONE"} become "COD_REG, DESCRIZIONE" only when none were set.
      if (m_filtered && m_filteredColumns != null && SourceParams.IsNullOrEmpty(false))
        m_sourceParams = string.Join(", ", m_filteredColumns);
      m_chrono.Reset(true);
      base.OnOpening(tc);
    }

    /// <remarks/>
    public bool OpenFiltered()
    {
      // Close comes before the assignment because both setters store only when
      // _ClosedOnlyException returns true.
      Close(false);
      Filtered = true;
      return Open();
    }

    /// <summary>
    /// Restituisce il tempo trascorso dall'ultima apertura.
    /// </summary>
    public TimeSpan Age { get { return IsOpen ? m_chrono.Elapsed : TimeSpan.MaxValue; } }

    private QueryCondition ColumnCondition(string column, Any value)
    {
      var col = GetColumn(column);
      // Returns null when the column is unknown or the value is empty, and the callers then skip
      // the query.
      return (col != null && !value.IsEmpty) ? new QueryCondition().SetColumn(col, QueryOperator.Equal, value) : null;
    }

    /// <remarks/>
    public TEntry SelectEntryByColumn(string column, Any value)
    {
      var cond = ColumnCondition(column, value);
      // With no condition, the method returns null rather than matching every row.
      return cond != null ? SelectRow(cond) : null;
    }

    IDizionarioEntry IDizionario.SelectEntryByColumn(string column, Any value) { return SelectEntryByColumn(column, value); }

    /// <remarks/>
    public TEntry[] SelectEntriesByColumn(string column, Any value)
    {
      var cond = ColumnCondition(column, value);
      // Returns an empty array instead of null, so callers can iterate without a check; only
      // current row versions are requested.
      return cond != null ? Select(cond, null, DataViewRowState.CurrentRows) : new TEntry[0];
    }

    /// <summary>
    /// TEntry is a reference type, so the TEntry array converts to IDizionarioEntry[] by reference,
    /// without copying.
    /// </summary>
    IDizionarioEntry[] IDizionario.SelectEntriesByColumn(string column, Any value) { return SelectEntriesByColumn(column, value); }
  }
}
