/*
 * Builds SQL fragments that can be parsed from command text and rendered back, and holds shared
 * static helpers for SQL keywords, operators, LIKE patterns, object names and literal values. A
 * subclass implements Clear, OnParse and ToString(QueryView). Callers use Parse, which clears the
 * object and builds a tokenizer with _BeginParse when given text. Parse then runs OnParse under
 * warning-level faults, and rewinds the parser and clears again if anything throws. Subclasses
 * read tokens with _Check, which only peeks, and _Skip, which consumes, and call
 * _IncompleteException when a fragment ends early. Format-prefixed helpers produce SQL text and
 * Parse-prefixed helpers read it back.
 */
using System;

namespace ValroVex.Data
{
	//================================================================================
	public abstract class Query
	{
		//--------------------------------------------------------------------------------
		// COSTANTI

		private const char s_like = '%';

		/// <summary>
		/// SQL keywords and operator texts used both when writing and when matching tokens; _TRUE_
		/// and _FALSE_ are the bit literals that FormatBoolean emits in syntax view.
		/// </summary>
		public const string
	
		_SELECT_ = "SELECT",
		_ALL_ = "ALL",
		_DISTINCT_ = "DISTINCT",

		_TOP_ = "TOP",
		_PERCENT_ = "PERCENT",
		_WITH_TIES_ = "WITH TIES",

		_INSERT_ = "INSERT",
		_UPDATE_ = "UPDATE",
		_DELETE_ = "DELETE",

		_FROM_ = "FROM",
		_WHERE_ = "WHERE",
		_GROUP_BY_ = "GROUP BY",
		_HAVING_ = "HAVING",
		_ORDER_BY_ = "ORDER BY",

		_AND_ = "AND",
		_OR_ = "OR",

		_ASC_ = "ASC",
		_DESC_ = "DESC",

		_EQUAL_ = "=",
		_NOT_EQUAL_ = "<>",
		_GREATER_ = ">",
		_GREATER_OR_EQUAL_ = ">=",
		_LESS_ = "<",
		_LESS_OR_EQUAL_ = "<=",

		_LIKE_ = "LIKE",
		_NOT_LIKE_ = "NOT LIKE",

		_BETWEEN_ = "BETWEEN",
		_NOT_BETWEEN_ = "NOT BETWEEN",

		_IS_NULL_ = "IS NULL",
		_IS_NOT_NULL_ = "IS NOT NULL",

		_IN_ = "IN",

		_NULL_ = "NULL",
		_TRUE_ = "1",
		_FALSE_ = "0";
		
		/// <summary>
		/// Public copy of the LIKE wildcard that the escaping helpers below insert and strip.
		/// </summary>
		public const char LikeChar = s_like;

		//--------------------------------------------------------------------------------
		// METODI ASTRATTI

		public abstract void Clear();

		/// <summary>
		/// Called by Parse with the parser positioned before this fragment; it should throw, or
		/// raise a warning fault, on malformed input so that Parse can rewind and clear.
		/// </summary>
		protected abstract void OnParse(StringParser sp);

		/// <summary>
		/// QueryView.Syntax gives SQL text, while QueryView.Descriptive gives readable wording.
		/// </summary>
		public abstract string ToString(QueryView view);
		
		//--------------------------------------------------------------------------------
		// METODI DI SUPPORTO

		public static string FormatJunction(QueryJunction junction, QueryView view = QueryView.Syntax)
		{
			// Returns the first string that the enum member's attribute declares for the requested
			// view.
			return EnumStringAttribute.FirstStringByIdOf(junction, view);
		}

		public static string FormatDirection(QueryDirection direction, QueryView view = QueryView.Syntax)
		{
			return EnumStringAttribute.FirstStringByIdOf(direction, view);
		}
		
		public static string FormatOperator(QueryOperator op, QueryView view = QueryView.Syntax)
		{
			return EnumStringAttribute.FirstStringByIdOf(op, view);
		}
		
