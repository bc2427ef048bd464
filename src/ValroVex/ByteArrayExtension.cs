using System;

namespace ValroVex
{
  static class ByteArrayExtension
  {
    /// <summary>
    /// Converte una sequenza di byte in una stringa Base64.
    /// </summary>
    /// <param name="bytes">Byte da convertire.</param>
    /// <param name="linebreaks">True indica che vanno inseriti i ritorni a capo.</param>
    /// <returns>Stringa risultato.</returns>
    public static string ToBase64(this byte[] bytes, bool linebreaks = false)
    {
      return new BinaryData(bytes).ToBase64(linebreaks);
    }
  } // class ByteArrayExtension
}
