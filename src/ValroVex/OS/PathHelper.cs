using System;
using System.IO;
using IO = System.IO;

namespace ValroVex.OS
{
  /// <summary>
  /// Aritmetica dei percorsi (nomi, estensioni, cartella padre) e operazioni su file e cartelle, con i separatori
  /// della piattaforma. Le operazioni restituiscono l'esito e passano l'errore a <see cref="Fault.Catch"/>.
  /// </summary>
  internal static class PathHelper
  {
    public const string RemotePrefix = "vrfs:";

    private static readonly char Sep = IO.Path.DirectorySeparatorChar;
    private static readonly bool s_windows = Sep == '\\';

    internal static bool Do(Action action, params object[] context)
    {
      try { action(); return true; }
      catch (Exception exc) { Fault.Catch(exc, context); return false; }
    }

    /// <summary>Percorso con i separatori della piattaforma.</summary>
    public static string Normalize(string path) => s_windows ? path : path?.Replace('\\', '/');

    #region Aritmetica

    public static bool IsRemote(string path) => path != null && path.StartsWith(RemotePrefix, StringComparison.OrdinalIgnoreCase);
    public static string Remote(string path) => IsRemote(path) || string.IsNullOrEmpty(path) ? path : RemotePrefix + path;
    public static string Local(string path) => IsRemote(path) ? path.Substring(RemotePrefix.Length) : path;

    public static string TrimSeparator(string path)
    {
      if (string.IsNullOrEmpty(path)) return path;
      string root = RootOf(path);
      string t = path.TrimEnd(Sep, '/');
      return (t.Length < root.Length) ? root : t;
    }

    public static string WithSeparator(string path) => string.IsNullOrEmpty(path) || path[path.Length - 1] == Sep ? path : path + Sep;

    public static string AppendTo(string path, string element)
    {
      element = Normalize(element)?.TrimStart(Sep);
      if (string.IsNullOrEmpty(element)) return path;
      if (string.IsNullOrEmpty(path)) return element;
      return WithSeparator(path) + element;
    }

    public static string ParentOf(string path)
    {
      path = TrimSeparator(path);
      if (string.IsNullOrEmpty(path)) return "";
      int i = path.LastIndexOf(Sep);
      if (i < 0) return "";
      string parent = path.Substring(0, i);
      return (parent.Length < RootOf(path).Length) ? RootOf(path) : parent;
    }

