using System;
using System.Collections.Generic;
using ValroVex.Data;

namespace ValroVex.DB
{
  /// <summary>Schema di una tabella: colonne e chiavi (indici, univoche, primaria, esterne).</summary>
  public sealed class TableSchema
  {
    public TableSchema(string name = null) { Name = name; }
    public string Name { get; set; }
    public TableColumnCollection Columns { get; } = new TableColumnCollection();
    public TableKeyCollection Keys { get; } = new TableKeyCollection();
  }

  public sealed class TableColumn
  {
    public TableColumn(string name, QueryValueType type)
    { Name = PreviousName = name;
      Type = type;
      SizeKind = TableColumnSize.Variable;
      IsNullable = true;
      IdentitySeed = IdentityIncrement = 1;
      Default = Any.Null;
      DefaultFunction = QueryFunction.Undefined;
    }

    public string Name { get; set; }
    public string PreviousName { get; set; }
    public QueryValueType Type { get; set; }
    public TableColumnSize SizeKind { get; set; }
    public int Size { get; set; }
    public TableColumnDateTime DateTimeKind { get; set; }
    public TableColumnDecimal DecimalKind { get; set; }
    public int DecimalPrecision { get; set; }
    public int DecimalScale { get; set; }
    public bool IsIdentity { get; set; }
    public int IdentitySeed { get; set; }
    public int IdentityIncrement { get; set; }
    public bool IsNullable { get; set; }
    public bool IsUnicode { get; set; }
    public bool ContainsXml { get; set; }
    public Any Default { get; set; }
    public QueryFunction DefaultFunction { get; set; }
    public bool HasDefault { get { return DefaultFunction != QueryFunction.Undefined || !Default.IsNull; } }

    private QueryDateFormat DateFormat
    { get { return DateTimeKind == TableColumnDateTime.Date ? QueryDateFormat.Date : DateTimeKind == TableColumnDateTime.Time ? QueryDateFormat.Time : QueryDateFormat.Full; }
    }

    /// <summary>Valore come letterale SQL del tipo della colonna.</summary>
    public string Format(Any value, char delimiter = '\'') => Query.FormatValue(value, Type, DateFormat, delimiter);

    /// <summary>Letterale SQL convertito nel tipo della colonna.</summary>
    public Any Parse(string value, char delimiter = '\'') => Query.ParseValue(value, Type, delimiter);
  }

  public sealed class TableColumnCollection : List<TableColumn>
  {
    public TableColumn this[string name] { get { return Find(_c => _c.Name.EqualsNoCase(name)); } }

    public TableColumn Add(string name, QueryValueType type)
    { var column = new TableColumn(name, type);
      Add(column);
      return column;
    }
  }

  /// <summary>Differenze tra la colonna nuova (NewColumn) e quella esistente (OldColumn).</summary>
  public sealed class TableColumnChanges
  {
    public TableColumn NewColumn { get; set; }
    public TableColumn OldColumn { get; set; }
    public bool DataType { get; set; }
    public bool DefaultValue { get; set; }
  }

  public sealed class TableKey
  {
    public TableKey(string name, TableKeyType type = TableKeyType.Index)
    { Name = NativeName = name;
      Type = type;
    }

    public string Name { get; set; }
    /// <summary>Nome della chiave nel database.</summary>
    public string NativeName { get; private set; }
    public TableKeyType Type { get; set; }
    public TableKeyColumnCollection Columns { get; } = new TableKeyColumnCollection();
    public string ForeignTable { get; set; }
    public TableKeyForeignAction ForeignDeleteAction { get; set; }
    public TableKeyForeignAction ForeignUpdateAction { get; set; }

    /// <summary>Ordinamento SQL sulle colonne della chiave.</summary>
    public string ToSort()
    { var sort = new QuerySort();
      foreach (var column in Columns) sort.Add(column.Name, column.Direction);
      return sort;
    }
  }

  public sealed class TableKeyCollection : List<TableKey>
  {
    [System.Runtime.CompilerServices.IndexerName("Key")]
    public TableKey this[string name] { get { return Item(name); } }
    public TableKey Item(string name) => Find(_k => _k.Name.EqualsNoCase(name));
    public new bool Contains(TableKey key) => key != null && Item(key.Name) != null;

    public TableKey Add(string name, TableKeyType type)
    { var key = new TableKey(name, type);
      Add(key);
      return key;
    }
  }

  public sealed class TableKeyColumn
  {
    public string Name { get; set; }
    public string ForeignName { get; set; }
    public QueryDirection Direction { get; set; }
  }

  public sealed class TableKeyColumnCollection : List<TableKeyColumn>
  {
    public void Add(string name, QueryDirection direction) => Add(new TableKeyColumn { Name = name, Direction = direction });
    public void Add(string name, string foreignName) => Add(new TableKeyColumn { Name = name, ForeignName = foreignName });
  }

  public sealed class ViewSchema
  {
    public ViewSchema(string name) { Name = name; }
    public string Name { get; set; }
    public string CommandText { get; set; }
  }
}
