using System;
using System.Data;
using System.Windows.Forms;
using ValroVex.Data;

namespace ValroVex.Forms
{
  static class DataGridViewRowExtensions
  {
    #region RowsetControl

    /// <summary>
    /// Restituisce la DataRow collegata e attuale associata alla datagridview.
    /// </summary>
    /// <param name="row">Riga della datagridview.</param>
    /// <returns>Riga di dati associata alla datagridview.</returns>
    public static DataRow GetDataRow(this DataGridViewRow row)
    {
      DataRowView rv = (row != null) ? row.DataBoundItem as DataRowView : null;
      return (rv != null) ? rv.Row : null;
    }

    private static RowsetControl GridOf(DataGridViewRow row)
    {
      return (row != null) ? row.DataGridView as RowsetControl : null;
    }

    /// <summary>
    /// Verifica se la riga attuale è marcata.
    /// NOTA:
    /// Questa versione di funzione funziona solo se la datagridview che contiene la riga
    /// è di tipo <see cref="RowsetControl"/>.
    /// </summary>
    /// <param name="row">Riga da verificare.</param>
    /// <returns>Stato di marcatura.</returns>
    public static bool IsMarked(this DataGridViewRow row)
    {
      RowsetControl gc = GridOf(row);
      return (gc != null) ? gc.IsRowMarked(row.Index) : false;
    }

    /// <summary>
    /// Marca o smarca la riga attuale.
    /// NOTA:
    /// Questa versione di funzione funziona solo se la datagridview che contiene la riga
    /// è di tipo <see cref="RowsetControl"/>.
    /// </summary>
    /// <param name="row">Riga del datagridview.</param>
    /// <param name="marked">Se True la riga viene marcata, altrimenti indica che va smarcata.</param>
    public static void Mark(this DataGridViewRow row, bool marked = true)
    {
      RowsetControl gc = GridOf(row);
      if (gc != null) gc.Mark(row.Index, marked);
    }
    #endregion

    /// <summary>
    /// Restituisce l'indice della cella in base al nome colonna.
    /// Tale nome colonna corrisponde alla stessa della DataColumn che si trova a fianco.
    /// </summary>
    /// <param name="row">Riga del datagridview contenente la cella.</param>
    /// <param name="name">Nome della colonna (delle sue celle).</param>
    /// <returns>Indice richiesto, con valore negativo in caso di errori.</returns>
    public static int CellIndex(this DataGridViewRow row, string name)
    {
      int index = -1;
      name = name.ValidTrimmedString();
      if ((row != null) && (name != null))
        foreach (DataGridViewCell cell in row.Cells)
          if (cell.OwningColumn.Name.EqualsNoCase(name))
          {
            index = cell.ColumnIndex;
            break;
          }
      return index;
    }

    /// <summary>
    /// Verifica se la colonna corrispondente a un elemento esiste.
    /// </summary>
    /// <param name="row">Riga della datgridview contenente la cella.</param>
    /// <param name="name">Identificativo della cella.</param>
    /// <returns>esito della verifica.</returns>
    public static bool CellExists(this DataGridViewRow row, string name)
    {
      return CellIndex(row, name) >= 0;
    }
    
    /// <summary>
    /// Restituisce la cella in base al suo indice.
    /// </summary>
    /// <param name="row">Riga del datagridview.</param>
    /// <param name="cell">Cella di riferimento. Può essere un intero, un nome colonna, o la colonna stessa.</param>
    /// <returns>Cella individuata.</returns>
    /// <exception cref="RowsetException">Parametri non validi.</exception>
    /// <exception cref="ArgumentException">Identificativo colonna non valido.</exception>
    public static DataGridViewCell GetCell(this DataGridViewRow row, object cell)
    {
      Any id = Any.Null;
      DataGridViewCell tgt = null;
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {
          if (row == null) throw new RowsetException(RowsetExceptionCode.RowNotSpecified);
          if (cell == null) throw new RowsetException(RowsetExceptionCode.ColumnNotSpecified);

          tgt = cell as DataGridViewCell;
          if (tgt == null)
          {
            id = cell.ToAny();
            if (!(id.IsNumeric || id.IsString)) throw new ArgumentException("Identificativo colonna non valido");

            int i = id.IsNumeric ? (int)id : row.CellIndex((string)id);
            if ((i >= 0) && (i < row.Cells.Count)) tgt = row.Cells[i];
            if (tgt == null) throw new RowsetException(RowsetExceptionCode.ColumnNotFound);
          }
          else if (tgt.DataGridView != row.DataGridView)
            throw new RowsetException(RowsetExceptionCode.ColumnMismatch);
        }
      }
      catch (Exception e)
      {
        tgt = null;
        if (id.IsNull) Fault.Catch(e);
        else Fault.Catch(e, id);
      }
      return tgt;
    }

    /// <summary>
    /// Restitusce il valore di una cella di una riga del datagridview.
    /// </summary>
    /// <param name="row">Riga del datagridview.</param>
    /// <param name="cell">Colonna da individuare. Può essere un intero, un nome colonna, o la colonna stessa.</param>
    /// <returns>Valore individuato.</returns>
    public static Any GetValue(this DataGridViewRow row, object cell)
    {
      Any ret = Any.Null;
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
          ret = new Any(row.GetCell(cell).Value);
      }
      catch (Exception e)
      {
        Fault.CatchAndDebug(e);
      }
      return ret;
    }

    /// <summary>
    /// Restitusce il valore di una cella di una riga del datagridview specificando il tipo dell'output.
    /// </summary>
    /// <param name="row">Riga del datagridview.</param>
    /// <param name="cell">Colonna da individuare. Può essere un intero, un nome colonna, o la colonna stessa.</param>
    /// <param name="defValue">Valore predefinito in caso di errore o di dato non valido.</param>
    /// <returns>Valore individuato.</returns>
    public static T GetValue<T>(this DataGridViewRow row, object cell, T defValue)
    {
      return row.GetValue(cell).To(defValue);
    }

    /// <summary>
    /// Imposta il valore di una cella di una riga del datagridview.
    /// </summary>
    /// <param name="row">Riga del datagridview.</param>
    /// <param name="cell">Colonna di riferimento. Può essere un intero, un nome colonna, o la colonna stessa.</param>
    /// <param name="value">Valore da impostare.</param>
    /// <returns>True valore impostato, false errore.</returns>
    public static bool SetValue(this DataGridViewRow row, object cell, Any value)
    {
      bool ok = true;
      string nam = null;
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {
          DataGridViewCell c = row.GetCell(cell);
          nam = c.OwningColumn.Name;
          if (!value.IsDBNull)
          {
            value = value.TryConvertTo(c.ValueType);
            if (value.IsNull) throw new RowsetException(RowsetExceptionCode.InvalidValue);
          }
          c.Value = value.DBValue;
        }
      }
      catch (Exception e)
      {
        ok = false;
        Fault.Catch(e, nam, value);
      }
      return ok;
    }
  } // class DataGridViewRowExtensions
}
