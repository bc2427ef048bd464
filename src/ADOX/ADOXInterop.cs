// Stands in for the rest of the embedded ADOX interop types (Microsoft ADO Ext. 2.x for DDL and Security, msadox.dll)
// that DatabaseManagerJet and DatabaseJet use, declared the way ADOXEmbeddedTypes.cs declares its part: only the members called.
// COM activation does not exist on Mono, so these are compiled, never run.
using System.Collections;
using System.Runtime.InteropServices;
using ADODB;

namespace ADOX
{
    [TypeIdentifier("00000600-0000-0010-8000-00aa006d2ea4", "ADOX.DataTypeEnum")]
    public enum DataTypeEnum
    {
        adSmallInt = 2,
        adInteger = 3,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDate = 7,
        adBoolean = 11,
        adUnsignedTinyInt = 17,
        adGUID = 72,
        adChar = 129,
        adWChar = 130,
        adNumeric = 131,
        adVarChar = 200,
        adLongVarChar = 201,
        adVarWChar = 202,
        adLongVarWChar = 203,
        adVarBinary = 204,
        adLongVarBinary = 205
    }

    [ComImport, Guid("00000603-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, CoClass(typeof(CatalogClass))]
    public interface Catalog
    {
        Tables Tables { get; }
        object ActiveConnection { get; }
        void let_ActiveConnection(object pVal);
        Views Views { get; }
        object Create(string ConnectString);
    }

    [ComImport, Guid("00000602-0000-0010-8000-00AA006D2EA4"), ClassInterface(ClassInterfaceType.None)]
    public class CatalogClass { }

    [ComImport, Guid("00000611-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Tables : _Collection, IEnumerable
    {
        Table this[object Item] { get; }
        void Append(object Item);
        void Delete(object Item);
    }

    [ComImport, Guid("00000610-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, CoClass(typeof(TableClass))]
    public interface Table
    {
        Columns Columns { get; }
        string Name { get; set; }
        string Type { get; }
        Indexes Indexes { get; }
        Keys Keys { get; }
    }

    [ComImport, Guid("00000609-0000-0010-8000-00AA006D2EA4"), ClassInterface(ClassInterfaceType.None)]
    public class TableClass { }

    [ComImport, Guid("0000061D-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Columns : _Collection, IEnumerable
    {
        Column this[object Item] { get; }
        void Append(object Item, DataTypeEnum Type = DataTypeEnum.adVarWChar, int DefinedSize = 0);
        void Delete(object Item);
    }

    [ComImport, Guid("0000061C-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, CoClass(typeof(ColumnClass))]
    public interface Column
    {
        string Name { get; set; }
        int Precision { get; set; }
        byte NumericScale { get; set; }
        DataTypeEnum Type { get; set; }
        int DefinedSize { get; set; }
        SortOrderEnum SortOrder { get; set; }
        string RelatedColumn { get; set; }
        Properties Properties { get; }
        void let_ParentCatalog(Catalog ppvObject);
    }

    [ComImport, Guid("0000061B-0000-0010-8000-00AA006D2EA4"), ClassInterface(ClassInterfaceType.None)]
    public class ColumnClass { }

    [ComImport, Guid("00000620-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Indexes : _Collection, IEnumerable
    {
        Index this[object Item] { get; }
        void Append(object Item, object Columns = null);
        void Delete(object Item);
    }

    [ComImport, Guid("0000061F-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, CoClass(typeof(IndexClass))]
    public interface Index
    {
        string Name { get; set; }
        bool PrimaryKey { get; set; }
        bool Unique { get; set; }
        Columns Columns { get; }
    }

    [ComImport, Guid("0000061E-0000-0010-8000-00AA006D2EA4"), ClassInterface(ClassInterfaceType.None)]
    public class IndexClass { }

    [ComImport, Guid("00000623-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Keys : _Collection, IEnumerable
    {
        Key this[object Item] { get; }
        void Append(object Item, KeyTypeEnum Type = KeyTypeEnum.adKeyPrimary, object Column = null, string RelatedTable = "", string RelatedColumn = "");
        void Delete(object Item);
    }

    [ComImport, Guid("00000622-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, CoClass(typeof(KeyClass))]
    public interface Key
    {
        string Name { get; set; }
        RuleEnum DeleteRule { get; set; }
        KeyTypeEnum Type { get; set; }
        string RelatedTable { get; set; }
        RuleEnum UpdateRule { get; set; }
        Columns Columns { get; }
    }

    [ComImport, Guid("00000621-0000-0010-8000-00AA006D2EA4"), ClassInterface(ClassInterfaceType.None)]
    public class KeyClass { }

    [ComImport, Guid("00000614-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Views : _Collection, IEnumerable
    {
        View this[object Item] { get; }
        void Append(string Name, object Command);
        void Delete(object Item);
    }
}