		/// <summary>
		/// Downgrades operators the type cannot support. Ordering and range operators need a
		/// numeric, string or date type and otherwise fall back to Equal or NotEqual with the same
		/// sense, and LIKE needs a string. For example typeof(bool) with Greater returns NotEqual,
		/// and typeof(int) with Like returns Equal. A null type leaves the operator unchanged.
		/// </summary>
		public static QueryOperator ValidOperatorFor(Type type, QueryOperator op)
		{
			if (type != null)
			{
				TypeKind tk = Any.GetTypeKind(type);
				bool is_string = tk == TypeKind.String;
				bool is_other = (tk == TypeKind.Numeric) || is_string || (tk == TypeKind.DateTime);

				switch (op)
				{
				case QueryOperator.GreaterOrEqual:
				case QueryOperator.LessOrEqual:
				case QueryOperator.Between:
				
					if (!is_other) op = QueryOperator.Equal;
					
					break;

				case QueryOperator.Greater:
				case QueryOperator.Less:
				case QueryOperator.NotBetween:
				
					if (!is_other) op = QueryOperator.NotEqual;

					break;

				case QueryOperator.Like:
				
					if (!is_string) op = QueryOperator.Equal;

					break;

				case QueryOperator.NotLike:
				
					if (!is_string) op = QueryOperator.NotEqual;

					break;
				}
			}
			
			return op;
		}
		
		/// <summary>
		/// True when ValidOperatorFor leaves the operator as it is for this type.
		/// </summary>
		public static bool IsOperatorValidFor(Type type, QueryOperator op) { return (ValidOperatorFor(type, op) == op); }
		
		public static bool IsLikeOperator(QueryOperator op) { return (op == QueryOperator.Like) || (op == QueryOperator.NotLike); }

		public static bool IsBetweenOperator(QueryOperator op) { return (op == QueryOperator.Between) || (op == QueryOperator.NotBetween); }

		public static bool IsNullOperator(QueryOperator op) { return (op == QueryOperator.IsNull) || (op == QueryOperator.IsNotNull); }

		public static bool IsInOperator(QueryOperator op) { return (op == QueryOperator.In); }

		public static string FormatLikeMode(QueryLikeMode mode)
		{
			return EnumStringAttribute.FirstStringOf(mode);
		}

		/// <summary>
		/// Escapes the text so it matches literally, then adds wildcards by mode: Complete adds
		/// none, Partial wraps both ends, Final adds only a leading one and Initial only a trailing
		/// one. For example "50%" in Partial mode becomes "%50[%]%". Null or empty input gets no
		/// wildcards.
		/// </summary>
		public static string FormatLikeValue(Any value, QueryLikeMode mode = QueryLikeMode.Partial)
		{
			string like = value;

			if (!like.IsNullOrEmpty())
			{
				// The bracket is escaped first; otherwise the brackets added for % and _ would be
				// escaped a second time.
				like = like.Replace("[", "[[]").Replace(s_like.ToString(), "[" + s_like + "]").Replace("_", "[_]");
			
				switch (mode)
				{
				case QueryLikeMode.Complete: return like;
				case QueryLikeMode.Final: break;
				default: like = like + s_like; break;
				}

				if (mode != QueryLikeMode.Initial) like = s_like + like;
			}
			
			return like;
		}

		public static Any ParseLikeValue(string value)
		{
			// Every leading and trailing wildcard is trimmed before unescaping, so an escaped
			// wildcard at the edge survives: "%50[%]%" gives "50%".
			return value.IsNullOrEmpty() ? value : value.Trim(s_like).Replace("[[]", "[").Replace("[" + s_like + "]", s_like.ToString()).Replace("[_]", "_");
		}

		/// <summary>
		/// Reads the mode from where wildcards sit: leading only gives Initial, trailing only
		/// Final, both Partial, neither Complete.
		/// </summary>
		public static QueryLikeMode ParseLikeMode(string value)
		{
			QueryLikeMode mode = QueryLikeMode.Complete;

			// Empty text counts as a pattern that matches anything.
			if (value.IsNullOrEmpty()) mode = QueryLikeMode.Partial;
			else
			{
				bool initial = value[0] == s_like;
				int index = value.Length - 1;
				// A one-character value is checked only as a leading wildcard, so "%" yields
				// Initial.
				bool final = index > 0 ? value[index] == s_like : false;
				
				if (initial || final) mode = (initial && final) ? QueryLikeMode.Partial : initial ? QueryLikeMode.Initial : QueryLikeMode.Final;
			}
			
			return mode;
		}

		//--------------------------------------------------------------------------------
		// STRINGHE

