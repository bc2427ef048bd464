using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ValroVex.Security
{
    /// <summary>
    /// Crittografia asimmetrica RSA (OAEP, a blocchi) con le chiavi in file XML: si cifra con la chiave
    /// pubblica, si decifra con quella privata. Se il file della chiave privata manca, la coppia di chiavi
    /// viene generata e salvata nei due file.
    /// </summary>
    public sealed class RSAEncryptor : IEncryptor, IDisposable
    {
        private const int KeySize = 1024;
        private readonly RSACryptoServiceProvider m_rsa = new RSACryptoServiceProvider(KeySize);

        public RSAEncryptor(string privateKey, string publicKey)
        {
            if (!privateKey.IsNullOrEmpty())
            {
                if (File.Exists(privateKey)) m_rsa.FromXmlString(File.ReadAllText(privateKey, Encoding.UTF8));
                else
                {
                    File.WriteAllText(privateKey, m_rsa.ToXmlString(true), Encoding.UTF8);
                    if (!publicKey.IsNullOrEmpty()) File.WriteAllText(publicKey, PublicKey, Encoding.UTF8);
                }
            }
            else ChangeKey(publicKey, AsymmetricKeyKind.PublicKey);
        }

        /// <summary>
        /// Chiave pubblica (XML).
        /// </summary>
        public string PublicKey => m_rsa.ToXmlString(false);

        internal void ChangeKey(string path, AsymmetricKeyKind kind)
        {
            string xml = File.ReadAllText(path, Encoding.UTF8);
            if (kind == AsymmetricKeyKind.PublicKey)
            {
                // Solo la parte pubblica, anche da un file con la coppia di chiavi
                m_rsa.FromXmlString(xml);
                m_rsa.FromXmlString(PublicKey);
            }
            else m_rsa.FromXmlString(xml);
        }

        private byte[] Transform(byte[] data, bool encrypt)
        {
            if (data == null) return null;
            int block = m_rsa.KeySize / 8, chunk = encrypt ? block - 42 : block;
            if (!encrypt && data.Length % block != 0) throw new CryptographicException("Dati cifrati non validi");
            var result = new List<byte>();
            for (int offset = 0; offset < data.Length || (encrypt && offset == 0); offset += chunk)
            {
                var part = new byte[Math.Min(chunk, data.Length - offset)];
                Buffer.BlockCopy(data, offset, part, 0, part.Length);
                result.AddRange(encrypt ? m_rsa.Encrypt(part, true) : m_rsa.Decrypt(part, true));
            }
            return result.ToArray();
        }

        public BinaryData Encrypt(BinaryData data) => Transform(data, true);

        public BinaryData Decrypt(BinaryData data) => Transform(data, false);

        public string EncryptString(string str)
        {
            return (str == null) ? null : Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(str), true));
        }

        public string DecryptString(string data)
        {
            return (data == null) ? null : Encoding.UTF8.GetString(Transform(Convert.FromBase64String(data), false));
        }

        public EncryptorStream EncryptStream(Stream source, long length = 0)
        {
            throw new NotSupportedException("Crittografia RSA degli stream non supportata");
        }

        public EncryptorStream DecryptStream(Stream source)
        {
            throw new NotSupportedException("Crittografia RSA degli stream non supportata");
        }

        public void Dispose() => m_rsa.Dispose();
    }
}
