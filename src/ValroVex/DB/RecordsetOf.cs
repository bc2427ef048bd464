using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ValroVex.Data;

namespace ValroVex.DB
{
  /// <summary>
  /// Recordset tipizzato: ogni riga è esposta come record <typeparamref name="TRecord"/>.
  /// </summary>
  public abstract class Recordset<TRecordset, TRecord> : Recordset, IEnumerable<TRecord>
    where TRecordset : Recordset<TRecordset, TRecord>
    where TRecord : Record<TRecordset, TRecord>, new()
  {
    protected Recordset(Database database, string source = null) : base(database, source)
    { }

    // un solo record per riga: ciò che vi si imposta (ad es. i file da archiviare) arriva all'aggiornamento
    private readonly System.Runtime.CompilerServices.ConditionalWeakTable<DataRow, TRecord> m_records = new System.Runtime.CompilerServices.ConditionalWeakTable<DataRow, TRecord>();

    private TRecord RecordOf(DataRow row)
    { if (row == null) return null;
      return m_records.GetValue(row, _row =>
      { var record = new TRecord();
        record.Attach(_row, (TRecordset)this);
        return record;
      });
    }

    public TRecord this[DataRow row] { get { return RecordOf(row); } }
    public new TRecord this[int index] { get { return RecordOf(base[index]); } }
    public new TRecord Row { get { return RecordOf(base.Row); } }

    public TRecord[] Select(string filter, string sort = null, DataViewRowState state = DataViewRowState.CurrentRows)
    { var list = new List<TRecord>();
      foreach (var row in Table.Select(filter, sort, state)) list.Add(RecordOf(row));
      return list.ToArray();
    }

    public TRecord SelectRow(string filter)
    { var rows = Table.Select(filter);
      return rows.Length > 0 ? RecordOf(rows[0]) : null;
    }

    public TRecord SelectRowById(Any id) => SelectRow(IdIs(QueryOperator.Equal, id));

    public TRecord[] SelectByParentId(Any parent, string sort = null, DataViewRowState state = DataViewRowState.CurrentRows)
      => Select(ParentIdIs(QueryOperator.Equal, parent), sort, state);

    public TRecord[] ToArray() => Select(null);

    public new TRecord NewRow() => RecordOf(base.NewRow());
    public void Add(TRecord record) => Add(record.Row);

    public TRecord AddNewRow(TRecord record)
    { var row = base.NewRow();
      var target = RecordOf(row);
      if (record != null) record.CopyValuesTo(target);
      Add(row);
      return target;
    }

    public IEnumerator<TRecord> GetEnumerator() => ((IEnumerable<TRecord>)ToArray()).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
