using System;

namespace ValroVex.Threading
{
    /// <summary>
    /// Controllo di un'operazione: avanzamento, stato, esito e annullamento. I controlli si annidano nel
    /// thread corrente; un controllo è annullato se lo è lui, un controllo che lo contiene o il Job del thread.
    /// </summary>
    public sealed class TaskControl : IDisposable
    {
        [ThreadStatic]
        private static TaskControl s_current;

        private readonly TaskControl m_parent;
        private bool m_success = true;
        private bool m_canceled;
        private bool m_disposed;

        public TaskControl(string status = null)
        {
            Status = status;
            m_parent = s_current;
            s_current = this;
        }

        /// <summary>
        /// Controllo più interno attivo nel thread corrente.
        /// </summary>
        public static TaskControl Current => s_current;

        public string Status { get; private set; }
        public ValueUnits ValueUnits { get; private set; }
        public long Last { get; private set; }
        public long Value { get; private set; }

        public bool Canceled => m_canceled || (m_parent != null && m_parent.Canceled) || (Job.Current != null && Job.Current.Canceled);

        /// <summary>
        /// Esito dell'operazione: falso se impostato falso o se l'operazione è stata annullata.
        /// </summary>
        public bool Success
        {
            get { return m_success && !Canceled; }
            set { m_success = value; }
        }

        public void Cancel() => m_canceled = true;

        public void Begin(long last = -1, ValueUnits units = ValueUnits.Generic)
        {
            Last = last;
            ValueUnits = units;
            Value = 0;
        }

        public void Begin(string status)
        {
            Begin();
            Status = status;
        }

        /// <summary>
        /// Aggiorna l'avanzamento; restituisce falso se l'operazione è stata annullata.
        /// </summary>
        public bool Update(long value, string status = null)
        {
            Value = value;
            if (status != null) Status = status;
            return !Canceled;
        }

        public bool Update(string status)
        {
            Status = status;
            return !Canceled;
        }

        public void Complete()
        {
            if (Last >= 0) Value = Last;
        }

        public void Dispose()
        {
            if (m_disposed) return;
            m_disposed = true;
            if (s_current == this) s_current = m_parent;
        }
    }
}
