/*
 * Base class for recordsets over a table described by a DbElencoRecord, adding dictionary-driven
 * filling of columns and a description step when rows are saved. When a column changes,
 * OnColumnChanged calls ApplyDizionario. It builds a cached map of column-to-dictionary links on
 * first use, finds the matching dictionary entry and writes its values into the linked columns.
 * Writes made this way cascade into further lookups, and a per-pass state table stops them from
 * looping. Opening checks that the physical table exists and, unless read-only, hooks the updater
 * so each saved non-deleted record gets PostUpdateDescrizione. Closing saves the layout, unhooks
 * the updater and drops the cached metadata, links and description columns, so the next open
 * rebuilds them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValroVex.Data;
using ValroVex.Threading;

namespace ValroVex.EDM
{
    /// <summary>
    /// The self-referencing TRecordset constraint lets the base class return and index records
    /// typed as the concrete recordset and record.
    /// </summary>
    public abstract class CustomTabella<TRecordset, TRecord> : EDMRecordset<TRecordset, TRecord>
        where TRecordset : CustomTabella<TRecordset, TRecord>
        where TRecord : CustomTabellaRecord<TRecordset, TRecord>, new()
    {
        /// <summary>
        /// Table metadata, either passed to the constructor or loaded in OnOpening from m_source;
        /// it is cleared on close.
        /// </summary>
        protected DbElencoRecord m_info = null;

        /// <summary>
        /// Label used in the progress text and the error message produced by OnOpening.
        /// </summary>
        protected string m_desc = "Tabella";

        /// <summary>
        /// OnInit is virtual and is called from the constructor, so a derived override runs before
        /// the derived constructor body.
        /// </summary>
        protected CustomTabella(string seriale, EDMConfig config = null) : base(config, seriale)
        {
            OnInit();
        }

        /// <summary>
        /// A null info passes a null seriale to the base and leaves m_info null, so OnOpening loads
        /// the metadata.
        /// </summary>
        protected CustomTabella(DbElencoRecord info, EDMConfig config = null) : base(config, info == null ? null : info.SysSeriale)
        {
            m_info = info;
            OnInit();
        }

        /// <summary>
        /// Sets the ID and description column names and turns on both features; the two properties
        /// are assigned only when _ClosedOnlyException returns true.
        /// </summary>
        protected virtual void OnInit()
        {
            IdColumn = "SYS_RECORD";
            DescColumn = "SYS_DESCR";

            Dizionari = true;
            Descrizione = true;
        }

        /// <summary>
        /// Returns a copy, so callers cannot alter the cached metadata; returns null while closed.
        /// </summary>
        public DbElencoRecord Info
        {
            get
            {
                if (!IsOpen)
                    return null;

                return m_info.Copy();
            }
        }

        #region Dizionari

        /// <summary>
        /// The value is stored only when _ClosedOnlyException("Dizionari") returns true.
        /// </summary>
        private bool Dizionari
        {
            get { return m_dizionari; }
            set { if (_ClosedOnlyException("Dizionari")) m_dizionari = value; }
        }

        bool m_dizionari = false;

        /// <summary>
        /// Keys use the upper-cased Caption rather than ColumnName, so "Codice" and "CODICE" map to
        /// the same entry.
        /// </summary>
        string ColumnKey(DataColumn column)
        {
            return column.Caption.ToUpper();
        }

        /// <summary>
        /// Maps ColumnKey to ColumnDizionario; null means the map is not built yet or the last
        /// build failed.
        /// </summary>
        Hashtable m_colsDiz = null;

        /// <summary>
        /// Builds the map once per open, reading the links whose parent is m_info.SysSeriale. Any
        /// failure resets the map to null, so the next call tries again.
        /// </summary>
        void InitColumnsDizionario()
        {
            if (IsDisposed || m_colsDiz != null)
                return;

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    using (DbDizionarioLink linker = new DbDizionarioLink(Config))
                    {
                        _IsNotOpenException();

                        m_colsDiz = new Hashtable();

                        linker.Sequential = true;

                        linker.OpenByParentId(m_info.SysSeriale);

                        DbDizionarioRecord dizionario = null;

                        while (linker.MoveNext())
                        {
                            DbDizionarioLinkRecord link = linker.Row.Copy();

                            string id = link.IdDizionario;

                            // Consecutive links with the same dictionary id (compared
                            // case-insensitively) reuse the record already loaded instead of
                            // fetching it again.
                            if (dizionario == null || !id.EqualsNoCase(dizionario.Id))
                                dizionario = DbDizionario.GetItem(Config, id);

                            string columnName = link.Field.ValidTrimmedString("");

                            DataColumn column = Table.GetColumn(columnName);

                            if (column == null)
                                throw new InvalidOperationException(string.Format("La colonna '{0}' agganciata al dizionario '{1}' è inesistente", columnName, dizionario.Dizionario));

                            // Hashtable.Add throws on a duplicate key, so a column linked twice
                            // fails the whole build.
                            m_colsDiz.Add(ColumnKey(column), new ColumnDizionario(dizionario, link));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Discards a partly filled map so that lookups never see an incomplete set of
                // links.
                m_colsDiz = null;

                Fault.Catch(ex);
            }
        }

        /// <summary>
        /// Returns a copy of the link for the column, or null when the object is disposed, the
        /// column is null, the map could not be built or the column has no link.
        /// </summary>
        public ColumnDizionario GetColumnDizionario(DataColumn column)
        {
            if (IsDisposed)
                return null;

            if (column == null)
                return null;

            using (Fault.ActionNone(FaultSeverity.Information))
            {
                InitColumnsDizionario();

                ColumnDizionario cd = m_colsDiz?[ColumnKey(column)] as ColumnDizionario;

                return cd == null ? null : cd.Copy();
            }
        }

        public ColumnDizionario GetColumnDizionario(string column)
        {
            if (IsDisposed)
                return null;

            return GetColumnDizionario(Table.GetColumn(column));
        }

        /// <summary>
        /// Depth counter used only for the label passed to Fault.DebugInit. Nested calls made
        /// through setValue raise it, so their labels read +1, +2 and so on.
        /// </summary>
        int m_nested = 0;

        /// <summary>
        /// Applica i dizionari nel record
        /// </summary>
        /// <param name="values">La rappresentazione dei dati</param>
        /// <param name="column">La colonna di riferimento</param>
        /// <param name="entry">Se indicato la voce del dizionario da applicare alle colonne</param>
        public bool ApplyDizionario(IValuesStore values, DataColumn column, IDizionarioEntry entry = null)
        {
            if (IsDisposed)
                return false;

            // Marks the call that created m_cdStates, so only that outermost call discards the
            // table.
            bool clear = false;

            // Incremented before the try so the decrement in finally always balances it.
            m_nested++;

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (values == null)
                        throw new ArgumentException("Collezione valori del record non specificata");

                    if (column == null)
                        throw new RowsetException(RowsetExceptionCode.MissingColumnName);

                    Fault.DebugInit(new Any(m_nested > 0 ? string.Format("+{0}", m_nested) : null, null));

                    // A null state table means no pass is running. This call becomes the outermost
                    // one and gives every linked column a fresh, not-done state.
                    if (m_cdStates == null)
                    {
                        clear = true;

                        m_nested = 0;

                        InitColumnsDizionario();

                        m_cdStates = new Hashtable();

                        foreach (DictionaryEntry pair in m_colsDiz)
                            m_cdStates.Add(pair.Key, new CDState(pair.Value as ColumnDizionario));
                    }

                    // A column with no dictionary link gets no state, so nothing is written and
                    // the call still returns true.
                    CDState state = m_cdStates[ColumnKey(column)] as CDState;

                    // Done blocks a second application within the same pass, which stops loops
                    // when written columns feed back into this one.
                    if (state != null && !state.Done)
                    {
                        DbDizionarioRecord record = state.ColDiz.Params;

                        DbDizionarioLinkRecord link = state.ColDiz.Link;

                        // With no entry supplied, the entry is found from the value currently in
                        // the selected column.
                        bool searching = (entry == null);

                        bool custom = (record.Type == DizionarioType.Custom);

                        string columnNameSel = column.Caption;

                        // Dictionary column used for the lookup; fixed dictionaries only need it
                        // while searching.
                        string columnKey = (searching || custom ? link.FieldToFind.ValidTrimmedString() : null);

                        string columnNameVal = (custom ? link.FieldCompileVal.ValidTrimmedString() : null);
                        string columnNameDes = (custom ? link.FieldCompileDes.ValidTrimmedString() : null);

                        // A custom dictionary with none of the three fields configured looks up by
                        // VALORE and writes DESCRIZIONE back into the selected column itself.
                        bool gridHelper = (custom && columnKey == null && columnNameVal == null && columnNameDes == null);

                        if (searching)
                        {
                            if (gridHelper)
                                columnKey = "VALORE";

                            Any keyValue = values.GetValue(columnNameSel);

                            // A null column value or a missing lookup column leaves entry null, so
                            // nothing is written.
                            if (columnKey != null && !keyValue.IsNull)
                            {
                                IDizionario dizionario = record.GetDizionario(true);

                                using (Fault.ActionNone(FaultSeverity.Information))
                                    entry = dizionario.SelectEntryByColumn(columnKey, keyValue);
                            }
                        }

                        if (entry != null)
                        {
                            // Writes a value; if the store accepts it, the same pass continues on
                            // that column so dependent dictionaries cascade; if not, the column is
                            // reset to default(Any).
                            Action<string, Any> setValue = (_column, _value) =>
                                {
                                    using (Fault.ActionNone(FaultSeverity.Information))
                                    {
                                        if (values.SetValue(_column, _value))
                                            ApplyDizionario(values, _column);
                                        else
                                            values.SetValue(_column, default(Any));
                                    }
                                };

                            if (custom)
                            {
                                // Set before any write, so a cascade that reaches this column
                                // again does nothing.
                                state.Done = true;

                                if (gridHelper)
                                    setValue(columnNameSel, entry.GetValue("DESCRIZIONE"));

                                else
                                {
                                    {
                                        // Setta sempre tutte le colonne prevista dal dizionario

                                        if (columnNameVal != null && !columnNameVal.EqualsNoCase(columnNameSel))
                                            setValue(columnNameVal, entry.GetValue("VALORE"));

                                        // The selected column is skipped, so the value typed by
                                        // the user stays as it is. For example, with select
                                        // CODART, value CODART and description DESART, only DESART
                                        // receives DESCRIZIONE.
                                        if (columnNameDes != null && !columnNameDes.EqualsNoCase(columnNameSel))
                                            setValue(columnNameDes, entry.GetValue("DESCRIZIONE"));
                                    }
                                }
                            }
                            else
                            {
                                // i dizionari di tipo fisso possono essere più di uno e se è stata applicato il primo
                                // va applicato anche il secondo, ecc, ecc... Inoltre la stessa colonna potrebbe apparire
                                // anche in dizionari diversi. 
                                //
                                // ESEMPIO: Classifica Merceologica appare sia in Magazzino... sia in Articoli...

                                foreach (CDState other in m_cdStates.Values)
                                    if (other.ColDiz.Params.Type == record.Type)
                                    {
                                        // Every linked column whose dictionary has the same Type,
                                        // the selected one included, is marked done and filled
                                        // from the entry column named by its own FieldToFind.
                                        other.Done = true;

                                        setValue(other.ColDiz.Link.Field, entry.GetValue(other.ColDiz.Link.FieldToFind));
                                    }
                            }
                        }

                        Fault.DebugMethod(record.Dizionario, columnNameSel);
                    }
                }

                // True means no exception, not that a value was written.
                return true;
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);

                return false;
            }
            finally
            {
                // Only the outermost call drops the states, so the next column edit starts a new
                // pass.
                if (clear)
                    m_cdStates = null;

                m_nested--;
            }
        }

        /// <summary>
        /// Resolves the name with Table.GetColumn; an unknown name reaches the main overload as
        /// null and ends in the catch.
        /// </summary>
        public bool ApplyDizionario(IValuesStore values, string column, IDizionarioEntry entry = null)
        {
            if (IsDisposed)
                return false;

            return ApplyDizionario(values, Table.GetColumn(column), entry);
        }

        /// <summary>
        /// State of one linked column for the length of one pass.
        /// </summary>
        class CDState
        {
            public CDState(ColumnDizionario colDiz)
            {
                ColDiz = colDiz;
                Done = false;
            }

            public ColumnDizionario ColDiz { get; set; }

            public bool Done { get; set; }
        }

        /// <summary>
        /// Non-null only while a pass is running; OnColumnChanged checks it so edits made inside a
        /// pass do not start a new one.
        /// </summary>
        Hashtable m_cdStates = null;

        #endregion

        #region Descrizione

        private bool Descrizione
        {
            get { return m_descrizione; }
            set { if (_ClosedOnlyException("Descrizione")) m_descrizione = value; }
        }

        bool m_descrizione = false;

        /// <summary>
        /// Cached result of OnGetDescrizioneColumns, cleared on close.
        /// </summary>
        string[] m_descCols = null;

        /// <summary>
        /// Computed once, and only while open and not read-only. A failure leaves the cache null so
        /// a later call retries; otherwise the cached array is returned as it is.
        /// </summary>
        internal string[] GetDescrizioneColumns()
        {
            if (!IsDisposed && m_descCols == null)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        _IsNotOpenException();
                        _ReadOnlyException();

                        m_descCols = OnGetDescrizioneColumns();
                    }
                }
                catch (Exception ex)
                {
                    m_descCols = null;

                    Fault.Catch(ex);
                }
            }

            return m_descCols;
        }

        protected abstract string[] OnGetDescrizioneColumns();

        #endregion

        #region Events

        /// <summary>
        /// Starts a pass only when dictionaries are enabled and none is already running; the record
        /// for the changed row serves as the value store.
        /// </summary>
        protected override void OnColumnChanged(DataColumnChangeEventArgs e)
        {
            if (Dizionari && m_cdStates == null)
                ApplyDizionario(this[e.Row], e.Column);

            base.OnColumnChanged(e);
        }

        /// <summary>
        /// Derived classes can extend or replace the description step for each saved record.
        /// </summary>
        protected virtual void OnPostUpdate(TRecord record)
        {
            if (Descrizione)
                record.PostUpdateDescrizione();
        }

        /// <summary>
        /// Deleted records are skipped.
        /// </summary>
        void PostUpdate(DataRow row)
        {
            TRecord record = this[row];

            if (!record.IsDeleted)
                OnPostUpdate(record);
        }

        /// <summary>
        /// Updates and deletes are handled before their statement runs.
        /// </summary>
        void OnRowUpdating(object sender, RowUpdatingEventArgs e)
        {
            if (e.StatementType != StatementType.Insert)
                PostUpdate(e.Row);
        }

        /// <summary>
        /// Inserts are handled only after their statement has run.
        /// </summary>
        void OnRowUpdated(object sender, RowUpdatedEventArgs e)
        {
            if (e.StatementType == StatementType.Insert)
                PostUpdate(e.Row);
        }
        #endregion

        #region Layout

        /// <summary>
        /// Layout kept in a per-user XML file, in a section named after the table seriale.
        /// </summary>
        protected class CustomTabellaLayout : RowsetLayout
        {
            public CustomTabellaLayout(CustomTabella<TRecordset, TRecord> tabella) : base(tabella) { }

            protected CustomTabella<TRecordset, TRecord> Tabella { get { return (CustomTabella<TRecordset, TRecord>)Rowset; } }

            protected EDMConfig Config { get { return Tabella.Config; } }

            protected string Seriale { get { return Tabella.Info.SysSeriale; } }

            protected override void OnInit()
            {
                if (Tabella.IsOpen)
                {
                    // For a user FileId of "U01", the file is U01_Layout.xml in the profiles
                    // folder.
                    FilePath = Config.DefaultPath(EDMDefaultPath.Profili).Append(string.Format("{0}_Layout", Config.Utente.FileId)).NewExtension("xml");
                    Name = Seriale;

                    // Loading runs under Fault.ActionNone at Information severity.
                    using (Fault.ActionNone(FaultSeverity.Information))
                        Load();
                }
                else
                {
                    // A closed recordset has no layout file and no section name.
                    FilePath = ValroVex.OS.PathItem.Empty;
                    Name = null;
                }
            }
        }

        #endregion

        #region Aperture / Chiusure

        /// <summary>
        /// Runs before the open completes; a missing table throws and stops the open.
        /// </summary>
        protected override void OnOpening(TaskControl tc)
        {
            base.OnOpening(tc);

            // Loads the metadata from m_source when the constructor was given none.
            if (m_info == null)
                m_info = DbElenco.GetItem(Config, m_source, DbElencoType.Archivi);

            tc.Update(string.Format("Verifica esistenza {0}", m_desc));

            // The existence check uses a read-access database manager and the metadata's
            // SysSeriale as the table name.
            using (ValroVex.DB.DatabaseManager db = this.Database.NewDatabaseManager(DataAccess.Read))
            {
                if (!db.TableExists(m_info.SysSeriale))
                    throw new InvalidOperationException(string.Format("{0} '{1}' temporaneamente non disponibile", m_desc, m_info.Archivio));
            }
        }

        protected override void OnOpen(TaskControl tc)
        {
            base.OnOpen(tc);

            // Read-only recordsets never hook the updater, so they get no description step.
            if (IsReadOnly)
                return;

            Updater.RowUpdating += OnRowUpdating;
            Updater.RowUpdated += OnRowUpdated;
        }

        protected override void OnClose()
        {
            // Saves only a CustomTabellaLayout and only while still open, with errors handled at
            // Information severity.
            if (IsOpen && Layout is CustomTabella<TRecordset, TRecord>.CustomTabellaLayout)
            {
                using (Fault.ActionNone(FaultSeverity.Information))
                    Layout.Save();
            }

            // Updater can be null here, for example when the recordset never finished opening.
            if (Updater != null)
            {
                Updater.RowUpdating -= OnRowUpdating;
                Updater.RowUpdated -= OnRowUpdated;
            }

            // Clearing the caches makes the next open rebuild them from freshly loaded metadata.
            m_colsDiz = null;

            m_descCols = null;

            m_info = null;

            // The base close runs last, after the layout has been saved and the handlers removed.
            base.OnClose();
        }

        #endregion
    }
}
