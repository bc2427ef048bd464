/*
 * Round-trips objects through XML text with XmlSerializer, optionally passing the text through the
 * ValroVex Encrypt and Decrypt string extensions. Both methods default to the encrypted form, so
 * text made by XmlSerialize with a given flag must be read back by XmlDeserialize with the same
 * flag.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ValroVex;

namespace DocPortalExt
{
    public static class ClassExtensions
    {
        public static T XmlDeserialize<T>(this string data, bool decrypt = true) where T : class
        {
            if (data.IsNullOrEmpty()) return null;
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                if (decrypt)
                    data = data.Decrypt();
                byte[] areaBuffer = Encoding.UTF8.GetBytes(data);
                stream.Write(areaBuffer, 0, areaBuffer.Length);
                stream.Position = 0;
                return serializer.Deserialize(stream) as T;
            }
        }

        public static string XmlSerialize<T>(this T data, bool encrypt = true) where T : class
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, data);
                stream.Position = 0;
                // GetBuffer returns the whole internal array, which can be longer than the data
                // written, so only stream.Length bytes are decoded.
                string retVal = Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);
                return encrypt ? retVal.Encrypt() : retVal;
            }
        }
    }
}
