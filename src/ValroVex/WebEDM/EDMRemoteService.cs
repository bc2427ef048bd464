/*
 * Remote-service endpoint for EDM logins. The constructor registers a recents listing and the
 * VRFSPath handler. OnBeginSession decrypts the login args with RSA, checks the database chosen by
 * serial, logs in and keeps args and config in fields. OnSessionInit relies on those fields: it
 * moves them into the web session and authorizes the shared path and every archive's document path
 * for WSession.ValidatePath. OnEndSession disposes the config.
 */
using System;
using ValroVex;
using ValroVex.OS;
using ValroVex.EDM.Remote;
using ValroVex.Security;
using ValroVex.EDM;
using ValroVex.Remote;
using ValroVex.Web;

namespace ValroVex.WebEDM
{
    internal class EDMRemoteService : ValroVex.Web.RemoteService
    {
        private const string s_args = "LoginArgsKey";

        /// <summary>
        /// Shared by all instances and created by the first constructor only; keys passed to later
        /// constructors are ignored.
        /// </summary>
        private static RSAEncryptor s_rsa;

        public EDMRemoteService(PathItem privateKey, PathItem publicKey, Passcode passcode = default(Passcode)) : base(new RijndaelEncryptor(passcode))
        {
            if (s_rsa == null) s_rsa = new RSAEncryptor(privateKey, publicKey);
            RegisterMethod(OnRecents, false, "EDMRecents");
            RegisterMethod(VRFSPath.Handler, true);
        }

        private void OnRecents(IRemoteServiceMethod method)
        {
            // The single string argument must equal EDMRecents, ignoring case; anything else
            // raises ArgumentException.
            if (!method.DeserializeArgs<string>().EqualsNoCase("EDMRecents")) throw new ArgumentException("Parametri errati");

            using (var settings = EDMCore.Settings)
            {
                EDMRecent[] recents = settings.General.GetRecents(true);

                // Shared paths are converted with ToRemote before the list is written to the
                // response.
                foreach (EDMRecent recent in recents) recent.SharedPath = recent.SharedPath.ToRemote();

                method.WriteResponseStream(recents);
            }
        }

        #region Validate-Get

        private EDMLoginArgs m_args;
        private EDMConfig m_config;

        public static EDMLoginArgs LoginArgs
        {
            get { return WSession.Data[s_args].To<EDMLoginArgs>(); }
            private set { WSession.Data[s_args] = value; }
        }

        protected override void OnBeginSession(RemoteServiceMethod rsm)
        {
            try
            {
                m_args = rsm.DeserializeArgs<EDMLoginArgs>(s_rsa);

                if (m_args == null) throw new ArgumentException("Parametri di login non specificati");

                EDMRecent recent = EDMCore.FindRecent(m_args.DbSeriale);

                if (recent == null) throw new InvalidOperationException("Database non trovato");

                if (!recent.IsActivated) throw new InvalidOperationException("Percorso non attivato");

                m_config = new EDMConfig();

                m_config.LogHost = WSession.ClientFullName(true);
                m_config.Init(recent.SharedPath);
                m_config.CheckLicense(EDMModule.Default);
                m_config.LockCopy(EDMModule.Default);
                m_config.Login(m_args.Utente, m_args.Password, false);
                m_config.LogEvent(SysLogDescrizione.Login, null, -1, null);

                // Cleared after login so the args kept in m_args, and later in the session, no
                // longer carry the password.
                m_args.Password = null;
            }
            catch
            {
                // Any failure disposes a partly set up config, leaves m_config null and rethrows.
                Any.DisposeAndNull(ref m_config);
                throw;
            }
        }

        protected override void OnSessionInit(RemoteServiceMethod rsm)
        {
            LoginArgs = m_args;
            EDMCore.Config = m_config;

            PathItemCollection paths = WSession.AuthorizedPaths;

            paths.Add(m_config.SharedPath.TrimSeparator());

            using (DbElenco elenco = new DbElenco(m_config, DbElencoType.Archivi))
            {
                elenco.Open(null, false);

                foreach (DbElencoRecord record in elenco)
                {
                    paths.Add(record.SysPathDocs.TrimSeparator());
                }
            }
        }

        protected override void OnEndSession(RemoteServiceMethod method)
        {
            Any.DisposeAndNull(ref m_config);
            m_args = null;
            base.OnEndSession(method);
        }

        #endregion
    }
}
