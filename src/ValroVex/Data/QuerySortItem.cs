/*
 * Stores one column and direction of a sort list; QuerySort creates, clones and fixes these items.
 * The copy constructor gives an empty ascending item for a null source.
 */
namespace ValroVex.Data
{
    public sealed class QuerySortItem
    {
        public QuerySortItem(string column = null, QueryDirection direction = QueryDirection.Asc)
        {
            this.Column = column;
            this.Direction = direction;
        }
        #region Copy constructor
        public QuerySortItem(QuerySortItem item)
        {
            if(item != null)
            {
                this.Column = item.Column;
                this.Direction = item.Direction;
            }
            else
            {
                this.Column = "";
                this.Direction = QueryDirection.Asc;
            }
        }
        #endregion
        #region Misc properties
        public string Column
        {
            get;
            set;
        }
        public QueryDirection Direction
        {
            get;
            set;
        }
        #endregion
        #region Misc
        public QuerySortItem Clone()
        {
            return new QuerySortItem(this);
        }
        /// <summary>
        /// Looks the column up after ParseName removes its delimiters. On a match, Column is
        /// replaced with the matched column's ColumnName. A null rowset or no match returns false
        /// and leaves Column as it was.
        /// </summary>
        public bool Fix(Rowset rs)
        {
            bool ok = (rs != null);

            if(ok)
            {
                int index = rs.Columns.IndexOf(Query.ParseName(this.Column));
                ok = (index >= 0);
                if(ok) this.Column = rs.Columns[index].ColumnName;
            }
            return ok;
        }
        #endregion
    }
}
