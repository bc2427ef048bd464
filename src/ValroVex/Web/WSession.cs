/*
 * Static facade over the ASP.NET session that stores per-user client details, cultures, authorized
 * paths and counters under fixed keys. All reads and writes go through the single State instance.
 * Its element overrides forward to the current session: a thread-static override set by
 * UseSession, or otherwise the session of the current HTTP context. Start registers a session in a
 * shared table under s_lock and records client data. End decrements a duplicate counter and
 * unregisters only when the counter reaches zero. A background job polls every registered session
 * and asks RemoteClient to end those whose alive stamp has gone stale.
 */
using System;
using System.Web.SessionState;
using System.Collections;
using System.Web;
using System.Threading;
using System.Collections.Generic;
using System.Globalization;
using ValroVex;
using ValroVex.OS;
using ValroVex.Web;
using ValroVex.Threading;
using ValroVex.Remote;

namespace ValroVex.Web
{
    [KeepPublic(true)]
    public sealed class WSession : CustomDataStore, ISessionState
    {
        #region Internal

        /// <summary>
        /// Keys under which each value is stored in the HttpSessionState; every accessor below
        /// reads and writes through them.
        /// </summary>
        private const string s_number = "MAWSession_Number";
        private const string s_clientIP = "MAWSession_ClientIP";
        private const string s_clientName = "MAWSession_ClientName";
        private const string s_clientCultures = "MAWSession_ClientCultures";
        private const string s_authorizedPaths = "MAWSession_AuthorizedPaths";
        private const string s_duplicates = "MAWSession_Duplicates";
        private const string s_aliveOn = "MAWSession_AliveOn";

        /// <summary>
        /// Being thread-static, the override only redirects the thread that called UseSession;
        /// other request threads keep resolving their own context session.
        /// </summary>
        [ThreadStatic]
        private static HttpSessionState s_tempSession;

        private WSession() { }

        /// <summary>
        /// The returned Disposer sets the override back to null rather than restoring an earlier
        /// value. A null session throws, so callers fall into their own catch blocks.
        /// </summary>
        private static Disposer UseSession(HttpSessionState session)
        {
            if (session == null) throw new InvalidOperationException("Sessione non valida o scaduta");
            s_tempSession = session;
            return new Disposer(() => s_tempSession = null);
        }

        /// <summary>
        /// An unknown id makes the Hashtable return null, and the private overload then throws.
        /// That exception is caught here, so the method returns null, which a using statement
        /// accepts.
        /// </summary>
        public static Disposer UseSession(Any id)
        {
            if (id.IsNull) return null;

            try
            {
                lock (s_lock) return UseSession(s_sessions[SessionKey(id)] as HttpSessionState);
            }
            catch (Exception exc)
            {
                exc.Catch();
                return null;
            }
        }

        public static HttpSessionState Session => s_tempSession ?? HttpContext.Current.GetSession();

        #region ISessionState e IRemoteSession

        public static bool Inside => Session != null;

        public static Any Id => Session?.SessionID;

        #endregion

        #region Stub Session

        /// <summary>
        /// A null id falls back to the current session's Id. With no session at all, the key is the
        /// fixed string "invalid" instead of an exception.
        /// </summary>
        private static string SessionKey(Any id = default(Any))
        {
            if (id.IsNull) id = Id;

            if (id.IsNull) return "invalid";

            return ((string)id).ToIdentifier();
        }

        #endregion

        /// <summary>
        /// True only between Start registering the key and End removing it.
        /// </summary>
        internal static bool CheckActive(Any id = default(Any))
        {
            lock (s_lock) return s_sessions.ContainsKey(SessionKey(id));
        }

        public static bool IsActive => CheckActive();

        public static IDataStore Data => State;

        /// <summary>
        /// A sequence number assigned once in Start from s_count; the setter is private for that
        /// reason.
        /// </summary>
        public static int Number
        {
            get { return (int)Data[s_number].ToAny(); }
            private set { Data[s_number] = value; }
        }

        public static string ClientIP
        {
            get { return Data[s_clientIP].ToAny(); }
            private set { Data[s_clientIP] = value; }
        }

        public static string ClientName
        {
            get { return Data[s_clientName].ToAny(); }
            private set { Data[s_clientName] = value; }
        }

        /// <summary>
        /// Returns the IP alone when no name was stored. Otherwise it returns "name (IP)", or "IP
        /// (name)" when ipFirst swaps the two.
        /// </summary>
        public static string ClientFullName(bool ipFirst = false)
        {
            string clientName = Data[s_clientName].To<string>();
            string clientIP = ClientIP;

            if (clientName == null) return clientIP;
            if (ipFirst) Any.Swap(ref clientName, ref clientIP);
            return $"{clientName} ({clientIP})";
        }

        public static CultureInfo[] ClientCultures
        {
            get { return Data[s_clientCultures].To<CultureInfo[]>(); }
            private set { Data[s_clientCultures] = value; }
        }

