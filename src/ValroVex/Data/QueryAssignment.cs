/*
 * Holds one column = value pair, keeping the column name and the value each in its own QueryParam.
 * Set and the DataColumn and Rowset variants fill both parts and then call FixByDataType, which
 * converts the value to a type. That type comes from the caller, the DataColumn or the rowset's
 * matching column, and failing those from the value itself. OnParse reads the same shape back from
 * tokens.
 */
using System;
using System.Data;

namespace ValroVex.Data
{
	//================================================================================
	internal sealed class QueryAssignment : Query
	{
		//--------------------------------------------------------------------------------
		// COMPONENTI

		private readonly QueryParam
		
		m_column = new QueryParam();

		//--------------------------------------------------------------------------------
		// PROPRIETA'
		
		public string Column
		{
			get { return m_column.Value; }
			set { m_column.SetObjectName(value); }
		}
		
		public QueryParam Param { get; private set; }
			
		//--------------------------------------------------------------------------------
		// METODI DI SUPPORTO
		
		public Type FixByDataType(Type type = null)
		{
			// Without an explicit type, the value's own type is used, which only re-applies it. A
			// null result leaves the value untouched and is returned as null.
			if (type == null) type = Param.DataValueType;
			if (type != null) Param.ConvertDataValueTo(type);
			
			return type;
		}
		
		//--------------------------------------------------------------------------------
		// METODI PER I DATA SET
		
		public bool IsUsingRecordset(Rowset rs) { return m_column.IsColumnOf(rs); }

		public Type FixByRecordset(Rowset rs)
		{
			Type type = null;
			
			// A negative index means the column is not in the rowset; the value is then left as it
			// is and null is returned.
			int i = m_column.FixColumnByRecordset(rs);
			if (i >= 0) type = FixByDataType(rs.Columns[i].DataType);
			
			return type;
		}
		
		//--------------------------------------------------------------------------------
		// METODI PUBBLICI

		public QueryAssignment(QueryAssignment assignment = null)
		{
			// Param has to exist before Set runs, because Set copies into it rather than replacing
			// it.
			Param = new QueryParam();
			
			Set(assignment);
		}
		
		//.............................................................
		
		public QueryAssignment Set(string column = "", QueryParam param = null, Type type = null)
		{
			Column = column;
			Param.Set(param);
			FixByDataType(type);

			return this;
		}

		public QueryAssignment Set(DataColumn dc, QueryParam param = null)
		{
			bool column_ok = dc != null;
			
			return Set(column_ok ? dc.ColumnName : "", param, column_ok ? dc.DataType : null);
		}
		
		public QueryAssignment Set(QueryAssignment assignment)
		{
			// Passing no type lets FixByDataType take it from the copied value; a null source
			// clears the assignment.
			return (assignment != null) ? Set(assignment.Column, assignment.Param, null) : Set();
		}
		
		public override void Clear() { Set(); }
		
		public QueryAssignment Clone() { return new QueryAssignment(this); }

		//.............................................................
		
		public QueryAssignment SetDataValue(string column = "", Any value = new Any(), Type type = null)
		{
			return Set(column, new QueryParam().SetDataValue(value), type);
		}
		
		public QueryAssignment SetColumn(DataColumn dc, Any value = new Any())
		{
			return Set(dc, new QueryParam().SetDataValue(value));
		}
		
		//--------------------------------------------------------------------------------
		// FUNZIONI PROTETTE

		protected override void OnParse(StringParser sp)
		{
			if (sp.Next())
			{
				m_column.SetObjectName(sp.Current.Text);
			
				// Requires '=' followed by a value token; otherwise it throws, and Parse then
				// rewinds and clears.
				_IncompleteException(_Skip(sp, _EQUAL_) && sp.Next(), "Assegnazione");
				using (Fault.ActionNone(FaultSeverity.Information))
				{
					Param.Parse(sp.Current.Text);
				}
			}
		}
		
		//--------------------------------------------------------------------------------

		public override string ToString(QueryView view)
		{
			return String.Join(" ", m_column.ToString(view), _EQUAL_, Param.ToString(view));
		}
		
		//--------------------------------------------------------------------------------
	}
}
