using System;
using System.Collections.Generic;

namespace ValroVex.Data
{
    /// <summary>
    /// Holds an ordered list of sort items, each a column and a direction, and converts it to and
    /// from the comma-separated list of an ORDER BY clause. Items are added directly or by OnParse,
    /// copied by Set, aligned with a Rowset's column names by Fix, and rendered by ToString.
    /// </summary>
    public sealed class QuerySort : Query,
                                    IEnumerable<QuerySortItem>
    {
        private readonly List<QuerySortItem> m_items = new List<QuerySortItem>();

        public QuerySort(QuerySort sort = null)
        {
            this.Set(sort);
        }

        #region ADO.NET-Like
        public override void Clear()
        {
            m_items.Clear();
        }
        public int Count { get { return m_items.Count; } }
        public QuerySortItem this[int index] { get { return m_items[index]; } }
        #endregion
        #region Items management
        /// <summary>
        /// Null items are ignored. Columns are not checked here; ToString later skips items with
        /// empty columns.
        /// </summary>
        public void Add(QuerySortItem item)
        {
            if(item != null) m_items.Add(item);
        }
        public void Add(string column = null, QueryDirection direction = QueryDirection.Asc)
        {
            this.Add(new QuerySortItem(column, direction));
        }
        public void RemoveAt(int index)
        {
            m_items.RemoveAt(index);
        }
        #endregion
        #region IEnumerable<QuerySortItem> Membri di
        public IEnumerator<QuerySortItem> GetEnumerator() { return m_items.GetEnumerator(); }
        #endregion
        #region IEnumerable Membri di
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
        #endregion
        #region Misc
        /// <summary>
        /// Clears first, so Set(null) empties the list. Source items are cloned, so later changes
        /// to items in either list do not reach the other.
        /// </summary>
        public void Set(QuerySort sort = null)
        {
            this.Clear();

            if(sort != null)
            {
                for(int i = 0; i < sort.Count; i++) this.Add(sort[i].Clone());
            }
        }
        /// <summary>
        /// Every item is tried even after a failure. The result is true only when all columns were
        /// found, and true for an empty list.
        /// </summary>
        public bool Fix(Rowset rs)
        {
            bool ok = true;

            for(int i = 0; i < m_items.Count; i++)
            {
                ok &= m_items[i].Fix(rs);
            }
            return ok;
        }
        #endregion
        #region Abstracts
        /// <summary>
        /// Each item is one or two tokens before a comma or the end of input: a column, plain or in
        /// '[' brackets, then optionally ASC or DESC. A third token, a non-bracket block as column,
        /// or a second token other than ASC or DESC fails the syntax check. For 'Name DESC, Id'
        /// this yields Name descending and Id ascending.
        /// </summary>
        protected override void OnParse(StringParser sp)
        {
            string error = "Sintassi ordinamento";
            int count = 0;
            QuerySortItem item = null;
            bool parse;

            do
            {
                parse = (!Query._IsReserved(sp) && sp.Next());

                // [ColumnName] [DESC | ASC] (,)
                if(parse && !sp.Current.Text.Equals(","))
                {
                    // count resets after each comma, so this limits tokens per item, not the
                    // number of items.
                    Query._IncompleteException(++count <= 2, error);

                    ParserToken pt = sp.Current;

                    if(count == 1)
                    {
                        Query._IncompleteException(pt.Type != ParserTokenType.Block || pt.Delimiter.Text.Equals("["), error);
                        item = new QuerySortItem(pt.Text, QueryDirection.Asc);
                    }
                    else if(count == 2)
                    {
                        bool desc = _DESC_.EqualsNoCase(pt.Text);
                        Query._IncompleteException(desc || _ASC_.EqualsNoCase(pt.Text), error);
                        if(desc) item.Direction = QueryDirection.Desc;
                    }
                }
                else if(item != null)
                {
                    this.Add(item); // Direction ASC di default
                    item = null;
                    count = 0;
                }
            } while(parse);
        }
        /// <summary>
        /// Items with empty columns are left out. The direction is written only for descending
        /// items, except in the Descriptive view, where every item shows it.
        /// </summary>
        public override string ToString(QueryView view)
        {
            ParamCollection sort = new ParamCollection(", ");

            for(int i = 0; i < m_items.Count; i++)
            {
                QuerySortItem item = m_items[i];
                string column = item.Column ?? "";

                if(column.Length > 0)
                {
                    string value = FormatName(column);

                    if(item.Direction == QueryDirection.Desc || view == QueryView.Descriptive)
                    {
                        value += String.Format(" {0}", FormatDirection(item.Direction, view));
                    }
                    sort.Add(value);
                }
            }
            return sort.ToString();
        }
        #endregion
    }
}
