/*
 * Typed row of SYS_TIPO_DOC_F. Each property reads and writes one column through the inherited
 * GetValue and SetValue, and keeps its column name in a public constant. ID_TIPODOC and
 * DESCRIZIONE are the dictionary's id, description and filtered columns.
 */
using ValroVex.Data;

namespace ValroVex.EDM
{
  /// <summary>
  /// Rappresenta una riga del dizionario <see cref="SysTipoDocF"/>.
  /// </summary>
  internal sealed class SysTipoDocFRecord : EDMRecord<SysTipoDocF, SysTipoDocFRecord>, IDizionarioEntry
  {
    /// <remarks/>
    public SysTipoDocFRecord()
    {
    }

    /// <remarks/>
    public const string _ID_TIPODOC_ = "ID_TIPODOC";
    /// <remarks/>
    public int IdTipodoc { get { return (System.Int32) GetValue(_ID_TIPODOC_); } set { SetValue(_ID_TIPODOC_, value); } }

    /// <remarks/>
    public const string _DESCRIZIONE_ = "DESCRIZIONE";
    /// <remarks/>
    public string Descrizione { get { return (System.String) GetValue(_DESCRIZIONE_); } set { SetValue(_DESCRIZIONE_, value); } }

    /// <remarks/>
    public const string _RAGGRUPPAMENTO_ = "RAGGRUPPAMENTO";
    /// <remarks/>
    public string Raggruppamento { get { return (System.String) GetValue(_RAGGRUPPAMENTO_); } set { SetValue(_RAGGRUPPAMENTO_, value); } }

    /// <remarks/>
    public const string _ID_TDOC_TRIB_ = "ID_TDOC_TRIB";
    /// <remarks/>
    public int IdTdocTrib { get { return (System.Int32) GetValue(_ID_TDOC_TRIB_); } set { SetValue(_ID_TDOC_TRIB_, value); } }

    /// <summary>
    /// Forwards to the inherited GetColumnsNames, so callers holding only IDizionarioEntry get the
    /// same column names.
    /// </summary>
    string[] IDizionarioEntry.GetColumnsNames() { return GetColumnsNames(); }
  }
}
