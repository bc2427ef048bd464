/*
 * Represents one comparison of the form A operator B, with C as the upper bound for range
 * operators. Each operand is a QueryParam that can hold a column name, a typed data value or raw
 * text. The Set family fills all three operands and then calls FixByDataType, which converts them
 * to one common type and downgrades the operator through ValidOperatorFor. OnParse reads a
 * condition back from tokens, and ToString writes it out, expanding range operators into two
 * comparisons and turning comparisons with NULL into IS NULL or IS NOT NULL.
 */
using System;
using System.Data;

namespace ValroVex.Data
{
	//================================================================================
	public sealed class QueryCondition : Query
	{
		//--------------------------------------------------------------------------------
		// COSTANTI
		
		public static readonly QueryCondition ForNoRows = new QueryCondition().SetCustom(_TRUE_, QueryOperator.Equal, _FALSE_);
		
		//--------------------------------------------------------------------------------
		// PROPRIETA'
		
		public QueryParam A { get; private set; }
		/// <summary>
		/// Assigning this directly skips the type-based downgrade that Set applies.
		/// </summary>
		public QueryOperator Operator { get; set; }
		/// <summary>
		/// Right operand; for IN it holds the list text without brackets.
		/// </summary>
		public QueryParam B { get; private set; }
		/// <summary>
		/// Upper bound, used only by Between and NotBetween.
		/// </summary>
		public QueryParam C { get; private set; }
		
		public bool HasLikeOperator { get { return IsLikeOperator(Operator); } }

		/// <summary>
		/// Wildcard handling applies only when the operator is LIKE or NOT LIKE and B holds a data
		/// value rather than a column or raw text.
		/// </summary>
		public bool HasLikeValue { get { return HasLikeOperator ? B.IsDataValue : false; } }
		
		public QueryLikeMode LikeMode { get { return HasLikeValue ? ParseLikeMode(B.Value) : QueryLikeMode.Complete; } }

		/// <summary>
		/// Under a LIKE operator this returns B without wildcards or escapes; otherwise it returns
		/// B's value as is.
		/// </summary>
		public Any LikeValue { get { return HasLikeOperator ? ParseLikeValue(B.Value) : B.Value; } }

		public void SetLikeValue(Any value, QueryLikeMode mode = QueryLikeMode.Partial)
		{
			// Escapes the value and adds wildcards only under a LIKE operator, so the operator
			// must be set first.
			B.SetDataValue(HasLikeOperator ? FormatLikeValue(value, mode) : value);
		}
		
		public bool HasBetweenOperator { get { return IsBetweenOperator(Operator); } }
		
		public bool HasNullOperator { get { return IsNullOperator(Operator); } }
		
		public bool HasInOperator { get { return IsInOperator(Operator); } }

		//--------------------------------------------------------------------------------
		// METODI DI SUPPORTO
		
		public Type FixByDataType(Type type = null)
		{
			// Without an explicit type, the first data value type found among A, B and C is used.
			if (type == null) type = A.DataValueType ?? B.DataValueType ?? C.DataValueType;
			
			if (type != null)
			{
				// Enums are handled as their int values.
				if (type.IsEnum) type = typeof(int);

				A.ConvertDataValueTo(type);
				// A is converted before the operator is checked, and B and C afterwards.
				Operator = ValidOperatorFor(type, Operator);
				B.ConvertDataValueTo(type);
				C.ConvertDataValueTo(type);
			}
			
			// Returns null when no type could be found, in which case nothing is converted.
			return type;
		}
		
		//--------------------------------------------------------------------------------
		// METODI PER I DATA SET
		
		public bool IsUsingRecordset(Rowset rs) { return (A.IsColumnOf(rs) || B.IsColumnOf(rs) || C.IsColumnOf(rs)); }

