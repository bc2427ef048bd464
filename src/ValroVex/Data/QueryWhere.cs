/*
 * Wraps a QueryExpression as the WHERE clause of a SELECT. CheckAndParse creates it only when the
 * keyword is next, OnParse fills the expression from the text after it, and ToString puts the
 * keyword before the rendered filter.
 */
using System;

namespace ValroVex.Data
{
    internal sealed class QueryWhere : Query
    {
        private QueryExpression m_expression;

        public QueryWhere()
        {
            this.Clear();
        }
        #region Parsing
        public static bool Check(StringParser sp)
        {
            return Query._Check(sp, _WHERE_);
        }
        public static QueryWhere CheckAndParse(StringParser sp)
        {
            QueryWhere item = null;

            if(Check(sp))
            {
                item = new QueryWhere();
                item.Parse(sp);
            }
            return item;
        }
        #endregion
        #region Misc properties
        /// <summary>
        /// Null is replaced by a new empty QueryExpression, so Clear empties the filter and
        /// Expression is never null.
        /// </summary>
        public QueryExpression Expression
        {
            get { return m_expression; }
            set { m_expression = (value ?? new QueryExpression()); }
        }
        #endregion
        #region Abstracts
        public override void Clear()
        {
            this.Expression = null;
        }
        protected override void OnParse(StringParser sp)
        {
            bool hasWhere = Query._Skip(sp, _WHERE_);
            this.Expression.Parse(sp);
            // A WHERE keyword followed by no parsed item fails the incompleteness check.
            Query._IncompleteException(!hasWhere || m_expression.Count > 0, _WHERE_);
        }
        public override string ToString(QueryView view)
        {
            // An empty filter, including one whose items all render empty, produces an empty
            // string without the keyword.
            string expression = m_expression.ToString(view);
            if(expression.Length > 0) expression = String.Format("{0} {1}", _WHERE_, expression);
            return expression;
        }
        #endregion
    }
}
