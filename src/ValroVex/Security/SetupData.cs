/*
 * Defines the exception raised for license problems, whose code and optional detail survive
 * serialization. Also defines a small value type that holds a passcode as either raw bytes or a
 * password string and returns it as bytes.
 */
using System;
using System.Security.Policy;
using System.Text;
using System.Security.Principal;

namespace ValroVex.Security
{
    #region licenseException

    [Serializable]
    public sealed class LicenseException : Exception
    {
        #region Inizializzazione e finalizzazione (Dispose)

        private const string s_code = "LicenseExceptionCode";
        private const string s_subMessage = "LicenseExceptionSubMessage";

        /// <summary>
        /// The base message is null because Message is built from Code and SubMessage on each read.
        /// </summary>
        public LicenseException( LicenseExceptionCode code = LicenseExceptionCode.Undefined, string subMessage = null )
            : base( null )
        {
            this.Code = code;
            this.SubMessage = subMessage;
        }

        private LicenseException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
            : base( info, context )
        {
            this.Code = (LicenseExceptionCode)info.GetInt32( s_code );
            this.SubMessage = info.GetString( s_subMessage );
        }

        #endregion

        #region Proprietà pubbliche

        public LicenseExceptionCode Code { get; private set; }

        public string SubMessage { get; private set; }

        #endregion

        #region Generazione delle eccezioni

        public override void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            base.GetObjectData( info, context );
            info.AddValue( s_code, this.Code );
            // The detail is stored after ValidTrimmedString, so a deserialized exception carries
            // the trimmed form.
            info.AddValue( s_subMessage, this.SubMessage.ValidTrimmedString() );
        }

        #endregion

        #region Metodi virtuali

        public override string Message
        {
            get
            {
                // The text comes from the code's EnumString attribute, and a non-empty trimmed
                // detail is appended on a new line.
                string msg = EnumStringAttribute.FirstStringOf( this.Code );
                var smsg = this.SubMessage.ValidTrimmedString();
                if ( smsg.Length > 0 )
                    msg += ( '\n' + smsg );
                return msg;
            }
        }

        #endregion Metodi virtuali
    }

    #endregion

    #region Passcode

    /// <summary>
    /// Holds either bytes or a password, never both. default(Passcode) holds neither and reports
    /// itself as empty.
    /// </summary>
    internal struct Passcode
    {
        public static readonly Passcode Empty = default( Passcode );

        private readonly byte[] m_code;
        private readonly string m_password;

        public Passcode( byte[] code )
        {
            // An empty array is stored as null, so a Passcode built from zero bytes is empty.
            m_code = ( ( code != null ) && ( code.Length > 0 ) ) ? code : null;
            m_password = null;
        }

        public Passcode( string password )
        {
            m_code = null;
            m_password = password.ValidString();
        }

        public bool IsEmpty
        {
            get { return ( ( m_code == null ) && ( m_password == null ) ); }
        }

        public static implicit operator Passcode( byte[] code )
        {
            return new Passcode( code );
        }

        /// <summary>
        /// Passes through the byte array conversion, so BinaryData follows the same empty-array
        /// rule.
        /// </summary>
        public static implicit operator Passcode( BinaryData code )
        {
            return (byte[])code;
        }

        public static implicit operator Passcode( string password )
        {
            return new Passcode( password );
        }

        /// <summary>
        /// A password is encoded with the given encoding, or UTF-8 when none is given. Byte input
        /// comes back as the stored array itself, and an empty passcode gives null.
        /// </summary>
        public byte[] GetBytes( System.Text.Encoding encoding = null )
        {
            return ( m_password == null ) ?
                m_code :
                ( encoding ?? System.Text.Encoding.UTF8 ).GetBytesSafe( m_password );
        }
    }

    #endregion
}
