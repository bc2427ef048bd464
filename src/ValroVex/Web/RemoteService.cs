/*
 * Serves remote method calls over HTTP, where each request's path names either a registered method
 * or a built-in session command, handled in two passes, Begin and End. Begin runs registered
 * handlers (looked up by upper-cased name, optionally inside the caller's session). For session
 * commands, Begin asks the pipeline to load session state by remapping to an empty handler that
 * requires it, and End then runs the session hooks, keep-alive and abandonment. Handlers reach the
 * caller through RemoteServiceMethod: arguments and results travel as serialized headers, and bulk
 * data goes through the request body (read by RequestStream) and the unbuffered response stream.
 * Failures are logged and reported in an exception header before the request is completed.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using ValroVex.OS;
using ValroVex.Remote;
using ValroVex.Security;

namespace ValroVex.Web {

    public class RemoteService : ValroVex.Remote.RemoteManager {

        /// <summary>
        /// Maps an upper-cased method name to its MethodInfo. Begin upper-cases the requested name
        /// the same way, so names match regardless of case, and an unknown key gives null from the
        /// Hashtable indexer.
        /// </summary>
        private readonly Hashtable m_methods = new Hashtable();

        public RemoteService(IEncryptor encryptor = null)
            : base(encryptor) { } // RemoteService

        /// <summary>
        /// Registers a handler under the name returned by ValidateHandler. Any failure, a duplicate
        /// name included, is logged with the name and reported as false rather than thrown. By
        /// default the handler runs inside the caller's session.
        /// </summary>
        public bool RegisterMethod(RemoteMethodHandler handler, bool needSession = true, string name = null) {

            try {

                using (Fault.ActionThrow(FaultSeverity.Warning)) {

                    name = ValidateHandler(handler, name).ToUpper();

                    // Duplicates are rejected, not overwritten: with "Ping" registered,
                    // registering "PING" throws here and the method returns false.
                    if (m_methods.ContainsKey(name))
                        throw new ArgumentException("Il metodo è già stato registrato");

                    m_methods[name] = new MethodInfo(handler, needSession);

                    return true;

                } // using

            } // try
            catch (Exception ex) {

                Fault.Catch(ex, name);

                return false;

            } // catch

        } // RegisterMethod
        /// <summary>
        /// Registering with an explicit name runs the handler without opening a session.
        /// </summary>
        public bool RegisterMethod(RemoteMethodHandler handler, string name)
            => RegisterMethod(handler, false, name);

        // Can throw (legacy)
        protected virtual void OnBeginSession(RemoteServiceMethod method) { } // OnBeginSession

        // Can throw (legacy)
        protected virtual void OnSessionInit(RemoteServiceMethod method) { } // OnSessionInit

        // Can throw (legacy)
        protected virtual void OnEndSession(RemoteServiceMethod method) { } // OnEndSession

        // Can throw (legacy)
        protected virtual void OnMethod(RemoteServiceMethod method, RemoteMethodHandler handler)
            => handler.Invoke(method);

        // Should NEVER close connection
        private void CatchAndResponse(HttpResponse response, Exception ex) {

            // Logged first, so the error is recorded even if writing the header below fails.
            Fault.CatchAndDebug(ex);

            // Setting a header throws once headers have been sent; that failure is swallowed so
            // the request still gets completed.
            try {

                response.Headers[ExceptionKey] = Serialize(ex.GetData());

            } // try
            catch { } // catch

            ValroVex.Web.WRequest.CompleteRequest();

        } // CatchAndResponse

        // Can throw (none expected)
        internal void Begin(HttpRequest request, HttpResponse response) {

            // A null result means the path names no remote method, so nothing here touches the
            // request.
            var _method = RemoteServiceMethod.Create(this, request, response);

            if (_method == null)
                return;

            try {

                using (Fault.ActionThrow(FaultSeverity.Warning)) {

                    // Mono ignores SetSessionStateBehavior: it gives the session only to a handler that requires it
                    Action enableSessionState = () => { HttpContext.Current.SetSessionStateBehavior(SessionStateBehavior.Required); HttpContext.Current.RemapHandler(new SessionHandler()); };

                    // Built-in commands are checked before registered names. BeginSession, an
                    // active KeepAlive and EndSession do not complete the request here; they only
                    // request session state, which takes effect only if set before the pipeline
                    // acquires session state, and End carries out their session work.
                    switch (Command(_method.Name)) {

                        case RemoteCommand.BeginSession:

                            // The hook runs before session state is requested; if it throws,
                            // enableSessionState is skipped and the error goes to
                            // CatchAndResponse.
                            OnBeginSession(_method);

                            enableSessionState();

                            break;

                        case RemoteCommand.AuthorizedPaths:

                            // Opens the session named by the request's session id just long enough
                            // to read its authorized paths and stream them back.
                            using (WSession.UseSession(WRequest.SessionId))
                                _method.WriteResponseStream(WSession.AuthorizedPaths.ToRemote().ToArray(), RemoteContentType.Stream, RemoteStreamMode.Managed);

                            WRequest.CompleteRequest();

                            break;

                        case RemoteCommand.KeepAlive:

                            // An inactive session is not revived: the request is completed without
                            // asking for session state.
                            if (WSession.CheckActive(WRequest.SessionId))
                                enableSessionState();
                            else
                                WRequest.CompleteRequest();

                            break;

                        case RemoteCommand.EndSession:

                            enableSessionState();

                            break;

                        default:

                            // An unknown name yields null from the Hashtable, and the as-cast
                            // keeps it null.
                            var _info = m_methods[_method.Name.ToUpper()] as MethodInfo;

                            if (_info == null)
                                throw new InvalidOperationException("Metodo remoto non registrato");

                            // A null using resource is allowed and disposes nothing, so handlers
                            // registered without a session run with no session opened.
                            using (_info.NeedSession ? WSession.UseSession(WRequest.SessionId) : null)
                                OnMethod(_method, _info.Handler);

                            WRequest.CompleteRequest();

                            break;

                    } // switch

                } // using

            } // try
            catch (Exception ex) {

                CatchAndResponse(response, ex);

            } // catch

        } // Begin

        // Can throw (none expected)
        internal void End(HttpRequest request, HttpResponse response) {

            // Rebuilds the method from the path and does the session-side work for commands that
            // Begin left open. It then completes the request for every command; names with no case
            // here get only that completion.
            var _method = RemoteServiceMethod.Create(this, request, response);

            if (_method == null)
                return;

            try {

                using (Fault.ActionThrow(FaultSeverity.Warning)) {

                    switch (Command(_method.Name)) {

                        case RemoteCommand.BeginSession:

                            // Runs after Begin requested session state for this command.
                            OnSessionInit(_method);

                            break;

                        case RemoteCommand.KeepAlive:

                            // Refreshes both the session and the page keep-alive.
                            WSession.KeepAlive();
                            WPage.KeepAlive(false);

                            break;

                        case RemoteCommand.EndSession:

                            // The hook runs before Abandon, so the session being ended is still in
                            // place for it.
                            OnEndSession(_method);

                            WSession.Abandon();

                            break;

                    } // switch

                    WRequest.CompleteRequest();

                } // using

            } // try
            catch (Exception ex) {

                CatchAndResponse(response, ex);

            } // catch

        } // End

        /// <summary>
        /// ProcessRequest does no work; remapping to this class makes the pipeline load session
        /// state because it carries IRequiresSessionState. It holds no state, so one instance can
        /// be reused.
        /// </summary>
        private sealed class SessionHandler : IHttpHandler, IRequiresSessionState {
            public bool IsReusable => true;
            public void ProcessRequest(HttpContext context) { }
        } // SessionHandler

        /// <summary>
        /// Registration entry pairing a handler with whether Begin opens the caller's session
        /// around it.
        /// </summary>
        private class MethodInfo {

            public MethodInfo(RemoteMethodHandler handler, bool needSession) {

                Handler = handler;
                NeedSession = needSession;

            } // MethodInfo

            public RemoteMethodHandler Handler { get; private set; }
            public bool NeedSession { get; private set; }

        } // MethodInfo

    } // RemoteService

    /// <summary>
    /// Per-request view handed to handlers: the method name taken from the URL path, plus the
    /// request, the response and their header collections.
    /// </summary>
    public sealed class RemoteServiceMethod : IRemoteServiceMethod {

        private RemoteServiceMethod(RemoteManager manager, string name, HttpRequest request, HttpResponse response) {

            Manager = manager;
            Name = name;
            Request = request;
            Response = response;
            RequestHeaders = request.Headers;
            ResponseHeaders = response.Headers;

        } // RemoteServiceMethod

        // Can throw: none expected
        internal static RemoteServiceMethod Create(RemoteManager manager, HttpRequest request, HttpResponse response) {

            // Any missing piece yields null, which Begin and End treat as a request to leave
            // alone.
            if (manager == null || request == null || response == null)
                return null;

            var _name = RemoteManager.NameFromUrl(request.Path);

            return _name == null ? null : new RemoteServiceMethod(manager, _name, request, response);

        } // Create

        public RemoteManager Manager { get; private set; }
        public string Name { get; private set; }
        public HttpRequest Request { get; private set; }
        public HttpResponse Response { get; private set; }
        public NameValueCollection RequestHeaders { get; private set; }
        public NameValueCollection ResponseHeaders { get; private set; }

        /// <summary>
        /// Arguments arrive serialized in the MethodArgs request header and are decoded by the
        /// manager; this overload takes an explicit encryptor.
        /// </summary>
        public T DeserializeArgs<T>(IEncryptor encryptor, Type[] extraTypes = null)
            => Manager.Deserialize<T>(RequestHeaders["MethodArgs"], encryptor, extraTypes);

        public T DeserializeArgs<T>(Type[] extraTypes = null)
            => Manager.Deserialize<T>(RequestHeaders["MethodArgs"], extraTypes);

        /// <summary>
        /// Results go back in the MethodResult response header, so they have to be set before
        /// response headers are sent.
        /// </summary>
        public void SerializeResult<T>(T result, IEncryptor encryptor, Type[] extraTypes = null)
            => ResponseHeaders["MethodResult"] = Manager.Serialize<T>(result, encryptor, extraTypes);

        public void SerializeResult<T>(T result, Type[] extraTypes = null)
            => ResponseHeaders["MethodResult"] = Manager.Serialize<T>(result, extraTypes);

        // Can throw: none expected
        public bool ReadRequestStream<T>(ref T destination, PathOverwrite overwrite = PathOverwrite.None) {

            // Feeds the request body to Manager.ReadStream through a RequestStream; errors are
            // logged and turned into false.
            try {

                using (Fault.ActionThrow(FaultSeverity.Warning))
                using (var _stream = new RequestStream())
                    return Manager.ReadStream(_stream, ref destination, RequestHeaders, overwrite);

            } // try
            catch (Exception ex) {

                Fault.Catch(ex);

                return false;

            } // catch

        } // ReadRequestStream

        // Can throw: none expected
        public bool WriteResponseStream<T>(T source, RemoteContentType contentType = RemoteContentType.Stream, RemoteStreamMode mode = RemoteStreamMode.Managed) {

            try {

                using (Fault.ActionThrow(FaultSeverity.Warning)) {

                    // The manager calls this with the payload length and writes into the returned
                    // stream. Buffering is turned off so data reaches the client as it is written,
                    // and caching is limited to private.
                    RemoteDestinationHandler _handler = (_length) => {

                        Response.Cache.SetCacheability(HttpCacheability.Private);
                        Response.Buffer = false;
                        Response.BufferOutput = false;
                        Response.ContentType = RemoteManager.GetContentTypeText(contentType);

                        // Content-Length is sent only for a positive length; with 0 no header is
                        // added.
                        if (_length > 0)
                            Response.SetContentLength(_length);

                        return Response.OutputStream;

                    };

                    return Manager.WriteStream(source, _handler, false, ResponseHeaders, mode);

                } // using

            } // try
            catch (Exception ex) {

                Fault.Catch(ex);

                return false;

            } // catch

        } // WriteResponseStream
        public bool WriteResponseStream<T>(T source, RemoteStreamMode mode)
            => WriteResponseStream(source, RemoteContentType.Stream, mode);

        public void ValidatePath(PathItem path)
            => WSession.ValidatePath(path);

    } // RemoteServiceMethod

    /// <summary>
    /// Forward-only, read-only view of the request entity body. It first serves bytes ASP.NET has
    /// already preloaded, then pulls the rest from the worker request. Length reports the bytes
    /// read so far, not the full body size.
    /// </summary>
    internal sealed class RequestStream : Stream {

        private HttpWorkerRequest m_hwr;
        private long m_length;
        private long m_position;
        /// <summary>
        /// True while preloaded bytes may remain; once cleared, because they are used up or absent,
        /// preloaded data is never read again.
        /// </summary>
        private bool m_preloaded = true;

        public RequestStream() { } // RequestStream

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }
        public override void Flush() { }
        public override long Length { get { return m_length; } }

        /// <summary>
        /// The setter ignores its value; only Read moves the position.
        /// </summary>
        public override long Position {
            get { return m_position; }
            set { }
        }

        public override int Read(byte[] buffer, int offset, int count) {

            try {

                using (Fault.ActionThrow(FaultSeverity.Warning)) {

                    // The worker request is fetched lazily from HttpContext.Current on the first
                    // Read, so that Read must run where the current context is set.
                    if (m_hwr == null) {

                        m_hwr = ((IServiceProvider)HttpContext.Current).GetService(typeof(HttpWorkerRequest)) as HttpWorkerRequest;

                        if (m_hwr == null)
                            throw new InvalidOperationException("Gestore richiesta non disponibile");

                    } // if

                    var _read = 0;

                    // Advances the caller's buffer window and all counters by one chunk, keeping
                    // offset, count, the return value and m_position in step.
                    Action<int> _increment = (_chunk) => {

                        offset += _chunk;
                        count -= _chunk;
                        _read += _chunk;
                        m_position += _chunk;

                    };

                    // m_position doubles as the index into the preloaded bytes, which holds
                    // because they are consumed before any live read. Example: with 100 preloaded
                    // bytes, count 30 at position 0 copies 30 and keeps the flag set. Later, at
                    // position 90, only 10 remain, so the flag clears, 10 are copied and count
                    // drops to 20 for the live read below.
                    if (m_preloaded) {

                        var _data = m_hwr.GetPreloadedEntityBody();

                        if (_data != null) {

                            var _remaining = _data.Length - (int)m_position;

                            // Equality also clears the flag: when exactly count bytes remain, all
                            // are copied and the preloaded part is finished.
                            m_preloaded = _remaining > count;

                            var _chunk = m_preloaded ? count : _remaining;

                            Buffer.BlockCopy(_data, (int)m_position, buffer, offset, _chunk);

                            _increment(_chunk);

                        } // if
                        else m_preloaded = false;

                    } // if

                    // When the whole body was preloaded there is nothing more to fetch, so a short
                    // return marks the end of the body.
                    if (count > 0 && !m_hwr.IsEntireEntityBodyIsPreloaded()) {

                        while (count > 0) {

                            var _read_chunk = m_hwr.ReadEntityBody(buffer, offset, count);

                            // A non-positive read from a still-connected client is treated as the
                            // end of the body and stops the loop; a disconnected client raises an
                            // HttpException.
                            if (_read_chunk <= 0) {

                                if (m_hwr.IsClientConnected())
                                    break;
                                else
                                    throw new HttpException("Client disconnesso");

                            } // if

                            _increment(_read_chunk);

                        } // while

                    } // if

                    // Length only grows, following the furthest position reached.
                    if (m_length < m_position)
                        m_length = m_position;

                    return _read;

                } // using

            } // try
            catch (Exception ex) {

                // Logged and rethrown, unlike the bool-returning wrappers, since Read has no
                // failure value to return.
                Fault.Catch(ex);

                throw;

            } // catch

        } // Read

        /// <summary>
        /// CanSeek and CanWrite are false; these members do no work.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin) { return -1; }
        public override void SetLength(long value) { }

        public override void Write(byte[] buffer, int offset, int count) { }

    } // RequestStream

} // namespace ValroVex.Web
