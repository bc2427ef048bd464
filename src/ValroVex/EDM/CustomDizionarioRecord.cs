/*
 * Exposes one row of CustomDizionario as typed properties over the VALORE, DESCRIZIONE and IDDiz
 * columns, reading and writing through the base record's GetValue and SetValue. Id is read-only
 * and passes -1 as the fallback for the IDDiz read.
 */
namespace ValroVex.EDM
{
  /// <summary>
  /// Rappresenta una riga del dizionario <see cref="CustomDizionario"/>.
  /// </summary>
  internal sealed class CustomDizionarioRecord : EDMRecord<CustomDizionario, CustomDizionarioRecord>, IDizionarioEntry
  {
    /// <inheritdoc cref="CustomDizionarioRecord"/>
    /// <remarks/>
    public CustomDizionarioRecord()
    {
    }

    /// <remarks/>
    public const string _VALORE_ = "VALORE";
    /// <remarks/>
    public string Valore { get { return (string) GetValue(_VALORE_); } set { SetValue(_VALORE_, value); } }

    /// <remarks/>
    public const string _DESCRIZIONE_ = "DESCRIZIONE";
    /// <remarks/>
    public string Descrizione { get { return (string) GetValue(_DESCRIZIONE_); } set { SetValue(_DESCRIZIONE_, value); } }

    /// <remarks/>
    public const string _IDDiz_ = "IDDiz";
    /// <remarks/>
    public int Id { get { return GetValue<int>(_IDDiz_, -1); } }

    /// <summary>
    /// The interface member forwards to the inherited GetColumnsNames, so an IDizionarioEntry
    /// reference reports this record's columns.
    /// </summary>
    string[] IDizionarioEntry.GetColumnsNames() { return GetColumnsNames(); }
  }
}
