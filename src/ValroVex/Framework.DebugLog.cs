/*
 * Appends numbered, timestamped lines to one log file. Write holds a lock on a static Hashtable
 * shared by every instance, so lines from all threads and instances are written one at a time. The
 * same table keeps an in-memory line counter per file, keyed by an identifier built from the path.
 * Exceptions go to Fault.Catch instead of reaching the caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;

namespace ValroVex
{
    /// <summary>
    /// Oggetto scrittura messaggi su singolo file
    /// </summary>
    class DebugLog
    {
        /// <summary>
        /// Oggetto di sincronizzazione messaggi
        /// </summary>
        private static readonly Hashtable s_counts = new Hashtable();
        /// <summary>
        /// Costruttore oggetto
        /// </summary>
        /// <param name="path">Path debug file</param>
        public DebugLog(OS.PathItem path)
        {
            FilePath = path;
        }
        /// <summary>
        /// Path debug file
        /// </summary>
        public OS.PathItem FilePath { get; private set; }
        /// <summary>
        /// Scrive un messaggio
        /// </summary>
        public void Write(string text, params object[] args)
        {
            bool locked = false;
            Hashtable counts = s_counts;
            try
            {
                // The ref flag turns true only once the lock is taken, so the finally block
                // releases it only in that case.
                Monitor.Enter(counts, ref locked);
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    OS.PathItem path = FilePath;
                    // The parent directory is created before opening, so a missing folder does not
                    // make the append fail.
                    path.CreateParentDirectory();
                    using (StreamWriter sw = new StreamWriter(path, true, Encoding.Default))
                    {
                        string sign = path.ToString().ToIdentifier();
                        int count = counts[sign].To(0);
                        sw.WriteLine("{0}\t{1}\t{2}", count, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), string.Format(text, args));
                        // The counter is stored only after the line is written, so a failed write
                        // keeps the same number.
                        counts[sign] = ++count;
                    }
                }
            }
            catch (Exception xc)
            {
                Fault.Catch(xc);
            }
            finally
            {
                if (locked)
                    Monitor.Exit(counts);
            }
        }
    }
}