    /// <summary>Parte del percorso che segue la cartella <paramref name="parent"/> (null se non ne fa parte).</summary>
    public static string ParentSubPathOf(string path, string parent)
    {
      string p = WithSeparator(TrimSeparator(parent));
      if (path == null || p == null || !path.StartsWith(p, s_windows ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return null;
      return path.Substring(p.Length);
    }

    public static string RootOf(string path) => string.IsNullOrEmpty(path) ? "" : (IO.Path.GetPathRoot(path) ?? "");

    public static string NameOf(string path, bool extension = true)
    {
      string name = TrimSeparator(path) ?? "";
      int i = name.LastIndexOf(Sep);
      if (i >= 0) name = name.Substring(i + 1);
      if (!extension)
      {
        int e = name.LastIndexOf('.');
        if (e > 0) name = name.Substring(0, e);
      }
      return name;
    }

    public static string RemoveNameFrom(string path) => ParentOf(path);

    /// <summary>Ultima estensione, senza il punto ("" se manca).</summary>
    public static string ExtensionOf(string path)
    {
      string name = NameOf(path);
      int e = name.LastIndexOf('.');
      return (e > 0) ? name.Substring(e + 1) : "";
    }

    /// <summary>Tutte le estensioni del nome ("tar.gz"), o le ultime <paramref name="count"/>.</summary>
    public static string ExtensionsOf(string path, int count = -1)
    {
      string[] parts = NameOf(path).Split('.');
      int n = parts.Length - 1;
      if (count >= 0 && count < n) n = count;
      return string.Join(".", parts, parts.Length - n, n);
    }

    public static string RemoveExtensionFrom(string path)
    {
      string ext = ExtensionOf(path);
      return (ext.Length > 0) ? path.Substring(0, path.Length - ext.Length - 1) : path;
    }

    /// <summary>Sostituisce l'ultima estensione (o con <paramref name="append"/> la aggiunge).</summary>
    public static string NewExtensionFor(string path, string extension, bool append = false)
    {
      string p = append ? path : RemoveExtensionFrom(path);
      extension = (extension ?? "").TrimStart('.');
      return (extension.Length > 0) ? p + "." + extension : p;
    }

    public static string AppendExtensionTo(string path, string extension) => NewExtensionFor(path, extension, true);

    public static int Compare(string path, string other) =>
      string.Compare(TrimSeparator(path), TrimSeparator(other), s_windows ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);

    #endregion

    #region Cartelle

    public static bool DirectoryExists(string path) => !string.IsNullOrEmpty(path) && Directory.Exists(path);

    public static bool HasSub(string path, PathKinds kinds = PathKinds.Both)
    {
      bool has = false;
      Do(() =>
      {
        if (kinds.HasFlag(PathKinds.Files)) has = Directory.EnumerateFiles(path).GetEnumerator().MoveNext();
        if (!has && kinds.HasFlag(PathKinds.Directories)) has = Directory.EnumerateDirectories(path).GetEnumerator().MoveNext();
      }, path);
      return has;
    }

    public static bool CreateDirectory(string path) => Do(() => Directory.CreateDirectory(path), path);

    public static bool CreateParentDirectoryOf(string path) => Do(() => Directory.CreateDirectory(ParentOf(path)), path);

    public static bool MoveDirectory(string source, string destination) => Do(() => Directory.Move(source, destination), source, destination);

    public static bool DeleteDirectory(string path, bool forced = false) => Do(() =>
    {
      if (!Directory.Exists(path)) return;
      if (forced) File.SetAttributes(path, FileAttributes.Directory);
      Directory.Delete(path, false);
    }, path);

    /// <summary>Elimina la cartella con tutto il contenuto (con <paramref name="forced"/> anche i file di sola lettura).</summary>
    public static bool DeleteTree(string path, bool forced = false) => Do(() =>
    {
      if (!Directory.Exists(path)) return;
      if (forced)
        foreach (string f in Directory.GetFiles(path, "*", SearchOption.AllDirectories)) File.SetAttributes(f, FileAttributes.Normal);
      Directory.Delete(path, true);
    }, path);

    #endregion

    #region File

    public static bool FileExists(string path) => !string.IsNullOrEmpty(path) && File.Exists(path);

    public static FileAttributes GetFileAttributesOf(string path)
    {
      FileAttributes attributes = 0;
      Do(() => attributes = File.GetAttributes(path), path);
      return attributes;
    }

    public static bool SetFileAttributesOf(string path, FileAttributes attributes) => Do(() => File.SetAttributes(path, attributes), path);

    public static bool SetFileTimeOf(string path, DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false) => Do(() =>
    {
      if (!utc) time = time.ToUniversalTime();
      switch (type)
      {
        case PathTimeType.Creation: File.SetCreationTimeUtc(path, time); break;
        case PathTimeType.LastAccess: File.SetLastAccessTimeUtc(path, time); break;
        default: File.SetLastWriteTimeUtc(path, time); break;
      }
    }, path);

    /// <summary>Dimensione del file (-1 se non accessibile).</summary>
    public static long GetFileSizeOf(string path)
    {
      long size = -1;
      Do(() => size = new FileInfo(path).Length, path);
      return size;
    }

    public static BinaryData GetFileHashOf(string path, HashAlgorithmType type)
    {
      BinaryData hash = null;
      Do(() =>
      {
        using (var ha = Any.NewHashAlgorithm(type))
        using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
          hash = ha.ComputeHash(fs);
      }, path);
      return hash;
    }

    /// <summary>Vero se il file esiste ma non si può aprire in modo esclusivo.</summary>
    public static bool IsFileInUse(string path)
    {
      if (!FileExists(path)) return false;
      try { using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) return false; }
      catch (IOException) { return true; }
      catch (UnauthorizedAccessException) { return true; }
    }

    /// <summary>Prepara la destinazione: con sovrascrittura elimina il file esistente (forzata: anche in sola lettura), altrimenti lo rifiuta.</summary>
    public static void InitDestination(string destination, PathOverwrite overwrite)
    {
      if (!File.Exists(destination)) return;
      if (overwrite == PathOverwrite.None) throw new IOException(string.Format("Il file '{0}' esiste già", destination));
      if (overwrite == PathOverwrite.Forced) File.SetAttributes(destination, FileAttributes.Normal);
      File.Delete(destination);
    }

    public static bool CopyFile(string source, string destination, PathOverwrite overwrite = PathOverwrite.None, bool move = false) => Do(() =>
    {
      if (!File.Exists(source)) throw new FileNotFoundException("File non trovato", source);
      if (PathHelper.Compare(source, destination) == 0) return;
      InitDestination(destination, overwrite);
      if (move) File.Move(source, destination); else File.Copy(source, destination);
    }, source, destination);

    public static bool MoveFile(string source, string destination, PathOverwrite overwrite = PathOverwrite.None) => CopyFile(source, destination, overwrite, true);

    /// <summary>Elimina il file (con <paramref name="forced"/> anche se di sola lettura); un file assente non è un errore.</summary>
    public static bool DeleteFile(string path, bool forced = false) => Do(() =>
    {
      if (!File.Exists(path)) return;
      if (forced) File.SetAttributes(path, FileAttributes.Normal);
      File.Delete(path);
    }, path);

    #endregion

    /// <summary>Elementi della cartella che corrispondono al modello (es. "*.pdf").</summary>
    public static string[] SearchInWith(string path, string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false)
    {
      var result = new System.Collections.Generic.List<string>();
      Do(() =>
      {
        var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
        foreach (string pattern in (patterns.ValidTrimmedString("*")).Split(';'))
        {
          if (kinds.HasFlag(PathKinds.Directories)) result.AddRange(Directory.GetDirectories(path, pattern.Trim(), option));
          if (kinds.HasFlag(PathKinds.Files)) result.AddRange(Directory.GetFiles(path, pattern.Trim(), option));
        }
      }, path, patterns);
      return result.ToArray();
    }

    public static PathItemInfo GetInfoOf(string path, bool utc = false)
    {
      var info = new PathItemInfo { Path = path, Kind = PathItemKind.Unknown, FileSize = -1 };
      FileSystemInfo fi = File.Exists(path) ? new FileInfo(path) : (Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : null);
      if (fi != null)
      {
        info.Kind = (fi is FileInfo) ? PathItemKind.File : PathItemKind.Directory;
        info.FileSize = (fi is FileInfo) ? ((FileInfo)fi).Length : 0;
        info.Creation = utc ? fi.CreationTimeUtc : fi.CreationTime;
        info.LastAccess = utc ? fi.LastAccessTimeUtc : fi.LastAccessTime;
        info.LastWrite = utc ? fi.LastWriteTimeUtc : fi.LastWriteTime;
      }
      return info;
    }
  }
}
