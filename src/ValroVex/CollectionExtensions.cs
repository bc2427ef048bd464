using System;
using System.Collections;

namespace ValroVex
{
  static class CollectionExtensions
  {
    /// <summary>
    /// Verifica se l'indice in parametro è valido per un elenco.
    /// </summary>
    /// <param name="collection">Raccolta da verificare.</param>
    /// <param name="index">Indice da verificare.</param>
    /// <returns>True indica che l'indice è valido per la raccolta.</returns>
    public static bool IsValidIndex(this ICollection collection, int index)
    {
      return (collection != null) && (index >= 0) && (index < collection.Count);
    }
  } // class CollectionExtensions
}
