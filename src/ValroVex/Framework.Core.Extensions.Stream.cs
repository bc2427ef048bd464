using ValroVex.Threading;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace ValroVex
{
    /// <summary>
    /// Estensioni .NET per la classe <c>System.IO.Stream</c>
    /// </summary>
    static class StreamExtensions
    {
        /// <summary>
        /// Controlla la validità di On oggetto <c>Stream</c>
        /// </summary>
        /// <param name="stream">Stream da controllare</param>
        /// <param name="paramName">Nome parametro stream</param>
        public static void StreamNullException(this Stream stream, string paramName = "stream")
        {
            if (stream == null)
                throw new ArgumentNullException(paramName, "Stream non specificato");
        }

        /// <summary>
        /// Serializza un dato e lo scrive sullo stream
        /// </summary>
        /// <typeparam name="T">Tipo di dato</typeparam>
        /// <param name="stream">Stream su cui scrvere</param>
        /// <param name="data">Dato</param>
        /// <param name="extraTypes">Tipi addizionali</param>
        /// <returns><c>true</c> se l'operazione ha successo</returns>
        public static bool Serialize<T>(this Stream stream, T data, Type[] extraTypes = null)
        {
            if (data == null)
                return false;
            try
            {
                stream.StreamNullException();
                Type type = typeof(T);
                if (type == typeof(object))
                    type = data.GetType();
                new XmlSerializer(type, extraTypes).Serialize(stream, data);
                return true;
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                return false;
            }
        }

        /// <summary>
        /// Legge un dato dallo stream e lo deserializza
        /// </summary>
        /// <typeparam name="T">Tipo di dato</typeparam>
        /// <param name="stream">Stream da cui leggere</param>
        /// <param name="extraTypes">Tipi addizionali</param>
        /// <returns>Dato</returns>
        public static T Deserialize<T>(this Stream stream, Type[] extraTypes = null)
        {
            try
            {
                stream.StreamNullException();
                return (T)new XmlSerializer(typeof(T), extraTypes).Deserialize(stream);
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                return default(T);
            }
        }

        /// <summary>
        /// Ricava la dimensione dello stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <returns>Dimensione</returns>
        public static long GetSafeLength(this Stream stream)
        {
            if (stream == null)
                return 0L;
            try
            {
                return stream.Length;
            }
            catch
            {
                return 0L;
            }
        }

        /// <summary>
        /// Scrive un insieme di byte su stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="bytes">Elenco byte da scrivere</param>
        /// <returns><c>true</c> se l'operazione ha successo</returns>
        public static bool WriteBytes(this Stream stream, byte[] bytes)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    stream.StreamNullException();
                    stream.Write(bytes, 0, bytes.Length);
                    return true;
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                return false;
            }
        }

        /// <summary>
        /// Legge un numero preciso di byte dallo Stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="count">Count</param>
        /// <param name="exact">Determina l'estrazione esatta del numero indicato di byte</param>
        /// <returns>Dati byte</returns>
        public static byte[] ReadBytes(this Stream stream, int count, bool exact = true)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    stream.StreamNullException();
                    if (count < 0)
                        count = 0;

                    byte[] result = new byte[count];
                    if (count == 0)
                        return result;

                    int readed = 0, chunk;
                    while (readed < count && (chunk = stream.Read(result, readed, count - readed)) > 0)
                        readed += chunk;
                    if (exact && readed != count)
                        throw new InvalidDataException("Byte insufficenti");
                    return new BinaryData(result).GetBytes(0, readed);
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                return null;
            }
        }

        /// <summary>
        /// Esegue un processo su stream con la gestione buffered
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="action">Azione da eseguire</param>
        /// <param name="length">Lunghezza dello stream</param>
        /// <param name="bufferSize">Dimensione del buffer</param>
        /// <returns>Risultato</returns>
        public static bool BufferedAction(this Stream stream, Action<byte[], int> action, long length = 0L, int bufferSize = -1)
        {
            try
            {
                stream.StreamNullException();
                if (action == null)
                    throw new ArgumentNullException(nameof(action), "Azione non specificata");
                using (Fault.ActionThrow(FaultSeverity.Warning))
                using (var task = new TaskControl("Elaborazione stream"))
                {
                    if (length <= 0L)
                        length = GetSafeLength(stream);
                    task.Begin(length, ValueUnits.IECBytes);
                    if (bufferSize <= 0)
                        bufferSize = 0x80000;
                    byte[] buffer = new byte[bufferSize];
                    int read;
                    long processed = 0L;
                    while ((read = stream.Read(buffer, 0, bufferSize)) > 0)
                    {
                        action(buffer, read);
                        processed += read;
                        if (!task.Update(processed))
                            throw new OperationCanceledException("Elaborazione interrotta");
                    }
                    return true;
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                return false;
            }
        }

        /// <summary>
        /// Esegue un processo su stream con la gestione buffered
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="destination">Stream di destinazione</param>
        /// <param name="length">Lunghezza dello stream</param>
        /// <param name="bufferSize">Dimensione del buffer</param>
        /// <returns>Risultato</returns>
        public static bool BufferedCopyTo(this Stream stream, Stream destination, long length = 0L, int bufferSize = -1)
        {
            try
            {
                destination.StreamNullException(nameof(destination));
                using (Fault.ActionThrow(FaultSeverity.Warning))
                    return BufferedAction(stream, (_buffer, _read) => destination.Write(_buffer, 0, _read), length, bufferSize);
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
                return false;
            }
        }

        /// <summary>
        /// Ricava l'hash di uno stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="type">Algoritmo</param>
        /// <param name="length">Lunghezza dello stream</param>
        /// <param name="bufferSize">Dimensione buffer</param>
        /// <returns>Hash</returns>
        public static BinaryData ComputeHash(this Stream stream, HashAlgorithmType type, long length = 0L, int bufferSize = -1)
        {
            if (type == HashAlgorithmType.None)
                return new BinaryData((byte[])null);

            HashAlgorithm ha = Any.NewHashAlgorithm(type);
            try
            {
                if (!stream.BufferedAction((_buffer, _read) => ha.TransformBlock(_buffer, 0, _read, null, 0), length, bufferSize))
                    return null;
                ha.TransformFinalBlock(new byte[0], 0, 0);
                return ha.Hash;
            }
            finally
            {
                ObjectExtensions.DisposeIfValid(ha);
            }
        }
    }
}