		private static readonly KeyedStringCollection<System.Data.SqlDbType> s_types = new KeyedStringCollection<System.Data.SqlDbType>
		{
			{ System.Data.SqlDbType.Char, "char" },
			{ System.Data.SqlDbType.NChar, "nchar" },
			{ System.Data.SqlDbType.VarChar, "varchar" },
			{ System.Data.SqlDbType.NVarChar, "nvarchar" },
			{ System.Data.SqlDbType.Text, "text" },
			{ System.Data.SqlDbType.NText, "ntext" },

			{ System.Data.SqlDbType.TinyInt, "tinyint" },
			{ System.Data.SqlDbType.SmallInt, "smallint" },
			{ System.Data.SqlDbType.Int, "int" },
			{ System.Data.SqlDbType.BigInt, "bigint" },
			{ System.Data.SqlDbType.Real, "real" },
			{ System.Data.SqlDbType.Float, "float" },
			{ System.Data.SqlDbType.Decimal, "decimal" },
			{ System.Data.SqlDbType.Money, "money" },
			{ System.Data.SqlDbType.SmallMoney, "smallmoney" },

			{ System.Data.SqlDbType.DateTime, "datetime" },
			{ System.Data.SqlDbType.Date, "date" },
			{ System.Data.SqlDbType.DateTime2, "datetime2" },
			{ System.Data.SqlDbType.DateTimeOffset, "datetimeoffset" },
			{ System.Data.SqlDbType.SmallDateTime, "smalldatetime" },
			{ System.Data.SqlDbType.Time, "time" },
			{ System.Data.SqlDbType.Timestamp, "timestamp" },

			{ System.Data.SqlDbType.Bit, "bit" },
			{ System.Data.SqlDbType.Binary, "binary" },
			{ System.Data.SqlDbType.VarBinary, "varbinary" },
			{ System.Data.SqlDbType.Image, "image" },

			{ System.Data.SqlDbType.UniqueIdentifier, "uniqueidentifier" },

			{ System.Data.SqlDbType.Variant, "sql_variant" },
			{ System.Data.SqlDbType.Xml, "xml" }
			};

		public static string FormatSqlType(System.Data.SqlDbType type)
		{
			return s_types.Str(type);
		}
		
		public static System.Data.SqlDbType ParseSqlType(string text)
		{
			return s_types.Key(text, System.Data.SqlDbType.Udt, true);
		}

		public static string FormatBoolean(bool value, QueryView view = QueryView.Syntax)
		{
			// Syntax view gives the bit literals "1" or "0"; Descriptive view gives Italian yes/no
			// wording.
			return (view != QueryView.Descriptive) ? (value ? _TRUE_ : _FALSE_) : (value ? "Sì" : "No");
		}

		//--------------------------------------------------------------------------------
		// QueryName

		private static string FixName(string name, bool format = false, string parent = null)
		{
			// Normalizes a possibly qualified name. A dbo schema prefix is dropped, and a
			// sys-qualified name is only trimmed. Square brackets are removed and, when format is
			// true, added back around each part. Only the first remaining dot separates the parent
			// from the name.
			name = name.ValidTrimmedString("");
			
			if (name.Length > 0)
			{
				const string SYS = "sys";
				const string DBO = "dbo";
				
				bool is_sys = false;

				int i = name.IndexOf('.');

				if (i >= 0)
				{
					string schema = name.Substring(0, i);

					is_sys = schema.EqualsNoCase(SYS);

					// The match is on the raw text, so a bracketed [dbo] is not stripped and is
					// kept as a parent.
					if (!is_sys && schema.EqualsNoCase(DBO))
					{
						name = name.Substring(++i);
						i = name.IndexOf('.');
					}
				}

				if (!is_sys)
				{
					// With format false the parent argument is ignored and only a parent found in
					// the name is kept; with format true an explicit parent replaces the one found
					// in the name.
					parent = format ? parent.ValidTrimmedString("").TrimSquareBrackets().Trim() : "";

					if (i >= 0)
					{
						if (parent.Length == 0) parent = name.Substring(0, i).Trim().TrimSquareBrackets().Trim();
						name = name.Substring(i + 1);
					}

					name = name.Trim().TrimSquareBrackets().Trim();
					if (format) name = name.AddSquareBrackets();

					// FormatName("dbo.Orders.Id") drops dbo and gives "[Orders].[Id]", while
					// FormatName("x.Id", "T") gives "[T].[Id]".
					if (parent.Length > 0)
					{
						if (format) parent = parent.AddSquareBrackets();
						name = String.Join(".", parent, name);
					}
				}
			}

			return name;
		}