        /// <summary>
        /// Lazily stores an empty collection on first read. Without a session the write is dropped,
        /// so each read returns a new empty collection and additions are lost.
        /// </summary>
        public static PathItemCollection AuthorizedPaths
        {
            get
            {
                PathItemCollection paths = Data[s_authorizedPaths].To<PathItemCollection>();

                if (paths == null) Data[s_authorizedPaths] = paths = new PathItemCollection();

                return paths;
            }
        }

        /// <summary>
        /// Returns true as soon as one authorized path contains the path. If none does, it throws
        /// inside the Warning scope, reports the path through Catch and returns false. With an
        /// empty authorized list, every set path is rejected.
        /// </summary>
        public static bool ValidatePath(PathItem path)
        {
            if (!path.IsSet) return false;

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    string str = path;

                    foreach (PathItem authorizedPath in AuthorizedPaths)
                    {
                        if (IsWithin(str, authorizedPath)) return true;
                    }

                    throw new UnauthorizedAccessException("Accesso al percorso non consentito");
                }
            }
            catch (Exception exc)
            {
                exc.Catch(path);
                return false;
            }
        }

        /// <summary>
        /// Both paths are normalized with GetFullPath and stripped of trailing separators. The path
        /// is accepted on an exact match, or when it starts with the root followed by a separator,
        /// ignoring case. So a base of C:\Data admits C:\Data\a.txt but not C:\DataX\a.txt. An
        /// empty base means the current directory.
        /// </summary>
        private static bool IsWithin(string path, string basePath)
        {
            char[] separators = { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
            string full = System.IO.Path.GetFullPath(path).TrimEnd(separators);
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath).TrimEnd(separators);

            if (full.Equals(root, StringComparison.OrdinalIgnoreCase)) return true;

            return full.StartsWith(root + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Abandon also signs out forms authentication, so the authentication cookie and the
        /// session end together; it is a no-op without a session.
        /// </summary>
        public static void Abandon()
        {
            HttpSessionState session = Session;

            if (session == null) return;

            session.Abandon();
            System.Web.Security.FormsAuthentication.SignOut();
        }

        #endregion

        #region Implementation ISessionState

        bool ISessionState.Inside => Session != null;

        Any ISessionState.Id => Session?.SessionID;

        /// <summary>
        /// The instance itself is the store, because its overrides already resolve the current
        /// session on each call.
        /// </summary>
        IDataStore ISessionState.Data => this;

        #endregion

        #region Element

        /// <summary>
        /// Every override looks up Session at call time, so one instance serves all sessions.
        /// Without a session, reads give null and writes, removals and clears are silently dropped.
        /// </summary>
        protected override object OnGetValue(string key)
        {
            HttpSessionState session = Session;

            if (session == null) return null; // Sessione non valida o scaduta

            return session[key];
        }

        protected override void OnSetValue(string key, object value)
        {
            HttpSessionState session = Session;

            if (session != null) session[key] = value;
        }

        protected override void OnRemoveValue(string key)
        {
            HttpSessionState session = Session;

            if (session != null) session.Remove(key);
        }

        protected override string[] OnGetKeys()
        {
            List<string> keys = new List<string>();

            HttpSessionState session = Session;

            if (session != null)
            {
                foreach (string key in session.Keys) keys.Add(key);
            }

            return keys.ToArray();
        }

        protected override void OnClear()
        {
            HttpSessionState session = Session;

            if (session != null) session.RemoveAll();
        }

        #endregion

        #region Debug

        /// <summary>
        /// Builds parameters only while debugging: the request number, client name, client cultures
        /// joined by ", " in brackets, UI culture and theme.
        /// </summary>
        private static Any[] DebugParams()
        {
            if (!Fault.Debugging) return new Any[] { };

            List<Any> paramList = new List<Any>();

            paramList.Add($"Request[{WRequest.Number}]");
            paramList.Add(ClientFullName());

            var clientCultures = ClientCultures;
            ParamCollection cultures = new ParamCollection(", ");

            foreach (var clientCulture in clientCultures)
            {
                cultures.Add(clientCulture.Name);
            }

            paramList.Add(cultures.ToString().AddSquareBrackets());
            paramList.Add(AppCore.UICulture.Name);
            paramList.Add(ThemeManager.Theme.FullName);

            return paramList.ToArray();
        }

        #endregion

        #region Start-End

        /// <summary>
        /// s_lock guards both s_sessions (session key to HttpSessionState) and s_count.
        /// </summary>
        private static readonly object s_lock = new object();
        private static int s_count = 0;
        private static readonly Hashtable s_sessions = new Hashtable();

        /// <summary>
        /// Counts Start calls minus End calls for the same session, so only the last End tears the
        /// session down.
        /// </summary>
        private static int Duplicates
        {
            get { return (int)Data[s_duplicates].ToAny(); }
            set { Data[s_duplicates] = value; }
        }

        #region IsAlive

        /// <summary>
        /// s_aliveLock both paces the poll through Monitor.Wait and lets StopAliveCheck wake the
        /// job early with a pulse.
        /// </summary>
        private static readonly Job s_aliveCheck = new Job("MAWSession.CheckAlive");
        private static readonly object s_aliveLock = new object();
        private static readonly TimeSpan s_interval = TimeSpan.FromSeconds(5);
        internal static readonly TimeSpan AgeTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Only registered sessions get a stamp, so unregistered ones are never timestamped.
        /// </summary>
        internal static void KeepAlive()
        {
            if (IsActive) Data[s_aliveOn] = DateTime.UtcNow;
        }

        /// <summary>
        /// The job holds s_aliveLock throughout; Monitor.Wait releases it for up to five seconds or
        /// until pulsed. The session list is copied under s_lock so remote calls run without
        /// blocking Start and End. If WPage.CheckAlive() reports the page alive, or no stamp
        /// exists, the stamp is refreshed. Otherwise a stamp older than AgeTimeout ends the
        /// session; for example, one stamped 35 seconds earlier exceeds 30 seconds.
        /// </summary>
        private static void AliveCheck()
        {
            lock (s_aliveLock)
            {
                using (var control = new TaskControl(null))
                    while (!control.Canceled)
                    {
                        Monitor.Wait(s_aliveLock, s_interval);

                        if (control.Canceled) return;

                        HttpSessionState[] sessions;

                        lock (s_lock)
                        {
                            sessions = new HttpSessionState[s_sessions.Count];
                            s_sessions.Values.CopyTo(sessions, 0);
                        }

                        foreach (HttpSessionState session in sessions)
                        {
                            using (UseSession(session))
                            {
                                try
                                {
                                    if (!IsActive) continue;

                                    var aliveOn = Data[s_aliveOn];

                                    if (WPage.CheckAlive() || aliveOn == null)
                                        Data[s_aliveOn] = DateTime.UtcNow;
                                    else if ((DateTime.UtcNow - aliveOn.To<DateTime>()) > AgeTimeout)
                                        RemoteClient.EndSession(WGlobal.ApplicationUrl, Id);
                                }
                                catch (Exception exc)
                                {
                                    exc.CatchAndDebug();
                                }
                            }
                        }
                    }
            }
        }

        internal static void StartAliveCheck()
        {
            if (!s_aliveCheck.IsRunning) s_aliveCheck.Start(AliveCheck);
        }

        /// <summary>
        /// Cancel and Pulse run under s_aliveLock, and the job releases that lock only inside Wait,
        /// so the pulse cannot be missed. WaitFor must come after the lock is released, because the
        /// job has to reacquire it to return from Wait and exit.
        /// </summary>
        internal static void StopAliveCheck()
        {
            if (!s_aliveCheck.IsRunning) return;
            lock (s_aliveLock)
            {
                s_aliveCheck.Cancel();
                Monitor.Pulse(s_aliveLock);
            }
            s_aliveCheck.WaitFor();
        }

        #endregion

        #region Start

        internal static readonly WSession State = new WSession();

        /// <summary>
        /// Everything runs under s_lock. Duplicates is raised before the active check, so a
        /// repeated Start is logged and returns with the count raised, to be matched by End. A new
        /// session gets Number from s_count, starting at 0. Its cultures are reset, with
        /// DefaultUICulture taken from the first client culture, or null when the client sends
        /// none.
        /// </summary>
        internal static void Start(HttpSessionState session, Action onStart = null)
        {
            try
            {
                lock (s_lock)
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        using (UseSession(session))
                        {
                            Duplicates++;

                            if (IsActive)
                            {
                                Fault.CatchAndEventLog(FaultSeverity.Information, new InvalidOperationException("Sessione esistente"));
                                return;
                            }

                            s_sessions.Add(SessionKey(), session);

                            Number = s_count++;

                            Fault.DebugInit(Number);

                            string clientIP = ClientIP = WRequest.ClientIP;

                            ClientName = WRequest.ClientName(clientIP);

                            var clientCultures = ClientCultures = WRequest.ClientCultures;

                            AppCore.DefaultCulture = null;
                            AppCore.Culture = null;
                            AppCore.DefaultUICulture = clientCultures.Length > 0 ? clientCultures[0] : null;
                            AppCore.UICulture = null;

                            onStart?.Invoke();

                            Fault.DebugMethod(DebugParams());
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Catch();
            }
        }

        /// <summary>
        /// Lock files are released on every End, even when other starts remain. For example, after
        /// two Starts Duplicates is 2: the first End leaves 1 and returns, and the second reaches
        /// 0, runs onEnd, unregisters the key and clears State.
        /// </summary>
        internal static void End(HttpSessionState session, Action onEnd = null)
        {
            try
            {
                lock (s_lock)
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        using (UseSession(session))
                        {
                            AppCore.UpdateThreadCultures();

                            Security.LockFile.UnlockAll();

                            Duplicates--;

                            if (Duplicates > 0) return;

                            Fault.DebugInit(Number);

                            onEnd?.Invoke();

                            Fault.DebugMethod();

                            s_sessions.Remove(SessionKey());

                            State.Clear(true);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Catch();
            }
        }

        #endregion

        #endregion
    }
}
