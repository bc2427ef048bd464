/*
 * Wraps a QuerySort as the ORDER BY clause of a SELECT. CheckAndParse builds it only when the
 * keyword is next, OnParse reads the column list after it, and ToString puts the keyword in front
 * of the rendered sort.
 */
using System;

namespace ValroVex.Data
{
    internal sealed class QueryOrderBy : Query
    {
        private QuerySort m_sort;

        public QueryOrderBy()
        {
            this.Clear();
        }
        #region Parsing
        public static bool Check(StringParser sp)
        {
            return Query._Check(sp, _ORDER_BY_);
        }
        public static QueryOrderBy CheckAndParse(StringParser sp)
        {
            QueryOrderBy item = null;

            if(QueryOrderBy.Check(sp))
            {
                item = new QueryOrderBy();
                item.Parse(sp);
            }
            return item;
        }
        #endregion
        #region Misc properties
        /// <summary>
        /// The setter turns null into a new empty QuerySort, so Clear resets the list and Sort is
        /// never null.
        /// </summary>
        public QuerySort Sort
        {
            get { return m_sort; }
            set { m_sort = (value ?? new QuerySort()); }
        }
        #endregion
        #region Abstracts
        public override void Clear()
        {
            this.Sort = null;
        }
        protected override void OnParse(StringParser sp)
        {
            bool hasOrder = Query._Skip(sp, _ORDER_BY_);
            this.Sort.Parse(sp);
            // A present ORDER BY keyword must be followed by at least one sort item.
            Query._IncompleteException(!hasOrder || m_sort.Count > 0, _ORDER_BY_);
        }
        public override string ToString(QueryView view)
        {
            // An empty sort list renders as an empty string with no keyword.
            string sort = m_sort.ToString(view);
            if(sort.Length > 0) sort = String.Format("{0} {1}", _ORDER_BY_, sort);
            return sort;
        }
        #endregion
    }
}
