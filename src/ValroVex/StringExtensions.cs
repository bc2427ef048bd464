using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace ValroVex
{
  /// <summary>Metodi di estensione delle stringhe.</summary>
  internal static class StringExtensions
  {
    /// <summary>La stringa se non è null né vuota, altrimenti il valore predefinito.</summary>
    public static string ValidString(this string s, string defValue = null) => string.IsNullOrEmpty(s) ? defValue : s;

    /// <summary>La stringa senza spazi iniziali e finali se ne resta qualcosa, altrimenti il valore predefinito.</summary>
    public static string ValidTrimmedString(this string s, string defValue = null) => s?.Trim().ValidString(defValue) ?? defValue;

    public static bool IsNullOrEmpty(this string s, bool trim = false) => trim ? string.IsNullOrWhiteSpace(s) : string.IsNullOrEmpty(s);

    public static string With(this string format, params object[] args) => string.Format(format, args);

    public static bool EqualsNoCase(this string s, string other) => string.Equals(s, other, StringComparison.OrdinalIgnoreCase);

    public static bool EqualsCase(this string s, string other) => string.Equals(s, other, StringComparison.Ordinal);

    public static int Int32(this string s, int defValue = 0) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defValue;

    #region Delimitatori

    public static bool HasDelimiters(this string s, char start, char end) => s != null && s.Length >= 2 && s[0] == start && s[s.Length - 1] == end;

    public static bool HasDelimiters(this string s, char delimiter) => s.HasDelimiters(delimiter, delimiter);

    public static string AddDelimiters(this string s, char start, char end) => start + (s ?? "") + end;

    public static string AddDelimiters(this string s, char delimiter) => s.AddDelimiters(delimiter, delimiter);

    /// <summary>Toglie i delimitatori se presenti a entrambi gli estremi.</summary>
    public static string TrimDelimiters(this string s, char start, char end) => s.HasDelimiters(start, end) ? s.Substring(1, s.Length - 2) : s;

    public static string TrimDelimiters(this string s, char delimiter) => s.TrimDelimiters(delimiter, delimiter);

    public static string AddRoundBrackets(this string s) => s.AddDelimiters('(', ')');
    public static string TrimRoundBrackets(this string s) => s.TrimDelimiters('(', ')');
    public static string AddSquareBrackets(this string s) => s.AddDelimiters('[', ']');
    public static string TrimSquareBrackets(this string s) => s.TrimDelimiters('[', ']');
    public static string TrimCurlyBrackets(this string s) => s.TrimDelimiters('{', '}');

    /// <summary>Raddoppia ogni occorrenza del carattere (escape dei delimitatori).</summary>
    public static string DoubleChars(this string s, char c) => s?.Replace(c.ToString(), new string(c, 2));

    public static string RemoveDoubleChars(this string s, char c) => s?.Replace(new string(c, 2), c.ToString());

    #endregion

    /// <summary>Identificatore: lettere, cifre e '_'; gli altri caratteri diventano <paramref name="replace"/> (o sono tolti).</summary>
    public static string ToIdentifier(this string s, char replace = '\0')
    {
      if (s == null) return null;
      var sb = new StringBuilder(s.Length);
      foreach (char c in s)
        if (char.IsLetterOrDigit(c) || c == '_') sb.Append(c);
        else if (replace != '\0') sb.Append(replace);
      return sb.ToString();
    }

    public static string RemoveSpaces(this string s)
    {
      if (s == null) return null;
      var sb = new StringBuilder(s.Length);
      foreach (char c in s) if (!char.IsWhiteSpace(c)) sb.Append(c);
      return sb.ToString();
    }

    /// <summary>Nome di oggetto SQL fra parentesi quadre.</summary>
    public static string FormatName(this string name) => name.ValidTrimmedString("").TrimSquareBrackets().AddSquareBrackets();

    /// <summary>Nome riservato al sistema (prefisso SYS_).</summary>
    public static bool IsSysObjectName(this string name) => name != null && name.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase);

    /// <summary>Hash del testo in UTF-8, in esadecimale maiuscolo.</summary>
    public static string ComputeUTF8Hash(this string s, HashAlgorithmType type)
    {
      using (HashAlgorithm ha = Any.NewHashAlgorithm(type))
        return new BinaryData(ha.ComputeHash(Encoding.UTF8.GetBytes(s ?? ""))).Format("X2", 0);
    }

    public static BinaryData Base64Data(this string s) => BinaryData.FromBase64(s);
  }

  internal static class EncodingExtensions
  {
    public static byte[] GetBytesSafe(this Encoding encoding, string s) => (encoding ?? Encoding.UTF8).GetBytes(s ?? "");

    public static string GetStringSafe(this Encoding encoding, byte[] bytes) => (bytes == null) ? "" : (encoding ?? Encoding.UTF8).GetString(bytes);
  }

  internal static class HashAlgorithmExtensions
  {
    /// <summary>Lunghezza dell'hash in byte.</summary>
    public static int GetHashLength(this HashAlgorithm ha) => (ha == null) ? 0 : ha.HashSize / 8;
  }

  internal static class EnumStringExtensions
  {
    public static T FirstItemWithString<T>(this string value, T defItem, bool ignoreCase = false) where T : struct, IConvertible => EnumStringAttribute.FirstItemWithString(value, defItem, ignoreCase);
    public static string FirstStringOf<T>(this T item, string defValue = null) where T : struct, IConvertible => EnumStringAttribute.FirstStringOf(item, defValue);
  }

  internal static class HttpWebRequestExtensions
  {
    /// <summary>Flusso di richiesta per invii lunghi: senza buffer e con il tempo massimo dato (0: nessun limite).</summary>
    public static System.IO.Stream GetLongRequestStream(this System.Net.HttpWebRequest request, int timeout)
    {
      request.Timeout = request.ReadWriteTimeout = (timeout > 0) ? timeout : System.Threading.Timeout.Infinite;
      request.AllowWriteStreamBuffering = false;
      if (request.ContentLength < 0) request.SendChunked = true;
      return request.GetRequestStream();
    }
  }
}