		public static string FormatName(string name, string parent = null)
		{
			return FixName(name, true, parent);
		}

		/// <summary>
		/// Removes brackets and a dbo schema but keeps a parent found in the name: "dbo.[Orders]"
		/// gives "Orders" and "[T].[Id]" gives "T.Id".
		/// </summary>
		public static string ParseName(string name)
		{
			return FixName(name);
		}

		//--------------------------------------------------------------------------------
		// QueryValue

		public static QueryValueType GetValueType(Type type)
		{
			// Object is passed as the fallback for types that no QueryValueType member declares.
			return EnumTypeAttribute.FirstItemWithType(type, QueryValueType.Object);
		}

		public static Type GetType(QueryValueType type)
		{
			return EnumTypeAttribute.TypeOf(type);
		}

		//......................................................................
		
		public static string FormatValue(Any value, QueryValueType type, QueryDateFormat dateFormat = QueryDateFormat.Full, char delimiter = '\'')
		{
			// The text starts as NULL, which is what comes back for DBNull, a failed boolean or
			// date conversion, or a type with no case below.
			string text = _NULL_;
			
			if (!value.IsDBNull)
			{
				// String input is first read as a SQL literal of the target type, so quoted or
				// doubled text is unwrapped before it is formatted again.
				if (value.IsString) value = ParseValue(value, type, delimiter);
				
				switch (type)
				{
				case QueryValueType.Byte:
				case QueryValueType.Short:
				case QueryValueType.Int:
				case QueryValueType.Long:
				
				case QueryValueType.Float:
				case QueryValueType.Double:
				case QueryValueType.Decimal:
				
					text = value.TryConvertTo(GetType(type)).ToInvariant();
					
					break;
				
				case QueryValueType.Boolean:
				
					value = value.TryConvertTo(typeof(bool)).ToInvariant();
					if (!value.IsNull) text = FormatBoolean((bool)value, QueryView.Syntax);
					
					break;
				
				case QueryValueType.String:
				
					// Embedded delimiters are doubled before wrapping, so O'Neil becomes
					// 'O''Neil'.
					text = ((string)value).DoubleChars(delimiter).AddDelimiters(delimiter);
					
					break;

				case QueryValueType.DateTime:
					
					string format;
					
					switch (dateFormat)
					{
					// Only the Date and Time choices drop a part; Full and any other value give
					// both date and time.
					case QueryDateFormat.Date: format = "yyyy-MM-dd"; break;
					case QueryDateFormat.Time: format = "HH:mm:ss"; break;
					default: format = "yyyy-MM-dd HH:mm:ss"; break;
					}

					value = value.TryConvertTo(typeof(DateTime)).ToInvariant();
					if (!value.IsNull) text = value.Format(format).AddDelimiters(delimiter);

					break;
				
				case QueryValueType.Guid:

					// Guids are written as delimited text without being validated.
					text = ((string)value).AddDelimiters(delimiter);

					break;
				}
			}
			
			return text;
		}

		/// <summary>
		/// Infers the value type from the runtime type of the value, and always formats dates in
		/// full.
		/// </summary>
		public static string FormatValue(Any value, char delimiter = '\'')
		{
			return FormatValue(value, GetValueType(value.Type), QueryDateFormat.Full, delimiter);
		}

		//......................................................................
		
		public static Any ParseValue(string value, QueryValueType type, char delimiter = '\'')
		{
			// Null input gives Any.Null, and the keyword NULL in any letter case gives DBNull;
			// other text is converted according to type using invariant culture.
			Any ret = Any.Null;

			if (value.EqualsNoCase(_NULL_)) ret = DBNull.Value; else if (value != null)
			{
				switch (type)
				{
				case QueryValueType.Byte:
				case QueryValueType.Short:
				case QueryValueType.Int:
				case QueryValueType.Long:

				case QueryValueType.Float:
				case QueryValueType.Double:
				case QueryValueType.Decimal:

					ret = new Any(value, AnyCulture.Invariant).TryConvertTo(GetType(type));

					break;
				
				case QueryValueType.Boolean:
				
					ret = new Any(value, AnyCulture.Invariant).TryConvertTo(typeof(bool));
					
					break;
				
				case QueryValueType.String:
				
					// Reverses the string form produced by FormatValue, so 'O''Neil' gives O'Neil.
					ret = value.TrimDelimiters(delimiter).RemoveDoubleChars(delimiter);

					break;

				case QueryValueType.DateTime:
					
					// Accepts dates wrapped in the delimiter, in #, or in both.
					ret = new Any(value.TrimDelimiters(delimiter).TrimDelimiters('#'), AnyCulture.Invariant).TryConvertTo(typeof(DateTime));
					
					break;
				
				case QueryValueType.Guid:

					ret = new Any(value.TrimDelimiters(delimiter), AnyCulture.Invariant).TryConvertTo(typeof(Guid));

					break;
				}
			}

			return ret;
		}
		
