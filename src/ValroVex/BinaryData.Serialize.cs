using System;
using System.IO;
using System.Xml.Serialization;
using ValroVex.Security;

namespace ValroVex
{
  public sealed partial class BinaryData
  {
    /// <summary>Dato serializzato in XML (UTF-8) e, se c'è un cifratore, cifrato.</summary>
    public static BinaryData Serialize<T>(T data, IEncryptor encryptor, Type[] extraTypes = null)
    {
      using (var ms = new MemoryStream())
      {
        new XmlSerializer(typeof(T), extraTypes ?? Type.EmptyTypes).Serialize(ms, data);
        BinaryData bytes = ms.ToArray();
        return (encryptor != null) ? encryptor.Encrypt(bytes) : bytes;
      }
    }

    public T Deserialize<T>(IEncryptor encryptor, Type[] extraTypes = null)
    {
      BinaryData bytes = (encryptor != null) ? encryptor.Decrypt(this) : this;
      using (var ms = new MemoryStream(bytes))
        return (T)new XmlSerializer(typeof(T), extraTypes ?? Type.EmptyTypes).Deserialize(ms);
    }
  }
}
