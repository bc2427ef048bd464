using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ValroVex.OS
{
  /// <summary>
  /// Percorso di file o cartella (valore immutabile, convertibile da e verso stringa).
  /// Le operazioni sono quelle di <see cref="PathHelper"/> sul percorso.
  /// </summary>
  [Serializable]
  public struct PathItem : IComparable<PathItem>, IEquatable<PathItem>, IXmlSerializable
  {
    private string m_path;

    public PathItem(string path)
    {
      m_path = PathHelper.Normalize(path.ValidTrimmedString());
    }

    public static readonly PathItem Empty = default(PathItem);

    public static char DirectorySeparator => Path.DirectorySeparatorChar;

    public static implicit operator PathItem(string path) => new PathItem(path);

    public static implicit operator string(PathItem path) => path.m_path;

    public string String => m_path ?? "";

    public bool IsSet => !string.IsNullOrEmpty(m_path);

    public override string ToString() => String;

    #region Aritmetica

    public string Name(bool extension = true) => PathHelper.NameOf(m_path, extension);
    public string Extension() => PathHelper.ExtensionOf(m_path);
    public string ExtensionOf() => Extension();
    public string Extensions() => PathHelper.ExtensionsOf(m_path);
    public string Extensions(int count) => PathHelper.ExtensionsOf(m_path, count);
    public PathItem Append(string element) => PathHelper.AppendTo(m_path, element);
    public PathItem AppendTo(string element) => Append(element);
    public PathItem AppendExtension(string extension) => PathHelper.AppendExtensionTo(m_path, extension);
    public PathItem NewExtension(string extension, bool append = false) => PathHelper.NewExtensionFor(m_path, extension, append);
    public PathItem NewExtensionFor(string extension, bool append = false) => NewExtension(extension, append);
    public PathItem Parent() => PathHelper.ParentOf(m_path);
    public PathItem RemoveName() => PathHelper.RemoveNameFrom(m_path);
    public PathItem ParentSubPath(PathItem parent) => PathHelper.ParentSubPathOf(m_path, parent.m_path);
    public PathItem WithSeparator() => PathHelper.WithSeparator(m_path);
    public PathItem TrimSeparator() => PathHelper.TrimSeparator(m_path);
    public PathItem ToRemote() => PathHelper.Remote(m_path);
    public PathItem ToLocal() => PathHelper.Local(m_path);
    public bool IsRemote => PathHelper.IsRemote(m_path);

    public int CompareTo(PathItem other) => PathHelper.Compare(m_path, other.m_path);
    public bool Equals(PathItem other) => CompareTo(other) == 0;
    public override bool Equals(object obj) => obj is PathItem && Equals((PathItem)obj);
    public override int GetHashCode() => PathHelper.TrimSeparator(String).ToLowerInvariant().GetHashCode();
    public static bool operator ==(PathItem a, PathItem b) => a.Equals(b);
    public static bool operator !=(PathItem a, PathItem b) => !a.Equals(b);

    #endregion

    #region Cartelle speciali

    private static PathItem SpecialData(Environment.SpecialFolder folder, string envVar, string assembly, string company)
    {
      string root = Environment.GetEnvironmentVariable(envVar).ValidTrimmedString() ?? Environment.GetFolderPath(folder);
      return new PathItem(root)
        .Append(company.ValidTrimmedString(AppCore.MainInfo.Company.ValidTrimmedString("ValroVex")))
        .Append(assembly.ValidTrimmedString(AppCore.MainInfo.Name));
    }

    /// <summary>
    /// Cartella dei dati dell'applicazione condivisi fra gli utenti: [radice]/[società]/[assembly]. La radice è la
    /// variabile d'ambiente VALROVEX_SHARED_DATA se impostata, altrimenti i dati comuni del sistema su Windows
    /// e i dati locali dell'utente (~/.local/share) sugli altri sistemi.
    /// </summary>
    public static PathItem AssemblySharedData(string assembly = null, string company = null) =>
      SpecialData(Path.DirectorySeparatorChar == '\\' ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData,
        "VALROVEX_SHARED_DATA", assembly, company);

    /// <summary>Cartella dei dati dell'applicazione dell'utente: [radice]/[società]/[assembly] (radice: VALROVEX_USER_DATA o i dati applicativi dell'utente).</summary>
    public static PathItem AssemblyUserData(string assembly = null, string company = null) =>
      SpecialData(Environment.SpecialFolder.ApplicationData, "VALROVEX_USER_DATA", assembly, company);

    #endregion

    #region File system

    public bool FileExists() => PathHelper.FileExists(m_path);
    public bool DirectoryExists() => PathHelper.DirectoryExists(m_path);
    public bool HasSub(PathKinds kinds = PathKinds.Both) => PathHelper.HasSub(m_path, kinds);
    public bool CreateDirectory() => PathHelper.CreateDirectory(m_path);
    public bool CreateParentDirectory() => PathHelper.CreateParentDirectoryOf(m_path);
    public bool DeleteDirectory(bool forced = false) => PathHelper.DeleteDirectory(m_path, forced);
    public bool DeleteTree(bool forced = false) => PathHelper.DeleteTree(m_path, forced);
    public bool MoveDirectoryTo(PathItem destination) => PathHelper.MoveDirectory(m_path, destination.m_path);
    public bool DeleteFile(bool forced = false) => PathHelper.DeleteFile(m_path, forced);
    public bool CopyFileTo(PathItem destination, PathOverwrite overwrite = PathOverwrite.None) => PathHelper.CopyFile(m_path, destination.m_path, overwrite);
    public bool MoveFileTo(PathItem destination, PathOverwrite overwrite = PathOverwrite.None) => PathHelper.MoveFile(m_path, destination.m_path, overwrite);
    public FileAttributes GetFileAttributes() => PathHelper.GetFileAttributesOf(m_path);
    public bool SetFileAttributes(FileAttributes attributes) => PathHelper.SetFileAttributesOf(m_path, attributes);
    public bool SetFileTime(DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false) => PathHelper.SetFileTimeOf(m_path, time, type, utc);
    public long GetFileSize() => PathHelper.GetFileSizeOf(m_path);
    public BinaryData GetFileHash(HashAlgorithmType type) => PathHelper.GetFileHashOf(m_path, type);
    public bool IsFileInUse() => PathHelper.IsFileInUse(m_path);
    public PathItemInfo GetInfo(bool utc = false) => PathHelper.GetInfoOf(m_path, utc);

    public PathItemCollection Search(PathKinds kinds = PathKinds.Files, bool recursive = false) => Search(null, kinds, recursive);

    public PathItemCollection Search(string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false)
    {
      var pc = new PathItemCollection();
      foreach (string p in PathHelper.SearchInWith(m_path, patterns, kinds, recursive)) pc.Add(p);
      return pc;
    }

    /// <summary>Prepara il file di destinazione di una scrittura: cartella creata, file esistente eliminato secondo <paramref name="overwrite"/>.</summary>
    public static void InitDestinationFile(PathItem destination, PathOverwrite overwrite)
    {
      destination.CreateParentDirectory();
      PathHelper.InitDestination(destination.m_path, overwrite);
    }

    #endregion

    #region IXmlSerializable

    XmlSchema IXmlSerializable.GetSchema() => null;

    void IXmlSerializable.ReadXml(XmlReader reader) => m_path = PathHelper.Normalize(reader.ReadElementContentAsString().ValidTrimmedString());

    void IXmlSerializable.WriteXml(XmlWriter writer) => writer.WriteString(String);

    #endregion
  }
}
