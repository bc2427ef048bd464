/*
 * Holds one entry of a QueryExpression: either a single QueryCondition or a nested
 * QueryExpression, plus the junction linking it to the preceding entries. The constructors set at
 * most one of the two, and the setters are private, so an item is a condition, an expression, or
 * invalid when both are null. IsValid is what QueryExpression.Add checks before accepting an item.
 * Cloning, fixing against a Rowset and rendering each dispatch to whichever part is present.
 */
namespace ValroVex.Data
{
    public sealed class QueryExpressionItem
    {
        public QueryExpressionItem(QueryJunction junction, QueryCondition condition)
        {
            this.Junction = junction;
            this.Condition = condition;
            this.Expression = null;
        }
        public QueryExpressionItem(QueryCondition condition)
            : this(QueryJunction.And, condition)
        {
        }
        public QueryExpressionItem(QueryJunction junction, QueryExpression expression)
        {
            this.Junction = junction;
            this.Condition = null;
            this.Expression = expression;
        }
        public QueryExpressionItem(QueryExpression expression)
            : this(QueryJunction.And, expression)
        {
        }
        #region Copy constructor
        /// <summary>
        /// Clones the held condition or expression. A null source gives an invalid item with an And
        /// junction, which QueryExpression.Add would reject.
        /// </summary>
        public QueryExpressionItem(QueryExpressionItem item)
        {
            this.Condition = null;
            this.Expression = null;

            if(item != null)
            {
                this.Junction = item.Junction;

                if(item.IsCondition)
                {
                    this.Condition = item.Condition.Clone();
                }
                else if(item.IsExpression)
                {
                    this.Expression = item.Expression.Clone();
                }
            }
            else
            {
                this.Junction = QueryJunction.And;
            }
        }
        #endregion
        #region Misc properties
        public QueryJunction Junction
        {
            get;
            set;
        }
        public QueryCondition Condition
        {
            get;
            private set;
        }
        public QueryExpression Expression
        {
            get;
            private set;
        }
        public bool IsCondition { get { return (this.Condition != null); } }
        public bool IsExpression { get { return (this.Expression != null); } }
        public bool IsValid { get { return (this.IsCondition || this.IsExpression); } }
        #endregion
        #region Misc
        /// <summary>
        /// An invalid item reports failure. A condition counts as fixed when its FixByRecordset
        /// returns non-null.
        /// </summary>
        public bool FixByRecordset(Rowset rs)
        {
            bool ok = false;

            if(this.IsCondition) ok = (this.Condition.FixByRecordset(rs) != null);
            else if(this.IsExpression) ok = this.Expression.FixByRecordset(rs);

            return ok;
        }
        public QueryExpressionItem Clone()
        {
            return new QueryExpressionItem(this);
        }
        /// <summary>
        /// An invalid item renders as an empty string, which QueryExpression.ToString skips.
        /// </summary>
        public string ToString(QueryView view)
        {
            return (this.IsCondition ? this.Condition.ToString(view) : (this.IsExpression ? this.Expression.ToString(view) : ""));
        }
        public override string ToString() { return this.ToString(QueryView.Syntax); }
        #endregion
    }
}