		/// <summary>
		/// Lets each operand resolve its column against the rowset, then converts the condition
		/// using the data type of the first column found, checked in the order A, B, C. Returns
		/// null when no operand yields a column index.
		/// </summary>
		public Type FixByRecordset(Rowset rs)
		{
			Type type = null;

			int i = -1;
			Action<QueryParam> Fix = _p =>
			{
				int j = _p.FixColumnByRecordset(rs);
				if (j >= 0 && i < 0) i = j;
			};
			Fix(A);
			Fix(B);
			Fix(C);
			if (i >= 0) type = FixByDataType(rs.Columns[i].DataType);

			return type;
		}
		
		//--------------------------------------------------------------------------------
		// METODI PUBBLICI

		public QueryCondition(QueryCondition condition = null)
		{
			// The three operands are created only here, so later members can use them without null
			// checks.
			A = new QueryParam();
			B = new QueryParam();
			C = new QueryParam();

			Set(condition);
		}
		
		//.............................................................
		
		public QueryCondition Set(QueryParam a = null, QueryOperator op = QueryOperator.Equal, QueryParam b = null, QueryParam c = null, Type type = null)
		{
			// A missing left operand becomes empty raw text rather than being copied.
			if (a != null) A.Set(a); else A.SetCustom();
			Operator = op;
			B.Set(b);
			C.Set(c);
			FixByDataType(type);
			
			return this;
		}
		
		public QueryCondition Set(QueryCondition condition)
		{
			// Copying passes no type, so the type is inferred again from the copied data values; a
			// null condition resets to the defaults.
			return (condition != null) ? Set(condition.A, condition.Operator, condition.B, condition.C, null) : Set();
		}
		
		/// <summary>
		/// Resets to an empty custom A with the Equal operator.
		/// </summary>
		public override void Clear() { Set(); }
		
		public QueryCondition Clone() { return new QueryCondition(this); }
		
		//.............................................................
		
		public QueryCondition SetColumn(string name, QueryOperator op, Any b = new Any(), Any c = new Any(), Type type = null)
		{
			// Under IN, b is a list rather than a single value, so it is stored as raw text.
			return Set(new QueryParam().SetObjectName(name), op, new QueryParam().Set(IsInOperator(op) ? QueryParamType.Custom : QueryParamType.DataValue, b), new QueryParam().SetDataValue(c), type);
		}
		
		public QueryCondition SetColumn(DataColumn dc, QueryOperator op, Any b = new Any(), Any c = new Any())
		{
			bool column_ok = dc != null;
			
			// A null column gives an empty name and no type, which leaves type inference to b and
			// c.
			return SetColumn(column_ok ? dc.ColumnName : "", op, b, c, column_ok ? dc.DataType : null);
		}

		//.............................................................
		
		public QueryCondition SetCustom(string a = "", QueryOperator op = QueryOperator.Equal, string b = "", string c = "")
		{
			// All operands are raw text with no type conversion; ForNoRows uses this to produce 1
			// = 0, which matches no rows.
			return Set(new QueryParam().SetCustom(a), op, new QueryParam().SetCustom(b), new QueryParam().SetCustom(c), null);
		}
		
		//--------------------------------------------------------------------------------
		// FUNZIONI PROTETTE
		
