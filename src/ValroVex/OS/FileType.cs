using System;

namespace ValroVex.OS
{
  /// <summary>Tipo di file: descrizione, estensioni (separate da virgola), categorie e tipo MIME.</summary>
  internal sealed class FileType : IComparable<FileType>
  {
    public static readonly FileType Empty = new FileType(null, null, FileTypeKinds.Other, null);

    public FileType(string name, string extensions, FileTypeKinds kinds, string mimeType)
    {
      Extensions = (extensions ?? "").ToLower().Replace(" ", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      Name = name.ValidTrimmedString(Extensions.Length > 0 ? Extensions[0].ToUpper() : "");
      Kinds = kinds;
      MimeType = mimeType.ValidTrimmedString("application/octet-stream");
    }

    public string Name { get; private set; }
    public string[] Extensions { get; private set; }
    public FileTypeKinds Kinds { get; private set; }
    public string MimeType { get; private set; }
    public bool IsEmpty => Extensions.Length == 0;

    /// <summary>Vero se l'estensione (con o senza punto) è fra quelle del tipo ("*" le accetta tutte).</summary>
    public bool CheckExtension(string extension)
    {
      extension = (extension ?? "").Trim().TrimStart('.');
      return Array.Exists(Extensions, _e => _e == "*" || _e.EqualsNoCase(extension));
    }

    /// <summary>Filtro per le finestre di scelta file: "Nome (*.a;*.b)|*.a;*.b|".</summary>
    public string GetBoxFilter()
    {
      string patterns = string.Join(";", Array.ConvertAll(Extensions, _e => "*." + _e).Length > 0 && Extensions[0] == "*" ? new[] { "*.*" } : Array.ConvertAll(Extensions, _e => "*." + _e));
      return string.Format("{0} ({1})|{1}|", Name, patterns);
    }

    public int CompareTo(FileType other) => string.Compare(Name, other?.Name, StringComparison.CurrentCultureIgnoreCase);

    public override string ToString() => Name;
  }

  /// <summary>Identificativo di un disco: file marcatore con nome e codice del volume.</summary>
  internal sealed class DiskID
  {
    public string Nome { get; set; }
    public string Id { get; set; }

    /// <summary>Vero se il file marcatore esiste e riporta lo stesso nome e codice (righe "Nome=..." e "Id=...").</summary>
    public bool CheckFile(PathItem file)
    {
      if (!file.FileExists()) return false;
      string nome = null, id = null;
      foreach (string line in System.IO.File.ReadAllLines(file))
      {
        int i = line.IndexOf('=');
        if (i < 0) continue;
        string key = line.Substring(0, i).Trim(), value = line.Substring(i + 1).Trim();
        if (key.EqualsNoCase("Nome")) nome = value;
        else if (key.EqualsNoCase("Id")) id = value;
      }
      return nome.EqualsNoCase(Nome) && id.EqualsNoCase(Id);
    }

    public bool WriteFile(PathItem file)
    {
      return PathHelper.Do(() => System.IO.File.WriteAllLines(file, new[] { "Nome=" + Nome, "Id=" + Id }), file);
    }
  }
}
