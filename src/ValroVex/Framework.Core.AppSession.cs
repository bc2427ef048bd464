using ValroVex.OS;

namespace ValroVex
{
    /// <summary>
    /// Base [static] per la gestione persistente dei dati dell'utente (sessione)
    /// </summary>
    static class AppSession
    {
        private static readonly DataStore s_dummy;
        private static ISessionState s_state;

        static AppSession()
        {
            s_dummy = new DataStore();
            s_state = null;
        }

        /// <summary>
        /// Imposta oggetto per lo stato di sessione
        /// </summary>
        /// <param name="state">Stato di sessione</param>
        public static void SetState(ISessionState state)
        {
            if (ReferenceEquals(state, s_state))
                return;
            s_state = state;
            AppCore.UpdateThreadCultures();
        }

        /// <summary>
        /// Determina la validità di una sessione di lavoro
        /// </summary>
        public static bool Inside
        {
            get => (s_state != null) ? s_state.Inside : false;
        }

        /// <summary>
        /// Identificatore sessione
        /// </summary>
        public static Any Id
        {
            get => (s_state != null) ? s_state.Id : Any.Null;
        }

        /// <summary>
        /// Archivio di sessione
        /// </summary>
        public static IDataStore Data
        {
            get => ((s_state != null) ? s_state.Data : null) ?? s_dummy;
        }
    }
}
