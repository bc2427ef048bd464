using System;
using System.Collections.Generic;

namespace ValroVex
{
  /// <summary>Elenco di valori uniti in un testo da un separatore.</summary>
  public sealed class ParamCollection : List<Any>
  {
    public ParamCollection(string separator = ", ")
    {
      Separator = separator ?? "";
    }

    public static ParamCollection ByPipe => new ParamCollection("|");

    public string Separator { get; private set; }

    public void Add(object value) => base.Add(value.ToAny());

    /// <summary>Sostituisce il contenuto con i valori del testo, divisi dal separatore.</summary>
    public ParamCollection FromString(string text)
    {
      Clear();
      if (!string.IsNullOrEmpty(text))
        foreach (string s in (Separator.Length > 0) ? text.Split(new[] { Separator }, StringSplitOptions.None) : new[] { text })
          base.Add(s);
      return this;
    }

    public override string ToString()
    {
      var list = new List<string>();
      foreach (Any a in this) list.Add(a.ToString());
      return string.Join(Separator, list);
    }

    public static explicit operator string(ParamCollection pc) => pc?.ToString();
  }
}
