using System;
using System.Text;

namespace ValroVex
{
  /// <summary>Sequenza di byte con conversioni (Base64, testo, esadecimale).</summary>
  public sealed partial class BinaryData
  {
    private readonly byte[] m_bytes;

    public BinaryData(byte[] bytes)
    {
      m_bytes = bytes ?? new byte[0];
    }

    public int Length => m_bytes.Length;

    public byte this[int index] => m_bytes[index];

    public byte[] ToArray() => (byte[])m_bytes.Clone();

    public byte[] GetBytes(int start, int length)
    {
      var result = new byte[length];
      Array.Copy(m_bytes, start, result, 0, length);
      return result;
    }

    public string ToBase64(bool linebreaks = false) => Convert.ToBase64String(m_bytes, linebreaks ? Base64FormattingOptions.InsertLineBreaks : Base64FormattingOptions.None);

    public static BinaryData FromBase64(string text) => new BinaryData(Convert.FromBase64String(text ?? ""));

    /// <summary>Un carattere per ogni byte (codici 0-255).</summary>
    public string Format()
    {
      var chars = new char[m_bytes.Length];
      for (int i = 0; i < chars.Length; i++) chars[i] = (char)m_bytes[i];
      return new string(chars);
    }

    /// <summary>Ogni byte nel formato dato (es. "x02"), con uno spazio ogni <paramref name="group"/> byte (0: nessuno).</summary>
    public string Format(string format, int group)
    {
      var sb = new StringBuilder();
      for (int i = 0; i < m_bytes.Length; i++)
      {
        if (group > 0 && i > 0 && (i % group) == 0) sb.Append(' ');
        sb.Append(m_bytes[i].ToString(format));
      }
      return sb.ToString();
    }

    public override string ToString() => Format("X2", 0);

    public static implicit operator BinaryData(byte[] bytes) => new BinaryData(bytes);

    public static implicit operator byte[](BinaryData data) => data?.m_bytes;
  }
}
