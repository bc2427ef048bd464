using System;
using ValroVex.Security;

namespace ValroVex.Security
{
    /// <summary>
    /// Crittografia predefinita dei dati di configurazione (DataEncrypt).
    /// </summary>
    public static class Encryptor
    {
        // Prefisso che riconosce i valori cifrati
        internal const string Marker = "{Rijndael}";

        /// <summary>
        /// Password predefinita dell'applicazione (chiave della crittografia predefinita).
        /// </summary>
        public static string DefaultPassword => "ValroVex.DefaultPassword";

        private static readonly RijndaelEncryptor s_default = new RijndaelEncryptor();

        public static string Encrypt(string value, DataEncrypt encryption = DataEncrypt.Default)
        {
            if (value == null || encryption == DataEncrypt.None || IsEncrypted(value)) return value;
            if (encryption == DataEncrypt.CAPICOM) throw new NotSupportedException("Crittografia CAPICOM non disponibile");
            return Marker + s_default.EncryptString(value);
        }

        public static bool IsEncrypted(string value) => value != null && value.StartsWith(Marker, StringComparison.Ordinal);

        public static string Decrypt(string value)
        {
            return IsEncrypted(value) ? s_default.DecryptString(value.Substring(Marker.Length)) : value;
        }
    }
}

namespace ValroVex
{
    /// <summary>
    /// Cifratura e decifratura dei testi (la decifratura lascia invariati i valori non cifrati).
    /// </summary>
    public static class EncryptExtensions
    {
        public static string Encrypt(this string value, DataEncrypt encryption = DataEncrypt.Default) => Encryptor.Encrypt(value, encryption);

        public static string Decrypt(this string value) => Encryptor.Decrypt(value);
    }
}