		public static Any ParseValue(string value, char delimiter = '\'')
		{
			// Guesses the type from the text and then parses with it. Delimited text is tried as a
			// date when its inside is #-wrapped, and otherwise, or on failure, as a Guid; it stays
			// a string if both fail. Undelimited text tries Int, Long, Double and Boolean in turn,
			// so "42" is Int, "3000000000" Long and "1.5" Double. Undelimited text matching none
			// of these becomes null, giving Any.Null.
			QueryValueType type = QueryValueType.String;
			
			if ((value != null) && !value.EqualsNoCase(_NULL_))
			{
				// Records the first type that parses by updating the captured type variable as a
				// side effect.
				Func<QueryValueType, bool> TryParseValue = _type =>
				{
					Any v = ParseValue(value, _type, delimiter);
				
					if (!v.IsNull) type = _type;
					
					return !v.IsNull;
				};
				
				if (value.HasDelimiters(delimiter))
				{
					if (!value.TrimDelimiters(delimiter).HasDelimiters('#') || !TryParseValue(QueryValueType.DateTime)) TryParseValue(QueryValueType.Guid);
				}
				else
				{
					if (!TryParseValue(QueryValueType.Int) && !TryParseValue(QueryValueType.Long) && !TryParseValue(QueryValueType.Double) && !TryParseValue(QueryValueType.Boolean)) value = null;
				}
			}
			
			return ParseValue(value, type, delimiter);
		}
		
		//--------------------------------------------------------------------------------
		// STRINGHE

		public static string Format(string commandText)
		{
			// Pretty-prints SQL by breaking lines around brackets, commas and semicolons, with tab
			// indentation by nesting depth; quotes are not recognized. For example "f(a,b)"
			// becomes f, then ( on its own line, then a and b tab-indented on separate lines, then
			// ) back at depth zero. Any exception returns the text as formatted so far.
			if (!commandText.IsNullOrEmpty())
			{
				try
				{
					int i = 0, slice = 0;

					do
					{
						i = commandText.IndexOfAny(new char[] { '(', ')', ',', ';' }, i);

						if (i >= 0)
						{
							int indent_sx = -1, indent_dx = -1;

							switch (commandText[i])
							{
							// An opening bracket goes on a new line at the outer depth, and its
							// contents start one level deeper. A closing bracket goes on a new
							// line at the restored depth. A comma breaks after itself at the
							// current depth, and a semicolon resets the depth to zero.
							case '(': indent_sx = slice; slice++; indent_dx = slice; break;
							case ')': slice--; indent_sx = slice; break;
							case ',': indent_dx = slice; break;
							case ';': slice = 0; indent_dx = 0; break;
							}
							
							// Keeps unmatched closing brackets from producing negative
							// indentation.
							if (slice < 0) slice = 0;

							if (indent_sx >= 0)
							{
								commandText = commandText.Insert(i, "\n" + new string('\t', indent_sx));
								// Skips past the inserted newline and tabs, so that i again points
								// at the bracket.
								i += indent_sx + 1;
							}

							i++;

							// No break is added after the final character of the text.
							if ((i < commandText.Length) && (indent_dx >= 0))
							{
								commandText = commandText.Insert(i, "\n" + new string('\t', indent_dx));
								i += indent_dx + 1;
							}
						}
					}
					while ((i >= 0) && (i < commandText.Length));
				}
				catch {}
			}
			
			return commandText;
		}

		//--------------------------------------------------------------------------------

