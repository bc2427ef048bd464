/*
 * Models one operand of a query as a typed Value: a data literal, an object name such as a column,
 * or custom text passed through as written. The Set overloads are the single point that assigns
 * type and value, and the setters, Clear and the copy constructor all go through them. OnParse
 * decides the type from a parsed token, ToString formats by type, and the Rowset helpers can
 * promote a matching custom operand to an object name.
 */
namespace ValroVex.Data
{
    /// <summary>
    /// Rappresenta una colonna o un valore che costituisce un parametro di una query.
    /// </summary>
    public sealed class QueryParam : Query
    {
        public QueryParam(QueryParam param = null)
        {
            this.Set(param);
        }
        #region Misc properties
        public QueryParamType Type
        {
            get;
            private set;
        }
        public bool IsDataValue { get { return (this.Type == QueryParamType.DataValue); } }
        public bool IsObjectName { get { return (this.Type == QueryParamType.ObjectName); } }
        public bool IsCustom { get { return (this.Type == QueryParamType.Custom); } }
        #endregion
        #region Misc properties: DataValue, ObjectName, Custom
        public Any Value
        {
            get;
            set;
        }
        /// <summary>
        /// Type is assigned before the check below, because only object names have delimiters
        /// removed from the value.
        /// </summary>
        public QueryParam Set(QueryParamType type = QueryParamType.DataValue, Any value = default(Any))
        {
            this.Type = type;

            if(this.IsObjectName) value = ParseName(value); // Rimozione eventuali delimitatori

            this.Value = value;
            return this;
        }
        public QueryParam Set(QueryParam param)
        {
            // A null source resets to an empty DataValue, the same state Clear produces.
            return (param != null ? this.Set(param.Type, param.Value) : this.Set(QueryParamType.DataValue, default(Any)));
        }
        public override void Clear()
        {
            this.Set(QueryParamType.DataValue, default(Any));
        }
        public QueryParam SetDataValue(Any value)
        {
            return this.Set(QueryParamType.DataValue, value);
        }
        /// <summary>
        /// Null for object names and custom text. For data values, the value's own type, falling
        /// back to string when it has none.
        /// </summary>
        public System.Type DataValueType { get { return (this.IsDataValue ? (Value.Type ?? typeof(string)) : null); } }
        public void ConvertDataValueTo(System.Type type)
        {
            // Only data values are converted; for the other kinds this does nothing.
            if(IsDataValue) this.Value = Value.TryConvertTo(type);
        }
        public bool IsNullDataValue { get { return (this.IsDataValue ? Value.IsDBNull : false); } }
        public QueryParam SetObjectName(string name)
        {
            return this.Set(QueryParamType.ObjectName, name);
        }
        #region Rowset
        private int IndexOfColumnIn(Rowset rs)
        {
            // Only object names and custom text are looked up among the rowset's columns. Data
            // values and a null rowset give -1.
            return (rs != null && !IsDataValue ? rs.Columns.IndexOf(Value) : -1);
        }
        public bool IsColumnOf(Rowset rs) { return (this.IndexOfColumnIn(rs) >= 0); }
        public int FixColumnByRecordset(Rowset rs)
        {
            int index = this.IndexOfColumnIn(rs);
            // A custom operand whose text matches a column becomes an object name, so later
            // rendering formats it as one.
            if(index >= 0 && !this.IsObjectName) this.SetObjectName(Value);
            return index;
        }
        #endregion
        public QueryParam SetCustom(string custom = "")
        {
            return this.Set(QueryParamType.Custom, custom);
        }
        #endregion
        #region Abstracts
        protected override void OnParse(StringParser sp)
        {
            if(sp.Next())
            {
                // '["'] ObjectName ('"]')[.]
                if(sp.Current.Type == ParserTokenType.Block && sp.Current.Delimiter.Text.Equals("["))
                {
                    // Handles a qualified "[a].[b]" name: if a "." and another token follow, they
                    // are joined into one token. Otherwise the parser is rewound so only the
                    // bracketed block is taken.
                    int index = sp.CurrentIndex;

                    if(Query._Skip(sp, ".") && sp.Next()) sp.JoinTo(index);
                    else sp.ReturnTo(index);

                    this.SetObjectName(sp.Current.Text);
                }
                else
                {
                    string text = sp.Current.Text;
                    Any value = Query.ParseValue(text);

                    // Text that ParseValue cannot read as a literal is kept raw as custom text.
                    if(value.IsNull) this.SetCustom(text);
                    else this.SetDataValue(value);
                }
            }
        }
        public override string ToString(QueryView view)
        {
            // Custom values fall through the switch and are written exactly as stored.
            string value = this.Value;

            switch(this.Type)
            {
                case QueryParamType.ObjectName: value = FormatName(this.Value); break;
                case QueryParamType.DataValue: value = FormatValue(this.Value); break;
            }

            return value;
        }
        #endregion
    }
}
