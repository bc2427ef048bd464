using System.Globalization;
using System.Threading;

namespace ValroVex
{
    /// <summary>
    /// Base [static] per la gestione delle proprietà di thread, sostituto per la classe <c>System.Threading.Thread</c>
    /// </summary>
    static class AppThread
    {
        [System.ThreadStatic]
        private static bool? s_ui;

        /// <summary>
        /// Determina se il thread corrente è un thread UI
        /// </summary>
        public static bool IsUI
        {
            get => (s_ui ?? (s_ui = System.Windows.Forms.Application.MessageLoop)).Value;
        }

        /// <summary>
        /// Effettua lo sleep di questo thread per il tempo specificato
        /// </summary>
        /// <param name="timeout">Tempo di sleep</param>
        public static void Sleep(System.TimeSpan timeout)
        {
            Thread.Sleep(timeout);
        }

        /// <summary>
        /// Effettua lo sleep di questo thread per il tempo specificato
        /// </summary>
        /// <param name="timeout">Tempo di sleep</param>
        public static void Sleep(int timeout)
        {
            Thread.Sleep(timeout);
        }

        /// <summary>
        /// Proprietà relativa alla cultura del thread
        /// </summary>
        public static CultureInfo Culture
        {
            get => Thread.CurrentThread.CurrentCulture;
            set => Thread.CurrentThread.CurrentCulture = AppCore.GetSpecificCulture(value);
        }

        /// <summary>
        /// Proprietà relativa alla cultura dell'interfaccia utente del thread
        /// </summary>
        public static CultureInfo UICulture
        {
            get => Thread.CurrentThread.CurrentUICulture;
            set => Thread.CurrentThread.CurrentUICulture = value;
        }
    }
}
