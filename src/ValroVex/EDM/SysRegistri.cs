
/*
 * Dictionary over SYS_REGISTRI keyed by COD_REG; when opened filtered with no source parameters,
 * it uses COD_REG and DESCRIZIONE as its column list.
 */
namespace ValroVex.EDM
{
  /// <remarks/>
  internal sealed class SysRegistri : Dizionario<SysRegistri, SysRegistriRecord>
  {
    /// <remarks/>
    public const string _TABLE_ = "SYS_REGISTRI";

    /// <inheritdoc cref="SysRegistri"/>
    /// <param name="config"/>
    public SysRegistri(EDMConfig config) : base("SYS_REGISTRI", config)
    {
      IdColumn = "COD_REG";
      _FilteredColumns = new string[]
      {
         "COD_REG",
         "DESCRIZIONE",
      };
    }
  }
}
