using System.IO;

namespace ValroVex.Security
{
    /// <summary>
    /// Licenza d'uso letta dal file di licenza (.lic). Senza un file la cui chiave sia verificata la licenza
    /// resta di tipo <see cref="LicenseType.Undefined"/>: qui non esiste né si genera alcuna chiave.
    /// </summary>
    public sealed class License
    {
        private License(LicenseExceptionCode error)
        {
            Type = LicenseType.Undefined;
            Error = error;
        }

        public LicenseType Type { get; private set; }

        /// <summary>
        /// Motivo per cui la licenza non è valida.
        /// </summary>
        public LicenseExceptionCode Error { get; private set; }

        public string TypeDescription => EnumStringAttribute.FirstStringOf(Type);

        public bool IsUniversal => Type == LicenseType.Universal;

        public bool IsExpiry => Type == LicenseType.Expiry;

        /// <summary>
        /// Legge la licenza dal file specificato. La chiave di attivazione del file si verifica solo con la
        /// chiave del produttore, che qui non c'è: un file presente resta quindi non valido.
        /// </summary>
        public static License Load(string path)
        {
            if (path.IsNullOrEmpty() || !File.Exists(path)) return new License(LicenseExceptionCode.LicenseNotFound);
            return new License(LicenseExceptionCode.InvalidKey);
        }

        /// <summary>
        /// Solleva l'eccezione di licenza se la licenza non è valida.
        /// </summary>
        public void Check()
        {
            if (Type == LicenseType.Undefined) throw new LicenseException(Error);
        }
    }
}
