/*
 * Defines the archive table: it applies license limits when rows are created, restricts what the
 * logged-in user sees, and maps archive file extensions to file types. Index definitions are
 * loaded once per archive and shared through Config.Cache; the user's start index and column
 * layout are kept in per-archive user settings. OnOpening builds the access filter from secrecy,
 * intermediary and saved user-filter parts, caches it per user and archive, and may derive a
 * default sort from the start index. OnClose drops the local index reference so the next open
 * reads it again from the cache.
 */
using System;
using System.Collections.Generic;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.EDM
{
  /// <summary>
  /// Each instance is bound to one archive; m_info carries its serial, type and security flags.
  /// </summary>
  public class Archivio : CustomTabella<Archivio,ArchivioRecord>
  {
    /// <summary>
    /// Only changes while the archive is closed, because OnOpening reads it to choose the default
    /// sort.
    /// </summary>
    bool m_sortByStartIndex;
    /// <summary>
    /// Local copy of the index list; stays null until Indexes is read while open, and OnClose
    /// clears it.
    /// </summary>
    TableKeyCollection m_indexes;
    public Archivio(string seriale,EDMConfig config = null) : base(seriale,config)
    {
    }
    public Archivio(DbElencoRecord info,EDMConfig config = null) : base(info,config)
    {
    }
    protected override void OnInit()
    {
      // esecuzione
      m_desc = "Archivio";
      base.OnInit();
    }
    public bool SortByStartIndex
    {
      get
      {
        // Reads false while a single row is open, so the start-index sort applies only to full
        // opens.
        return !IsOpenRow ? m_sortByStartIndex : false;
      }
      set
      {
        // verifica archivio chiuso
        if (_ClosedOnlyException("SortByStartIndex")) {
          // variazione
          m_sortByStartIndex = value;
        }
      }
    }
    /// <summary>
    /// Returns extensions only for the Sign and Timestamp flags; Main alone yields an empty array.
    /// </summary>
    public static string[] FileTypeExtensions(ArchivioFileType type)
    {
      // inizializza
      string[] a = new string[0];
      // verifica principale
      if (type != ArchivioFileType.Main) {
        // punto di inizio
        string[] sign = type.HasFlag(ArchivioFileType.Sign) ? EnumStringAttribute.StringsOf(ArchivioFileType.Sign) : null;
        string[] tmsp = type.HasFlag(ArchivioFileType.Timestamp) ? EnumStringAttribute.StringsOf(ArchivioFileType.Timestamp) : null;
        // With both flags set, the result pairs each signature extension with each timestamp
        // extension through AppendExtensionTo, so 2 signature strings and 1 timestamp string give
        // 2 results.
        if (sign != null && tmsp != null) {
          // inizializza
          List<string> b = new List<string>();
          // aggiunge estensioni
          foreach (var i in sign) {
            foreach (var j in tmsp) b.Add(PathHelper.AppendExtensionTo(i,j));
          }
          // imposta risultato
          a = b.ToArray();
        }
        else if (sign != null) a = sign;
        else if (tmsp != null) a = tmsp;
      }
      // ok
      return a;
    }
    /// <summary>
    /// Matches the last extension case-insensitively and falls back to Main when nothing matches.
    /// </summary>
    public static ArchivioFileType FileType(PathItem path)
    {
      // inizializza
      ArchivioFileType a = EnumStringAttribute.FirstItemWithString(path.Extension(),ArchivioFileType.Main,true);
      // intercetta timestamp
      if (a == ArchivioFileType.Timestamp) a |= EnumStringAttribute.FirstItemWithString(PathHelper.ExtensionOf(path.Name(false)),ArchivioFileType.Main,true);
      // ok
      return a;
    }
    /// <summary>
    /// Returns null while closed; the list is loaded at most once per archive and process-wide
    /// cache key.
    /// </summary>
    public TableKeyCollection Indexes
    {
      get
      {
        // verifica in cache
        if (IsOpen && m_indexes == null) {
          // compone chiave
          string k = string.Format("Indexes_{0}",m_info.SysSeriale);
          // legge chiavi in memoria
          m_indexes = Config.Cache[k].To<TableKeyCollection>();
          // verifica lettura chiavi
          if (m_indexes == null) {
            // lettura chiavi
            using (Fault.ActionNone(FaultSeverity.Information))
            {
              // Read under Fault.ActionNone, so a failure leaves m_indexes null and nothing is
              // cached.
              m_indexes = _GetSourceKeys(false);
              if (m_indexes != null) {
                // chiavi caricamento in memoria
                string p = string.Format("CUR_{0}",m_info.SysSeriale);
                // Source key names carry a "CUR_<serial>" prefix, which is stripped: with serial
                // X1, "CUR_X1Data" becomes "Data".
                for (int i = 0;i < m_indexes.Count;i++) {
                  string name = m_indexes[i].Name;
                  if (name.StartsWith(p)) m_indexes[i].Name = name.Substring(p.Length);
                }
                // Cached only after stripping, so every later reader gets the short names.
                Config.Cache[k] = m_indexes;
              }
            }
          }
        }
        // ok
        return m_indexes;
      }
    }
    /// <summary>
    /// Yields null when there are no indexes, the saved name is empty, or no index name matches it
    /// case-insensitively.
    /// </summary>
    public TableKey StartIndex
    {
      get
      {
        // inizializza
        TableKey a = null;
        // elenco indici
        TableKeyCollection indexes = Indexes;
        if (indexes != null) {
          // lettura valore
          using (Fault.ActionNone(FaultSeverity.Information))
          {
            using (var ini = Config.Settings)
            {
              string name = ini.Utente.Archivio(m_info.SysSeriale).StartIndex;
              if (!name.IsNullOrEmpty(false))
                foreach (TableKey i in indexes)
                    if (i.Name.EqualsNoCase(name))
                {
                  a = i;
                  break;
                }
            }
          }
        }
        // ok
        return a;
      }
      // A null value is ignored, so the saved start index cannot be cleared here.
      set
      {
        if (value != null) {
          // scrittura valore
          using (Fault.ActionNone(FaultSeverity.Information))
          {
            using (var ini = Config.Settings)
              ini.Utente.Archivio(m_info.SysSeriale).StartIndex = value.Name;
          }
        }
      }
    }
    /// <summary>
    /// Opens a temporary archive and returns a copy of the row, which stays usable after the
    /// archive is disposed; null when the id is not found or the archive is empty.
    /// </summary>
    public static ArchivioRecord GetArchivioRecord(string seriale,int record,EDMConfig config = null)
    {
      // lettura record
      using (Fault.ActionNone(FaultSeverity.Information))
      {
        using (Archivio archivio = new Archivio(seriale,config))
          return archivio.OpenRowById(record) && !archivio.IsEmpty ? archivio.Row.Copy() : null;
      }
    }
    protected override void OnRowCreating(System.Data.DataTableNewRowEventArgs e)
    {
      // Only new, detached rows are checked against the license and initialised.
      if (e.Row.RowState == System.Data.DataRowState.Detached) {
        License lic = Config.BaseLicense;
        // The document limit is skipped when the license is universal or IsExpiry is true.
        if (!lic.IsUniversal && !lic.IsExpiry) {
          int maxdoc = Config.Documents;
          // The check counts the row being added: with a limit of 500 and 500 rows present, 501 >
          // 500 throws.
          if (Count + 1 > maxdoc) throw new LicenseException(LicenseExceptionCode.LicenseViolation,string.Format("La versione {0} gestisce un massimo di {1:N0} documenti",lic.TypeDescription,maxdoc));
        }
        this[e.Row].InitValues();
      }
      base.OnRowCreating(e);
    }
    /// <summary>
    /// Uses the columns of the index named by SysIndexDescr; when no such index exists the array is
    /// empty.
    /// </summary>
    protected override string[] OnGetDescrizioneColumns()
    {
      // inizializza
      List<string> a = new List<string>();
      // chiave descrizione
      TableKey key = Indexes.Item(m_info.SysIndexDescr);
      if (key != null) {
        foreach (var col in key.Columns) a.Add(col.Name);
      }
      // ok
      return a.ToArray();
    }
    protected override void OnPostUpdate(ArchivioRecord record)
    {
      // Files are updated before the base class completes its post-update work.
      record.PostUpdateFiles();
      base.OnPostUpdate(record);
    }
    string SecretKeyFilter(UtentiRecord utente)
    {
      // Keeps records whose secret mask contains every bit of the user's key: with key 5, mask 7
      // gives 7 & 5 = 5 and matches, mask 4 gives 4 and is excluded.
      return string.Format("({0} {1} {2}) = {2}",Query.FormatName("SYS_REC_SECRET"),Database.BitwiseAnd,utente.SecretKey);
    }
    string SecretUserFilter(UtentiRecord utente)
    {
      QueryExpression eu = new QueryExpression();
      // A record with no secret users is visible to all; otherwise the column must contain the
      // user's id in square brackets.
      eu.And(new QueryCondition().SetColumn("SYS_REC_SEC_USER",QueryOperator.Equal,""));
      eu.Or(new QueryCondition().SetColumn("SYS_REC_SEC_USER",QueryOperator.Like,Query.FormatLikeValue(utente.Id.ToString().AddSquareBrackets(),QueryLikeMode.Partial)));
      return eu;
    }
    string IntermediariFilter(UtentiRecord utente)
    {
      // compone query intermediari
      string qs;
      // Inner subquery: the ID_ANAG values linked to this user in UTENTE_INTERMEDIARI.
      qs = QuerySelect.Simple(Query.FormatName("ID_ANAG"),Query.FormatName("UTENTE_INTERMEDIARI"),new QueryCondition().SetColumn("ID_UTENTE",QueryOperator.Equal,utente.Id));
      // Outer subquery: tax codes from FISCO_ANAGRAFICHE whose CodTrasmInt is among those ids.
      qs = QuerySelect.Simple(Query.FormatName("ContribuenteCodFisc"),Query.FormatName("FISCO_ANAGRAFICHE"),new QueryCondition().SetColumn("CodTrasmInt",QueryOperator.In,qs));
      // determina campo confronto
      string cc = "";
      // The compared column depends on archive type: 8 uses Trasmesso_Cod, 100 uses Titolare_CF,
      // others Cod_fiscale.
      switch (m_info.TipoArch) {
      case 8:
        cc = "Trasmesso_Cod";
        break;
      case 100:
        cc = "Titolare_CF";
        break;
      default:
        cc = "Cod_fiscale";
        break;
      }
      // ok
      return new QueryCondition().SetColumn(cc,QueryOperator.In,qs);
    }
    /// <summary>
    /// Builds the user's saved filters into one expression; an empty expression is returned if the
    /// task is cancelled or the archive recordset cannot be opened.
    /// </summary>
    string ArchivioFilter(UtentiRecord utente)
    {
      // esecuzione
      using (TaskControl tc = new TaskControl("Lettura filtri archivio"))
      {
        // lettura campi filtri
        using (Recordset rs = new Recordset(Database))
        {
          QueryExpression m = new QueryExpression();
          rs.SkipLoad = true;
          // The recordset is opened with SkipLoad set and is only passed to FixByRecordset to
          // align filters to the archive's columns.
          if (!tc.Canceled && rs.Open(m_info.SysSeriale,false)) {
            // avvio esecuzione
            tc.Begin();
            // inizializza
            int itemOrder = 0;
            // Selects the user's active user-filter queries; a null serial selects general
            // filters, whose SYS_SERIALE is null or empty.
            Func<string,string> getFilterQuery = _seriale =>
              {
                QueryExpression w = new QueryExpression();
                w.And(new QueryCondition().SetColumn("TIPO_QUERY",QueryOperator.Equal,DbQueryTipo.UserFilter));
                w.And(new QueryCondition().SetColumn("SYS_ATTIVO",QueryOperator.Equal,true));
                w.And(new QueryCondition().SetColumn("ID_UTENTE",QueryOperator.Equal,utente.Id));
                if (_seriale != null) w.And(new QueryCondition().SetColumn("SYS_SERIALE",QueryOperator.Equal,_seriale));
                else {
                  QueryExpression _n = new QueryExpression();
                  _n.And(new QueryCondition().SetColumn("SYS_SERIALE",QueryOperator.IsNull));
                  _n.Or(new QueryCondition().SetColumn("SYS_SERIALE",QueryOperator.Equal,""));
                  w.And(_n);
                }
                return new QueryCondition().SetColumn("ID_QUERY",QueryOperator.In,QuerySelect.Simple(Query.FormatName("ID_QUERY"),Query.FormatName("DB_QUERYUTENTI"),w));
              };
            // filtri utente generali
            using (DbQuery generalQueries = new DbQuery(Config))
            {
              QueryExpression w = new QueryExpression();
              generalQueries.Filter = getFilterQuery(null);
              generalQueries.Sequential = true;
              // General filters that fail to parse or fit the recordset are skipped; itemOrder
              // counts across both loops for progress.
              if (!tc.Canceled && generalQueries.Open()) while (!tc.Canceled && generalQueries.MoveNext()) {
                // lettura filtro
                QueryExpression q = new QueryExpression();
                DbQueryRecord row = generalQueries.Row;
                using (Fault.ActionNone(FaultSeverity.Information))
                {
                  // elaborazione filtro
                  if (q.Parse(row.SysQuery) && q.FixByRecordset(rs)) {
                    // General filters are ORed together, so any one of them admits a record.
                    w.Or(q);
                    // aggiorna progresso
                    tc.Update(++itemOrder);
                  }
                }
              }
              // The ORed group is added before archive filters, which then join with And or Or per
              // SysOr.
              m.And(w);
            }
            // archivio corrente
            using (DbQuery archivioQueries = new DbQuery(Config))
            {
              archivioQueries.Filter = getFilterQuery(m_info.SysSeriale);
              archivioQueries.Sequential = true;
              if (!tc.Canceled && archivioQueries.Open()) while (!tc.Canceled && archivioQueries.MoveNext()) {
                // lettura filtro
                QueryExpression q = new QueryExpression();
                DbQueryRecord row = archivioQueries.Row;
                using (Fault.ActionNone(FaultSeverity.Information))
                {
                  // Unlike general filters, an invalid archive-specific filter raises
                  // InvalidOperationException naming the filter.
                  if (!q.Parse(row.SysQuery) || !q.FixByRecordset(rs)) throw new InvalidOperationException(string.Format("Il filtro '{0}' non è scritto correttamente",row.Query));
                }
                // elaborazione filtro
                m.Add(row.SysOr ? QueryJunction.Or : QueryJunction.And,q);
                // aggiorna progresso
                tc.Update(++itemOrder);
              }
            }
          }
          // imposta risultato
          return m;
        }
      }
    }
    /// <summary>
    /// Base opening runs first; the permission checks and filters below apply only to login
    /// configurations.
    /// </summary>
    protected override void OnOpening(TaskControl tc)
    {
      base.OnOpening(tc);
      // apertura per login
      if (Config.IsLogin) {
        // verifica permessi
        tc.Update("Verifica permessi utente");
        // utente
        UtentiRecord u = Config.Utente;
        // aggiorna permessi
        Config.PermessoException(PermessiUtente.ApriDb,m_info.SysSeriale);
        // Without either VariaRec or CreaRec permission, access drops to read-only.
        if (m_access != DataAccess.Read && !Config.Permesso(PermessiUtente.VariaRec) && !Config.Permesso(PermessiUtente.CreaRec)) m_access = DataAccess.Read;
        // crea filtro specifico
        tc.Update("Creazione filtro di apertura");
        // The composed filter is cached per user file id and archive, so secrecy and filter
        // queries are built once.
        string k = string.Format("ArchivioFilter_{0}_{1}",u.FileId,m_info.SysSeriale);
        string f = Config.Cache[k].To<string>();
        // Each enabled part is joined with And; user filters are added only for Sql engines with
        // SysQuery set.
        if (f == null) {
          // query di segretezza
          if (m_info.SysDbSecret) f = SecretKeyFilter(u);
          // query di segretezza utente
          if (m_info.SysUserSecret) f = QueryExpression.Concat(f,SecretUserFilter(u),QueryJunction.And);
          // query depositanti (intermediari)
          if (m_info.SysFiltroInt && u.HasIntermediari) f = QueryExpression.Concat(f,IntermediariFilter(u),QueryJunction.And);
          // query filtri utente
          if (Config.Engine == DatabaseEngine.Sql && m_info.SysQuery) f = QueryExpression.Concat(f,ArchivioFilter(u),QueryJunction.And);
          // inserisce in cache
          if (!tc.Canceled) Config.Cache[k] = f;
        }
        // query filtro specifico
        m_filter = QueryExpression.Concat(f,m_filter,QueryJunction.And);
        // elementi da visualizzare
        if (Config.Engine == DatabaseEngine.Sql && !IsOpenRow && PageSize == 0) {
          // The user's ViewTop setting fills the page size only when none was set and a full Sql
          // open is requested.
          using (var ini = Config.Settings) m_pageSize = ini.Utente.Archivio(m_info.SysSeriale).ViewTop;
        }
      }
      // ordine predefinito indice iniziale
      if (m_sort.IsNullOrEmpty(true) && SortByStartIndex) {
        // lettura indice corrente
        tc.Update("Lettura indice predefinito");
        // Reading StartIndex here loads Indexes, which is why SortByStartIndex is checked first.
        TableKey si = StartIndex;
        if (si != null) m_sort = si.ToSort();
      }
    }
    protected override void OnClose()
    {
      // Clearing the reference forces Indexes to read the cache again after reopening.
      m_indexes = null;
      base.OnClose();
    }
    public override void EnableLayout(RowsetLayout layout = null)
    {
      // Uses the archive-specific layout unless the caller supplies one.
      base.EnableLayout(layout ?? new ArchivioLayout(this));
    }
    class ArchivioLayout : CustomTabellaLayout
    {
      public ArchivioLayout(Archivio archivio) : base(archivio)
      {
      }
      /// <summary>
      /// Visibility comes from the user's hidden list when saved; otherwise system-named columns
      /// are hidden except the three listed.
      /// </summary>
      protected override void OnLoad()
      {
        // archivio aperto
        if (Tabella.IsOpen) {
          // lettura impostazioni utente
          using (var ini = Config.Settings)
          {
            // lettura configurazione
            string[] hidden = ini.Utente.Archivio(Seriale).SysHidden;
            string[] visible = new string[] {
              "SYS_FILENAME",
              "SYS_ORIGINE",
              "SYS_DATA"
            };
            // lettura layout obsoleto
            IConfigSection ols = ini.Utente.Archivio(Seriale).ObsoleteLayout;
            // imposta visibilità e dimensioni colonne
            foreach (var col in this) {
              string name = col.Column.ColumnName;
              col.IsVisible = hidden != null ? !Array.Exists(hidden,(_name) => _name.EqualsNoCase(name)) : !name.IsSysObjectName() || Array.Exists(visible,(_name) => _name.EqualsNoCase(name));
              // dimensioni
              Any val = ols != null ? ols.GetValue(name) : Any.Null;
              if (!val.IsNull) {
                // The old layout stores "position|width"; a position that cannot convert becomes
                // -1.
                ParamCollection positionWidth = ParamCollection.ByPipe.FromString(val);
                col.Position = positionWidth[0].To<int>(-1);
                col.Width = (int)positionWidth[1];
              }
            }
          }
        }
      }
      protected override void OnSave()
      {
        // archivio aperto
        if (Tabella.IsOpen) {
          // lettura impostazioni utente
          using (var ini = Config.Settings)
          {
            // inizializza
            string[] current = ini.Utente.Archivio(Seriale).SysHidden;
            // Starts from the saved list, so names of columns not in this layout are kept.
            List<string> hidden = current != null ? new List<string>(current) : new List<string>();
            // aggiorna configurazione
            foreach (var col in this) {
              string name = col.Column.ColumnName;
              var vis = col.IsVisible;
              // Only mismatches change the list: a visible column listed as hidden is removed, a
              // hidden one not listed is added.
              if (vis == hidden.Contains(name)) {
                if (vis) hidden.Remove(name);
                else hidden.Add(name);
              }
            }
            // aggiorna impostazioni utente
            ini.Utente.Archivio(Seriale).SysHidden = hidden.ToArray();
            // The old layout is removed after saving, so OnLoad stops applying its positions and
            // widths.
            ini.Utente.Archivio(Seriale).RemoveObsoleteLayout();
          }
        }
      }
      protected override void OnReset()
      {
        if (Tabella.IsOpen) Fault.Try(() => {
          // Setting SysHidden to null makes OnLoad fall back to the default system-column rule.
          using (var ini = Config.Settings) ini.Utente.Archivio(Seriale).SysHidden = null;
        });
      }
    }
  }
}
