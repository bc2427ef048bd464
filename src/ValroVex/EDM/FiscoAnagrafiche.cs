/*
 * Defines the dictionary over the FISCO_ANAGRAFICHE table, keyed by ContribuenteCodice. When it
 * opens with filtering on, it narrows the existing filter to rows not marked disabled and, for a
 * logged-in user with intermediaries, to that user's intermediaries, then continues the base open.
 */
using ValroVex.Data;
using ValroVex.Threading;

namespace ValroVex.EDM
{
  /// <remarks/>
  internal sealed class FiscoAnagrafiche : Dizionario<FiscoAnagrafiche, FiscoAnagraficheRecord>
  {
    /// <remarks/>
    public const string _TABLE_ = "FISCO_ANAGRAFICHE";

    /// <inheritdoc cref="FiscoAnagrafiche"/>
    /// <param name="config"/>
    public FiscoAnagrafiche(EDMConfig config) : base("FISCO_ANAGRAFICHE", config)
    {
      IdColumn = "ContribuenteCodice";
      _FilteredColumns = new string[]
       {
         "ContribuenteCodice",
         "ContribuenteCodDitta",
         "ContribuenteDenominazione",
         "ContribuenteParIva",
         "ContribuenteCodFisc",
         "RappresentanteCognome",
         "RappresentanteNome",
         "CodPaghe",
         "CodRedditi",
         "Mat_Inps_Ditta",
       };
    }

    /// <remarks/>
    protected override void OnOpening(TaskControl tc)
    {
      if (Filtered)
      {
        // Considero solo le ditte non disattivate:
        var attive = new QueryExpression();
        // A null flag and any value other than "S" both count as active.
        attive.And(new QueryCondition().SetColumn("AnagraficaDisattivata", QueryOperator.IsNull, default(Any)));
        attive.Or(new QueryCondition().SetColumn("AnagraficaDisattivata", QueryOperator.NotEqual, "S"));
        // The active-rows condition is joined by And to whatever filter was already set.
        m_filter = QueryExpression.Concat(attive, m_filter, QueryJunction.And);
        if (Config.IsLogin)
        {
          var user = Config.Utente;
          if (user.HasIntermediari)
          {
            // Include solo quelle associate agli intermediari dell'utente:
            var intermediari = QuerySelect.Simple(Query.FormatName("ID_ANAG"), Query.FormatName("UTENTE_INTERMEDIARI"), new QueryCondition().SetColumn("ID_UTENTE", QueryOperator.Equal, user.Id));
            // Keeps rows whose intermediary code appears among the ID_ANAG values linked to the
            // user's Id.
            m_filter = QueryExpression.Concat(m_filter, new QueryCondition().SetColumn(FiscoAnagraficheRecord._CodTrasmInt_, QueryOperator.In, intermediari), QueryJunction.And);
          }
        }
      }
      // Called last, once m_filter holds every added condition.
      base.OnOpening(tc);
    }
  }
}
