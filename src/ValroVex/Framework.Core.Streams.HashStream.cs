using ValroVex.Security;
using System;
using System.IO;
using System.Security.Cryptography;

namespace ValroVex
{
    /// <summary>
    /// Stream di base con la codifica in hash dei byte elaborati
    /// </summary>
    class HashStream : Stream
    {
        private readonly Stream m_stream;
        private HashAlgorithm m_ha;
        private byte[] m_hash;

        /// <summary>
        /// Costruttore oggetto
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="type">Tipo algoritmo HASH</param>
        public HashStream(Stream stream, HashAlgorithmType type)
        {
            stream.StreamNullException();
            m_stream = stream;
            m_ha = Any.NewHashAlgorithm(type);
        }

        /// <summary>
        /// Codice hash calcolato
        /// </summary>
        public BinaryData Hash
        {
            get => m_hash;
        }

        /// <summary>
        /// Dimensione della codifica hash
        /// </summary>
        public int HashLength
        {
            get => m_ha.GetHashLength();
        }

        /// <summary>
        /// Hook sulla chiusura dell'oggetto
        /// </summary>
        public override void Close()
        {
            if (m_ha != null)
            {
                try
                {
                    m_ha.TransformFinalBlock(new byte[0], 0, 0);
                    m_hash = m_ha.Hash;
                }
                catch { }
                finally
                {
                    m_ha.DisposeIfValid();
                    m_ha = null;
                }
            }
            base.Close();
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
            get => m_stream.GetSafeLength();
        }

        /// <summary>
        /// Posizione nello stream
        /// </summary>
        public override long Position
        {
            get => -1L;
            set { }
        }

        /// <summary>
        /// Legge una sequenza di byte dal corrente stream e li codifica nell'algoritmo hash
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
                    int readed = m_stream.Read(buffer, offset, count);
                    if (m_ha != null)
                        m_ha.TransformBlock(buffer, offset, readed, null, 0);
                    return readed;
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                return -1;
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
        /// Scrive una sequenza di byte in corrente stream e li codifica nell'algoritmo hash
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
                    m_stream.Write(buffer, offset, count);
                    if (m_ha != null)
                        m_ha.TransformBlock(buffer, offset, count, null, 0);
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
            }
        }
    }
}
