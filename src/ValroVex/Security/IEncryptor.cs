/*
 * Encryption contract offering matching encrypt and decrypt operations over BinaryData, strings
 * and streams; only EncryptStream takes a length, which defaults to 0.
 */
using System.IO;

namespace ValroVex.Security
{
    public interface IEncryptor
    {
        BinaryData Encrypt(BinaryData data);
        BinaryData Decrypt(BinaryData data);

        string EncryptString(string str);
        string DecryptString(string data);

        EncryptorStream EncryptStream(Stream source, long length = 0);
        EncryptorStream DecryptStream(Stream source);
    }
}
