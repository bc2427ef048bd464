
/*
 * Dictionary over SYS_TIPO_DOC_F keyed by ID_TIPODOC, with DESCRIZIONE as description; config may
 * be omitted, and filtered opens use just those two columns.
 */
namespace ValroVex.EDM
{
  /// <remarks/>
  internal sealed class SysTipoDocF : Dizionario<SysTipoDocF, SysTipoDocFRecord>
  {
    /// <remarks/>
    public const string _TABLE_ = "SYS_TIPO_DOC_F";

    /// <inheritdoc cref="SysTipoDocF"/>
    /// <param name="config"/>
    public SysTipoDocF(EDMConfig config = null) : base("SYS_TIPO_DOC_F", config)
    {
      IdColumn = "ID_TIPODOC";
      DescColumn = "DESCRIZIONE";
      _FilteredColumns = new string[]
       {
         "ID_TIPODOC",
         "DESCRIZIONE",
       };
    }
  }
}
