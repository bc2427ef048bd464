using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ValroVex.Security
{
    /// <summary>
    /// File di blocco tenuti aperti dalla sessione corrente (un file per risorsa bloccata): il blocco vale
    /// per gli altri processi (regione bloccata) e per le altre sessioni (condivisione in sola lettura)
    /// e si rilascia con <see cref="Unlock"/> o, a fine sessione, con <see cref="UnlockAll"/>.
    /// </summary>
    public sealed class LockFile
    {
        private const string s_locks = "LockFile_Locks";
        private const long s_region = int.MaxValue;
        private static readonly object s_lock = new object();

        // Blocchi della sessione corrente
        private static Dictionary<string, FileStream> Locks
        {
            get
            {
                var locks = AppSession.Data[s_locks] as Dictionary<string, FileStream>;
                if (locks == null) AppSession.Data[s_locks] = locks = new Dictionary<string, FileStream>(StringComparer.OrdinalIgnoreCase);
                return locks;
            }
        }

        private static string Key(string path) => Path.GetFullPath(path);

        public static bool Lock(string path, string content = null)
        {
            lock (s_lock)
            {
                var locks = Locks;
                if (locks.ContainsKey(Key(path))) return true;
                FileStream stream = null;
                try
                {
                    stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                    stream.Lock(s_region, 1);
                    stream.SetLength(0);
                    if (content != null) stream.Write(Encoding.UTF8.GetBytes(content), 0, Encoding.UTF8.GetByteCount(content));
                    stream.Flush();
                    locks[Key(path)] = stream;
                    return true;
                }
                catch (IOException)
                {
                    stream.DisposeIfValid();
                    return false;
                }
            }
        }

        public static bool IsLocked(string path)
        {
            lock (s_lock)
            {
                if (Locks.ContainsKey(Key(path))) return true;
                if (!File.Exists(path)) return false;
                try
                {
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        stream.Lock(s_region, 1);
                        stream.Unlock(s_region, 1);
                    }
                    return false;
                }
                catch (IOException)
                {
                    return true;
                }
            }
        }

        public static void Unlock(string path)
        {
            lock (s_lock)
            {
                var locks = Locks;
                FileStream stream;
                if (!locks.TryGetValue(Key(path), out stream)) return;
                locks.Remove(Key(path));
                Release(stream);
            }
        }

        public static void UnlockAll()
        {
            lock (s_lock)
            {
                var locks = Locks;
                foreach (var stream in locks.Values) Release(stream);
                locks.Clear();
            }
        }

        private static void Release(FileStream stream)
        {
            string path = stream.Name;
            stream.Dispose();
            File.Delete(path);
        }
    }
}
