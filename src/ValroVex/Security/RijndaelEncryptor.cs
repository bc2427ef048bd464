using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ValroVex.Security
{
    /// <summary>
    /// Crittografia simmetrica Rijndael (AES, CBC, PKCS7) con chiave e vettore ricavati dal codice d'accesso
    /// (il codice vuoto usa la password predefinita): lo stesso codice produce sempre lo stesso risultato.
    /// </summary>
    public sealed class RijndaelEncryptor : IEncryptor
    {
        private static readonly byte[] s_salt = Encoding.ASCII.GetBytes("ValroVex.Security.Rijndael");
        private readonly byte[] m_key;
        private readonly byte[] m_iv;

        internal RijndaelEncryptor(Passcode passcode = default(Passcode))
        {
            byte[] code = passcode.IsEmpty ? Encoding.UTF8.GetBytes(Encryptor.DefaultPassword) : passcode.GetBytes();
            using (var derive = new Rfc2898DeriveBytes(code, s_salt, 1000))
            {
                m_key = derive.GetBytes(32);
                m_iv = derive.GetBytes(16);
            }
        }

        private SymmetricAlgorithm Create()
        {
            var rijndael = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, BlockSize = 128 };
            rijndael.Key = m_key;
            rijndael.IV = m_iv;
            return rijndael;
        }

        private byte[] Transform(byte[] data, bool encrypt)
        {
            if (data == null) return null;
            using (var algorithm = Create())
            using (var transform = encrypt ? algorithm.CreateEncryptor() : algorithm.CreateDecryptor())
                return transform.TransformFinalBlock(data, 0, data.Length);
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
            if (length <= 0) length = source.GetSafeLength();
            // PKCS7 aggiunge sempre da 1 a 16 byte fino al blocco successivo
            using (var algorithm = Create())
                return new EncryptorStream(source, algorithm.CreateEncryptor(), (length / 16 + 1) * 16);
        }

        public EncryptorStream DecryptStream(Stream source)
        {
            using (var algorithm = Create())
                return new EncryptorStream(source, algorithm.CreateDecryptor(), 0);
        }
    }
}
