/*
 * Declares what a handler sees for one remote method call: the owning manager, the method name,
 * request and response headers, typed deserialization of arguments and serialization of results
 * (optionally through an IEncryptor), and stream transfer in both directions.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.Remote
{
    public interface IRemoteServiceMethod
    {
        ValroVex.Remote.RemoteManager Manager { get; }

        String Name { get; }
        NameValueCollection RequestHeaders { get; }
        NameValueCollection ResponseHeaders { get; }

        /// <summary>
        /// Each serialize and deserialize call exists both with and without an IEncryptor, and
        /// extraTypes is optional in all four.
        /// </summary>
        T DeserializeArgs<T>(IEncryptor encryptor, Type[] extraTypes = null);
        T DeserializeArgs<T>(Type[] extraTypes = null);

        void SerializeResult<T>(T result, IEncryptor encryptor, Type[] extraTypes = null);
        void SerializeResult<T>(T result, Type[] extraTypes = null);

        bool ReadRequestStream<T>(ref T destination, PathOverwrite overwrite = PathOverwrite.None);
        bool WriteResponseStream<T>(T source, RemoteContentType contentType = RemoteContentType.Stream, RemoteStreamMode mode = RemoteStreamMode.Managed);
        bool WriteResponseStream<T>(T source, RemoteStreamMode mode);

        void ValidatePath(ValroVex.OS.PathItem path);
    }
}
