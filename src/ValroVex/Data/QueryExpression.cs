/*
 * Holds an ordered list of conditions and nested sub-expressions, each tagged with an AND/OR
 * junction, forming a WHERE-style boolean expression. Items reach the list through the Add/And/Or
 * overloads, from OnParse reading query text, or from FromValues building an OR chain out of a
 * delimited value string. ToString joins the items back into text, and FixByRecordset passes a
 * rowset down to every item. The copy constructor, Set and Clone all copy the source's items one
 * by one through the item's Clone.
 */
using System;
using System.Collections.Generic;

namespace ValroVex.Data
{
    public sealed class QueryExpression : Query,
                                          IEnumerable<QueryExpressionItem>
    {
        /// <summary>
        /// Items in evaluation order; the junction of the first rendered item is never written out.
        /// </summary>
        private readonly List<QueryExpressionItem> m_items = new List<QueryExpressionItem>();

        public QueryExpression(QueryExpression expression = null)
        {
            this.Set(expression);
        }

        /// <summary>
        /// Both inputs are trimmed (null counts as ""). Only when both are non-empty is each
        /// wrapped in parentheses and the junction put between them, e.g. "x=1" and "y=2" give
        /// "(x=1) &lt;junction&gt; (y=2)". Otherwise the non-empty one is returned, or "" if both
        /// are empty.
        /// </summary>
        public static string Concat(string a, string b, QueryJunction junction = QueryJunction.And)
        {
            a = a.ValidTrimmedString("");
            b = b.ValidTrimmedString("");
            bool aOk = (a.Length > 0);

            if(aOk && b.Length > 0)
            {
                return String.Format("({0}) {1} ({2})", a, FormatJunction(junction), b);
            }

            return (aOk ? a : b);
        }
        /// <summary>
        /// Builds an expression of OR-ed conditions on column name from values. Numeric and
        /// DateTime types get Equal, string-kind types get a partial Like, and other kinds throw.
        /// An empty name or values yields an empty expression. Any exception leaves a single
        /// ForNoRows condition instead of a partial result.
        /// </summary>
        public static QueryExpression FromValues(Type type, string name, string values)
        {
            QueryExpression expression = new QueryExpression();
            name = name.ValidTrimmedString("");
            values = values.ValidTrimmedString();

            if(name.Length > 0 && !values.IsNullOrEmpty())
            {
                try
                {
                    using(Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        // ";" separates alternatives; "#" joins a lower and upper bound, and only
                        // numeric and date types register it.
                        string delimLogic = ";";
                        string delimRange = "#";

                        StringParser sp = new StringParser();
                        sp.SpacesUsage = ParserSpacesUsage.Preserved;
                        sp.Delimiters.Add(delimLogic);
                        QueryOperator opDef = QueryOperator.Equal;

                        // A single date becomes a Between of the value with itself, so each bound
                        // can be widened by ToDate below.
                        bool convert = false, isDate = (type == typeof(DateTime));

                        switch(Any.GetTypeKind(type))
                        {
                            case TypeKind.Numeric:
                            case TypeKind.DateTime:
                                sp.Delimiters.Add(delimRange);
                                convert = true;
                                break;

                            case TypeKind.Empty:
                            case TypeKind.String:
                                opDef = QueryOperator.Like;
                                break;

                            default:
                                throw (new InvalidOperationException(String.Format("Funzione non possibile sul tipo '{0}'", type.Name)));
                        }
                        sp.Parse(values);
                        // range is true between a "#"-terminated token, which stored the lower
                        // bound in value1, and the token that closes the range.
                        bool range = false;
                        Any value1 = Any.Null;

                        while(sp.Next())
                        {
                            ParserToken pt = sp.Current;

                            // Non-text tokens are skipped.
                            if(pt.Type == ParserTokenType.Text)
                            {
                                // A token ended by ";" or by nothing finishes one condition.
                                // Example: tokens 1 (ended by "#"), 5 (ended by ";") and 7 (no
                                // delimiter) give Between 1 and 5, OR Equal 7.
                                if(pt.Delimiter == null || pt.Delimiter.Text.Equals(delimLogic))
                                {
                                    QueryOperator op = opDef;
                                    Any value2 = Any.Null;

                                    if(range)
                                    {
                                        op = QueryOperator.Between;
                                        value2 = pt.Text;
                                        range = false;
                                    }
                                    else
                                    {
                                        value1 = pt.Text;

                                        if(isDate)
                                        {
                                            op = QueryOperator.Between;
                                            value2 = value1;
                                        }
                                    }
                                    if(convert)
                                    {
                                        value1 = value1.ConvertTo(type);
                                        value2 = value2.ConvertTo(type);

                                        // For dates the two bounds go through ToDate with false
                                        // and true, so a single date becomes a span, not an exact
                                        // instant.
                                        if(isDate)
                                        {
                                            value1 = value1.ToDate(false);
                                            value2 = value2.ToDate(true);
                                        }
                                    }
                                    if(QueryExpression.IsLikeOperator(op)) value1 = QueryExpression.FormatLikeValue(value1, QueryLikeMode.Partial);

                                    // Conditions are always added with Or, so the values act as
                                    // alternatives.
                                    expression.Or(new QueryCondition().SetColumn(name, op, value1, value2));
                                }
                                else if(!range && pt.Delimiter.Text.Equals(delimRange))
                                {
                                    value1 = pt.Text;
                                    range = true;
                                }
                            }
                        }
                    }
                }
                catch(Exception e)
                {
                    // The partial expression is discarded and replaced with a no-rows condition,
                    // so a bad value string selects nothing instead of widening the filter.
                    expression.Clear();
                    expression.And(QueryCondition.ForNoRows);
                    Fault.Catch(e, values);
                }
            }
            return expression;
        }

        #region ADO.NET-Like
        public override void Clear()
        {
            m_items.Clear();
        }
        public int Count { get { return m_items.Count; } }
        public QueryExpressionItem this[int index] { get { return m_items[index]; } }
        #endregion
        #region Items management
        public void Add(QueryExpressionItem item)
        {
            // Null items and items whose IsValid is false are silently ignored, so Count can be
            // lower than the number of Add calls.
            if(item != null && item.IsValid) m_items.Add(item);
        }
        public void Add(QueryJunction junction, QueryCondition condition)
        {
            this.Add(new QueryExpressionItem(junction, condition));
        }
        public void And(QueryCondition condition)
        {
            this.Add(QueryJunction.And, condition);
        }
        public void Or(QueryCondition condition)
        {
            this.Add(QueryJunction.Or, condition);
        }
        public void Add(QueryJunction junction, QueryExpression expression)
        {
            this.Add(new QueryExpressionItem(junction, expression));
        }
        public void And(QueryExpression expression)
        {
            this.Add(QueryJunction.And, expression);
        }
        public void Or(QueryExpression expression)
        {
            this.Add(QueryJunction.Or, expression);
        }
        public void RemoveAt(int index)
        {
            m_items.RemoveAt(index);
        }
        #endregion
        #region IEnumerable<QueryExpressionItem> Membri di
        public IEnumerator<QueryExpressionItem> GetEnumerator() { return m_items.GetEnumerator(); }
        #endregion
        #region IEnumerable Membri di
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
        #endregion
        #region Misc
        /// <summary>
        /// Clears first, then adds a clone of each source item, so the two expressions share no
        /// items afterwards. Null just empties this one.
        /// </summary>
        public void Set(QueryExpression expression = null)
        {
            this.Clear();

            if(expression != null)
            {
                for(int i = 0; i < expression.Count; i++) this.Add(expression[i].Clone());
            }
        }
        public bool FixByRecordset(Rowset rs)
        {
            bool ok = true;

            // Uses &= instead of &&, so every item is fixed even after one fails. The result is
            // true only if all succeed, and true when the list is empty.
            for(int i = 0; i < m_items.Count; i++)
            {
                ok &= m_items[i].FixByRecordset(rs);
            }
            return ok;
        }
        public QueryExpression Clone()
        {
            return new QueryExpression(this);
        }
        #endregion
        #region Abstracts
        protected override void OnParse(StringParser sp)
        {
            QueryJunction junction;
            int index;
            bool parse;

            // Each round reads an optional AND/OR (default And, including for the first item),
            // then one parenthesised sub-expression or one condition. The loop stops at a reserved
            // word, at the end of input, or when a part fails to parse.
            do
            {
                junction = (Query._Skip(sp, _AND_) ? QueryJunction.And : (Query._Skip(sp, _OR_) ? QueryJunction.Or : QueryJunction.And));
                // Remembered so that a token which is not a "(" block can be given back for
                // QueryCondition to read from the start.
                index = sp.CurrentIndex;
                parse = (!Query._IsReserved(sp) && sp.Next());

                if(parse)
                {
                    ParserToken pt = sp.Current;

                    if(pt.Type == ParserTokenType.Block && pt.Delimiter.Text.Equals("("))
                    {
                        QueryExpression expression = new QueryExpression();
                        // The block's inner text is parsed recursively as its own expression.
                        parse = expression.Parse(pt.BlockInnerText);
                        if(parse) this.Add(junction, expression);
                    }
                    else
                    {
                        sp.ReturnTo(index);
                        QueryCondition condition = new QueryCondition();
                        parse = condition.Parse(sp);
                        if(parse) this.Add(junction, condition);
                    }
                }
            } while(parse);
        }
        public override string ToString(QueryView view)
        {
            string expression = "";

            // Items that render as empty are skipped, and the junction is written only between
            // rendered items.
            for(int i = 0; i < m_items.Count; i++)
            {
                string item = m_items[i].ToString(view);

                if(item.Length > 0)
                {
                    if(expression.Length > 0)
                    {
                        expression += String.Format(" {0} ", FormatJunction(m_items[i].Junction, view));
                    }
                    // Only sub-expressions with more than one item get parentheses. For example, a
                    // then Or (b And c) renders as "a <Or> (b <And> c)", while a one-item
                    // sub-expression is inlined.
                    expression += (m_items[i].IsExpression && m_items[i].Expression.Count > 1 ? String.Format("({0})", item) : item);
                }
            }
            return expression;
        }
        #endregion
    }
}
