/*
 * Provides the shared plumbing for remote method calls: method name checks, URLs of the form
 * server/InvokeMethod/name, pass-through or real encryption through an optional IEncryptor, Base64
 * serialization, and transfer of a payload with a describing header. WriteStream and ReadStream
 * are counterparts. The writer stores serialized RemoteStreamParams in headers under
 * StreamParamsKey and, in managed mode, sends at most Length bytes of possibly encrypted payload
 * followed by the hash of the plain bytes. The reader takes the params from the same key, reads
 * that many bytes, decrypts them, rehashes and compares. Failures go through Fault.Catch, and the
 * methods return null, false or default instead of throwing.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using ValroVex.Security;
using ValroVex.OS;

namespace ValroVex.Remote
{
    public class RemoteManager
    {
        //---------------------------------------------------------------------------
        public static readonly TimeSpan KeepAliveInterval = TimeSpan.FromSeconds(10);
        public const string SessionIdCookieKey = "ASP.NET_SessionId";
        /// <summary>
        /// Fixed middle segment of every method URL; MethodUrl writes it and NameFromUrl requires
        /// it.
        /// </summary>
        private const string s_invokeMethod = "InvokeMethod";
        public const string ArgsKey = "MethodArgs";
        public const string StreamParamsKey = "MethodStreamParams";
        public const string ResultKey = "MethodResult";
        public const string ExceptionKey = "MethodException";
        /// <summary>
        /// Chunk size of 16 KiB (16384 bytes) for every BufferedCopyTo in WriteStream and
        /// ReadStream.
        /// </summary>
        public const int BufferSize = 16 * 1024;
        /// <summary>
        /// Null means no encryption: Encrypt, Decrypt, EncryptString and DecryptString then return
        /// their input unchanged, and WriteStream never sets Encryption.
        /// </summary>
        private readonly IEncryptor m_encryptor;
        //---------------------------------------------------------------------------
        protected RemoteManager(IEncryptor encryptor = null)
        {
            m_encryptor = encryptor;
            StreamEncryption = true;
            StreamHashType = HashAlgorithmType.MD5;
        }
        //---------------------------------------------------------------------------
        public static RemoteCommand Command(String name)
        {
            // Maps a command name to its RemoteCommand through the same string table that
            // CommandName reads the other way, passing RemoteCommand.Method and true to the
            // lookup.
            return name.FirstItemWithString<RemoteCommand>(RemoteCommand.Method, true);
        }
        //---------------------------------------------------------------------------
        public static String CommandName(RemoteCommand command)
        {
            return command.FirstStringOf<RemoteCommand>();
        }
        //---------------------------------------------------------------------------
        public static String ValidateName(String name)
        {
            // Returns the trimmed name, or null when it is empty or not equal to its own
            // ToIdentifier form, for example " Foo " gives "Foo".
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    name = name.ValidTrimmedString();
                    if (name == null)
                        throw (new ArgumentException("Nome metodo non specificato"));

                    // The name ends up as the last URL segment, so it must already be in
                    // identifier form; any change made by ToIdentifier rejects it.
                    if (name.ToIdentifier() != name)
                        throw (new ArgumentException("Nome metodo non valido"));

                    return (name);
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (null);
            }
        }
        //---------------------------------------------------------------------------
        public static String ValidateHandler(RemoteMethodHandler handler, String name = null)
        {
            // Returns the validated method name, or null when the handler is missing or the name
            // fails ValidateName.
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (handler == null)
                        throw (new ArgumentNullException("handler", "Azione del metodo non specificata"));

                    // Without an explicit name the name of the handler's declaring type is used.
                    // VRFSPath.Handler therefore yields "VRFSPath".
                    return (ValidateName(name ?? handler.Method.DeclaringType.Name));
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (null);
            }
        }
        //---------------------------------------------------------------------------
        public static String NameFromUrl(String url)
        {
            String[] args = url.Split('/');
            if ((args.Length == 3) && (args[1].EqualsNoCase(s_invokeMethod)))
                return (args[2].ValidTrimmedString());

            return (null);
        }
        //---------------------------------------------------------------------------
        public static String MethodUrl(String serverUrl, String name)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    name = ValidateName(name);

                    serverUrl = serverUrl.ValidTrimmedString();
                    if (serverUrl == null)
                        throw (new ArgumentNullException("serverUrl", "Url del server non specificato"));

                    return ("{0}/{1}/{2}".With(serverUrl, s_invokeMethod, name));
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (null);
            }
        }
        //---------------------------------------------------------------------------
        public static String CommandUrl(String serverUrl, RemoteCommand command)
        {
            // Commands travel as ordinary methods whose name is the command's string form.
            return (MethodUrl(serverUrl, CommandName(command)));
        }
        //---------------------------------------------------------------------------
        public static String GetContentTypeText(RemoteContentType type)
        {
            return (type.FirstStringOf<RemoteContentType>());
        }
        //---------------------------------------------------------------------------
        public BinaryData Encrypt(BinaryData data)
        {
            if (m_encryptor == null)
                return (data);

            return (m_encryptor.Encrypt(data));
        }
        //---------------------------------------------------------------------------
        public BinaryData Decrypt(BinaryData data)
        {
            if (m_encryptor == null)
                return (data);

            return (m_encryptor.Decrypt(data));
        }
        //---------------------------------------------------------------------------
        public String EncryptString(String str)
        {
            if (m_encryptor == null)
                return (str);

            return (m_encryptor.EncryptString(str));
        }
        //---------------------------------------------------------------------------
        public String DecryptString(String data)
        {
            if (m_encryptor == null)
                return (data);

            return (m_encryptor.DecryptString(data));
        }
        //---------------------------------------------------------------------------
        public String Serialize<T>(T data, IEncryptor encryptor, Type[] extraTypes = null)
        {
            // Null data gives null text, and no serialization is attempted.
            if (data == null)
                return (null);

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    // Serializes through BinaryData with the given encryptor (which may be null)
                    // and encodes the bytes as Base64 text.
                    return (BinaryData.Serialize(data, encryptor, extraTypes).ToBase64());
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (null);
            }
        }
        //---------------------------------------------------------------------------
        public String Serialize<T>(T data, Type[] extraTypes = null)
        {
            // Uses the manager's own encryptor, so Deserialize must run with the matching
            // encryptor.
            return (Serialize<T>(data, m_encryptor, extraTypes));
        }
        //---------------------------------------------------------------------------
        public T Deserialize<T>(String data, IEncryptor encryptor, Type[] extraTypes = null)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    // Reverses Serialize: Base64 to bytes, then deserialization with the given
                    // encryptor. Bad or mismatched input yields default(T).
                    return (data.Base64Data().Deserialize<T>(encryptor, extraTypes));
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (default(T));
            }
        }
        //---------------------------------------------------------------------------
        public T Deserialize<T>(String data, Type[] extraTypes = null)
        {
            return (Deserialize<T>(data, m_encryptor, extraTypes));
        }
        //---------------------------------------------------------------------------
        protected Boolean StreamEncryption { get; set; }
        //---------------------------------------------------------------------------
        protected HashAlgorithmType StreamHashType { get; set; }
        //---------------------------------------------------------------------------
        public Boolean WriteStream<T>(T source, RemoteDestinationHandler destinationHandler, Boolean close, NameValueCollection headers, RemoteStreamMode mode = RemoteStreamMode.Managed)
        {
            // These streams are created inside the try and released in finally, so they are
            // declared here to reach both blocks.
            FileStream fileStream = null;
            MemoryStream memStream = null;
            EncryptorStream encryptStream = null;
            Stream destination = null;

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (headers == null)
                        throw (new ArgumentNullException("headers", "Header non specificati"));

                    RemoteStreamParams sp = new RemoteStreamParams() { Mode = mode };

                    Boolean managed = (mode == RemoteStreamMode.Managed);

                    // Encryption needs all three conditions. Unmanaged mode never encrypts or
                    // hashes, so the receiver gets the raw bytes.
                    sp.Encryption = (managed && (StreamEncryption) && (m_encryptor != null));
                    sp.HashType = (managed ? StreamHashType : HashAlgorithmType.None);

                    Stream src = null;

                    Type srcType = typeof(T);

                    // T selects the source. A Stream is sent as it is, a PathItem is opened as a
                    // file and its info travels in the params, and any other value is serialized
                    // into a rewound memory stream.
                    if (srcType == typeof(Stream))
                    {
                        src = source as Stream;
                        if (src == null)
                            throw (new ArgumentException("Stream sorgente nullo"));
                    }
                    else if (srcType == typeof(PathItem))
                    {
                        PathItem item = (PathItem)(Object)source;

                        src = fileStream = new FileStream(item, FileMode.Open, FileAccess.Read);

                        // The file's info is carried so that ReadStream can copy its creation,
                        // access and write times.
                        sp.FileInfo = item.GetInfo(true);
                    }
                    else
                    {
                        src = memStream = new MemoryStream();

                        memStream.Serialize(source);
                        memStream.Seek(0, SeekOrigin.Begin);
                    }

                    // The hash wraps the source and the encryptor wraps the hash, so the trailer
                    // hash covers the plain bytes, not the encrypted ones.
                    using (HashStream hashStream = new HashStream(src, sp.HashType))
                    {
                        Stream sendStream = hashStream;

                        if (sp.Encryption)
                            sendStream = encryptStream = m_encryptor.EncryptStream(hashStream);

                        // Length is taken from the outermost stream, so with encryption it is the
                        // encrypted length that the reader must consume.
                        sp.Length = sendStream.Length;

                        // Managed transfers need a positive length because the reader stops after
                        // exactly that many bytes. Unmanaged ones accept an unknown length and
                        // report 0.
                        if (sp.Length <= 0)
                        {
                            if (managed)
                                throw (new InvalidOperationException("Lunghezza stream necessaria"));

                            sp.Length = 0;
                        }

                        // The params must be in the headers before the handler supplies the
                        // destination. They are serialized here with no encryptor.
                        headers[StreamParamsKey] = Serialize(sp, null);

                        if (destinationHandler != null)
                            destination = destinationHandler(managed ? 0 : sp.Length);

                        if (destination == null)
                            throw (new InvalidOperationException("Destinazione non valida"));

                        if (!managed)
                            sendStream.BufferedCopyTo(destination, 0, BufferSize);
                        else
                        {
                            // The limiter bounds the payload at sp.Length bytes, keeping it apart
                            // from the hash trailer written next.
                            using (StreamLimiter limiter = new StreamLimiter(destination, sp.Length))
                            {
                                sendStream.BufferedCopyTo(limiter, 0, BufferSize);
                            }

                            if (sp.HashType != HashAlgorithmType.None)
                            {
                                // Closing the hash stream completes the hash before it is read. It
                                // is written straight to destination, after the payload.
                                hashStream.Close();

                                destination.WriteBytes(hashStream.Hash);
                            }
                        }

                        destination.Flush();

                        return (true);
                    }
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (false);
            }
            finally
            {
                // The destination is disposed only when close was requested; the caller owns it
                // otherwise. The hash stream is already disposed by its using block.
                if (close)
                    destination.DisposeIfValid();

                encryptStream.DisposeIfValid();
                fileStream.DisposeIfValid();
                memStream.DisposeIfValid();
            }
        }
        //---------------------------------------------------------------------------
        public Boolean ReadStream<T>(Stream source, ref T destination, NameValueCollection headers, PathOverwrite overwrite = PathOverwrite.None)
        {
            // Stays Empty unless T is PathItem; finally deletes it on every exit path.
            PathItem tempFile = PathItem.Empty;

            FileStream fileStream = null;
            MemoryStream memStream = null;
            EncryptorStream decryptStream = null;

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (headers == null)
                        throw (new ArgumentNullException("headers", "Header non specificati"));

                    // A missing or unreadable header gives null and stops the call.
                    RemoteStreamParams sp = Deserialize<RemoteStreamParams>(headers[StreamParamsKey]);
                    if (sp == null)
                        throw (new InvalidOperationException("Parametri mancanti"));

                    Boolean managed = (sp.Mode == RemoteStreamMode.Managed);

                    // Encrypted managed data cannot be read without an encryptor, so the call
                    // fails before any bytes are consumed.
                    if ((managed) && (sp.Encryption) && (m_encryptor == null))
                        throw (new InvalidOperationException("Crittografia non disponibile"));

                    Stream dst = null;

                    PathItem dstItem = PathItem.Empty;

                    Type dstType = typeof(T);

                    if (dstType == typeof(Stream))
                    {
                        dst = destination as Stream;
                        if (dst == null)
                            throw (new ArgumentException("Stream destinazione nullo"));
                    }
                    else if (dstType == typeof(PathItem))
                    {
                        dstItem = (PathItem)(Object)destination;

                        if (!dstItem.IsSet)
                            throw (new ArgumentException("Percorso destinazione non specificato"));

                        // Data goes first to a temporary file beside the target, with a random
                        // eight-digit hexadecimal extension ending in .remote. The real
                        // destination is touched only after the whole transfer has been checked.
                        tempFile = dstItem.NewExtension("{0}.remote".With(Rnd.NextHexadecimal(8)), true);

                        PathItem.InitDestinationFile(tempFile, PathOverwrite.Forced);

                        // CreateNew fails if the path already exists, after InitDestinationFile
                        // prepared it with forced overwrite.
                        dst = fileStream = new FileStream(tempFile, FileMode.CreateNew);
                    }
                    else
                        dst = memStream = new MemoryStream();

                    source.StreamNullException("source");

                    if (!managed)
                        source.BufferedCopyTo(dst, 0, BufferSize);
                    else
                    {
                        // The hash wraps the destination, so it covers the bytes after decryption,
                        // matching the writer's hash of the plain source.
                        using (HashStream hashStream = new HashStream(dst, sp.HashType))
                        {
                            // Reading stops after sp.Length bytes, so the source remains
                            // positioned at the hash trailer.
                            using (StreamLimiter limiter = new StreamLimiter(source, sp.Length))
                            {
                                Stream receiveStream = limiter;
                                if (sp.Encryption)
                                    receiveStream = decryptStream = m_encryptor.DecryptStream(limiter);

                                receiveStream.BufferedCopyTo(hashStream, 0, BufferSize);
                            }

                            if (sp.HashType != HashAlgorithmType.None)
                            {
                                hashStream.Close();

                                String computedHash = hashStream.Hash.Format();

                                // Reads the sender's trailer right after the payload and compares
                                // both in formatted form; a mismatch throws InvalidDataException,
                                // so the temporary file is deleted and never moved.
                                String sentHash = ((BinaryData)source.ReadBytes(computedHash.Length)).Format();

                                Fault.DebugWrite("{0}, Source: '{1}', Destination: '{2}'", sp.HashType, sentHash, computedHash);

                                if (sentHash != computedHash)
                                    throw (new InvalidDataException("Errore nella verifica dello stream"));
                            }
                        }
                    }

                    if (fileStream != null)
                    {
                        // The file must be closed before its times are set and it is moved.
                        fileStream.Dispose();

                        if (sp.FileInfo != null)
                        {
                            tempFile.SetFileTime(sp.FileInfo.Creation, PathTimeType.Creation);
                            tempFile.SetFileTime(sp.FileInfo.LastAccess, PathTimeType.LastAccess);
                            tempFile.SetFileTime(sp.FileInfo.LastWrite, PathTimeType.LastWrite);
                        }

                        // The move applies the caller's overwrite choice to the real destination.
                        tempFile.MoveFileTo(dstItem, overwrite);
                    }

                    if (memStream != null)
                    {
                        memStream.Seek(0, SeekOrigin.Begin);

                        // For any other T the value is rebuilt from the received bytes and handed
                        // back through the ref parameter.
                        destination = memStream.Deserialize<T>();
                    }

                    return (true);
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (false);
            }
            finally
            {
                decryptStream.DisposeIfValid();
                fileStream.DisposeIfValid();

                // Cleanup of the temporary file runs in an ActionNone scope instead of the
                // ActionThrow scope used elsewhere.
                using (Fault.ActionNone(FaultSeverity.Information))
                {
                    tempFile.DeleteFile(true);
                }

                memStream.DisposeIfValid();
            }
        }
        //---------------------------------------------------------------------------
    }
}
