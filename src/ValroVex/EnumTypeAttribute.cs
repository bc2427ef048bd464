/*
 * Each enum field can be tagged with at most one Type. The helpers map an enum value to its Type,
 * and a Type back to the first enum value tagged with it.
 */
using System;

namespace ValroVex {

  [AttributeUsage( AttributeTargets.Field, AllowMultiple = false, Inherited = false )]
  internal sealed class EnumTypeAttribute: Attribute {

    public EnumTypeAttribute( Type type ) {
      this.Type = type;
    }

    public Type Type {get; private set;}

    public static Type TypeOf<T>( T item ) where T: struct, IConvertible {
      var attr = EnumAttribute<EnumTypeAttribute>.FirstOf( item );
      if ( attr == null ) return null;
      return attr.Type;
    }

    public static T FirstItemWithType<T>( Type type, T defItem ) where T: struct, IConvertible {
      // Types are compared by reference, so derived or related types do not match.
      return EnumAttribute<EnumTypeAttribute>.FirstItemWith( _attr => _attr.Type == type, defItem );
    }

  }

}
