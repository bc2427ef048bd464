using System;
using System.Collections.Generic;
using System.Reflection;

namespace ValroVex
{
  /// <summary>Lettura degli attributi posti sui valori di un'enumerazione.</summary>
  internal static class EnumAttribute<TAttr> where TAttr : Attribute
  {
    public static TAttr[] AllOf<T>(T item) where T : struct, IConvertible
    {
      FieldInfo field = typeof(T).GetField(item.ToString(), BindingFlags.Public | BindingFlags.Static);
      return (field == null) ? new TAttr[0] : (TAttr[])field.GetCustomAttributes(typeof(TAttr), false);
    }

    public static TAttr FirstOf<T>(T item, Func<TAttr, bool> predicate = null) where T : struct, IConvertible
    {
      foreach (TAttr attr in AllOf(item)) if (predicate == null || predicate(attr)) return attr;
      return null;
    }

    public static T FirstItemWith<T>(Func<TAttr, bool> predicate, T defItem) where T : struct, IConvertible
    {
      foreach (T item in Enum.GetValues(typeof(T)))
        if (FirstOf(item, predicate) != null) return item;
      return defItem;
    }
  }

  /// <summary>Valore associato a un elemento di enumerazione, distinto da un identificativo.</summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
  internal sealed class EnumValueAttribute : Attribute
  {
    public EnumValueAttribute(object value) { Value = value; }

    public object Value { get; private set; }

    public object Id { get; set; }
  }

  /// <summary>Il tipo resta pubblico (non offuscato).</summary>
  [AttributeUsage(AttributeTargets.All, Inherited = false)]
  internal sealed class KeepPublicAttribute : Attribute
  {
    public KeepPublicAttribute(bool members = false) { Members = members; }

    public bool Members { get; private set; }
  }

  /// <summary>Il metodo è escluso dalla traccia di debug.</summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, Inherited = false)]
  internal sealed class SkipOnTraceAttribute : Attribute { }
}
