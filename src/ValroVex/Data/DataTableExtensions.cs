using System;
using System.Data;

namespace ValroVex.Data
{
    static class DataTableExtensions
    {
        #region DataColumn

        /// <summary>
        /// Restituisce la colonna richiesta da una tabella, in base al nome ovvero al numero d'ordine.
        /// </summary>
        /// <param name="table">Tabella dati contenitore della colonna.</param>
        /// <param name="column">Identificativo colonna. Può essere un intero, un nome colonna, o la colonna stessa.</param>
        /// <returns>La colonna ricercata, o null se non esistente.</returns>
        /// <exception cref="RowsetException">Identificativo non valido.</exception>
        public static DataColumn GetColumn(this DataTable table, object column)
        {
            Any id = Any.Null;
            DataColumn col = null;
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (table == null) throw new RowsetException(RowsetExceptionCode.TableNotSpecified);
                    if (column == null) throw new RowsetException(RowsetExceptionCode.ColumnNotSpecified);

                    col = column as DataColumn;
                    if (col == null)
                    {
                        id = column.ToAny();
                        if (id.IsNumeric)
                        {
                            // non considero AutoIncrement o altre colonne
                            int n = (int)id;
                            if ((n >= 0) && (n < table.Columns.Count)) col = table.Columns[n];
                        }
                        else if (id.IsString)
                        {
                            string s = (string)id;
                            if (table.Columns.Contains(s)) col = table.Columns[s];
                        }
                        else throw new ArgumentException("Identificativo colonna non valido");
                        if (col == null) throw new RowsetException(RowsetExceptionCode.ColumnNotFound);
                    }
                    else if (col.Table != table) throw new RowsetException(RowsetExceptionCode.ColumnMismatch);
                }
            }
            catch (Exception e)
            {
                col = null;
                if (id.IsNull) Fault.Catch(e);
                else Fault.Catch(e, id);
            }
            return col;
        }

        /// <summary>
        /// Restituisce il numero d'ordine di una colonna di dati.
        /// </summary>
        /// <param name="table">Tabella dati contenitore della colonna.</param>
        /// <param name="name">Nome della colonna.</param>
        /// <returns>Indice richiesto, negativo in caso di errore.</returns>
        public static int ColumnOrdinal(this DataTable table, string name)
        {
            DataColumn col = table.GetColumn(name);
            return (col != null) ? col.Ordinal : -1;
        }

        /// <summary>
        /// Restituisce la prima colonna identity di una tabella.
        /// </summary>
        /// <param name="table">Tabella dati.</param>
        /// <returns>La colonna richiesta se presente, null altrimenti.</returns>
        public static DataColumn GetIdentityColumn(this DataTable table)
        {
            DataColumn col = null;
            if (table != null)
                try
                {
                    DataColumnCollection cols = table.Columns;
                    for (int i = 0; i < cols.Count; i++)
                        if (cols[i].AutoIncrement)
                        {
                            col = cols[i];
                            break;
                        }
                }
                catch { }
            return col;
        }
        #endregion

    } // class DataTableExtensions
}
