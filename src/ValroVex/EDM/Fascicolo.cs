/*
 * Specializes the generic table base for one record type and sets its defaults. Its description
 * columns are the primary-key column names. On opening, when no sort is set, it builds an
 * ascending sort over every non-system column of the recordset schema. Its default layout hides
 * system columns.
 */
using System.Collections.Generic;
using System.Data;

namespace ValroVex.EDM
{
  internal class Fascicolo : CustomTabella<Fascicolo, FascicoloRecord>
  {
    public Fascicolo(string seriale, EDMConfig config = null)
      : base(seriale, config)
    {
    }

    public Fascicolo(DbElencoRecord info, EDMConfig config = null)
      : base(info, config)
    {
    }

    protected override void OnInit()
    {
      m_desc = "Fascicolo";
      base.OnInit();
    }

    protected override string[] OnGetDescrizioneColumns()
    {
      List<string> res = new List<string>();
      // Names keep primary-key order, and a table with no key columns yields an empty array.
      foreach (DataColumn column in PrimaryKey)
        res.Add(column.ColumnName);
      return res.ToArray();
    }

    protected override void OnOpening(Threading.TaskControl tc)
    {
      base.OnOpening(tc);
      // A sort that is already set is kept, and this step is skipped when IsOpenRow is true.
      if (m_sort.IsNullOrEmpty(true) && !IsOpenRow)
      {
        tc.Update("Ordinamento fascicolo");
        Data.QuerySort sort = new Data.QuerySort(null);
        DB.RecordsetSchema schema = DB.Recordset.GetSchema(Database, m_info.SysSeriale, null);
        foreach (DB.RecordsetColumn column in schema.Columns)
        {
          // Sort keys follow schema order, skipping system-named columns, so columns A, sys, B
          // sort by A then B, both ascending.
          if (!column.ColumnName.IsSysObjectName())
            sort.Add(column.ColumnName, Data.QueryDirection.Asc);
        }
        m_sort = sort;
      }
    }

    public override void EnableLayout(Data.RowsetLayout layout = null)
       => base.EnableLayout(layout ?? new FascicoloLayout(this));

    private class FascicoloLayout : CustomTabella<Fascicolo, FascicoloRecord>.CustomTabellaLayout
    {
      public FascicoloLayout(Fascicolo fascicolo)
        : base(fascicolo)
      {
      }

      protected override void OnLoad()
      {
        // Visibility changes only while the table is open, and otherwise the columns are left as
        // they are.
        if (Tabella.IsOpen)
        {
          foreach (Data.IColumnLayout column in this)
            column.IsVisible = !column.Column.ColumnName.IsSysObjectName();
        }
      }
    }
  }
}
