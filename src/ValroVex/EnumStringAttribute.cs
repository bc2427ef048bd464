/*
 * Maps enum fields to display strings declared as attributes. Each attribute holds either a
 * literal or a resource type plus key, and the key is resolved only when Value is read. The static
 * helpers fetch matching attributes through EnumAttribute and then read Value on each one, so
 * every lookup may load a resource, including the reverse search by string.
 */
using System;

namespace ValroVex {

  [AttributeUsage( AttributeTargets.Field, AllowMultiple = true, Inherited = false )]
  internal sealed class EnumStringAttribute: Attribute {

    private readonly string m_value = null;
    private readonly Type m_resourcesType = null;
    private readonly Any m_key = default(Any);

    public EnumStringAttribute( string value ) {
      this.Id = null;
      m_value = value;
    }

    public EnumStringAttribute( Type resourcesType, Object key ) : this( value: null ) {
      m_resourcesType = resourcesType;
      m_key = key.ToAny();
    }

    /// <summary>
    /// An optional tag that FirstStringByIdOf compares with Object.Equals. It lets several
    /// attributes on one field (AllowMultiple) carry alternative strings.
    /// </summary>
    public Object Id {get; set;}

    public string Value {
      get {
        if ( m_resourcesType == null ) return m_value;
        string resourcesTypeName = m_resourcesType.FullName;
        System.Reflection.Assembly resourcesAssembly = m_resourcesType.Assembly;
        string key = m_key;
        // Enum keys are prefixed with their type name and an underscore, so members of different
        // enums that share a name map to separate resource entries.
        if ( m_key.IsEnum ) key = String.Format( "{0}_{1}", m_key.Type.Name, key );
        try {
          // GetString returns null for a missing entry, so the key itself becomes the visible
          // text. Only a thrown exception makes Value null.
          return new System.Resources.ResourceManager( resourcesTypeName, resourcesAssembly ).GetString( key ) ?? key;
        } catch ( Exception exc ) {
          var resAssemblyName = ( resourcesAssembly != null ) ? resourcesAssembly.GetName() : null;
          Fault.CatchAndDebug( exc, resAssemblyName?.Name??"<unknown_assembly>",resourcesTypeName, AppCore.UICulture.Name, key );
          return null;
        }

      }
    }

    public static EnumStringAttribute[] AllOf<T>( T item ) where T: struct, IConvertible => EnumAttribute<EnumStringAttribute>.AllOf( item );

    public static string[] StringsOf<T>( T item ) where T: struct, IConvertible {
      var strings = new System.Collections.Generic.List<string>();
      var attrs = AllOf( item );
      foreach ( var attr in attrs ) strings.Add( attr.Value );
      return strings.ToArray();
    }

    public static string FirstStringOf<T>( T item, string defValue = null ) where T: struct, IConvertible {
      var attr = EnumAttribute<EnumStringAttribute>.FirstOf( item );
      if ( attr == null ) return defValue;
      return attr.Value;
    }

    public static string FirstStringByIdOf<T>( T item, object id, string defValue = null ) where T: struct, IConvertible {
      var attr = EnumAttribute<EnumStringAttribute>.FirstOf( item, _attr => Object.Equals( _attr.Id, id ) );
      if ( attr == null ) return defValue;
      return attr.Value;
    }

    public static T FirstItemWithString<T>( string value, T defItem, bool ignoreCase = false ) where T: struct, IConvertible {
      // Compares against each attribute's resolved Value rather than the stored literal. The first
      // item whose comparison returns zero wins, and defItem is returned when nothing matches.
      return EnumAttribute<EnumStringAttribute>.FirstItemWith( _attr => String.Compare( _attr.Value, value, ignoreCase ) == 0, defItem );
    }

  }
}
