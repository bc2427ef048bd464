using System;
using System.IO;
using System.Security.Cryptography;

namespace ValroVex.Security
{
    /// <summary>
    /// Stream in sola lettura che cifra o decifra i dati letti dalla sorgente; la lunghezza
    /// del risultato è nota in anticipo (se la sorgente ne ha una).
    /// </summary>
    public sealed class EncryptorStream : Stream
    {
        private readonly CryptoStream m_stream;
        private readonly long m_length;
        private long m_position;

        internal EncryptorStream(Stream source, ICryptoTransform transform, long length)
        {
            source.StreamNullException("source");
            m_stream = new CryptoStream(source, transform, CryptoStreamMode.Read, true);
            m_length = length;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => m_length;
        public override long Position { get { return m_position; } set { throw new NotSupportedException(); } }
        public override void Flush() { }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = m_stream.Read(buffer, offset, count);
            m_position += read;
            return read;
        }

        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
