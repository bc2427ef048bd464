/*
 * Represents the FROM clause as one raw source string, which may be a single object name or longer
 * text such as a sub-select. OnParse gathers every token up to a reserved keyword and joins them
 * into Source; ToString decides how to write that text back.
 */
using System;

namespace ValroVex.Data
{
    internal sealed class QueryFrom : Query
    {
        public QueryFrom()
        {
            this.Clear();
        }
        #region Parsing
        public static bool Check(StringParser sp)
        {
            return Query._Check(sp, _FROM_);
        }
        public static QueryFrom CheckAndParse(StringParser sp)
        {
            QueryFrom item = null;

            if(QueryFrom.Check(sp))
            {
                item = new QueryFrom();
                item.Parse(sp);
            }
            return item;
        }
        #endregion
        #region Misc properties
        public string Source
        {
            get;
            set;
        }
        #endregion
        #region Abstracts
        public override void Clear()
        {
            this.Source = null;
        }
        /// <summary>
        /// The index of the first source token is remembered so that JoinTo can merge all tokens
        /// read before the reserved keyword into one text. With no tokens, the incompleteness check
        /// receives !hasFrom, so it only trips when the FROM keyword itself was present.
        /// </summary>
        protected override void OnParse(StringParser sp)
        {
            bool hasFrom = Query._Skip(sp, _FROM_);
            int index = -1;
            bool parse;

            do
            {
                parse = (!Query._IsReserved(sp) && sp.Next());
                if(parse && index < 0) index = sp.CurrentIndex;
            } while(parse);

            if(index >= 0)
            {
                sp.JoinTo(index);
                this.Source = sp.Current.Text;
            }
            else
            {
                Query._IncompleteException(!hasFrom, _FROM_);
            }
        }
        /// <summary>
        /// A source that starts with SELECT is wrapped in parentheses. A source of exactly one
        /// token (Next succeeds once, then fails) is formatted as a name. Anything longer is
        /// written as it is. An empty Source gives an empty string, which QuerySelect.ToString
        /// treats as no query at all.
        /// </summary>
        public override string ToString(QueryView view)
        {
            string source = this.Source ?? "";

            if(source.Length > 0)
            {
                StringParser sp = Query._BeginParse(source);

                if(QuerySelect.Check(sp)) source = String.Format("({0})", source);
                else if(!sp.Completed && sp.Next() && !sp.Next()) source = FormatName(source);

                source = String.Format("{0} {1}", _FROM_, source);
            }
            return source;
        }
        #endregion
    }
}
