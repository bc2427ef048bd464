/*
 * Represents the TOP part of a SELECT: a row count with optional PERCENT and WITH TIES flags.
 * QuerySelect calls CheckAndParse right after the SELECT, ALL and DISTINCT keywords, and ToString
 * output is placed between DISTINCT and the column list.
 */
using System;

namespace ValroVex.Data
{
    internal sealed class QueryTop : Query
    {
        public QueryTop()
        {
            this.Clear();
        }
        #region Parsing
        public static bool Check(StringParser sp)
        {
            return Query._Check(sp, _TOP_);
        }
        public static QueryTop CheckAndParse(StringParser sp)
        {
            QueryTop item = null;

            if(QueryTop.Check(sp))
            {
                item = new QueryTop();
                item.Parse(sp);
            }
            return item;
        }
        #endregion
        #region Misc properties
        public int Count
        {
            get;
            set;
        }
        public bool Percent
        {
            get;
            set;
        }
        public bool WithTies
        {
            get;
            set;
        }
        #endregion
        #region Abstracts
        public override void Clear()
        {
            this.Count = 0;
            this.Percent = false;
            this.WithTies = false;
        }
        /// <summary>
        /// A token is required after the keyword; its text is converted to the count through Any.
        /// The two modifiers are recognized only in the order PERCENT, then WITH TIES.
        /// </summary>
        protected override void OnParse(StringParser sp)
        {
            Query._Skip(sp, _TOP_);
            Query._IncompleteException(sp.Next(), _TOP_);

            this.Count = (int)new Any(sp.Current.Text);
            this.Percent = Query._Skip(sp, _PERCENT_);
            this.WithTies = Query._Skip(sp, _WITH_TIES_);
        }
        /// <summary>
        /// The count is always written, even 0 after Clear; the modifiers follow only when set.
        /// </summary>
        public override string ToString(QueryView view)
        {
            string value = String.Format("{0} {1}", _TOP_, this.Count);

            if(this.Percent) value = String.Join(" ", new string[] { value, _PERCENT_ });
            if(this.WithTies) value = String.Join(" ", new string[] { value, _WITH_TIES_ });

            return value;
        }
        #endregion
    }
}
