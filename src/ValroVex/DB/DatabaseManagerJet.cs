/*
 * Reads and changes the schema of a Jet database through an ADOX catalog, and sends one kind of
 * change, a column type change, as SQL text. OnOpen binds a new Catalog to the connection string
 * of m_dbc's connection. Every other override uses that catalog, so OnOpen must run before them,
 * and OnClose closes the catalog's own connection. Reading maps ADOX column types, properties,
 * indexes and keys into TableColumn and TableKey objects. Writing maps them back into ADOX objects
 * appended to the catalog, or into an ALTER TABLE statement built by ColumnCmd, while ParseDefault
 * and FormatDefault translate defaults, including the now(), date() and time() functions.
 */
using System;
using ValroVex.Data;
using System.Data;
using System.Collections.Generic;
using ADODB;
using ADOX;
using DataTypeEnum = ADOX.DataTypeEnum;

namespace ValroVex.DB
{
    internal sealed class DatabaseManagerJet : DatabaseManager
    {
        /// <summary>
        /// Null before OnOpen and after OnClose; every schema override dereferences it, so calling
        /// one while the manager is closed fails.
        /// </summary>
        private Catalog m_catalog;

        internal DatabaseManagerJet(DatabaseJet database, DataAccess access = DataAccess.Read) :
            base(database, access)
        {
            // Removes this instance from the finalization queue, so no finalizer runs for it and
            // cleanup depends on OnClose being reached.
            GC.SuppressFinalize(this);
        }

        protected override void OnOpen()
        {
            m_catalog = new Catalog();
            // Assigning a connection string rather than m_dbc's Connection object makes the
            // catalog open a connection of its own, which OnClose closes.
            m_catalog.let_ActiveConnection(m_dbc.Connection.ConnectionString);
        }

        protected override void OnClose()
        {
            if (m_catalog != null)
            {
                // If the active connection is not an ADODB.Connection, nothing is closed, but the
                // catalog is still dropped, so a second OnClose does nothing.
                ADODB.Connection cn = m_catalog.ActiveConnection as ADODB.Connection;
                if (cn != null) cn.Close();
                m_catalog = null;
            }
        }

        protected override string[] OnGetTablesNames(string name)
        {
            List<string> list = new List<string>();

            // A named lookup returns the name as the catalog stores it, with no check of the table
            // type; an empty or null name lists all tables instead.
            if (!name.IsNullOrEmpty()) list.Add(m_catalog.Tables[name].Name);
            else
            {
                Tables tables = m_catalog.Tables;

                for (int i = 0; i < tables.Count; i++)
                {
                    // Only entries whose type string is TABLE are kept, case-insensitively, so
                    // system tables, linked tables and views are left out of the list.
                    if (tables[i].Type.EqualsNoCase("TABLE")) list.Add(tables[i].Name);
                }
            }

            return list.ToArray();
        }

        protected override void OnRenameTable(string name, string newName)
        {
            m_catalog.Tables[name].Name = newName;
        }

        /// <summary>
        /// Returns the Jet text for Now, Date and Time; any other value, Undefined included, yields
        /// the undefined argument, for example the formatted literal that FormatDefault passes in.
        /// </summary>
        private string QueryFunctionCommand(QueryFunction fn, string undefined = null)
        {
            string cmd = null;

            switch (fn)
            {
                case QueryFunction.Now: cmd = "now()"; break;
                case QueryFunction.Date: cmd = "date()"; break;
                case QueryFunction.Time: cmd = "time()"; break;
            }

            if (cmd == null) return undefined;
            return cmd;
        }

        private void ParseDefault(string value, TableColumn column)
        {
            if (!value.IsNullOrEmpty())
            {
                // The reset makes sure that a default that matches no function ends as Undefined
                // and falls through to the literal parse below.
                column.DefaultFunction = QueryFunction.Undefined;
                
                string val = value.RemoveSpaces();
                // The stored text is compared case-insensitively, after RemoveSpaces, against each
                // function's command, so a default stored as "Date ( )" selects
                // QueryFunction.Date.
                foreach (QueryFunction fn in Enum.GetValues(typeof(QueryFunction)))
                {
                    string cmd = QueryFunctionCommand(fn).TrimDelimiters('\'');

                    if (val.EqualsNoCase(cmd))
                    {
                        column.DefaultFunction = fn;
                        break;
                    }
                }

                // Not a function, so the text is parsed as a literal of the column's type using a
                // single quote as the delimiter; a null or empty value leaves the column
                // untouched.
                if (column.DefaultFunction == QueryFunction.Undefined)
                    column.Default = column.Parse(value, '\'');
            }
        }

