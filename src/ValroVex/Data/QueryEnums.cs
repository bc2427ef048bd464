/*
 * Declares the building blocks of a query: comparison operators, junctions, sort directions, value
 * types, functions, date formats, LIKE modes and parameter kinds. Operators, junctions and
 * directions each carry two EnumString texts keyed by QueryView. One member therefore yields
 * either its SQL token or an Italian phrase for display. QueryValueType instead links each member
 * to a CLR type through EnumType.
 */
using System;

namespace ValroVex.Data
{
	#region " Enums "

	public enum QueryOperator
	{
		/// <summary>
		/// Each operator has a Syntax text and a Descriptive text; for example, Greater maps to
		/// "&gt;" and to "è maggiore di". In SQL, IsNull and IsNotNull take no operand, while
		/// Between and NotBetween take two.
		/// </summary>
		[EnumString("è uguale a", Id = QueryView.Descriptive)]                  [EnumString("=", Id = QueryView.Syntax)]  Equal = 0,
		[EnumString("è diverso da", Id = QueryView.Descriptive)]               [EnumString("<>", Id = QueryView.Syntax)] NotEqual,
		[EnumString("è maggiore di", Id = QueryView.Descriptive)]              [EnumString(">", Id = QueryView.Syntax)]  Greater,
		[EnumString("è maggiore o uguale a", Id = QueryView.Descriptive)]      [EnumString(">=", Id = QueryView.Syntax)] GreaterOrEqual,
		[EnumString("è minore di", Id = QueryView.Descriptive)]                [EnumString("<", Id = QueryView.Syntax)]  Less,
		[EnumString("è minore o uguale a", Id = QueryView.Descriptive)]        [EnumString("<=", Id = QueryView.Syntax)] LessOrEqual,
		[EnumString("contiene il testo", Id = QueryView.Descriptive)]          [EnumString("LIKE", Id = QueryView.Syntax)] Like,
		[EnumString("non contiene il testo", Id = QueryView.Descriptive)]      [EnumString("NOT LIKE", Id = QueryView.Syntax)] NotLike,
		[EnumString("è compreso tra", Id = QueryView.Descriptive)]             [EnumString("BETWEEN", Id = QueryView.Syntax)] Between,
		[EnumString("non è compreso tra", Id = QueryView.Descriptive)]         [EnumString("NOT BETWEEN", Id = QueryView.Syntax)] NotBetween,
		[EnumString("è nullo", Id = QueryView.Descriptive)]                    [EnumString("IS NULL", Id = QueryView.Syntax)] IsNull,
		[EnumString("non è nullo", Id = QueryView.Descriptive)]                [EnumString("IS NOT NULL", Id = QueryView.Syntax)] IsNotNull,
		[EnumString("in", Id = QueryView.Descriptive)]							[EnumString("IN", Id = QueryView.Syntax)] In
	}

	public enum QueryJunction
	{
		[EnumString("AND", Id = QueryView.Syntax)] [EnumString("e", Id = QueryView.Descriptive)] And = 0,
		[EnumString("OR", Id = QueryView.Syntax)] [EnumString("o", Id = QueryView.Descriptive)] Or
	}

	public enum QueryValueType
	{
		/// <summary>
		/// Byte starts at 0 and each following member adds one. Binary maps to byte[], and Object
		/// maps to object, the catch-all for values with no narrower type.
		/// </summary>
		[EnumType(typeof(byte))] Byte = 0,
		[EnumType(typeof(short))] Short,
		[EnumType(typeof(int))] Int,
		[EnumType(typeof(long))] Long,
		[EnumType(typeof(float))] Float,
		[EnumType(typeof(double))] Double,
		[EnumType(typeof(decimal))] Decimal,
		[EnumType(typeof(bool))] Boolean,
		[EnumType(typeof(string))] String,
		[EnumType(typeof(DateTime))] DateTime,
		[EnumType(typeof(byte[]))] Binary,
		[EnumType(typeof(Guid))] Guid,
		[EnumType(typeof(object))] Object
	}

	public enum QueryDirection
	{
		[EnumString("ASC", Id = QueryView.Syntax)] [EnumString("ascendente", Id = QueryView.Descriptive)] Asc = 0,
		[EnumString("DESC", Id = QueryView.Syntax)] [EnumString("discendente", Id = QueryView.Descriptive)] Desc
	}

	public enum QueryFunction
	{
		Now = 0,
		Date,
		Time,
		Undefined
	}

	public enum QueryDateFormat
	{
		Date = 0,
		Time,
		Full
	}

	public enum QueryLikeMode
	{
		/// <summary>
		/// The four modes carry Italian labels only, with no Syntax text, unlike the operators
		/// above.
		/// </summary>
		[EnumString("parziale")] Partial = 0,
		[EnumString("iniziale")] Initial,
		[EnumString("finale")]   Final,
		[EnumString("completo")] Complete
	}

	public enum QueryParamType
	{
		DataValue,
		ObjectName,
		Custom
	}

	/// <summary>
	/// Used as the Id key on the EnumString attributes above to choose between the SQL token and
	/// the readable phrase.
	/// </summary>
	public enum QueryView
	{
		Syntax,
		Descriptive
	}

	#endregion
}
