using System;
using System.Threading;

namespace ValroVex.Threading
{
    /// <summary>
    /// Lavoro eseguito in un thread in background, annullabile: i TaskControl del thread ne vedono l'annullamento.
    /// </summary>
    [Serializable]
    public sealed class Job : IDisposable
    {
        [ThreadStatic]
        private static Job s_current;

        [NonSerialized]
        private Thread m_thread;
        private volatile bool m_canceled;

        public Job(string name = null)
        {
            Name = name;
        }

        /// <summary>
        /// Job in esecuzione nel thread corrente.
        /// </summary>
        public static Job Current => s_current;

        public string Name { get; private set; }

        public bool Canceled => m_canceled;

        public bool IsRunning
        {
            get { var thread = m_thread; return thread != null && thread.IsAlive; }
        }

        [field: NonSerialized]
        public event EventHandler Completed;

        public bool Start(Action action)
        {
            if (action == null || IsRunning) return false;
            m_canceled = false;
            var culture = Thread.CurrentThread.CurrentCulture;
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            m_thread = new Thread(() =>
            {
                s_current = this;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                try
                {
                    action();
                }
                catch (Exception exc)
                {
                    Fault.CatchAndDebug(exc, Name);
                }
                finally
                {
                    s_current = null;
                    Completed?.Invoke(this, EventArgs.Empty);
                }
            }) { IsBackground = true, Name = Name };
            m_thread.Start();
            return true;
        }

        public void Cancel() => m_canceled = true;

        public void WaitFor()
        {
            var thread = m_thread;
            if (thread != null && thread != Thread.CurrentThread) thread.Join();
        }

        public void Dispose()
        {
            Cancel();
            Completed = null;
        }
    }
}
