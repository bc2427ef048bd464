/*
 * Local COM interop definitions for ADOX: enums for key type, referential rule and sort order,
 * plus interfaces for a property collection, a single property and a view. The TypeIdentifier
 * attributes mark them as embedded, type-equivalent types. The runtime matches them to the real
 * type library definitions by GUID or by scope and name, so values and objects pass between
 * assemblies that embed their own copies.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using ADODB;

namespace ADOX
{
    [TypeIdentifier("00000600-0000-0010-8000-00aa006d2ea4", "ADOX.KeyTypeEnum")]
    public enum KeyTypeEnum
    {
        adKeyPrimary = 1,
        adKeyForeign = 2,
        adKeyUnique = 3
    }

    [ComImport]
    [TypeIdentifier]
    [Guid("00000504-0000-0010-8000-00AA006D2EA4")]
    public interface Properties : _Collection, IEnumerable
    {
        /// <summary>
        /// The index is marshaled as a VARIANT (UnmanagedType.Struct). The getter is DispId 0, so
        /// it is the collection's default member.
        /// </summary>
        Property this[[In][MarshalAs(UnmanagedType.Struct)] object Item]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

    }

    [ComImport]
    [Guid("00000503-0000-0010-8000-00AA006D2EA4")]
    [TypeIdentifier]
    [DefaultMember("Value")]
    public interface Property
    {
        /// <summary>
        /// DispId 0 together with DefaultMember("Value") makes this the property's default member.
        /// Both accessors carry the value as a VARIANT.
        /// </summary>
        object Value
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

    }

    [TypeIdentifier("00000600-0000-0010-8000-00aa006d2ea4", "ADOX.RuleEnum")]
    public enum RuleEnum
    {
        adRINone = 0,
        adRICascade = 1,
        adRISetNull = 2,
        adRISetDefault = 3
    }

    [TypeIdentifier("00000600-0000-0010-8000-00aa006d2ea4", "ADOX.SortOrderEnum")]
    public enum SortOrderEnum
    {
        adSortAscending = 1,
        adSortDescending = 2
    }

    [ComImport]
    [DefaultMember("Command")]
    [Guid("00000613-0000-0010-8000-00AA006D2EA4")]
    [TypeIdentifier]
    public interface View
    {
        object Command
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            // The getter returns a VARIANT, but the setter marshals its argument as IDispatch. The
            // object assigned must therefore be a COM automation object.
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.IDispatch)]
            set;
        }

        string Name
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