        private string FormatDefault(TableColumn column, char delimiter = '\'')
        {
            // ColumnCmd uses the single-quote delimiter for SQL text, while OnAddColumn and
            // OnAlterColumn pass a double quote for the ADOX Default property.
            return QueryFunctionCommand(column.DefaultFunction, column.Format(column.Default, delimiter));
        }

        /// <summary>
        /// The Keys indexer throws when no key has that name, and the catch turns that into false;
        /// a key of any other type also gives false.
        /// </summary>
        private bool IsForeign(Table table, string name)
        {
            try
            {
                Key key = table.Keys[name];
                return (key != null && key.Type == KeyTypeEnum.adKeyForeign);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only cascade is recognized; every other ADOX rule, set-null included, reads back as
        /// NoAction.
        /// </summary>
        private TableKeyForeignAction ForeignAction(RuleEnum value)
        {
            if (value == RuleEnum.adRICascade) return TableKeyForeignAction.Cascade;
            return TableKeyForeignAction.NoAction;
        }

        protected override TableColumnCollection OnGetTableColumns(string name)
        {
            TableColumnCollection result = new TableColumnCollection();

            // The schema rows are sorted by ORDINAL_POSITION, so the result keeps the table's
            // column order; the matching ADOX Column is then fetched by name.
            DataRow[] rows = m_dbc.GetSchema("Columns", new string[] { null, null, name }).Select(null, "ORDINAL_POSITION");
            Table table = m_catalog.Tables[name];

            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];
                Column column = table.Columns[row["COLUMN_NAME"]];

                // Int is only a placeholder type; an ADOX type that no case below handles leaves
                // the column as Int.
                TableColumn item = result.Add(column.Name, QueryValueType.Int);

                // Identity data is read from the provider properties Autoincrement, Seed and
                // Increment, and seed and increment are read only for identity columns.
                item.IsIdentity = (bool)new Any(column.Properties["Autoincrement"].Value);

                if (item.IsIdentity)
                {
                    item.IdentitySeed = (int)new Any(column.Properties["Seed"].Value);
                    item.IdentityIncrement = (int)new Any(column.Properties["Increment"].Value);
                }

                switch (column.Type)
                {
                    case DataTypeEnum.adUnsignedTinyInt : item.Type = QueryValueType.Byte; break;
                    case DataTypeEnum.adSmallInt : item.Type = QueryValueType.Short; break;
                    case DataTypeEnum.adInteger: item.Type = QueryValueType.Int; break;
                    case DataTypeEnum.adSingle: item.Type = QueryValueType.Float; break;
                    case DataTypeEnum.adDouble: item.Type = QueryValueType.Double; break;
                    // Currency becomes a Money decimal with no precision, while Numeric copies its
                    // precision and scale, for example 18 and 4.
                    case DataTypeEnum.adCurrency:
                    case DataTypeEnum.adNumeric:
                        item.Type = QueryValueType.Decimal;
                        switch (column.Type)
                        {
                            case DataTypeEnum.adCurrency: item.DecimalKind = TableColumnDecimal.Money; break;
                            case DataTypeEnum.adNumeric:
                                item.DecimalPrecision = column.Precision;
                                item.DecimalScale = column.NumericScale;
                                break;
                        }
                        break;
                    case DataTypeEnum.adBoolean: item.Type = QueryValueType.Boolean; break;
                    case DataTypeEnum.adChar:
                    case DataTypeEnum.adWChar:
                    case DataTypeEnum.adVarChar:
                    case DataTypeEnum.adLongVarChar:
                    case DataTypeEnum.adVarWChar:
                    case DataTypeEnum.adLongVarWChar:
                        item.Type = QueryValueType.String;
                        switch (column.Type)
                        {
                            case DataTypeEnum.adChar:
                            case DataTypeEnum.adWChar:
                                item.SizeKind = TableColumnSize.Fixed;
                                break;
                            case DataTypeEnum.adVarChar:
                            case DataTypeEnum.adVarWChar:
                                item.SizeKind = TableColumnSize.Variable;
                                break;
                            case DataTypeEnum.adLongVarChar:
                            case DataTypeEnum.adLongVarWChar:
                                item.SizeKind = TableColumnSize.Long;
                                break;
                        }
                        break;
                    case DataTypeEnum.adDate: item.Type = QueryValueType.DateTime; break;
                    case DataTypeEnum.adVarBinary:
                    case DataTypeEnum.adLongVarBinary:
                        item.Type = QueryValueType.Binary;
                        switch (column.Type)
                        {
                            case DataTypeEnum.adVarBinary: item.SizeKind = TableColumnSize.Variable; break;
                            case DataTypeEnum.adLongVarBinary: item.SizeKind = TableColumnSize.Long; break;
                        }
                        break;
                    case DataTypeEnum.adGUID: item.Type = QueryValueType.Guid; break;
                }

                // DefinedSize is copied for every type, not only strings and binaries.
                item.Size = column.DefinedSize;
                item.IsNullable = (bool)new Any(column.Properties["Nullable"].Value);

                ParseDefault((string)new Any(column.Properties["Default"].Value), item);
            }

            // Si es un esquema valido
            if (result.Count > 0)
            {
                // Primary-key columns are forced to not nullable, whatever their Nullable property
                // says. Only the first primary key found is used, and foreign keys are not fetched
                // for this.
                TableKeyCollection keys = OnGetTableKeys(name, false);

                for (int i = 0; i < keys.Count; i++)
                {
                    TableKey key = keys[i];

                    if (key.Type == TableKeyType.Primary)
                    {
                        for (int j = 0; j < key.Columns.Count; j++)
                            result[key.Columns[j].Name].IsNullable = false;

                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds indexes first and then, when includeForeign is set, foreign keys, so a caller
        /// that only needs indexes skips the second pass over table.Keys.
        /// </summary>
        protected override TableKeyCollection OnGetTableKeys(string name, bool includeForeign)
        {
            TableKeyCollection result = new TableKeyCollection();
            Table table = m_catalog.Tables[name];
            Indexes indexes = table.Indexes;

            for (int i = 0; i < indexes.Count; i++)
            {
                Index index = indexes[i];

                // An index that shares its name with a foreign key is skipped, so the same
                // constraint is not reported twice, as an index and as a foreign key.
                if (!IsForeign(table, index.Name))
                {
                    TableKey key = result.Add(index.Name, TableKeyType.Index);

                    // PrimaryKey is checked before Unique, so a primary index is never reported as
                    // Unique.
                    if (index.PrimaryKey) key.Type = TableKeyType.Primary;
                    else if (index.Unique) key.Type = TableKeyType.Unique;
                    else key.Type = TableKeyType.Index;

                    Columns columns = index.Columns;

                    for (int j = 0; j < columns.Count; j++)
                    {
                        Column column = columns[j];
                        key.Columns.Add(column.Name, (column.SortOrder == SortOrderEnum.adSortDescending ? QueryDirection.Desc : QueryDirection.Asc));
                    }
                }
            }

            if (includeForeign)
            {
                // table.Keys also holds primary and unique keys; IsForeign keeps only the foreign
                // ones, which the index pass has already excluded.
                Keys keys = table.Keys;

                for (int k = 0; k < keys.Count; k++)
                {
                    Key ky = keys[k];

                    if (IsForeign(table, ky.Name))
                    {
                        TableKey key = result.Add(ky.Name, TableKeyType.Index);
                        key.Type = TableKeyType.Foreign;
                        key.ForeignTable = ky.RelatedTable;
                        key.ForeignDeleteAction = ForeignAction(ky.DeleteRule);
                        key.ForeignUpdateAction = ForeignAction(ky.UpdateRule);

                        Columns columns = ky.Columns;

                        for (int j = 0; j < columns.Count; j++)
                        {
                            Column column = columns[j];
                            // Each foreign-key column keeps the referenced column's name beside
                            // its own.
                            key.Columns.Add(column.Name, column.RelatedColumn);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the "name type [WITH COMPRESSION] NULL|NOT NULL" definition for ALTER COLUMN.
        /// With withparams set it also appends an IDENTITY or DEFAULT clause, which OnAlterColumn
        /// turns off.
        /// </summary>
        private string ColumnCmd(TableColumn column, bool withparams = true)
        {
            // Udt stays only for a value type that no case handles.
            var type = SqlDbType.Udt;
            int size = -1;
            var prms = new ParamCollection();

            switch (column.Type)
            {
                case QueryValueType.Byte: type = SqlDbType.TinyInt; break;
                case QueryValueType.Short: type = SqlDbType.SmallInt; break;
                case QueryValueType.Int: type = SqlDbType.Int; break;
                case QueryValueType.Float: type = SqlDbType.Real; break;
                case QueryValueType.Long:
                // Long has no type of its own here and is stored as a double-precision Float, the
                // same mapping OnAddColumn uses.
                case QueryValueType.Double: type = SqlDbType.Float; break;
                case QueryValueType.Decimal:
                    switch (column.DecimalKind)
                    {
                        case TableColumnDecimal.Default: type = SqlDbType.Decimal; prms.Add(column.DecimalPrecision.ToString()); prms.Add(column.DecimalScale.ToString()); break;
                        case TableColumnDecimal.Money: case TableColumnDecimal.SmallMoney: type = SqlDbType.Money; break;
                    }
                    break;
                case QueryValueType.Boolean: type = SqlDbType.Bit; break;
                case QueryValueType.String: type = (column.SizeKind == TableColumnSize.Long ? SqlDbType.NText : SqlDbType.NChar); size = column.Size; break;
                case QueryValueType.DateTime: type = SqlDbType.DateTime; break;
                case QueryValueType.Binary: type = (column.SizeKind == TableColumnSize.Long ? SqlDbType.Image : SqlDbType.Binary); size = column.Size; break;
                case QueryValueType.Guid: type = SqlDbType.UniqueIdentifier; break;
                case QueryValueType.Object: type = SqlDbType.Image; break;
            }

            // Strings and binaries, long kinds included, carry a length capped at 255, so a Size
            // of 1000 is emitted as 255.
            if (size >= 0)
            {
                if (size > 255) size = 255;
                prms.Add(size.ToString());
            }

            string sql = Query.FormatSqlType(type);

            if (prms.Count > 0) sql += string.Format("({0})", prms.ToString());

            if (column.Type == QueryValueType.String) sql += " WITH COMPRESSION";
            // An identity column is always NOT NULL, even if IsNullable is set.
            sql += (column.IsIdentity || !column.IsNullable ? " NOT NULL" : " NULL");

            string result = string.Format("{0} {1}", Query.FormatName(column.Name), sql);

            if (withparams)
            {
                if (column.IsIdentity)
                {
                    result += " IDENTITY";

                    int seed = column.IdentitySeed;
                    int incr = column.IdentityIncrement;

                    // The seed and increment are written only when they differ from the default:
                    // seed 100 and increment 1 gives IDENTITY(100,1), while seed 1 and increment 1
                    // gives a bare IDENTITY.
                    if (seed != 1 || incr != 1) result += string.Format("({0},{1})", seed, incr);
                }
                else
                {
                    if (column.HasDefault) result += string.Format(" DEFAULT {0}", FormatDefault(column));
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the column as an ADOX object rather than as SQL, setting the type, size,
        /// identity, nullability and default through the column's provider properties.
        /// </summary>
        protected override void OnAddColumn(TableSchema table, TableColumn column)
        {
            Column dbc = new Column();

            // ADOX needs the parent catalog set before a column's provider-specific Properties can
            // be read or written, as the steps below do.
            dbc.let_ParentCatalog(m_catalog);
            dbc.Name = column.Name;

            int length = -1;

            switch (column.Type)
            {
                case QueryValueType.Byte: dbc.Type = DataTypeEnum.adUnsignedTinyInt; break;
                case QueryValueType.Short: dbc.Type = DataTypeEnum.adSmallInt; break;
                case QueryValueType.Int: dbc.Type = DataTypeEnum.adInteger; break;
                case QueryValueType.Float: dbc.Type = DataTypeEnum.adSingle; break;
                case QueryValueType.Long:
                case QueryValueType.Double: dbc.Type = DataTypeEnum.adDouble; break;
                case QueryValueType.Decimal:
                    switch (column.DecimalKind)
                    {
                        case TableColumnDecimal.Default:
                            dbc.Type = DataTypeEnum.adNumeric;
                            dbc.Precision = column.DecimalPrecision;
                            dbc.NumericScale = (byte)column.DecimalScale;
                            break;
                        case TableColumnDecimal.Money:
                        case TableColumnDecimal.SmallMoney: dbc.Type = DataTypeEnum.adCurrency; break;
                    }
                    break;
                case QueryValueType.Boolean: dbc.Type = DataTypeEnum.adBoolean; break;
                case QueryValueType.String:
                    dbc.Type = (column.SizeKind == TableColumnSize.Long ? DataTypeEnum.adLongVarWChar : DataTypeEnum.adVarWChar);
                    length = column.Size;
                    break;
                case QueryValueType.DateTime: dbc.Type = DataTypeEnum.adDate; break;
                case QueryValueType.Binary:
                    dbc.Type = (column.SizeKind == TableColumnSize.Long ? DataTypeEnum.adLongVarBinary : DataTypeEnum.adVarBinary);
                    length = column.Size;
                    break;
                case QueryValueType.Guid: dbc.Type = DataTypeEnum.adGUID; break;
                case QueryValueType.Object: dbc.Type = DataTypeEnum.adLongVarBinary; break;
            }

            // The same 255 cap as in ColumnCmd applies, so a long text column created here gets a
            // DefinedSize of at most 255.
            if (length >= 0)
            {
                if (length > 255) length = 255;
                dbc.DefinedSize = length;
            }

            // On the identity path neither Nullable nor Default is set.
            if (column.IsIdentity)
            {
                dbc.Properties["Autoincrement"].Value = column.IsIdentity;
                dbc.Properties["Seed"].Value = column.IdentitySeed;
                dbc.Properties["Increment"].Value = column.IdentityIncrement;
            }
            else
            {
                // Bit(Si)
                if (column.Type != QueryValueType.Boolean)
                    dbc.Properties["Nullable"].Value = column.IsNullable;

                if (column.HasDefault)
                    dbc.Properties["Default"].Value = FormatDefault(column, '\"');
            }

            // Appending to the catalog's table creates the column in the database right away.
            m_catalog.Tables[table.Name].Columns.Append(dbc, DataTypeEnum.adVarWChar);
        }

        protected override void OnRenameColumn(TableSchema table, TableColumn column)
        {
            // The catalog column is found by PreviousName, so the change must carry the old name.
            m_catalog.Tables[table.Name].Columns[column.PreviousName].Name = column.Name;
        }

        protected override void OnAlterColumn(TableSchema table, TableColumnChanges changes)
        {
            TableColumn column = changes.NewColumn;

            // The ALTER COLUMN text is built without IDENTITY or DEFAULT clauses; a default change
            // is applied separately below.
            if (changes.DataType)
                m_dbc.Execute(string.Format("ALTER TABLE {0} ALTER COLUMN {1}", Query.FormatName(table.Name), ColumnCmd(column, false)));

            // A default is only set, never cleared: when the change removes the default, the
            // existing value stays in the database.
            if (changes.DefaultValue && column.HasDefault)
                m_catalog.Tables[table.Name].Columns[column.Name].Properties["Default"].Value = FormatDefault(column, '\"');
        }

        protected override void OnDropColumn(TableSchema table, TableColumn column)
        {
            m_catalog.Tables[table.Name].Columns.Delete(column.Name);
        }

        private RuleEnum ForeignActionValue(TableKeyForeignAction action)
        {
            if (action == TableKeyForeignAction.Cascade) return RuleEnum.adRICascade;
            return RuleEnum.adRINone;
        }

        /// <summary>
        /// Foreign keys are appended to table.Keys, and every other key type becomes an ADOX Index
        /// appended to table.Indexes.
        /// </summary>
        protected override void OnAddKey(TableSchema table, TableKey key)
        {
            Table ctable = m_catalog.Tables[table.Name];

            if (key.Type == TableKeyType.Foreign)
            {
                Key fkey = new Key();

                string name = key.Name;
                int maxlength = 50;

                // The stored name is "FK__", at most 50 characters of the key name, "__" and 8
                // random hex digits, so it never exceeds 4 + 50 + 2 + 8 = 64 characters. Because
                // of the random suffix it differs from key.Name, which is why OnDropKey uses
                // NativeName.
                if (name.Length > maxlength) name = name.Substring(0, maxlength);
                fkey.Name = string.Format("FK__{0}__{1}", name, Rnd.NextHexadecimal(8));

                fkey.Type = KeyTypeEnum.adKeyForeign;
                fkey.RelatedTable = key.ForeignTable;

                for (int i = 0; i < key.Columns.Count; i++)
                {
                    TableKeyColumn src = key.Columns[i];
                    Column column = new Column();

                    column.Name = src.Name;
                    column.RelatedColumn = src.ForeignName;
                    fkey.Columns.Append(column, DataTypeEnum.adVarWChar);
                }

                fkey.DeleteRule = ForeignActionValue(key.ForeignDeleteAction);
                fkey.UpdateRule = ForeignActionValue(key.ForeignUpdateAction);
                ctable.Keys.Append(fkey);
            }
            else
            {
                Index index = new Index();

                index.Name = key.Name;

                // Any key type other than Primary or Unique makes a plain index.
                switch (key.Type)
                {
                    case TableKeyType.Primary : index.PrimaryKey = true; break;
                    case TableKeyType.Unique : index.Unique = true; break;
                }

                for (int i = 0; i < key.Columns.Count; i++)
                {
                    TableKeyColumn src = key.Columns[i];
                    Column column = new Column();

                    column.Name = src.Name;

                    column.SortOrder = (src.Direction == QueryDirection.Desc ?
                        SortOrderEnum.adSortDescending : SortOrderEnum.adSortAscending);

                    index.Columns.Append(column, DataTypeEnum.adVarWChar);
                }

                ctable.Indexes.Append(index);
            }
        }

        protected override void OnDropKey(TableSchema table, TableKey key)
        {
            Table ctable = m_catalog.Tables[table.Name];
            // NativeName is used because the stored name of a foreign key carries the generated
            // prefix and suffix.
            if (key.Type == TableKeyType.Foreign) ctable.Keys.Delete(key.NativeName);
            else ctable.Indexes.Delete(key.NativeName);
        }

        /// <summary>
        /// The empty table is appended first because OnAddColumn and OnAddKey look the table up by
        /// name in the catalog; keys follow the columns they reference.
        /// </summary>
        protected override void OnCreateTable(TableSchema table)
        {
            Table ctable = new Table();
            ctable.Name = table.Name;

            m_catalog.Tables.Append(ctable);

            for (int i = 0; i < table.Columns.Count; i++)
                OnAddColumn(table, table.Columns[i]);

            for (int i = 0; i < table.Keys.Count; i++)
                OnAddKey(table, table.Keys[i]);
        }

        protected override void OnDropTable(string name)
        {
            m_catalog.Tables.Delete(name);
        }

        protected override string[] OnGetViewsNames(string name)
        {
            List<string> list = new List<string>();

            // Views are listed without a type filter, and a named lookup returns the catalog's
            // spelling of the name.
            if (!name.IsNullOrEmpty()) list.Add(m_catalog.Views[name].Name);
            else
            {
                Views views = m_catalog.Views;
                for (int i = 0; i < views.Count; i++) list.Add(views[i].Name);
            }

            return list.ToArray();
        }

        protected override ViewSchema OnGetView(string name)
        {
            // The view's stored Command is cast to an ADODB Command to read its SQL text.
            return new ViewSchema(name) { CommandText = ((Command)m_catalog.Views[name].Command).CommandText };
        }

        protected override void OnCreateView(ViewSchema view)
        {
            Command cmd = new Command();
            cmd.CommandText = view.CommandText;

            // A view is stored as a name plus a Command holding its SQL.
            m_catalog.Views.Append(view.Name, cmd);
        }

        protected override void OnDropView(string name)
        {
            m_catalog.Views.Delete(name);
        }
    }
}
