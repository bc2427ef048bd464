/*
 * Adds a page-slicing helper for DataTable and a key test for string-keyed dictionaries that also
 * rejects null values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValroVex.Data;

namespace System.Data
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Copies and then clears dt to get an empty table with the same columns, then fills it
        /// with one page of rows. A pageIndex of zero or less becomes 1, and a pageSize of zero or
        /// less becomes 10. For example, with 25 rows, page 3 and size 10: rowsBegin is 20 and
        /// rowsEnd 30 is clamped to 25, so rows 20 to 24 are copied. Page 4 would start at 30 and
        /// return the empty table.
        /// </summary>
        public static DataTable GetPagedTable(this DataTable dt, int pageIndex, int pageSize)
        {
            if (pageIndex <= 0)
                pageIndex = 1;
            if (pageSize <= 0)
                pageSize = 10;

            DataTable newDt = dt.Copy();
            newDt.Clear();

            int rowsBegin = (pageIndex - 1) * pageSize;
            int rowsEnd = pageIndex * pageSize;

            if (rowsBegin >= dt.Rows.Count)
                return newDt;

            if (rowsEnd > dt.Rows.Count)
                rowsEnd = dt.Rows.Count;
            for (int i = rowsBegin; i <= rowsEnd - 1; i++)
            {
                DataRow newdr = newDt.NewRow();
                DataRow dr = dt.Rows[i];
                foreach (DataColumn column in dt.Columns)
                {
                    newdr[column.ColumnName] = dr[column.ColumnName];
                }
                newDt.Rows.Add(newdr);
            }

            return newDt;
        }

    }

}

namespace System.Collections.Generic
{
    public static class DictionaryExtensions
    {
        public static bool ContainsKeyAndNotNull(this Dictionary<string, object> extraParams, string key)
        {
            return extraParams.ContainsKey(key) && extraParams[key] != null;
        }
    }
}
