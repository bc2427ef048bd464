/*
 * Lets QuerySelect look for a GROUP BY clause after WHERE; CheckAndParse returns null when the
 * keyword is not next. When the clause is present, parsing consumes the keyword and then throws
 * NotSupportedException, and ToString throws the same exception. Query text containing this clause
 * therefore cannot be parsed into a QuerySelect.
 */
using System;

namespace ValroVex.Data
{
    internal sealed class QueryGroupBy : Query
    {
        public QueryGroupBy()
        {
            this.Clear();
        }
        #region Parsing
        public static bool Check(StringParser sp)
        {
            return Query._Check(sp, _GROUP_BY_);
        }
        public static QueryGroupBy CheckAndParse(StringParser sp)
        {
            QueryGroupBy item = null;

            if(QueryGroupBy.Check(sp))
            {
                item = new QueryGroupBy();
                item.Parse(sp);
            }
            return item;
        }
        #endregion
        #region Abstracts
        public override void Clear()
        {
        }
        protected override void OnParse(StringParser sp)
        {
            Query._Skip(sp, _GROUP_BY_);
            throw new NotSupportedException();
        }
        public override string ToString(QueryView view)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
