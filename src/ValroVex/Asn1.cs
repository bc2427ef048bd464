using System;
using System.Collections.Generic;
using System.IO;

namespace ValroVex
{
  /// <summary>Elemento ASN.1 codificato in DER.</summary>
  internal sealed class Asn1
  {
    private Asn1(Asn1Tag tag, Asn1Encoding encoding, byte[] content, Asn1Class cls = Asn1Class.Universal)
    {
      Tag = tag;
      Encoding = encoding;
      Class = cls;
      Content = content ?? new byte[0];
    }

    public Asn1Tag Tag { get; private set; }
    public Asn1Encoding Encoding { get; private set; }
    public Asn1Class Class { get; private set; }
    public byte[] Content { get; private set; }

    public static Asn1 CreateBoolean(bool value) => new Asn1(Asn1Tag.Boolean, Asn1Encoding.Primitive, new[] { value ? (byte)0xFF : (byte)0 });

    /// <summary>Intero in complemento a due big-endian, di almeno <paramref name="minlength"/> byte.</summary>
    public static Asn1 CreateInteger(int value, int minlength = 1)
    {
      var bytes = new List<byte>(BitConverter.GetBytes(value));
      if (BitConverter.IsLittleEndian) bytes.Reverse();
      while (bytes.Count > Math.Max(1, minlength) &&
             ((bytes[0] == 0x00 && (bytes[1] & 0x80) == 0) || (bytes[0] == 0xFF && (bytes[1] & 0x80) != 0)))
        bytes.RemoveAt(0);
      while (bytes.Count < minlength) bytes.Insert(0, (byte)(value < 0 ? 0xFF : 0x00));
      return new Asn1(Asn1Tag.Integer, Asn1Encoding.Primitive, bytes.ToArray());
    }

    public static Asn1 CreateOctetString(BinaryData value) => new Asn1(Asn1Tag.OctetString, Asn1Encoding.Primitive, value?.ToArray());

    public static Asn1 CreateNull() => new Asn1(Asn1Tag.Null, Asn1Encoding.Primitive, null);

    /// <summary>Identificativo di oggetto in notazione puntata ("1.2.840.113549").</summary>
    public static Asn1 CreateObjectIdentifier(string value)
    {
      string[] parts = value.Split('.');
      var ids = Array.ConvertAll(parts, long.Parse);
      var bytes = new List<byte>();
      Action<long> add = v =>
      {
        var tmp = new Stack<byte>();
        tmp.Push((byte)(v & 0x7F));
        for (v >>= 7; v > 0; v >>= 7) tmp.Push((byte)(0x80 | (v & 0x7F)));
        bytes.AddRange(tmp);
      };
      add(ids[0] * 40 + (ids.Length > 1 ? ids[1] : 0));
      for (int i = 2; i < ids.Length; i++) add(ids[i]);
      return new Asn1(Asn1Tag.ObjectIdentifier, Asn1Encoding.Primitive, bytes.ToArray());
    }

    public static Asn1 CreateSequence(Asn1Collection items)
    {
      var ms = new MemoryStream();
      if (items != null) foreach (Asn1 item in items) { byte[] b = item.GetBytes(); ms.Write(b, 0, b.Length); }
      return new Asn1(Asn1Tag.Sequence, Asn1Encoding.Constructed, ms.ToArray());
    }

    /// <summary>Codifica DER: identificativo, lunghezza, contenuto.</summary>
    public byte[] GetBytes()
    {
      var result = new List<byte> { (byte)((int)Class | (int)Encoding | (int)Tag) };
      int len = Content.Length;
      if (len < 0x80) result.Add((byte)len);
      else
      {
        var lb = new List<byte>();
        for (int l = len; l > 0; l >>= 8) lb.Insert(0, (byte)(l & 0xFF));
        result.Add((byte)(0x80 | lb.Count));
        result.AddRange(lb);
      }
      result.AddRange(Content);
      return result.ToArray();
    }

    public BinaryData ToBinaryData() => GetBytes();
  }
}
