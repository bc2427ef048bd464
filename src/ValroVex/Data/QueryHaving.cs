/*
 * Lets QuerySelect look for a HAVING clause after GROUP BY; CheckAndParse returns null when the
 * keyword is not next. When the clause is present, parsing consumes the keyword and then throws
 * NotSupportedException, and ToString throws the same exception. Query text containing this clause
 * therefore cannot be parsed into a QuerySelect.
 */
using System;

namespace ValroVex.Data
{
    internal sealed class QueryHaving : Query
    {
        public QueryHaving()
        {
            this.Clear();
        }
        #region Parsing
        public static bool Check(StringParser sp)
        {
            return Query._Check(sp, _HAVING_);
        }
        public static QueryHaving CheckAndParse(StringParser sp)
        {
            QueryHaving item = null;

            if(QueryHaving.Check(sp))
            {
                item = new QueryHaving();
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
            Query._Skip(sp, _HAVING_);
            throw new NotSupportedException();
        }
        public override string ToString(QueryView view)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
