using System;
using System.Net;
using System.Threading;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.Remote
{
    /// <summary>
    /// Client HTTP dei servizi remoti (<see cref="RemoteManager"/>): invoca i metodi su
    /// <c>{url}/InvokeMethod/{nome}</c>, mantiene il cookie di sessione e, a sessione aperta, il keep-alive.
    /// </summary>
    public class RemoteClient : RemoteManager, IDisposable
    {
        private readonly CookieContainer m_cookies = new CookieContainer();
        private Timer m_keepAlive;

        public RemoteClient(string url, IEncryptor encryptor = null)
            : base(encryptor)
        {
            Url = url.ValidTrimmedString();
            if (Url == null) throw new ArgumentNullException("url", "Url del server non specificato");
            Url = Url.TrimEnd('/');
        }

        public string Url { get; private set; }

        /// <summary>
        /// Client predefinito dell'applicazione.
        /// </summary>
        public static RemoteClient DefaultClient { get; set; }

        /// <summary>
        /// Client usato dai metodi remoti creati senza client.
        /// </summary>
        public static RemoteClient Current => DefaultClient;

        /// <summary>
        /// Identificativo della sessione remota (cookie di sessione), null se non aperta.
        /// </summary>
        public string SessionId
        {
            get
            {
                Cookie cookie = m_cookies.GetCookies(new Uri(Url))[SessionIdCookieKey];
                return (cookie == null) ? null : cookie.Value.ValidTrimmedString();
            }
            private set
            {
                var uri = new Uri(Url);
                if (value == null)
                {
                    foreach (Cookie cookie in m_cookies.GetCookies(uri)) cookie.Expired = true;
                }
                else m_cookies.Add(uri, new Cookie(SessionIdCookieKey, value, "/"));
            }
        }

        public bool IsActive => SessionId != null;

        public RemoteMethod CreateCommand(RemoteCommand command)
        {
            return RemoteMethod.Create(CommandName(command), this);
        }

        public bool Invoke(RemoteMethod method)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (method == null) throw new ArgumentNullException("method", "Metodo remoto non specificato");

                    var request = (HttpWebRequest)WebRequest.Create(MethodUrl(Url, method.Name));
                    request.Method = "POST";
                    request.CookieContainer = m_cookies;
                    if (method.Args != null) request.Headers[ArgsKey] = method.Args;

                    if (method.OnRequest != null) method.OnRequest(request);
                    else request.ContentLength = 0;

                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        string exception = response.Headers[ExceptionKey];
                        if (exception != null) throw new RemoteException(Deserialize<ExceptionData>(exception));

                        method.Result = response.Headers[ResultKey];

                        method.OnResponse?.Invoke(response);
                    }

                    switch (Command(method.Name))
                    {
                        case RemoteCommand.BeginSession:
                            KeepAlive(true);
                            break;
                        case RemoteCommand.EndSession:
                            KeepAlive(false);
                            SessionId = null;
                            break;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e, method?.Name);

                return false;
            }
        }

        // Avvia o ferma le chiamate periodiche di keep-alive della sessione
        private void KeepAlive(bool start)
        {
            m_keepAlive.DisposeIfValid();
            m_keepAlive = null;
            if (start)
                m_keepAlive = new Timer(_state =>
                {
                    using (Fault.ActionNone(FaultSeverity.Information))
                        if (IsActive) CreateCommand(RemoteCommand.KeepAlive)?.Invoke();
                }, null, KeepAliveInterval, KeepAliveInterval);
        }

        /// <summary>
        /// Percorsi autorizzati della sessione remota.
        /// </summary>
        public PathItem[] AuthorizedPaths()
        {
            var method = CreateCommand(RemoteCommand.AuthorizedPaths);
            if (method == null) return null;
            PathItem[] paths = null;
            method.OnResponse = _response => method.ReadResponseStream(_response, ref paths);
            return method.Invoke() ? paths : null;
        }

        public bool EndSession()
        {
            var method = CreateCommand(RemoteCommand.EndSession);
            return method != null && method.Invoke();
        }

        /// <summary>
        /// Chiude la sessione remota specificata.
        /// </summary>
        public static bool EndSession(string url, Any id)
        {
            if (url.IsNullOrEmpty() || id.IsNull) return false;
            using (var client = new RemoteClient(url))
            {
                client.SessionId = (string)id;
                return client.EndSession();
            }
        }

        public void Dispose()
        {
            KeepAlive(false);
            if (IsActive) EndSession();
            if (ReferenceEquals(DefaultClient, this)) DefaultClient = null;
        }
    }
}
