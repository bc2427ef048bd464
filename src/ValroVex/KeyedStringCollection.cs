using System.Collections.Generic;

namespace ValroVex
{
  /// <summary>Corrispondenza fra chiavi e testi.</summary>
  public sealed class KeyedStringCollection<T> : List<KeyValuePair<T, string>>
  {
    public void Add(T key, string text) => Add(new KeyValuePair<T, string>(key, text));

    public string Str(T key)
    {
      foreach (var kv in this) if (Equals(kv.Key, key)) return kv.Value;
      return null;
    }

    public T Key(string text, T defKey, bool ignoreCase = false)
    {
      foreach (var kv in this) if (string.Compare(kv.Value, text, ignoreCase) == 0) return kv.Key;
      return defKey;
    }
  }
}
