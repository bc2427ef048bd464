using System;
using System.Data;

namespace ValroVex.Data
{
  static class DataRowExtensions
  {
    private static DataColumn GetColumn(DataRow row, object column)
    {
      if (row == null) throw new RowsetException(RowsetExceptionCode.RowNotSpecified);
      return row.Table.GetColumn(column);
    }

    /// <summary>
    /// Ottiene il valore di una cella della riga corrente selezionando una colonna.
    /// </summary>
    /// <param name="row">Riga di cui richiedere la colonna</param>
    /// <param name="column">Colonna da individuare. Può essere un intero, un nome colonna, o la colonna stessa.</param>
    /// <param name="version">Versione di cella.</param>
    /// <returns>Valore della cella.</returns>
    public static Any GetValue(this DataRow row, object column, DataRowVersion version = DataRowVersion.Default)
    {
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
          return row[GetColumn(row, column), version].ToAny();
      }
      catch (Exception e)
      {
        Fault.CatchAndDebug(e);
        return Any.Null;
      }
    }

    /// <summary>
    /// Ottiene il valore di una cella della riga corrente selezionando una colonna.
    /// </summary>
    /// <typeparam name="T">Tipo valore richiesto.</typeparam>
    /// <param name="row">Riga di cui richiedere la colonna</param>
    /// <param name="column">Colonna da individuare. Può essere un intero, un nome colonna, o la colonna stessa.</param>
    /// <param name="defValue">Valore predefinito da restituire in caso di errore o di valore non valido.</param>
    /// <param name="version">Versione di cella.</param>
    /// <returns>Valore della cella.</returns>
    public static T GetValue<T>(this DataRow row, object column, T defValue, DataRowVersion version = DataRowVersion.Default)
    {
      return row.GetValue(column, version).To(defValue);
    }

    /// <summary>
    /// Imposta il valore di una cella della riga corrente selezionando una colonna.
    /// </summary>
    /// <param name="row">Riga di cui impostare la colonna</param>
    /// <param name="column">Colonna di riferimento. Può essere un intero, un nome colonna, o la colonna stessa.</param>
    /// <param name="value">Valore da impostare.</param>
    /// <returns>True valore impostato, false errore.</returns>
    public static bool SetValue(this DataRow row, object column, Any value)
    {
      string columnName = null;
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {
          DataColumn col = GetColumn(row, column);
          columnName = col.ColumnName;
          // per impostare un DBNull è sufficiente non convertirlo
          if (!value.IsDBNull)
          {
            value = value.TryConvertTo(col.DataType);
            if (value.IsNull) throw new RowsetException(RowsetExceptionCode.InvalidValue);

            if (col.DataType == typeof(string))
            {
              int len = col.MaxLength;
              string s = (string)value;
              if ((len > 0) && (s.Length > len)) value = s.Substring(0, len);
            } // if s
          } // if DBNull
          row[col] = value.DBValue;
          return true;
        }
      }
      catch (Exception e)
      {
        Fault.Catch(e, columnName, value);
        return false;
      }
    }

    /// <summary>
    /// Restituisce una stringa creata dalla concatenazione dei valori
    /// delle colonne indicate, separate da una virgola (o altro carattere)
    /// </summary>
    /// <param name="row">Riga di dati.</param>
    /// <param name="columns">Colonne da utilizzare.</param>
    /// <param name="sep">Carattere da aggiungere fra due valori concatenati.</param>
    /// <returns>Valore composto.</returns>
    public static string ConcatValues(this DataRow row, string[] columns, string sep = ",")
    {
      ParamCollection pc = new ParamCollection(sep);
      if ((row != null) && (columns != null))
        foreach (string c in columns)
        {
          string v = ((string)GetValue(row, c)).ValidTrimmedString();
          if (v != null) pc.Add(v);
        }
      return (string)pc;
    }

    /// <summary>
    /// Imposta i valori di tutte le colonne di una tabella con valori casuali.
    /// </summary>
    /// <param name="row">Riga di dati.</param>
    /// <param name="primaryKey">True indica che anche le colonne appartenenti al PK vanno impostate.</param>
    /// <param name="textLength">Lunghezza massima delle stringhe casuali prodotte.</param>
    /// <returns>False se si verifica un errore.</returns>
    /// <remarks>
    /// Le colonne AutoIncrement vengono sempre ignorate, mentre le colonne appartenenti alla chiave primaria sono ignorate di default.
    /// </remarks>
    public static bool SetRandomValues(this DataRow row, bool primaryKey = false, int textLength = 16)
    {
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {
          var tb = row.Table;
          DataColumn[] pk = tb.PrimaryKey;
          foreach (DataColumn col in tb.Columns)
          {
            // le colonne AutoIncrement hanno già un valore
            if (col.AutoIncrement) continue;
            bool isPKCol = Array.IndexOf(pk, col) >= 0;
            // ignora colonna PK (se specificato)
            if (!primaryKey && isPKCol) continue;

            Any val = Any.Null;
            switch (Type.GetTypeCode(col.DataType))
            {
              case TypeCode.Char:
              case TypeCode.SByte:
              case TypeCode.Byte:
              case TypeCode.Int16:
              case TypeCode.UInt16:
              case TypeCode.Int32:
              case TypeCode.UInt32:
              case TypeCode.Int64:
              case TypeCode.UInt64:
              case TypeCode.Single:
              case TypeCode.Double:
              case TypeCode.Decimal:
                val = Rnd.Next(100); // numeri in base 100
                break;
              case TypeCode.Boolean:
                val = Rnd.NextBoolean();
                break;
              case TypeCode.DateTime:
                val = Rnd.NextDateTime();
                break;
              case TypeCode.String:
                int limit = col.MaxLength;
                if (limit <= 0 || limit > textLength) limit = textLength;
                val = Rnd.NextString(limit);
                break;
            } // switch
            if (!val.IsNull) SetValue(row, col, val);
          } // for col
          return true;
        }
      }
      catch (Exception e)
      {
        Fault.Catch(e);
        return false;
      }
    }

  } // class DataRowExtensions
}
