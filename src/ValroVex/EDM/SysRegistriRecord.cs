using ValroVex.Data;

namespace ValroVex.EDM
{
  /// <summary>
  /// Rappresenta una riga del dizionario <see cref="SysRegistri"/>.
  /// </summary>
  internal sealed class SysRegistriRecord : EDMRecord<SysRegistri, SysRegistriRecord>, IDizionarioEntry
  {
    /// <inheritdoc cref="SysRegistriRecord"/>
    /// <remarks/>
    public SysRegistriRecord()
    {
    }

    /// <remarks/>
    public const string _COD_REG_ = "COD_REG";
    /// <remarks/>
    public int CodReg { get { return (System.Int32) GetValue(_COD_REG_); } set { SetValue(_COD_REG_, value); } }

    /// <remarks/>
    public const string _DESCRIZIONE_ = "DESCRIZIONE";
    /// <remarks/>
    public string Descrizione { get { return (System.String) GetValue(_DESCRIZIONE_); } set { SetValue(_DESCRIZIONE_, value); } }

    string[] IDizionarioEntry.GetColumnsNames() { return GetColumnsNames(); }
  }
}
