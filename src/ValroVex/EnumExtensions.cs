namespace ValroVex
{
  static class EnumExtensions
  {
    /// <summary>
    /// Verifica se un valore contiene i flag indicati.
    /// </summary>
    /// <typeparam name="T">Tipo del valore.</typeparam>
    /// <param name="value">Valore da verificare.</param>
    /// <param name="flags">Flag da cercare.</param>
    /// <param name="which">Indica se devono essere presenti tutti i flag o almeno uno.</param>
    /// <returns>Esito della verifica.</returns>
    public static bool TestFlags<T>(this T value, T flags, EnumFlag which = EnumFlag.All) where T : struct
    {
      ulong f = (ulong)new Any(flags);
      bool ok = f == 0;
      if (!ok)
      {
        ulong v = (ulong)new Any(value) & f;
        ok = (which == EnumFlag.All) ? (v == f) : (v != 0);
      }
      return ok;
    }

    /// <summary>
    /// Verifica se un valore contiene almeno uno dei flag indicati.
    /// </summary>
    /// <typeparam name="T">Tipo del valore.</typeparam>
    /// <param name="value">Valore da verificare.</param>
    /// <param name="flags">Flag da cercare.</param>
    /// <returns>Esito della verifica.</returns>
    public static bool TestAnyFlags<T>(this T value, T flags) where T : struct
    {
      return value.TestFlags(flags, EnumFlag.Any);
    }
  } // class EnumExtensions
}
