/*
 * Typed view of one FISCO_ANAGRAFICHE row. FiscoAnagraficheRecord exposes flat properties and
 * public column-name constants for most columns. The Contribuente and Rappresentante fields are
 * grouped into helper objects, with nested Nascita, Residenza, SedeLeg and DomFisc groups. The
 * helpers keep no values of their own: every property calls GetValue or SetValue on the one record
 * they were built with, so a write through any path is seen by all the others. The record builds
 * its helpers in its constructor, and its explicit GetColumnsNames lets it serve as an
 * IDizionarioEntry.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
  /// <remarks/>
  internal sealed class FiscoAnagraficheRecordContribuenteNascita
  {
    /// <summary>
    /// The owning record, whose ContribuenteNascita columns these properties read and write. Data
    /// unboxes with a direct cast, so it succeeds only if GetValue returns a boxed DateTime; any
    /// other object, such as DBNull, throws InvalidCastException. The column names are literals
    /// that must match the _ContribuenteNascita…_ constants on the record.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteNascita(FiscoAnagraficheRecord record)
    {
      // Only stores the reference and reads nothing from the record until a property is used, so
      // it can be built inside the record's own constructor.
      m_record = record;
    }

    /// <remarks/>
    public DateTime Data { get { return (System.DateTime) m_record.GetValue("ContribuenteNascitaData"); } set { m_record.SetValue("ContribuenteNascitaData", value); } }
    /// <remarks/>
    public string Comune { get { return (System.String) m_record.GetValue("ContribuenteNascitaComune"); } set { m_record.SetValue("ContribuenteNascitaComune", value); } }
    /// <remarks/>
    public string Provincia { get { return (System.String) m_record.GetValue("ContribuenteNascitaProvincia"); } set { m_record.SetValue("ContribuenteNascitaProvincia", value); } }
  }

  /// <remarks/>
  internal sealed class FiscoAnagraficheRecordContribuenteResidenza
  {
    /// <summary>
    /// Each property maps to a column named Contribuente + Residenza + field; for example, CAP
    /// reads and writes "ContribuenteResidenzaCAP". SedeLeg and DomFisc repeat these six fields
    /// with their own infix.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteResidenza(FiscoAnagraficheRecord record)
    {
      // The field is readonly, so this wrapper stays bound to the same record for its whole
      // lifetime.
      m_record = record;
    }

    /// <remarks/>
    public string Indirizzo { get { return (System.String) m_record.GetValue("ContribuenteResidenzaIndirizzo"); } set { m_record.SetValue("ContribuenteResidenzaIndirizzo", value); } }
    /// <remarks/>
    public string NumCivico { get { return (System.String) m_record.GetValue("ContribuenteResidenzaNumCivico"); } set { m_record.SetValue("ContribuenteResidenzaNumCivico", value); } }
    /// <remarks/>
    public string Frazione { get { return (System.String) m_record.GetValue("ContribuenteResidenzaFrazione"); } set { m_record.SetValue("ContribuenteResidenzaFrazione", value); } }
    /// <remarks/>
    public string CAP { get { return (System.String) m_record.GetValue("ContribuenteResidenzaCAP"); } set { m_record.SetValue("ContribuenteResidenzaCAP", value); } }
    /// <remarks/>
    public string Comune { get { return (System.String) m_record.GetValue("ContribuenteResidenzaComune"); } set { m_record.SetValue("ContribuenteResidenzaComune", value); } }
    /// <remarks/>
    public string Provincia { get { return (System.String) m_record.GetValue("ContribuenteResidenzaProvincia"); } set { m_record.SetValue("ContribuenteResidenzaProvincia", value); } }
  }

  /// <remarks/>
  internal sealed class FiscoAnagraficheRecordContribuenteSedeLeg
  {
    /// <summary>
    /// Indirizzo maps to "ContribuenteSedeLegIndirizzo", and so on for the other five fields. These
    /// string literals duplicate the _ContribuenteSedeLeg…_ constants, so renaming a column means
    /// editing both places.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteSedeLeg(FiscoAnagraficheRecord record)
    {
      // Holds the record passed in; SedeLeg has no other state.
      m_record = record;
    }

    /// <remarks/>
    public string Indirizzo { get { return (System.String) m_record.GetValue("ContribuenteSedeLegIndirizzo"); } set { m_record.SetValue("ContribuenteSedeLegIndirizzo", value); } }
    /// <remarks/>
    public string NumCivico { get { return (System.String) m_record.GetValue("ContribuenteSedeLegNumCivico"); } set { m_record.SetValue("ContribuenteSedeLegNumCivico", value); } }
    /// <remarks/>
    public string Frazione { get { return (System.String) m_record.GetValue("ContribuenteSedeLegFrazione"); } set { m_record.SetValue("ContribuenteSedeLegFrazione", value); } }
    /// <remarks/>
    public string CAP { get { return (System.String) m_record.GetValue("ContribuenteSedeLegCAP"); } set { m_record.SetValue("ContribuenteSedeLegCAP", value); } }
    /// <remarks/>
    public string Comune { get { return (System.String) m_record.GetValue("ContribuenteSedeLegComune"); } set { m_record.SetValue("ContribuenteSedeLegComune", value); } }
    /// <remarks/>
    public string Provincia { get { return (System.String) m_record.GetValue("ContribuenteSedeLegProvincia"); } set { m_record.SetValue("ContribuenteSedeLegProvincia", value); } }
  }

  /// <remarks/>
  internal sealed class FiscoAnagraficheRecordContribuenteDomFisc
  {
    /// <summary>
    /// Same six fields as Residenza; for example, DomFisc.Provincia reads
    /// "ContribuenteDomFiscProvincia". All getters cast the raw value to string, so what an absent
    /// value yields depends on what the record's GetValue returns.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteDomFisc(FiscoAnagraficheRecord record)
    {
      // Stored once; the wrapper never switches to another record.
      m_record = record;
    }

    /// <remarks/>
    public string Indirizzo { get { return (System.String) m_record.GetValue("ContribuenteDomFiscIndirizzo"); } set { m_record.SetValue("ContribuenteDomFiscIndirizzo", value); } }
    /// <remarks/>
    public string NumCivico { get { return (System.String) m_record.GetValue("ContribuenteDomFiscNumCivico"); } set { m_record.SetValue("ContribuenteDomFiscNumCivico", value); } }
    /// <remarks/>
    public string Frazione { get { return (System.String) m_record.GetValue("ContribuenteDomFiscFrazione"); } set { m_record.SetValue("ContribuenteDomFiscFrazione", value); } }
    /// <remarks/>
    public string CAP { get { return (System.String) m_record.GetValue("ContribuenteDomFiscCAP"); } set { m_record.SetValue("ContribuenteDomFiscCAP", value); } }
    /// <remarks/>
    public string Comune { get { return (System.String) m_record.GetValue("ContribuenteDomFiscComune"); } set { m_record.SetValue("ContribuenteDomFiscComune", value); } }
    /// <remarks/>
    public string Provincia { get { return (System.String) m_record.GetValue("ContribuenteDomFiscProvincia"); } set { m_record.SetValue("ContribuenteDomFiscProvincia", value); } }
  }

  /// <remarks/>
  internal sealed class FiscoAnagraficheRecordContribuente
  {
    /// <summary>
    /// Scalar fields map to Contribuente-prefixed columns, and the four sub-groups hang off this
    /// object. Codice is the only read-only property here. It reads ContribuenteCodice through the
    /// typed GetValue overload with -1 passed as the default, and it is the same column
    /// FiscoAnagrafiche uses as IdColumn.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    /// <remarks/>
    public FiscoAnagraficheRecordContribuente(FiscoAnagraficheRecord record)
    {
      // The record is kept here for Contribuente's own scalar properties.
      m_record = record;
      // The sub-groups receive this same record, not copies, so Contribuente.Nascita.Data and the
      // record's ContribuenteNascitaData column are one value. They are created once here and
      // their setters are private, so these references never change.
      Nascita = new FiscoAnagraficheRecordContribuenteNascita(record);
      // Each address group is a separate object, but all three point at this one row, and their
      // column sets do not overlap.
      Residenza = new FiscoAnagraficheRecordContribuenteResidenza(record);
      // SedeLeg columns carry the SedeLeg infix, so writing through this group never touches the
      // Residenza columns.
      SedeLeg = new FiscoAnagraficheRecordContribuenteSedeLeg(record);
      // Construction order carries no dependency, because none of these constructors reads a
      // value.
      DomFisc = new FiscoAnagraficheRecordContribuenteDomFisc(record);
    }

    /// <remarks/>
    public int Codice { get { return m_record.GetValue<int>("ContribuenteCodice", -1); } }
    /// <remarks/>
    public string PersonaFisica { get { return (System.String) m_record.GetValue("ContribuentePersonaFisica"); } set { m_record.SetValue("ContribuentePersonaFisica", value); } }
    /// <remarks/>
    public string SocCapitali { get { return (System.String) m_record.GetValue("ContribuenteSocCapitali"); } set { m_record.SetValue("ContribuenteSocCapitali", value); } }
    /// <remarks/>
    public string Denominazione { get { return (System.String) m_record.GetValue("ContribuenteDenominazione"); } set { m_record.SetValue("ContribuenteDenominazione", value); } }
    /// <remarks/>
    public string Cognome { get { return (System.String) m_record.GetValue("ContribuenteCognome"); } set { m_record.SetValue("ContribuenteCognome", value); } }
    /// <remarks/>
    public string Nome { get { return (System.String) m_record.GetValue("ContribuenteNome"); } set { m_record.SetValue("ContribuenteNome", value); } }
    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteNascita Nascita { get; private set; }
    /// <remarks/>
    public string ParIva { get { return (System.String) m_record.GetValue("ContribuenteParIva"); } set { m_record.SetValue("ContribuenteParIva", value); } }
    /// <remarks/>
    public string CodFisc { get { return (System.String) m_record.GetValue("ContribuenteCodFisc"); } set { m_record.SetValue("ContribuenteCodFisc", value); } }
    /// <remarks/>
    public string Sesso { get { return (System.String) m_record.GetValue("ContribuenteSesso"); } set { m_record.SetValue("ContribuenteSesso", value); } }
    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteResidenza Residenza { get; private set; }
    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteSedeLeg SedeLeg { get; private set; }
    /// <remarks/>
    public FiscoAnagraficheRecordContribuenteDomFisc DomFisc { get; private set; }
    /// <remarks/>
    public string CodDitta { get { return (System.String) m_record.GetValue("ContribuenteCodDitta"); } set { m_record.SetValue("ContribuenteCodDitta", value); } }
    /// <remarks/>
    public string EMailPEC { get { return (System.String) m_record.GetValue("ContribuenteEMailPEC"); } set { m_record.SetValue("ContribuenteEMailPEC", value); } }
    /// <remarks/>
    public string EMailSimple { get { return (System.String) m_record.GetValue("ContribuenteEMailSimple"); } set { m_record.SetValue("ContribuenteEMailSimple", value); } }
  }

  /// <remarks/>
  internal sealed class FiscoAnagraficheRecordRappresentanteNascita
  {
    /// <summary>
    /// Same three fields as the Contribuente's Nascita, mapped to Rappresentante-prefixed columns;
    /// for example, Comune reads "RappresentanteNascitaComune". The two Nascita classes are
    /// distinct types, so one cannot be passed where the other is expected. Data unboxes with a
    /// direct cast, just as the Contribuente's does.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    /// <remarks/>
    public FiscoAnagraficheRecordRappresentanteNascita(FiscoAnagraficheRecord record)
    {
      // Stores the record only; each property reads or writes it when called.
      m_record = record;
    }

    /// <remarks/>
    public DateTime Data { get { return (System.DateTime) m_record.GetValue("RappresentanteNascitaData"); } set { m_record.SetValue("RappresentanteNascitaData", value); } }

    /// <remarks/>
    public string Comune { get { return (System.String) m_record.GetValue("RappresentanteNascitaComune"); } set { m_record.SetValue("RappresentanteNascitaComune", value); } }

    /// <remarks/>
    public string Provincia { get { return (System.String) m_record.GetValue("RappresentanteNascitaProvincia"); } set { m_record.SetValue("RappresentanteNascitaProvincia", value); } }
  }

  /// <remarks/>
  internal sealed class FiscoAnagraficheRecordRappresentante
  {
    /// <summary>
    /// Has a single address (Indirizzo, CAP, Comune, Provincia) with no NumCivico or Frazione, plus
    /// CodFisc, Sesso and a nested Nascita. All of its columns start with Rappresentante, and
    /// FiscoAnagrafiche's filtered list includes RappresentanteCognome and RappresentanteNome.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    /// <remarks/>
    public FiscoAnagraficheRecordRappresentante(FiscoAnagraficheRecord record)
    {
      // Kept for this group's own properties; it is the same record the parent holds.
      m_record = record;
      // Nascita is created here, so any FiscoAnagraficheRecord reaches it as
      // Rappresentante.Nascita without a null check.
      Nascita = new FiscoAnagraficheRecordRappresentanteNascita(record);
    }

    /// <remarks/>
    public string Cognome { get { return (System.String) m_record.GetValue("RappresentanteCognome"); } set { m_record.SetValue("RappresentanteCognome", value); } }

    /// <remarks/>
    public string Nome { get { return (System.String) m_record.GetValue("RappresentanteNome"); } set { m_record.SetValue("RappresentanteNome", value); } }

    /// <remarks/>
    public string Indirizzo { get { return (System.String) m_record.GetValue("RappresentanteIndirizzo"); } set { m_record.SetValue("RappresentanteIndirizzo", value); } }

    /// <remarks/>
    public string CAP { get { return (System.String) m_record.GetValue("RappresentanteCAP"); } set { m_record.SetValue("RappresentanteCAP", value); } }

    /// <remarks/>
    public string Comune { get { return (System.String) m_record.GetValue("RappresentanteComune"); } set { m_record.SetValue("RappresentanteComune", value); } }

    /// <remarks/>
    public string Provincia { get { return (System.String) m_record.GetValue("RappresentanteProvincia"); } set { m_record.SetValue("RappresentanteProvincia", value); } }

    /// <remarks/>
    public FiscoAnagraficheRecordRappresentanteNascita Nascita { get; private set; }

    /// <remarks/>
    public string CodFisc { get { return (System.String) m_record.GetValue("RappresentanteCodFisc"); } set { m_record.SetValue("RappresentanteCodFisc", value); } }

    /// <remarks/>
    public string Sesso { get { return (System.String) m_record.GetValue("RappresentanteSesso"); } set { m_record.SetValue("RappresentanteSesso", value); } }
  }

  /// <summary>
  /// Rappresenta una riga del dizionario <see cref="FiscoAnagrafiche"/>.
  /// </summary>
  internal sealed class FiscoAnagraficheRecord : EDMRecord<FiscoAnagrafiche, FiscoAnagraficheRecord>, IDizionarioEntry
  {
    /// <remarks/>
    public FiscoAnagraficheRecord()
    {
      // These run in the constructor body, after the base constructor, and pass this. The helpers
      // only store the reference, so no row data is needed yet. The setters are private and
      // assigned only here, so Contribuente and Rappresentante stay the same objects for the
      // record's lifetime, and every nested group reads this instance.
      Contribuente = new FiscoAnagraficheRecordContribuente(this);
      // Everything outside the two groups, such as CodPaghe, the Anagrafica flags and CodTrasmInt,
      // is exposed flat on the record with a _Name_ constant beside each property.
      // FiscoAnagrafiche uses _CodTrasmInt_ in its filter.
      Rappresentante = new FiscoAnagraficheRecordRappresentante(this);
    }

    /// <remarks/>
    public FiscoAnagraficheRecordContribuente Contribuente { get; private set; }

    /// <remarks/>
    public const string _ContribuenteCodice_ = "ContribuenteCodice";
    /// <remarks/>
    public const string _ContribuentePersonaFisica_ = "ContribuentePersonaFisica";
    /// <remarks/>
    public const string _ContribuenteSocCapitali_ = "ContribuenteSocCapitali";
    /// <remarks/>
    public const string _ContribuenteDenominazione_ = "ContribuenteDenominazione";
    /// <remarks/>
    public const string _ContribuenteCognome_ = "ContribuenteCognome";
    /// <remarks/>
    public const string _ContribuenteNome_ = "ContribuenteNome";
    /// <remarks/>
    public const string _ContribuenteNascitaData_ = "ContribuenteNascitaData";
    /// <remarks/>
    public const string _ContribuenteNascitaComune_ = "ContribuenteNascitaComune";
    /// <remarks/>
    public const string _ContribuenteNascitaProvincia_ = "ContribuenteNascitaProvincia";
    /// <remarks/>
    public const string _ContribuenteParIva_ = "ContribuenteParIva";
    /// <remarks/>
    public const string _ContribuenteCodFisc_ = "ContribuenteCodFisc";
    /// <remarks/>
    public const string _ContribuenteSesso_ = "ContribuenteSesso";
    /// <remarks/>
    public const string _ContribuenteResidenzaIndirizzo_ = "ContribuenteResidenzaIndirizzo";
    /// <remarks/>
    public const string _ContribuenteResidenzaNumCivico_ = "ContribuenteResidenzaNumCivico";
    /// <remarks/>
    public const string _ContribuenteResidenzaFrazione_ = "ContribuenteResidenzaFrazione";
    /// <remarks/>
    public const string _ContribuenteResidenzaCAP_ = "ContribuenteResidenzaCAP";
    /// <remarks/>
    public const string _ContribuenteResidenzaComune_ = "ContribuenteResidenzaComune";
    /// <remarks/>
    public const string _ContribuenteResidenzaProvincia_ = "ContribuenteResidenzaProvincia";
    /// <remarks/>
    public const string _ContribuenteSedeLegIndirizzo_ = "ContribuenteSedeLegIndirizzo";
    /// <remarks/>
    public const string _ContribuenteSedeLegNumCivico_ = "ContribuenteSedeLegNumCivico";
    /// <remarks/>
    public const string _ContribuenteSedeLegFrazione_ = "ContribuenteSedeLegFrazione";
    /// <remarks/>
    public const string _ContribuenteSedeLegCAP_ = "ContribuenteSedeLegCAP";
    /// <remarks/>
    public const string _ContribuenteSedeLegComune_ = "ContribuenteSedeLegComune";
    /// <remarks/>
    public const string _ContribuenteSedeLegProvincia_ = "ContribuenteSedeLegProvincia";
    /// <remarks/>
    public const string _ContribuenteDomFiscIndirizzo_ = "ContribuenteDomFiscIndirizzo";
    /// <remarks/>
    public const string _ContribuenteDomFiscNumCivico_ = "ContribuenteDomFiscNumCivico";
    /// <remarks/>
    public const string _ContribuenteDomFiscFrazione_ = "ContribuenteDomFiscFrazione";
    /// <remarks/>
    public const string _ContribuenteDomFiscCAP_ = "ContribuenteDomFiscCAP";
    /// <remarks/>
    public const string _ContribuenteDomFiscComune_ = "ContribuenteDomFiscComune";
    /// <remarks/>
    public const string _ContribuenteDomFiscProvincia_ = "ContribuenteDomFiscProvincia";
    /// <remarks/>
    public const string _ContribuenteCodDitta_ = "ContribuenteCodDitta";
    /// <remarks/>
    public const string _ContribuenteEMailPEC_ = "ContribuenteEMailPEC";
    /// <remarks/>
    public const string _ContribuenteEMailSimple_ = "ContribuenteEMailSimple";

    /// <remarks/>
    public const string _CodPaghe_ = "CodPaghe";
    /// <remarks/>
    public string CodPaghe { get { return (System.String) GetValue(_CodPaghe_); } set { SetValue(_CodPaghe_, value); } }
    /// <remarks/>
    public const string _CodRedditi_ = "CodRedditi";
    /// <remarks/>
    public string CodRedditi { get { return (System.String) GetValue(_CodRedditi_); } set { SetValue(_CodRedditi_, value); } }
    /// <remarks/>
    public const string _Mat_Inps_Ditta_ = "Mat_Inps_Ditta";
    /// <remarks/>
    public string MatInpsDitta { get { return (System.String) GetValue(_Mat_Inps_Ditta_); } set { SetValue(_Mat_Inps_Ditta_, value); } }

    /// <remarks/>
    public const string _RappresentanteCognome_ = "RappresentanteCognome";
    /// <remarks/>
    public const string _RappresentanteNome_ = "RappresentanteNome";
    /// <remarks/>
    public const string _RappresentanteIndirizzo_ = "RappresentanteIndirizzo";
    /// <remarks/>
    public const string _RappresentanteCAP_ = "RappresentanteCAP";
    /// <remarks/>
    public const string _RappresentanteComune_ = "RappresentanteComune";
    /// <remarks/>
    public const string _RappresentanteProvincia_ = "RappresentanteProvincia";
    /// <remarks/>
    public const string _RappresentanteNascitaData_ = "RappresentanteNascitaData";
    /// <remarks/>
    public const string _RappresentanteNascitaComune_ = "RappresentanteNascitaComune";
    /// <remarks/>
    public const string _RappresentanteNascitaProvincia_ = "RappresentanteNascitaProvincia";
    /// <remarks/>
    public const string _RappresentanteCodFisc_ = "RappresentanteCodFisc";
    /// <remarks/>
    public const string _RappresentanteSesso_ = "RappresentanteSesso";

    /// <remarks/>
    public FiscoAnagraficheRecordRappresentante Rappresentante { get; private set; }

    /// <remarks/>
    public const string _AnagraficaDisattivata_ = "AnagraficaDisattivata";
    /// <remarks/>
    public string AnagraficaDisattivata { get { return (System.String) GetValue(_AnagraficaDisattivata_); } set { SetValue(_AnagraficaDisattivata_, value); } }
    /// <remarks/>
    public const string _AnagraficaCongelata_ = "AnagraficaCongelata";
    /// <remarks/>
    public string AnagraficaCongelata { get { return (System.String) GetValue(_AnagraficaCongelata_); } set { SetValue(_AnagraficaCongelata_, value); } }

    /// <remarks/>
    public const string _CodConcBanca_ = "CodConcBanca";
    /// <remarks/>
    public int CodConcBanca { get { return (System.Int32) GetValue(_CodConcBanca_); } set { SetValue(_CodConcBanca_, value); } }
    /// <remarks/>
    public const string _CodAgenziaEnt_ = "CodAgenziaEnt";
    /// <remarks/>
    public int CodAgenziaEnt { get { return (System.Int32) GetValue(_CodAgenziaEnt_); } set { SetValue(_CodAgenziaEnt_, value); } }
    /// <remarks/>
    public const string _CodTrasmInt_ = "CodTrasmInt";
    /// <remarks/>
    public int CodTrasmInt { get { return (System.Int32) GetValue(_CodTrasmInt_); } set { SetValue(_CodTrasmInt_, value); } }

    /// <remarks/>
    public const string _CodRespCons_ = "CodRespCons";
    /// <remarks/>
    public int CodRespCons { get { return (System.Int32) GetValue(_CodRespCons_); } set { SetValue(_CodRespCons_, value); } }
    /// <remarks/>
    public const string _TipoLuogoCons_ = "TipoLuogoCons";
    /// <remarks/>
    public int TipoLuogoCons { get { return (System.Int32) GetValue(_TipoLuogoCons_); } set { SetValue(_TipoLuogoCons_, value); } }
    /// <remarks/>
    public const string _CodLuogo_ = "CodLuogo";
    /// <remarks/>
    public int CodLuogo { get { return (System.Int32) GetValue(_CodLuogo_); } set { SetValue(_CodLuogo_, value); } }
    /// <remarks/>
    public const string _FlagAutoResp_ = "FlagAutoResp";
    /// <remarks/>
    public bool FlagAutoResp { get { return (System.Boolean) GetValue(_FlagAutoResp_); } set { SetValue(_FlagAutoResp_, value); } }

    /// <remarks/>
    public const string _TipoContabilita_ = "TipoContabilita";
    /// <remarks/>
    public string TipoContabilita { get { return (System.String) GetValue(_TipoContabilita_); } set { SetValue(_TipoContabilita_, value); } }
    /// <remarks/>
    public const string _TipoAnag_ = "TipoAnag";
    /// <remarks/>
    public int TipoAnag { get { return (System.Int32) GetValue(_TipoAnag_); } set { SetValue(_TipoAnag_, value); } }
    /// <remarks/>
    public const string _ImpegnoNumero_ = "ImpegnoNumero";
    /// <remarks/>
    public int ImpegnoNumero { get { return (System.Int32) GetValue(_ImpegnoNumero_); } set { SetValue(_ImpegnoNumero_, value); } }
    /// <remarks/>
    public const string _ImpegnoData_ = "ImpegnoData";
    /// <remarks/>
    public DateTime ImpegnoData { get { return (System.DateTime) GetValue(_ImpegnoData_); } set { SetValue(_ImpegnoData_, value); } }
    /// <remarks/>
    public const string _NumIscrCAF_ = "NumIscrCAF";
    /// <remarks/>
    public string NumIscrCAF { get { return (System.String) GetValue(_NumIscrCAF_); } set { SetValue(_NumIscrCAF_, value); } }
    /// <remarks/>
    public const string _ImpTipoSoggettoObbl_ = "ImpTipoSoggettoObbl";
    /// <remarks/>
    public int ImpTipoSoggettoObbl { get { return (System.Int32) GetValue(_ImpTipoSoggettoObbl_); } set { SetValue(_ImpTipoSoggettoObbl_, value); } }
    /// <remarks/>
    public const string _PWD_Remote_ = "PWD_Remote";
    /// <remarks/>
    public string PwdRemote { get { return (System.String) GetValue(_PWD_Remote_); } set { SetValue(_PWD_Remote_, value); } }

    /// <summary>
    /// Explicit IDizionarioEntry member that forwards to the inherited GetColumnsNames. Code typed
    /// against the interface, such as entries reached through IDizionario's indexers, gets this
    /// record's column names.
    /// </summary>
    string[] IDizionarioEntry.GetColumnsNames() { return GetColumnsNames(); }
  }
}
