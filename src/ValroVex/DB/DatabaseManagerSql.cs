/*
 * Implements schema management for SQL Server. It reads table names, columns, keys and view
 * definitions from the information_schema and catalog views and turns them into TableColumn,
 * TableKey and ViewSchema objects. It also builds and runs DDL to create, alter, rename and drop
 * tables, columns, keys and views. Reads go through Recordset queries on m_db, while changes go
 * through m_dbc.Execute. Many statements choose between the sys.* catalog views and the older
 * sysindexes/sysforeignkeys tables, or between newer and older column types, based on the server
 * version. ColumnCmd is the shared column-definition builder, and ParseDefault/FormatDefault
 * convert default expressions in both directions through QueryFunctionCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ValroVex.Data;

using Q = ValroVex.Data.Query;

namespace ValroVex.DB
{
  internal sealed class DatabaseManagerSql : DatabaseManager
  {
    internal DatabaseManagerSql(DatabaseSql database, DataAccess access = DataAccess.Read) : base(database, access)
    {
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// True for SQL Server 2005 and every later version, because the comparison is
    /// greater-or-equal; IsV2008 works the same way.
    /// </summary>
    private bool IsV2005
    {
      get { return ((DatabaseSql)m_db).ServerVersion.Version >= SqlVersion.SQL2005; }
    }

    private bool IsV2008
    {
      get { return ((DatabaseSql)m_db).ServerVersion.Version >= SqlVersion.SQL2008; }
    }

    /// <summary>
    /// Doubles each single quote so a name can sit inside a '...' literal in generated SQL, e.g.
    /// O'Brien becomes O''Brien; null passes through as null.
    /// </summary>
    private static string Literal(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }


    protected override string[] OnGetTablesNames(string name)
    {
      var rc = new List<string>();
      using (var rs = new Recordset(m_db, null))
      {
        var cmd = "SELECT table_name AS [Name] FROM information_schema.tables";
        // With a name, the query filters to that exact table name and is left unordered; without
        // one, it returns every table sorted by name.
        if (!name.IsNullOrEmpty()) cmd += " WHERE table_name = '" + Literal(name) + "'";
        else cmd += " ORDER BY table_name";
        rs.Sequential = true;
        rs.Open(cmd, false);
        while (rs.MoveNext()) rc.Add((string)rs.Row.GetValue("Name"));
      }
      return rc.ToArray();
    }

    protected override void OnRenameTable(string name, string newName)
    {
      // Both the old and the new name are passed as quoted string literals, not as bracketed
      // identifiers.
      m_dbc.Execute(string.Format("SP_RENAME '{0}', '{1}'", Literal(name), Literal(newName)));
    }

    /// <summary>
    /// Maps Now, Date and Time to T-SQL expressions; any other value, Undefined included, returns
    /// the caller's fallback. FormatDefault passes a formatted literal as that fallback, while
    /// ParseDefault passes none and gets null back.
    /// </summary>
    private string QueryFunctionCommand(QueryFunction fn, string undefined = null)
    {
      string rc = null;
      switch(fn)
      {
        case QueryFunction.Now: rc = "getdate()"; break;
        // Round-trips the current time through varchar with a style code, so only one part of the
        // datetime survives; Time does the same with its own style.
        case QueryFunction.Date: rc = "convert(datetime, convert(varchar, getdate(), 1))"; break;
        case QueryFunction.Time: rc = "convert(datetime, convert(varchar, getdate(), 14))"; break;
      }
      return rc ?? undefined;
    }

    /// <summary>
    /// Converts the column_default text reported by the server into either a recognised
    /// DefaultFunction or a parsed literal Default on the column; a null or empty value leaves the
    /// column untouched.
    /// </summary>
    private void ParseDefault(string value, TableColumn column)
    {
      if (!value.IsNullOrEmpty())
      {
        // Stored defaults come wrapped in brackets, often two pairs, as in ((0)) or (getdate()),
        // so the trim is applied twice.
        value = value.TrimRoundBrackets().TrimRoundBrackets();
        int l;
        if (column.Type == QueryValueType.String)
        {
          l = value.Length;
          // A Unicode string literal loses its leading N so it parses like a plain quoted literal.
          // For example, N'abc' (length 6, starts with N', ends with a quote) becomes 'abc'.
          if ((l >= 3) && ("N'".EqualsNoCase(value.Substring(0, 2))) && (value[l - 1] == '\'')) value = value.Substring(1);
        }

        // Reset before the scan so that, when nothing matches, the check below falls through to
        // literal parsing.
        column.DefaultFunction = QueryFunction.Undefined;
        // Spaces are stripped from the stored text before it is compared, case-insensitively, with
        // each function expression.
        var v = value.RemoveSpaces();
        var fns = Enum.GetValues(typeof(QueryFunction));
        for(var i = 0; i < fns.Length; i++)
        {
          var fn = (QueryFunction)fns.GetValue(i);
          var fname = QueryFunctionCommand(fn).TrimDelimiters('\'');
          if (v.EqualsNoCase(fname))
          {
            column.DefaultFunction = fn;
            break;
          }
        }
        // Only reached when no function expression matched; the text is parsed as a value quoted
        // with single quotes.
        if (column.DefaultFunction == QueryFunction.Undefined) column.Default = column.Parse(value, '\'');
      }
    }

    /// <summary>
    /// Emits the function expression when DefaultFunction is Now, Date or Time, and otherwise the
    /// column's Default formatted as a single-quoted literal; e.g. Now gives getdate().
    /// </summary>
    private string FormatDefault(TableColumn column)
    {
      return QueryFunctionCommand(column.DefaultFunction, column.Format(column.Default, '\''));
    }

    /// <summary>
    /// Codes 1, 2 and 3 map to Cascade, SetNull and SetDefault, and anything else maps to NoAction.
    /// On older servers the values come from the cascade properties, so 1 yields Cascade and 0
    /// yields NoAction.
    /// </summary>
    private TableKeyForeignAction ForeignAction(int value)
    {
      TableKeyForeignAction rc = TableKeyForeignAction.NoAction;
      switch (value)
      {
        case 1: rc = TableKeyForeignAction.Cascade; break;
        case 2: rc = TableKeyForeignAction.SetNull; break;
        case 3: rc = TableKeyForeignAction.SetDefault; break;
      }
      return rc;
    }


    /// <summary>
    /// Builds one TableColumn per row of information_schema.columns, in ordinal order, filling in
    /// type, size, identity, nullability and default.
    /// </summary>
    protected override TableColumnCollection OnGetTableColumns(string name)
    {
      var rc = new TableColumnCollection();
      using (var rs = new Recordset(m_db, null))
      {
        var cmd = ("SELECT column_name AS [Name], COLUMNPROPERTY(OBJECT_ID(table_name), column_name, 'IsIdentity') AS [IsIdentity], data_type AS [Type], character_maximum_length AS [Size], numeric_precision AS [Precision], numeric_scale AS [Scale], COLUMNPROPERTY(OBJECT_ID(table_name), column_name, 'AllowsNull') AS [IsNullable], column_default AS [Default] FROM information_schema.columns WHERE table_name = '" + Literal(name) + "' ORDER BY ordinal_position ASC");
        rs.Sequential = true;
        rs.Open(cmd, false);
        while (rs.MoveNext())
        {
          var row = rs.Row;
          // Int is a placeholder: it stays only when the type is null or matches none of the cases
          // below.
          var column = rc.Add((string)row.GetValue("Name"), QueryValueType.Int);

          column.IsIdentity = (bool)row.GetValue("IsIdentity");
          if (column.IsIdentity)
          {
            // A separate query per identity column reads the table's identity seed and increment;
            // the values are left unset if that query returns no row.
            using (var rsi = new Recordset(m_db, null))
            {
              cmd = "SELECT IDENT_SEED('" + Literal(name) + "') AS [Seed], IDENT_INCR('" + Literal(name) + "') AS [Increment]";
              rsi.Open(cmd, false);
              if (!rsi.IsEmpty)
              {
                column.IdentitySeed = (int)rsi[0].GetValue("Seed");
                column.IdentityIncrement = (int)rsi[0].GetValue("Increment");
              }
            }
          }

          // For max-length types the server reports -1 here, which the SizeKind logic below treats
          // as Long.
          int size = (int)row.GetValue("Size");

          var vtype = row.GetValue("Type");
          if (!vtype.IsNull)
          {
            var type = Q.ParseSqlType((string)vtype);
            switch(type)
            {
              case SqlDbType.TinyInt: column.Type = QueryValueType.Byte; break;
              case SqlDbType.SmallInt: column.Type = QueryValueType.Short; break;
              case SqlDbType.Int: column.Type = QueryValueType.Int; break;
              case SqlDbType.BigInt: column.Type = QueryValueType.Long; break;
              case SqlDbType.Real: column.Type = QueryValueType.Float; break;
              // SQL float is double precision and real is single precision, hence Double and
              // Float.
              case SqlDbType.Float: column.Type = QueryValueType.Double; break;
              case SqlDbType.Money: case SqlDbType.SmallMoney: case SqlDbType.Decimal:
                column.Type = QueryValueType.Decimal;
                // The second switch over the same type separates the decimal kinds; precision and
                // scale are read only for decimal.
                switch (type)
                {
                  case SqlDbType.Decimal:
                    column.DecimalKind = TableColumnDecimal.Default;
                    column.DecimalPrecision = (int)row.GetValue("Precision");
                    column.DecimalScale = (int)row.GetValue("Scale");
                    break;
                  case SqlDbType.Money: column.DecimalKind = TableColumnDecimal.Money; break;
                  case SqlDbType.SmallMoney: column.DecimalKind = TableColumnDecimal.SmallMoney; break;
                }
                break;
              case SqlDbType.Bit: column.Type = QueryValueType.Boolean; break;
              case SqlDbType.Text: case SqlDbType.Char: case SqlDbType.NChar: case SqlDbType.NText: case SqlDbType.NVarChar: case SqlDbType.VarChar:
                column.Type = QueryValueType.String;
                switch (type)
                {
                  case SqlDbType.Text: case SqlDbType.Char: case SqlDbType.VarChar: column.IsUnicode = false; break;
                  case SqlDbType.NText: case SqlDbType.NChar: case SqlDbType.NVarChar: column.IsUnicode = true; break;
                }
                break;
              // Every date/time type becomes DateTime, and DateTimeKind records which one so
              // ColumnCmd can emit it again.
              case SqlDbType.SmallDateTime: case SqlDbType.DateTime: case SqlDbType.Timestamp: case SqlDbType.Date: case SqlDbType.Time: case SqlDbType.DateTime2: case SqlDbType.DateTimeOffset:
                column.Type = QueryValueType.DateTime;
                switch (type)
                {
                  case SqlDbType.DateTime: column.DateTimeKind = TableColumnDateTime.Default; break;
                  case SqlDbType.Date: column.DateTimeKind = TableColumnDateTime.Date; break;
                  case SqlDbType.DateTime2: column.DateTimeKind = TableColumnDateTime.DateTime2; break;
                  case SqlDbType.DateTimeOffset: column.DateTimeKind = TableColumnDateTime.DateTimeOffset; break;
                  case SqlDbType.SmallDateTime: column.DateTimeKind = TableColumnDateTime.SmallDateTime; break;
                  case SqlDbType.Time: column.DateTimeKind = TableColumnDateTime.Time; break;
                  case SqlDbType.Timestamp: column.DateTimeKind = TableColumnDateTime.Timestamp; break;
                }
                break;
              case SqlDbType.Image: case SqlDbType.Binary: case SqlDbType.VarBinary:
                column.Type = QueryValueType.Binary;
                break;
              case SqlDbType.UniqueIdentifier: column.Type = QueryValueType.Guid; break;
              case SqlDbType.Variant: column.Type = QueryValueType.Object; break;
              // xml is carried as a String flagged with ContainsXml, which ColumnCmd turns back
              // into xml on 2005 and later.
              case SqlDbType.Xml: column.Type = QueryValueType.String; column.ContainsXml = true; break;
            }

            // Only string and binary columns get a SizeKind. For example, nvarchar(max) has size
            // -1, so it becomes Long, while nvarchar(50) becomes Variable. xml matches no case
            // here and keeps its current SizeKind.
            if ((column.Type == QueryValueType.String) || (column.Type == QueryValueType.Binary))
            {
              switch (type)
              {
                case SqlDbType.Char: case SqlDbType.NChar: case SqlDbType.Binary: column.SizeKind = TableColumnSize.Fixed; break;
                case SqlDbType.VarBinary: case SqlDbType.VarChar: case SqlDbType.NVarChar: column.SizeKind = size > 0 ? TableColumnSize.Variable : TableColumnSize.Long; break;
                case SqlDbType.Image: case SqlDbType.Text: case SqlDbType.NText: column.SizeKind = TableColumnSize.Long; break;
              }
            }
          }

          // Size is stored for every type, including the -1 reported for max types.
          column.Size = size;
          column.IsNullable = (bool)row.GetValue("IsNullable");
          ParseDefault((string)row.GetValue("Default"), column);
        }
      }
      return rc;
    }

    /// <summary>
    /// Works in two passes: first it lists indexes and unique or primary constraints with their
    /// column lists, then, when asked, foreign keys and their column pairs. In each pass, keyNames
    /// maps the server's numeric id to the key's name in rc so the later column rows can find their
    /// key.
    /// </summary>
    protected override TableKeyCollection OnGetTableKeys(string name, bool includeForeign)
    {
      var rc = new TableKeyCollection();
      // Adds a key under a name not yet present in rc, appending a counter while the collection
      // reports it as contained; e.g. a second IX becomes IX1, then IX2.
      Func<string, TableKey> CreateKey = (nm) =>
      {
        var key = new TableKey(nm);
        string name_base = key.Name;
        int i = 1;
        while (rc.Contains(key)) key.Name = "{0}{1}".With(name_base, i++);
        rc.Add(key); 
        return key;
      };

      string cmd;

      // Joined with ", " so the collected ids can be placed directly inside an IN (...) list.
      var ids = new ParamCollection(", ");
      var keyNames = new Hashtable();
      using (var rs = new Recordset(m_db, null))
      {
        // index_id 0 is the heap entry, so only real indexes are read; the pre-2005 branch
        // restricts indid to 1..254 for the same purpose.
        if (IsV2005) cmd = ("SELECT name AS [Name], index_id AS [ID], is_primary_key AS [IsPrimary], is_unique_constraint AS [IsUnique] FROM sys.indexes WHERE (OBJECT_NAME(object_id) = '" + Literal(name) + "') AND (index_id > 0) ORDER BY index_id");
        else cmd = ("SELECT name AS [Name], indid AS [ID], OBJECTPROPERTY(OBJECT_ID(name), 'IsPrimaryKey') AS [IsPrimary], OBJECTPROPERTY(OBJECT_ID(name), 'IsUniqueCnst') AS [IsUnique] FROM sysindexes WHERE (OBJECT_NAME(id) = '" + Literal(name) + "') AND (indid BETWEEN 1 AND 254) ORDER BY indid");
        rs.Sequential = true;
        rs.Open(cmd, false);
        while (rs.MoveNext())
        {
          var row = rs.Row;
          var key = CreateKey((string)row.GetValue("Name"));
          // Primary wins over unique, and anything else is a plain index.
          if ((bool)row.GetValue("IsPrimary")) key.Type = TableKeyType.Primary;
          else if ((bool)row.GetValue("IsUnique")) key.Type = TableKeyType.Unique;
          else key.Type = TableKeyType.Index;
          var id = (int)row.GetValue("ID");
          ids.Add(id);
          keyNames.Add(id, key.Name);
        }
      }

      // Skipped when no keys were found, so the query never gets an empty IN () list.
      if (ids.Count > 0)
      {
        using (var rs = new Recordset(m_db, null))
        {
          // Rows are ordered by index id and then by column position, so each key's columns arrive
          // together and in key order.
          if (IsV2005) cmd = ("SELECT COL_NAME(object_id, column_id) AS [Name], index_id AS [ID], is_descending_key AS [IsDescending] FROM sys.index_columns WHERE (OBJECT_NAME(object_id) = '" + Literal(name) + "') AND (index_id IN (" + ids + ")) ORDER BY index_id, index_column_id");
          else cmd = ("SELECT COL_NAME(id, colid) AS [Name], indid AS [ID], INDEXKEY_PROPERTY(id, indid, keyno, 'IsDescending') AS [IsDescending] FROM sysindexkeys WHERE (OBJECT_NAME(id) = '" + Literal(name) + "') AND (indid IN (" + ids + ")) ORDER BY indid, keyno");

          rs.Sequential = true;
          rs.Open(cmd, false);

          TableKey key = null;
          int last_id = -1;
          while (rs.MoveNext())
          {
            var row = rs.Row;
            var id = (int)row.GetValue("ID");
            // The key is looked up only when the id changes; this relies on the ORDER BY grouping
            // rows for the same id.
            if (id != last_id)
            {
              last_id = id;
              var key_name = keyNames[last_id] as string;
              key = key_name == null ? null : rc[key_name];
            }
            if (key != null) key.Columns.Add((string)row.GetValue("Name"), ((bool)row.GetValue("IsDescending")) ? QueryDirection.Desc : QueryDirection.Asc);
          }
        }
      }

      if (includeForeign)
      {
        // The id list and the map are reused for the foreign-key pass, whose ids are constraint
        // object ids.
        ids.Clear();
        keyNames.Clear();
        using (var rs = new Recordset(m_db, null))
        {
          // The pre-2005 query uses DISTINCT because sysforeignkeys holds one row per column pair,
          // not one per constraint.
          if (IsV2005) cmd = ("SELECT name AS [Name], object_id AS [ID], OBJECT_NAME(referenced_object_id) AS [ForeignTable], delete_referential_action AS [OnDelete], update_referential_action AS [OnUpdate] FROM sys.foreign_keys WHERE (OBJECT_NAME(parent_object_id) = '" + Literal(name) + "') ORDER BY name");
          else cmd = "SELECT DISTINCT OBJECT_NAME(constid) AS [Name], constid AS [ID], OBJECTPROPERTY(constid, 'CnstIsDeleteCascade') AS [OnDelete], OBJECTPROPERTY(constid, 'CnstIsUpdateCascade') AS [OnUpdate], OBJECT_NAME(rkeyid) AS [ForeignTable] FROM sysforeignkeys WHERE (OBJECT_NAME(fkeyid) = '" + Literal(name) + "') ORDER BY [Name]";
          rs.Sequential = true;
          rs.Open(cmd, false);
          while (rs.MoveNext())
          {
            var row = rs.Row;
            // CreateKey also keeps foreign key names distinct from the index names already in rc.
            var key = CreateKey((string)row.GetValue("Name"));
            key.Type = TableKeyType.Foreign;
            key.ForeignTable = (string)row.GetValue("ForeignTable");
            key.ForeignDeleteAction = ForeignAction((int)row.GetValue("OnDelete"));
            key.ForeignUpdateAction = ForeignAction((int)row.GetValue("OnUpdate"));
            var id = (int)row.GetValue("ID");
            ids.Add(id);
            keyNames.Add(id, key.Name);
          }
        }

        if (ids.Count > 0)
        {
          using (var rs = new Recordset(m_db, null))
          {
            if (IsV2005) cmd = ("SELECT COL_NAME(parent_object_id, parent_column_id) AS [Name], constraint_object_id AS [ID], COL_NAME(referenced_object_id, referenced_column_id) AS [ForeignName] FROM sys.foreign_key_columns WHERE (constraint_object_id IN (" + ids + ")) ORDER BY constraint_object_id, constraint_column_id");
            else cmd = ("SELECT COL_NAME(fkeyid, fkey) AS [Name], constid AS [ID], COL_NAME(rkeyid, rkey) AS [ForeignName] FROM sysforeignkeys WHERE (constid IN (" + ids + ")) ORDER BY constid, keyno");

            rs.Sequential = true;
            rs.Open(cmd, false);
            TableKey key = null;
            int last_id = -1;
            while (rs.MoveNext())
            {
              var row = rs.Row;
              var id = (int)row.GetValue("ID");
              if (id != last_id)
              {
                last_id = id;
                var key_name = keyNames[last_id] as string;
                key = key_name == null ? null : rc[key_name];
              }
              // Each foreign key column is paired with the name of the column it references in the
              // foreign table.
              if (key != null) key.Columns.Add((string)row.GetValue("Name"), (string)row.GetValue("ForeignName"));
            }
          }
        }
      }

      return rc;
    }

    /// <summary>
    /// Produces a column definition such as [Name] nvarchar(50) NOT NULL, optionally followed by
    /// IDENTITY or DEFAULT. OnAlterColumn passes withparams false so that only the name, type and
    /// nullability are emitted.
    /// </summary>
    private string ColumnCmd(TableColumn column, bool withparams = true)
    {
      // Udt is the value that stays if column.Type matches none of the cases below.
      var type = SqlDbType.Udt;
      int VARIABLE_LIMIT = 0;
      // -1 means no size argument; string and binary types set it from column.Size, which is then
      // capped at VARIABLE_LIMIT.
      int forced_size = -1;
      ParamCollection pz = new ParamCollection();
      switch (column.Type)
      {
        case QueryValueType.Byte: type = SqlDbType.TinyInt; break;
        case QueryValueType.Short: type = SqlDbType.SmallInt; break;
        case QueryValueType.Int: type = SqlDbType.Int; break;
        case QueryValueType.Long: type = SqlDbType.BigInt; break;
        case QueryValueType.Float: type = SqlDbType.Real; break;
        case QueryValueType.Double: type = SqlDbType.Float; break;
        case QueryValueType.Decimal:
          switch(column.DecimalKind)
          {
            case TableColumnDecimal.Default:
              type = SqlDbType.Decimal;
              // Precision comes before scale, giving e.g. decimal(18,2).
              pz.Add(column.DecimalPrecision.ToString());
              pz.Add(column.DecimalScale.ToString());
              break;
            case TableColumnDecimal.Money: type = SqlDbType.Money; break;
            case TableColumnDecimal.SmallMoney: type = SqlDbType.SmallMoney; break;
          }
          break;
        case QueryValueType.Boolean: type = SqlDbType.Bit; break;
        case QueryValueType.String:
          // xml is emitted only on 2005 and later; on older servers the column falls through to a
          // sized text type.
          if (IsV2005 && column.ContainsXml) type = SqlDbType.Xml;
          else 
          { 
            switch (column.SizeKind)
            {
              case TableColumnSize.Fixed: type = column.IsUnicode ? SqlDbType.NChar : SqlDbType.Char; break;
              case TableColumnSize.Variable: type = column.IsUnicode ? SqlDbType.NVarChar : SqlDbType.VarChar; break;
              case TableColumnSize.Long: type = column.IsUnicode ? SqlDbType.NText : SqlDbType.Text; break;
            }
            VARIABLE_LIMIT = column.IsUnicode ? 4000 : 8000;
            forced_size = column.Size;
          } 
          break;
        case QueryValueType.DateTime:
          // datetime is the default; the 2008 types fall back to datetime on older servers, while
          // smalldatetime and timestamp are always available.
          type = SqlDbType.DateTime;
          switch (column.DateTimeKind)
          {
            case TableColumnDateTime.Date:  if (IsV2008) type = SqlDbType.Date; break;
            case TableColumnDateTime.DateTime2:  if (IsV2008) type = SqlDbType.DateTime2; break;
            case TableColumnDateTime.DateTimeOffset: if (IsV2008) type = SqlDbType.DateTimeOffset; break;
            case TableColumnDateTime.SmallDateTime: type = SqlDbType.SmallDateTime; break;
            case TableColumnDateTime.Time: if (IsV2008) type = SqlDbType.Time; break;
            case TableColumnDateTime.Timestamp: type = SqlDbType.Timestamp; break;
          }
          break;
        case QueryValueType.Binary:
          switch (column.SizeKind)
          {
            case TableColumnSize.Fixed: type = SqlDbType.Binary; break;
            case TableColumnSize.Variable: type = SqlDbType.VarBinary; break;
            case TableColumnSize.Long: type = SqlDbType.Image; break;
          }
          VARIABLE_LIMIT = 8000;
          forced_size = column.Size;
          break;
        case QueryValueType.Guid: type = SqlDbType.UniqueIdentifier; break;
        case QueryValueType.Object: type = SqlDbType.Variant; break;
      }

      // A size of 10000 on an nvarchar column is capped to 4000, giving nvarchar(4000). A size of
      // -1 adds no argument.
      if (forced_size >= 0)
      {
        if (forced_size > VARIABLE_LIMIT) forced_size = VARIABLE_LIMIT;
        pz.Add(forced_size.ToString());
      }

      // On 2005 and later, text, ntext and image are emitted as varchar, nvarchar and varbinary
      // with max passed into the parameter list. So a Long Unicode column read back with size -1
      // becomes nvarchar(max).
      if (IsV2005)
      {
        var originalType = type;
        if (type == SqlDbType.Text) type = SqlDbType.VarChar;
        if (type == SqlDbType.NText) type = SqlDbType.NVarChar;
        if (type == SqlDbType.Image) type = SqlDbType.VarBinary;

        if (originalType != type) pz.FromString("max");
      }

      var dtype = Q.FormatSqlType(type);
      if (pz.Count > 0) dtype += "({0})".With(pz.ToString());

      // Identity columns are always NOT NULL, whatever IsNullable says.
      dtype += !column.IsIdentity && column.IsNullable ? " NULL" : " NOT NULL";

      string rc = "{0} {1}".With(Q.FormatName(column.Name), dtype);

      if (withparams)
      {
        if (column.IsIdentity)
        {
          rc += " IDENTITY";
          var seed = column.IdentitySeed;
          var incr = column.IdentityIncrement;
          // A bare IDENTITY means seed 1 and increment 1; any other pair is written out, e.g. seed
          // 100 and increment 1 gives IDENTITY(100,1).
          if (seed != 1 || incr != 1) rc += "({0},{1})".With(seed,incr);
        }
        else
        {
          // A default is added only for non-identity columns.
          if (column.HasDefault) rc += " DEFAULT {0}".With(FormatDefault(column));
        }
      }

      return rc;
    }


    protected override void OnAddColumn(TableSchema table, TableColumn column)
    {
      m_dbc.Execute(string.Format("ALTER TABLE {0} ADD {1}", Q.FormatName(table.Name), ColumnCmd(column)));
    }

    protected override void OnRenameColumn(TableSchema table, TableColumn column)
    {
      // The column is addressed as 'table.oldname' using PreviousName and renamed to the current
      // Name.
      m_dbc.Execute(string.Format("SP_RENAME '{0}.{1}', '{2}', 'column'", Literal(table.Name), Literal(column.PreviousName), Literal(column.Name)));
    }

    /// <summary>
    /// A type change is applied first, without default or identity. A changed default is then
    /// handled by dropping the old default constraint and adding a new one.
    /// </summary>
    protected override void OnAlterColumn(TableSchema table, TableColumnChanges changes)
    {
      var tbname = Q.FormatName(table.Name);
      var cnext = changes.NewColumn;
      var clname = Q.FormatName(cnext.Name);
      if (changes.DataType) m_dbc.Execute(string.Format("ALTER TABLE {0} ALTER COLUMN {1}", tbname, ColumnCmd(cnext, false)));
      if (changes.DefaultValue)
      {
        // The existing default constraint has a server-generated name, so it is looked up through
        // syscolumns.cdefault for this table and column before it is dropped.
        if (changes.OldColumn.HasDefault) m_dbc.Execute(string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", tbname, Q.FormatName(m_dbc.ExecuteScalar<string>("SELECT OBJECT_NAME(cdefault) FROM syscolumns WHERE id = OBJECT_ID('" + Literal(table.Name) + "') AND name = '" + Literal(cnext.Name) + "'", null))));
        // The new default is added as an unnamed constraint, so the server chooses its name.
        if (cnext.HasDefault) m_dbc.Execute(string.Format("ALTER TABLE {0} ADD DEFAULT {1} FOR {2}", tbname, FormatDefault(cnext), clname));
      }
    }

    protected override void OnDropColumn(TableSchema table, TableColumn column)
    {
      m_dbc.Execute(string.Format("ALTER TABLE {0} DROP COLUMN {1}", Q.FormatName(table.Name), Q.FormatName(column.Name)));
    }

    /// <summary>
    /// SET NULL and SET DEFAULT are emitted only on 2005 and later; on older servers those actions
    /// become NO ACTION.
    /// </summary>
    private string ForeignActionCmd(TableKeyForeignAction action)
    {
      var rc = "NO ACTION";
      switch(action)
      {
        case TableKeyForeignAction.Cascade: rc = "CASCADE"; break;
        case TableKeyForeignAction.SetNull: if (IsV2005) rc = "SET NULL"; break;
        case TableKeyForeignAction.SetDefault: if (IsV2005) rc = "SET DEFAULT"; break;
      }
      return rc;
    }

    /// <summary>
    /// Creates an index or a constraint whose name is built from a type prefix, the table name, the
    /// key name and a hex suffix. Foreign keys also get a REFERENCES clause and ON DELETE/ON UPDATE
    /// actions.
    /// </summary>
    protected override void OnAddKey(TableSchema table, TableKey key)
    {
      bool index = false;
      bool foreign = false;
      string cname = "";
      string ctype = "";

      switch (key.Type)
      {
        case TableKeyType.Index: index = true; cname = "IX"; break;
        case TableKeyType.Unique: cname = "UC"; ctype = "UNIQUE"; break;
        case TableKeyType.Primary: cname = "PK"; ctype = "PRIMARY KEY"; break;
        case TableKeyType.Foreign: cname = "FK"; ctype = "FOREIGN KEY"; foreign = true; break;
      }

      var cols = new ParamCollection();
      var colsforeign = new ParamCollection();
      for (int i = 0; i < key.Columns.Count; i++)
      {
        TableKeyColumn column = key.Columns[i];
        var sql = Q.FormatName(column.Name);
        // Foreign keys collect the referenced column names, while the other key types append a
        // sort direction to each column.
        if (foreign) colsforeign.Add(Q.FormatName(column.ForeignName));
        else sql += ' ' + Q.FormatDirection(column.Direction, QueryView.Syntax);
        cols.Add(sql);
      }
      
      var name = key.Name;
      var tbname = table.Name;
      {
        int nameLength = name.Length;
        int tableLength = tbname.Length;
        int LIMIT = 240;

        // When the table and key names together exceed 240 characters, both are shortened.
        // Example: table 200 and key 100 gives tableMax 140 and nameMax 100, so only the table
        // part is cut. Example: table 10 and key 300 keeps the table at 10 (not above 16) and cuts
        // the key to 230.
        if (tableLength + nameLength > LIMIT)
        {
          int tableMax = tableLength;
          const int minsize = 16;
          if (tableMax > minsize)
          {
            tableMax = LIMIT - nameLength;
            if (tableMax < minsize) tableMax = minsize;
          }

          int nameMax = LIMIT - tableMax;
          if (nameMax < nameLength) name = name.Substring(0, nameMax);
          if (tableMax < tableLength) tbname = tbname.Substring(0, tableMax);
        }
      }

      // The final name looks like PK__Orders__Main__ followed by the 8-character value from
      // Rnd.NextHexadecimal(8).
      name = Q.FormatName("{0}__{1}__{2}__{3}".With(cname, tbname, name, Rnd.NextHexadecimal(8)));
      // The shortened table name is used only inside the constraint name; the statement itself
      // targets the full table name.
      tbname = Q.FormatName(table.Name);

      // Plain indexes use CREATE INDEX, and every other key type is added as a table constraint.
      var cmd = index ? "CREATE INDEX {0} ON {1} ({2})".With(name, tbname, cols) :
        "ALTER TABLE {0} ADD CONSTRAINT {1} {2} ({3})".With(tbname, name, ctype, cols);

      if (foreign)
      {
        cmd += " REFERENCES {0} ({1})".With(Q.FormatName(key.ForeignTable), colsforeign);
        cmd += " ON DELETE {0}".With(ForeignActionCmd(key.ForeignDeleteAction));
        cmd += " ON UPDATE {0}".With(ForeignActionCmd(key.ForeignUpdateAction));
      }

      m_dbc.Execute(cmd);
    }

    protected override void OnDropKey(TableSchema table, TableKey key)
    {
      bool index = key.Type == TableKeyType.Index;
      // Uses NativeName, not Name, and drops an index with the table.index form.
      m_dbc.Execute(string.Format(index ? "DROP INDEX {0}.{1}" : "ALTER TABLE {0} DROP CONSTRAINT {1}", Q.FormatName(table.Name), Q.FormatName(key.NativeName)));
    }


    /// <summary>
    /// The table is created with all its columns first; each key is then added by a separate
    /// statement, because the keys need the table to exist.
    /// </summary>
    protected override void OnCreateTable(TableSchema table)
    {
      var cols = new ParamCollection();
      // Each column goes through ColumnCmd with withparams left true, so identity and default
      // clauses are part of CREATE TABLE.
      for (int i = 0; i < table.Columns.Count; i++) cols.Add(ColumnCmd(table.Columns[i]));

      m_dbc.Execute(string.Format("CREATE TABLE {0} ({1})", Q.FormatName(table.Name), cols));

      for (int i = 0; i < table.Keys.Count; i++) OnAddKey(table, table.Keys[i]);
    }

    protected override void OnDropTable(string name)
    {
      m_dbc.Execute(string.Format("DROP TABLE {0}", Q.FormatName(name)));
    }


    protected override string[] OnGetViewsNames(string name)
    {
      var rc = new List<string>();
      using (var rs = new Recordset(m_db))
      {
        var cmd = "SELECT table_name AS [Name] FROM information_schema.views";
        // Unlike the table listing, the result is sorted whether or not a name filter is given.
        if (!name.IsNullOrEmpty()) cmd += " WHERE table_name = '" + Literal(name) + "'";
        cmd += " ORDER BY table_name";
        rs.Sequential = true;
        rs.Open(cmd, false);
        while (rs.MoveNext()) rc.Add((string)rs.Row.GetValue("Name"));
      }
      return rc.ToArray();
    }

    protected override ViewSchema OnGetView(string name)
    {
      var rc = new ViewSchema(name);
      using (var rs = new Recordset(m_db))
      {
        var cmd = "SELECT view_definition AS [Definition] FROM information_schema.views WHERE table_name = '" + Literal(name) + "'";
        rs.Open(cmd, false);
        // CommandText is filled only when exactly one view matches; otherwise the schema is
        // returned with just its name.
        if (rs.Count == 1)
        {
          string def = (string)rs[0].GetValue("Definition");
          // Keeps the text after the first " AS " in the stored definition, e.g. CREATE VIEW v AS
          // SELECT 1 yields SELECT 1, which OnCreateView can prefix again.
          int i = def.IndexOf(" AS ", StringComparison.Ordinal);
          if (i >= 0) rc.CommandText = def.Substring(i + 4);
        }
      }
      return rc;
    }

    protected override void OnCreateView(ViewSchema view)
    {
      m_dbc.Execute(string.Format("CREATE VIEW {0} AS {1}", Q.FormatName(view.Name), view.CommandText));
    }

    protected override void OnDropView(string name)
    {
      m_dbc.Execute(string.Format("DROP VIEW {0}", Q.FormatName(name)));
    }
  }
}
