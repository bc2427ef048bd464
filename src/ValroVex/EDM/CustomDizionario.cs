/*
 * Dictionary over a table named by the caller, keyed by IDDiz with DESCRIZIONE as description
 * column; when opened filtered, it uses VALORE and DESCRIZIONE as its column list.
 */
namespace ValroVex.EDM
{
  /// <remarks/>
  internal sealed class CustomDizionario : Dizionario<CustomDizionario, CustomDizionarioRecord>
  {
    /// <inheritdoc cref="CustomDizionario"/>
    /// <param name="dizionario"/>
    /// <param name="config"/>
    public CustomDizionario(string dizionario, EDMConfig config = null) : base(dizionario, config)
    {
      IdColumn = "IDDiz";
      DescColumn = "DESCRIZIONE";
      _FilteredColumns = new string[]
      {
        "VALORE",
        "DESCRIZIONE",
      };
    }
  }
}