		protected override void OnParse(StringParser sp)
		{
			// The first token becomes A. Operators are tried in enum declaration order by matching
			// their keyword tokens: IS NULL forms take no operand, range forms read B AND C, and
			// the others read B. Operand text is parsed only after the loop, and a missing
			// operator throws.
			if (sp.Next())
			{
				const string name = "Condizione";
		
				string text_a = sp.Current.Text, text_b = null, text_c = null;

				bool found = false;
				
				foreach (QueryOperator op in Enum.GetValues(typeof(QueryOperator)))
				{
					found = _Skip(sp, FormatOperator(op));
				
					if (found)
					{
						Operator = op;
						
						if (HasNullOperator) break;

						_IncompleteException(sp.Next(), name);
						text_b = sp.Current.Text;
					
						if (HasBetweenOperator)
						{
							_IncompleteException(_Skip(sp, _AND_) && sp.Next(), name);
							text_c = sp.Current.Text;

							break;
						}
					
						switch (op)
						{
						case QueryOperator.GreaterOrEqual:
						case QueryOperator.Greater:

							// Folds "x >= 1 AND x <= 5" into Between and "x > 1 AND x < 5" into
							// NotBetween, matching how ToString writes them; when the second half
							// does not follow, the parser is rewound to just after B.
							int i = sp.CurrentIndex;
							
							bool is_ge = op == QueryOperator.GreaterOrEqual;

							QueryOperator lessOp = is_ge ? QueryOperator.LessOrEqual : QueryOperator.Less;
					
							if (_Skip(sp, _AND_) && sp.Next() && sp.Current.Text.EqualsNoCase(text_a) && sp.Next() && sp.Current.Text.EqualsNoCase(FormatOperator(lessOp)))
							{
								_IncompleteException(sp.Next(), name);
								Operator = is_ge ? QueryOperator.Between : QueryOperator.NotBetween;
						
								text_c = sp.Current.Text;
							}
							else sp.ReturnTo(i);
					
							break;
						}
					
						break;
					}
				}

				// Operand parse faults are suppressed, so bad operand text does not abort the
				// whole condition.
				using (Fault.ActionNone(FaultSeverity.Information))
				{
					A.Parse(text_a);
					// An IN list is kept as raw text without its outer round brackets.
					if (HasInOperator) B.SetCustom(text_b.TrimRoundBrackets()); else B.Parse(text_b);
					C.Parse(text_c);

				}

				// Thrown after the operands are set, so the catch in Parse clears them again.
				_IncompleteException(found, name);
			}
		}

		//--------------------------------------------------------------------------------
		// STRINGIFICAZIONE

		public override string ToString(QueryView view)
		{
			string a = A.ToString(view);
			// An IN list always gets exactly one pair of round brackets, whether or not the stored
			// text had them.
			string b = HasInOperator ? B.Value.ToString().TrimRoundBrackets().AddRoundBrackets() : B.ToString(view);
			
			if (HasBetweenOperator)
			{
				string junction = FormatJunction(QueryJunction.And, view);
				string c = C.ToString(view);

				// Descriptive view keeps the between wording, while syntax view expands to two
				// comparisons: x >= 1 AND x <= 5, or x > 1 AND x < 5 for NotBetween.
				if (view == QueryView.Descriptive) return String.Join(" ", a, FormatOperator(Operator, view), b, junction, c);
				else
				{
					bool between = Operator == QueryOperator.Between;
					QueryOperator gt = between ? QueryOperator.GreaterOrEqual : QueryOperator.Greater;
					QueryOperator lt = between ? QueryOperator.LessOrEqual : QueryOperator.Less;

					return String.Join(" ", a, FormatOperator(gt, QueryView.Syntax), b, junction, a, FormatOperator(lt, QueryView.Syntax), c);
				}
			}
			else
			{
				string op;
				// A comparison with NULL does not match in standard SQL, so it is rewritten.
				// Equal, the inclusive operators, Like and IsNull give IS NULL, and every other
				// operator gives IS NOT NULL; for example x <> NULL becomes x IS NOT NULL.
				if (B.IsNullDataValue || HasNullOperator)
				{
					QueryOperator opc = QueryOperator.IsNotNull;

					switch (Operator)
					{
					case QueryOperator.Equal:
					case QueryOperator.GreaterOrEqual:
					case QueryOperator.LessOrEqual:
					case QueryOperator.Like:
					case QueryOperator.Between:
					case QueryOperator.IsNull:
					
						opc = QueryOperator.IsNull;
					
						break;
					}

					op = FormatOperator(opc, view);
				}
				else op = String.Join(" ", FormatOperator(Operator, view), b);
				
				return String.Join(" ", a, op);
			}
		}
		
		//--------------------------------------------------------------------------------
	}
}