		protected static StringParser _BeginParse(string commandText)
		{
			// Sets up the tokenizer shared by all fragments. Commas and comparison operators split
			// tokens, while parentheses, square brackets and single quotes group text into one
			// token. The two-character operators are registered before their one-character forms.
			StringParser sp = new StringParser(commandText);
			
			sp.Delimiters.Add(",", false);
			
			sp.Delimiters.AddBlock("(", ")");
			sp.Delimiters.AddBlock("[", "]");
			
			sp.Delimiters.Add(_NOT_EQUAL_, false);
			sp.Delimiters.Add(_LESS_OR_EQUAL_, false);
			sp.Delimiters.Add(_GREATER_OR_EQUAL_, false);

			sp.Delimiters.Add(_EQUAL_, false);
			sp.Delimiters.Add(_LESS_, false);
			sp.Delimiters.Add(_GREATER_, false);
			
			sp.Delimiters.AddBlock("'", null);
	
			return sp;
		}
		
		private static bool CheckTokens(StringParser sp, string tokens, bool skip)
		{
			bool ok = sp != null;

			if (ok)
			{
				int save_index = sp.CurrentIndex;
				// Multiword keywords such as "GROUP BY" or "IS NOT NULL" are matched one word per
				// parser token, case-insensitively.
				string[] collection = tokens.Split(' ');
				
				for (int i = 0; i < collection.Length; i++)
				{
					// Information-level faults, such as reading past the end, are suppressed so
					// that a failed match simply returns false.
					using (Fault.ActionNone(FaultSeverity.Information))
					{
						ok = sp.Next() && sp.Current.Text.EqualsNoCase(collection[i]);
					}

					if (!ok) break;
				}
				
				// A failed match always rewinds; a successful one also rewinds when the call is
				// only peeking.
				if (!ok || !skip) sp.ReturnTo(save_index);
			}
			
			return ok;
		}

		protected static bool _Check(StringParser sp, string tokens)
		{
			return CheckTokens(sp, tokens, false);
		}

		protected static bool _Check(string commandText, string tokens)
		{
			return _Check(_BeginParse(commandText), tokens);
		}
		
		protected static bool _Skip(StringParser sp, string tokens)
		{
			return CheckTokens(sp, tokens, true);
		}

		//........................................................................
		
		protected static bool _IsReserved(StringParser sp)
		{
			// True when the next tokens begin a clause keyword; each Check only peeks, so the
			// parser position stays where it was.
			return QuerySelect.Check(sp) || QueryTop.Check(sp) || QueryFrom.Check(sp) || QueryWhere.Check(sp) || QueryGroupBy.Check(sp) || QueryHaving.Check(sp) || QueryOrderBy.Check(sp);
		}
		
		/// <summary>
		/// The message is Italian, for example "Condizione incompleta" for a condition.
		/// </summary>
		protected static void _IncompleteException(bool ok, string name) { if (!ok) throw new InvalidOperationException(String.Format("{0} incompleta", name)); }
		
		//--------------------------------------------------------------------------------
		// FUNZIONI PUBBLICHE
		
		public bool Parse(StringParser sp)
		{
			// The object is cleared even when sp is null, and a parser that is already completed
			// leaves it empty but still returns true.
			Clear();
			
			bool ok = sp != null;

			if (ok && !sp.Completed)
			{
				int save_index = sp.CurrentIndex;

				try
				{
					// Warning-level faults raised during OnParse are thrown, so the catch below
					// turns them into a false result.
					using (Fault.ActionThrow(FaultSeverity.Warning))
					{
						OnParse(sp);
					}
				}
				catch (Exception ex)
				{
					// Rewinding and clearing mean that a failed parse leaves neither the parser
					// nor this object half-consumed; the exception is then handed to Fault.Catch.
					ok = false;
					sp.ReturnTo(save_index);
					Clear();
					Fault.Catch(ex);
				}
			}
			
			return ok;
		}
		
		public bool Parse(string commandText)
		{
			// Only text up to the first semicolon outside quotes or square brackets is parsed, and
			// an unclosed quote or bracket runs to the end. For example "a = 'x;y'; b" is parsed
			// as "a = 'x;y'", and null text is parsed as empty.
			return Parse(_BeginParse(System.Text.RegularExpressions.Regex.Match(commandText.ValidString(""), @"^(?:[^';\[]|'[^']*'?|\[[^\]]*\]?)*").Value));
		}
		
		//........................................................................

		public override string ToString()
		{
			return ToString(QueryView.Syntax);
		}
		
		public static implicit operator string(Query query)
		{
			// A null query converts to an empty string; any other query uses syntax view.
			return (query != null) ? query.ToString() : "";
		}
		
		//--------------------------------------------------------------------------------
	}
}
