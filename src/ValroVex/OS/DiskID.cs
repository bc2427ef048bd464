namespace ValroVex.OS
{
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
  }
}
