using System;

namespace ValroVex.Data
{
    /// <summary>
    /// Parses and renders a SELECT statement as separate parts: DISTINCT flag, TOP, column list,
    /// FROM, and optional WHERE, GROUP BY, HAVING and ORDER BY. Clear sets up an empty column list
    /// and FROM and nulls the optional parts. OnParse fills them in statement order, and ToString
    /// rebuilds the text from them. The static Simple helper assembles a basic SELECT string from
    /// loose pieces without building an instance.
    /// </summary>
    internal sealed class QuerySelect : Query
    {
        public QuerySelect()
        {
            this.Clear();
        }
        #region Parsing
        public static bool Check(StringParser sp)
        {
            return Query._Check(sp, _SELECT_);
        }
        public static bool Check(string commandText)
        {
            return Query._Check(commandText, _SELECT_);
        }
        /// <summary>
        /// Returns null without consuming anything meaningful when the parser is not at SELECT;
        /// otherwise a parsed instance.
        /// </summary>
        public static QuerySelect CheckAndParse(StringParser sp)
        {
            QuerySelect item = null;

            if(QuerySelect.Check(sp))
            {
                item = new QuerySelect();
                item.Parse(sp);
            }
            return item;
        }
        #endregion
        #region Simple method
        /// <summary>
        /// Builds "SELECT pars FROM source [WHERE filter] [ORDER BY sort]", with pars defaulting to
        /// "*". If source is already a SELECT and no other part is given, it is returned unchanged.
        /// An empty source is reported as a fault and gives "".
        /// </summary>
        public static string Simple(string pars, string source, string filter = null, string sort = null)
        {
            string query = "";

            try
            {
                source = source.ValidTrimmedString("");
                if(source.Length == 0) throw new ArgumentException("Parametri clausola FROM mancanti");
                query = source; // Eventuale fallback

                pars = pars.ValidTrimmedString(null);
                filter = filter.ValidTrimmedString(null);
                sort = sort.ValidTrimmedString(null);

                // A ready-made SELECT passed as source is still wrapped whenever columns, a filter
                // or a sort are given.
                if(!QuerySelect.Check(source) || pars != null || filter != null || sort != null)
                {
                    QueryFrom from = new QueryFrom();
                    from.Source = source;

                    query = String.Join(" ",
                        new string[]
                        {
                            QuerySelect._SELECT_, pars.ValidTrimmedString("*"),
                            from
                        });
                    if(filter != null) query = String.Join(" ", new string[] { query, QuerySelect._WHERE_, filter });
                    if(sort != null) query = String.Join(" ", new string[] { query, QuerySelect._ORDER_BY_, sort });
                }
            }
            catch(Exception e)
            {
                query = "";
                Fault.Catch(e);
            }
            return query;
        }
        public static string SimpleAllColumns(string source, string filter = null, string sort = null)
        {
            return Simple(null, source, filter, sort);
        }
        #endregion
        #region Misc properties
        public bool Distinct
        {
            get;
            set;
        }
        public QueryTop Top 
        {
            get;
            set;
        }
        public ParamCollection Columns
        {
            get;
            private set;
        }
        public QueryFrom From 
        {
            get;
            private set;
        }
        public QueryWhere Where
        {
            get;
            set;
        }
        public QueryGroupBy GroupBy
        {
            get;
            set;
        }
        public QueryHaving Having
        {
            get;
            set;
        }
        public QueryOrderBy OrderBy
        {
            get;
            set;
        }
        #endregion
        #region Abstracts
        public override void Clear()
        {
            this.Distinct = false;
            this.Top = null;
            this.Columns = new ParamCollection(", ");
            this.From = new QueryFrom();
            this.Where = null;
            this.GroupBy = null;
            this.Having = null;
            this.OrderBy = null;
        }
        protected override void OnParse(StringParser sp)
        {
            // Remembered so the incomplete-statement call below knows whether the keyword was
            // absent.
            bool HasSelect = Query._Skip(sp, _SELECT_);
            // ALL is consumed first; when present, DISTINCT is not looked for and Distinct stays
            // false.
            this.Distinct = (!Query._Skip(sp, _ALL_) && Query._Skip(sp, _DISTINCT_));
            this.Top = QueryTop.CheckAndParse(sp);
            int index = -1;
            string column = "";
            bool check, parse;

            // Reads tokens up to FROM or the end. Consecutive non-comma tokens are joined into one
            // column, e.g. "a AS x", and a comma, FROM or the end adds the pending column.
            do
            {
                check = QueryFrom.Check(sp);
                parse = (!check && sp.Next());

                if(parse && !sp.Current.Text.Equals(","))
                {
                    if(index < 0) index = sp.CurrentIndex;
                    else sp.JoinTo(index);
                    column = sp.Current.Text;
                }
                else if(index >= 0)
                {
                    this.Columns.Add(column);
                    index = -1;
                }
            } while(parse);

            // Both at least one column and a FROM keyword are needed before the remaining clauses
            // are read.
            if(this.Columns.Count > 0 && check)
            {
                // The clauses are read in SQL order after FROM: WHERE, GROUP BY, HAVING, ORDER BY.
                this.From.Parse(sp);
                this.Where = QueryWhere.CheckAndParse(sp);
                this.GroupBy = QueryGroupBy.CheckAndParse(sp);
                this.Having = QueryHaving.CheckAndParse(sp);
                this.OrderBy = QueryOrderBy.CheckAndParse(sp);
            }
            else
            {
                Query._IncompleteException(!HasSelect, _SELECT_);
            }
        }
        public override string ToString(QueryView view)
        {
            // Returns "" when FROM renders empty. Otherwise the text is built outward: columns (or
            // "*"), then TOP, DISTINCT and SELECT in front, and the optional clauses after.
            string query = this.From.ToString(view);

            if(query.Length > 0)
            {
                query = String.Join(" ", new string[] { this.Columns.ToString().ValidTrimmedString("*"), query });
                if(this.Top != null) query = String.Join(" ", new string[] { this.Top.ToString(view), query });
                if(this.Distinct) query = String.Join(" ", new string[] { _DISTINCT_, query });
                query = String.Join(" ", new string[] { _SELECT_, query });

                if(this.Where != null) query = String.Join(" ", new string[] { query, this.Where.ToString(view) });
                if(this.GroupBy != null) query = String.Join(" ", new string[] { query, this.GroupBy.ToString(view) });
                if(this.Having != null) query = String.Join(" ", new string[] { query, this.Having.ToString(view) });
                if(this.OrderBy != null) query = String.Join(" ", new string[] { query, this.OrderBy.ToString(view) });
            }
            return query;
        }
        #endregion
    }
}
