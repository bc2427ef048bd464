using System;
using System.IO;

namespace ValroVex
{
    /// <summary>
    /// Stream di base con limitazione dimensione
    /// </summary>
    class StreamLimiter : Stream
    {
        private readonly Stream m_stream;
        private readonly long m_limit;
        private long m_processed;

        /// <summary>
        /// Costruttore oggetto
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="limit">Limite di byte processabili</param>
        public StreamLimiter(Stream stream, long limit)
        {
            stream.StreamNullException();
            m_stream = stream;
            m_limit = (limit > 0L) ? limit : 0L;
        }

        /// <summary>
        /// <c>true</c> se è supportata la lettura
        /// </summary>
        public override bool CanRead
        {
            get => m_stream.CanRead;
        }

        /// <summary>
        /// <c>true</c> se è supportata la ricerca su stream
        /// </summary>
        public override bool CanSeek
        {
            get => false;
        }

        /// <summary>
        /// <c>true</c> se è supportata la scrittura
        /// </summary>
        public override bool CanWrite
        {
            get => m_stream.CanWrite;
        }

        /// <summary>
        /// Svuota il buffer sullo stream
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Lunghezza dello stream
        /// </summary>
        public override long Length
        {
            get => m_limit;
        }

        /// <summary>
        /// Posizione nello stream
        /// </summary>
        public override long Position
        {
            get => -1L;
            set { }
        }

        private bool VerifyCount(ref int count)
        {
            long remain = m_limit - m_processed;
            if (remain < count)
                count = (int)remain;
            return count > 0;
        }

        /// <summary>
        /// Legge una sequenza di byte dal corrente stream
        /// </summary>
        /// <param name="buffer">Buffer di lettura</param>
        /// <param name="offset">Posizione in buffer di scrittura</param>
        /// <param name="count">Byte da leggere</param>
        /// <returns>Dati effettivi</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (!VerifyCount(ref count))
                        return 0;

                    int readed = m_stream.Read(buffer, offset, count);
                    m_processed += readed;
                    return readed;
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                throw;
            }
        }

        /// <summary>
        /// Non usato
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return -1L;
        }

        /// <summary>
        /// Non usato
        /// </summary>
        public override void SetLength(long value)
        {
        }

        /// <summary>
        /// Scrive una sequenza di byte nel corrente stream
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="offset">Posizione in buffer</param>
        /// <param name="count">Numero di byte in scrittura</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (VerifyCount(ref count))
                    {
                        m_stream.Write(buffer, offset, count);
                        m_processed += count;
                    }
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                throw;
            }
        }
    }
}
