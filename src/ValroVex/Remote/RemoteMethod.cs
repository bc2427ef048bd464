/*
 * Represents one remote call on the client side: it holds the validated method name, the
 * RemoteClient that carries the call, and the serialized argument and result strings. The usual
 * order is Create, SerializeArgs, Invoke, then DeserializeResult. Invoke hands the whole object to
 * Client.Invoke, and DeserializeResult reads the Result string. The stream helpers delegate to the
 * client's WriteStream and ReadStream, wiring them to an HttpWebRequest or an HttpWebResponse.
 */
using System;
using System.Net;
using ValroVex.OS;
using ValroVex.Security;
using System.IO;

namespace ValroVex.Remote
{
    public sealed class RemoteMethod
    {
        //---------------------------------------------------------------------------
        internal String Args { get; set; }
        internal String Result { get; set; }
        //---------------------------------------------------------------------------
        private RemoteMethod(String name, RemoteClient client)
        {
            Client = client;
            // The name is stored trimmed; Create has already checked it.
            Name = name.ValidTrimmedString();
        }
        //---------------------------------------------------------------------------
        public static RemoteMethod Create(String name, RemoteClient client = null)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    // The return value is ignored: the call serves only as a check, and Fault
                    // handles any failure.
                    RemoteManager.ValidateName(name);

                    if (client == null)
                        client = RemoteClient.Current;

                    if (client == null)
                        throw (new ArgumentNullException("client", "Client remoto non specificato"));

                    return (new RemoteMethod(name, client));
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                // Returns null on failure, so callers such as VRFSPath.Invoke<T> fail on their
                // next use of the method, inside their own catch.
                return (null);
            }
        }
        //---------------------------------------------------------------------------
        public RemoteClient Client { get; private set; }
        //---------------------------------------------------------------------------
        public String Name { get; private set; }
        //---------------------------------------------------------------------------
        public void SerializeArgs<T>(T args, IEncryptor encryptor, Type[] extraTypes = null)
        {
            // Serializes the arguments through the client with an explicit encryptor.
            Args = Client.Serialize(args, encryptor, extraTypes);
        }
        //---------------------------------------------------------------------------
        public void SerializeArgs<T>(T args, Type[] extraTypes = null)
        {
            // Serializes the arguments with the client's own encryptor.
            Args = Client.Serialize(args, extraTypes);
        }
        //---------------------------------------------------------------------------
        public Action<HttpWebRequest> OnRequest;
        //---------------------------------------------------------------------------
        public Boolean WriteRequestStream<T>(T source, HttpWebRequest request, RemoteContentType contentType = RemoteContentType.Stream, RemoteStreamMode mode = RemoteStreamMode.Managed)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    return (Client.WriteStream(source, _length =>
                    {
                        // Configures the request inside the callback, after WriteStream has filled
                        // the headers and just before the request stream is opened.
                        request.AllowWriteStreamBuffering = false;
                        request.SendChunked = true;

                        request.ContentType = RemoteManager.GetContentTypeText(contentType);
                        // Receives 0 in managed mode and the real payload length in raw mode, as
                        // chosen by WriteStream.
                        request.ContentLength = _length;

                        return (request.GetLongRequestStream(0));
                    },
                    true, request.Headers, mode));
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (false);
            }
        }
        //---------------------------------------------------------------------------
        public Boolean WriteRequestStream<T>(T source, HttpWebRequest request, RemoteStreamMode mode)
        {
            // Uses the default Stream content type with an explicit stream mode.
            return (WriteRequestStream(source, request, RemoteContentType.Stream, mode));
        }
        //---------------------------------------------------------------------------
        public Action<HttpWebResponse> OnResponse;
        //---------------------------------------------------------------------------
        public Boolean ReadResponseStream<T>(HttpWebResponse response, ref T destination, PathOverwrite overwrite = PathOverwrite.None)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    // The response stream is disposed after reading whatever the outcome.
                    using (Stream stream = response.GetResponseStream())
                    {
                        // The response headers carry the stream record that ReadStream needs.
                        return (Client.ReadStream(stream, ref destination, response.Headers, overwrite));
                    }
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                return (false);
            }
        }
        //---------------------------------------------------------------------------
        public Boolean Invoke()
        {
            // Returns the client's Boolean outcome for this call.
            return (Client.Invoke(this));
        }
        //---------------------------------------------------------------------------
        public T DeserializeResult<T>(IEncryptor encryptor, Type[] extraTypes = null)
        {
            return (Client.Deserialize<T>(Result, encryptor, extraTypes));
        }
        //---------------------------------------------------------------------------
        public T DeserializeResult<T>(Type[] extraTypes = null)
        {
            // Uses the client's own encryptor to read Result.
            return (Client.Deserialize<T>(Result, extraTypes));
        }
        //---------------------------------------------------------------------------
    }
}
