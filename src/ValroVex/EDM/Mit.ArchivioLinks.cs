/*
 * Loads, as a read-only table, the records linked to one document or folder: the folders holding a
 * document, the documents in a folder, or the documents linked to a document, optionally followed
 * through several link levels. Each public method passes Load the output column pair, the link
 * table's parent and child column pairs, and a callback. The callback sets the configuration and
 * source key and fills m_lvs with distinct keys read from the link recordset. Load then sorts
 * these keys, reads the matching records one serial at a time, adds a row for each, and always
 * finishes through Clean.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ValroVex.Data;
using ValroVex.DB;

namespace ValroVex.EDM
{
    internal sealed class ArchivioLinks : Data.Rowset
    {
        public ArchivioLinks()
        {
            Clean();
        }

        /// <summary>
        /// Restores the idle state after every load, whether it succeeded, failed or was cancelled:
        /// the rowset becomes read-only again and the mode flag, column pairs, key list,
        /// configuration and source key are dropped, so m_docLinks must be set again before each
        /// cascading load.
        /// </summary>
        private void Clean()
        {
            IsReadOnly = true;
            m_docLinks = false;
            m_desc = null;
            m_parent = null;
            m_child = null;
            m_lvs = null;
            m_config = null;
            m_source = default(LinkValues);
        }

        /// <summary>
        /// Returns true once the table is filled, and false when the instance is disposed or any
        /// step throws; on a throw the table is cleared and the exception goes to Fault.Catch. desc
        /// names the output columns, parent the link columns matched against the source key, and
        /// child the columns whose keys are read back.
        /// </summary>
        private bool Load(ColumnsPair desc, ColumnsPair parent, ColumnsPair child, Action collect)
        {
            if (!IsDisposed) try { using (Fault.ActionThrow()) using (m_tc = new Threading.TaskControl())
            {
                IsReadOnly = false;

                m_desc = desc;
                m_parent = parent;
                m_child = child;
                m_lvs = new List<LinkValues>();

                String tdescr = m_desc.Table, tseriale = m_desc.Id, tipo;
                Func<String, Recordset> _TableRecordset;
                Func<Recordset, DbElencoRecord> _TableInfo;
                String trecord, tsysdescr;
                // For documents the two names are swapped, so the DOCUMENTO column comes before
                // ARCHIVIO; values are still written to the columns by name below.
                if (m_desc == s_dDocumento)
                {
                    tipo = "documenti"; Any.Swap(ref tdescr, ref tseriale);
                    _TableRecordset = (_seriale) => new Archivio(_seriale, m_config);
                    _TableInfo = (_rs) => ((Archivio)_rs).Info;
                    trecord = _SYS_RECORD_; tsysdescr = "SYS_DESCR";
                }
                else
                {
                    tipo = "cartelle";
                    _TableRecordset = (_seriale) => new Fascicolo(_seriale, m_config);
                    _TableInfo = (_rs) => ((Fascicolo)_rs).Info;
                    trecord = _SYS_RECORD_; tsysdescr = "SYS_DESCR";
                }
                m_tc.Begin(String.Format("Inizializzazione {0}", tipo));
                Table.Clear();

                var cols = Columns;
                cols.Add(tdescr, typeof(String));
                cols.Add(tseriale, typeof(String));
                // SYS_SERIALE and SYS_RECORD hold the key of each linked record; the layout below
                // hides them.
                var msys = cols.Add(_SYS_SERIALE_, typeof(String));
                var rsys = cols.Add(_SYS_RECORD_, typeof(Int32));

                m_tc.Begin(String.Format("Collezione {0}", tipo)); collect();

                // Sorting by serial, ignoring case, then by record number puts all keys of one
                // serial next to each other, which the grouping loop needs: (B,7),(a,3),(A,1)
                // becomes (A,1),(a,3),(B,7).
                m_tc.Begin(String.Format("Ordinamento {0}", tipo)); m_lvs.Sort(LinkValues.Compare);

                m_tc.Begin(String.Format("Aggiunta {0}", tipo)); using (var tc = new Threading.TaskControl("Verifica"))
                {
                    int count = m_lvs.Count; tc.Begin(count);
                    // add reads one group: it opens the recordset of the current serial filtered
                    // on the collected record numbers and appends a row per record, with
                    // Info.Archivio in the desc.Table column and SYS_DESCR in the desc.Id column.
                    // The group is empty on the first call, so nothing is read then.
                    string seriale = ""; var records = new ParamCollection(", "); Action add = () =>
                    {
                        if (records.Count > 0)
                        {
                            using (var rs = _TableRecordset(seriale))
                            {
                                rs.Filter = new QueryCondition().SetColumn(trecord, QueryOperator.In, records.ToString());
                                rs.Sequential = true; using (Fault.ActionNone()) rs.Open();
                                while (!tc.Canceled && rs.MoveNext())
                                {
                                    var rsrecord = _TableInfo(rs);
                                    var dest = NewRow();
                                    dest.SetValue(_SYS_SERIALE_, seriale);
                                    dest.SetValue(m_desc.Table, rsrecord.Archivio);
                                    dest.SetValue(_SYS_RECORD_, rs.Row.GetValue(trecord));
                                    dest.SetValue(m_desc.Id, rs.Row.GetValue(tsysdescr));
                                    Add(dest); m_tc.Update(Count);
                                }
                            }
                        }
                    };
                    for (int i = 0; i < count; i++)
                    {
                        LinkValues lv = m_lvs[i]; String akt = lv.Seriale;
                        // A change of serial, ignoring case, reads the finished group before
                        // starting the next; keys (A,1),(A,3),(B,7) give one query for A with
                        // records 1, 3 and one for B with 7.
                        if (!akt.EqualsNoCase(seriale)) { add(); seriale = akt; records.Clear(); }
                        records.Add(lv.Record);
                        if (!tc.Update(i)) break;
                    }
                    // The last group is never closed inside the loop, so it is read here, even
                    // after a break.
                    add();
                }

                // A cancel becomes an exception so that the catch clears the partial table and
                // Load returns false.
                if (m_tc.Canceled) throw new OperationCanceledException(String.Format("Lettura {0} interrotta", tipo));
                var sort = new QuerySort(); { sort.Add(m_desc.Table); sort.Add(m_desc.Id); }
                Table.DefaultView.Sort = sort;

                if (HasLayout)
                {
                    Layout.Clear();
                    Layout[tdescr].WidthType = Data.ColumnLayoutWidthType.Fill;
                    Layout[tseriale].WidthType = Data.ColumnLayoutWidthType.Fill;
                    Layout[msys].IsVisible = false;
                    Layout[rsys].IsVisible = false;
                }
                return true;
            } }
            catch (Exception ex) { Table.Clear(); Fault.Catch(ex); return false; }
            finally { Clean(); }
            return false;
        }

        /// <summary>
        /// Builds (parent serial = key serial AND parent record = key record); in document-link
        /// mode it ORs the same test on the child pair, so links are found whichever side holds the
        /// key.
        /// </summary>
        private Data.QueryExpression ValuesFilter(LinkValues lv)
        {
            Data.QueryExpression filter = new Data.QueryExpression(); Action<ColumnsPair> addfilter = (_cols) =>
            {
                var item = new Data.QueryExpression();
                item.And(new Data.QueryCondition().SetColumn(_cols.Table, Data.QueryOperator.Equal, lv.Seriale));
                item.And(new Data.QueryCondition().SetColumn(_cols.Id, Data.QueryOperator.Equal, lv.Record));
                filter.Or(item);
            };
            addfilter(m_parent);
            if (m_docLinks) addfilter(m_child);
            return filter;
        }
        /// <summary>
        /// Reads the dossier or document link table according to the mode, filtered by the argument
        /// or by default on the links of m_source. Each row yields its child-side key, and in
        /// document-link mode its parent-side key too. The source key and keys already listed are
        /// skipped, so m_lvs keeps distinct keys in order of discovery, which the cascade relies
        /// on.
        /// </summary>
        private void Collect(Data.QueryExpression filter = null)
        {
            using (var tc = new Threading.TaskControl("Verifica")) using (Recordset rs =
                (!m_docLinks) ? (Recordset)new DbDossierLink(m_config) : new DbDocLink(m_config))
            {
                rs.Filter = filter ?? ValuesFilter(m_source);
                rs.Sequential = true; rs.Open();
                tc.Begin(rs.Count);
                int idx = 0; Action<DataRow, ColumnsPair> addval = null; addval = (_r, _cols) =>
                {
                    var lv = new LinkValues((String)_r.GetValue(_cols.Table), (Int32)_r.GetValue(_cols.Id));
                    if (!lv.Equals(m_source) && !m_lvs.Contains(lv))
                    {
                        m_lvs.Add(lv);
                        m_tc.Update(m_lvs.Count);
                    }
                };
                while (!tc.Canceled && rs.MoveNext())
                {
                    DataRow r = rs.Row; addval(r, m_child);
                    if (m_docLinks) addval(r, m_parent);
                    tc.Update(++idx);
                }
            }
        }
        /// <summary>
        /// Both overloads reject null, fix the configuration used by every recordset of the load
        /// and the source key kept out of the results, then collect its direct links.
        /// </summary>
        private void Collect(ArchivioRecord documento)
        {
            if (documento == null) throw new ArgumentException("Documento non specificato");
            m_config = documento.Config;
            m_source = new LinkValues(documento.SysSeriale, documento.SysRecord);
            Collect();
        }
        private void Collect(FascicoloRecord cartella)
        {
            if (cartella == null) throw new ArgumentException("Cartella non specificata");
            m_config = cartella.Config;
            m_source = new LinkValues(cartella.SysSeriale, cartella.SysRecord);
            Collect();
        }

        public bool LoadCartelleOf(ArchivioRecord documento) { return Load(s_dCartella, s_fDocumento, s_fCartella, () => Collect(documento)); }
        public bool LoadDocumentiOf(FascicoloRecord cartella) { return Load(s_dDocumento, s_fCartella, s_fDocumento, () => Collect(cartella)); }
        /// <summary>
        /// cascadeLevels 0 returns direct links only. Each further level queries, in one OR filter,
        /// the links of the keys added by the previous round, so 2 reaches links of links of links.
        /// A negative value never counts down to zero, so the loop then ends only when a round adds
        /// no key.
        /// </summary>
        public bool LoadDocumentiOf(ArchivioRecord documento, Int32 cascadeLevels = 0)
        {
            // Set before Load because Collect and ValuesFilter read it while Load runs.
            m_docLinks = true;
            return Load(s_dDocumento, s_aParent, s_aChild, () =>
            {
                Collect(documento); int parsed = 0;
                Data.QueryExpression filter = new Data.QueryExpression();
                while (cascadeLevels != 0)
                {
                    // parsed marks keys already expanded; only entries from parsed up to the
                    // current count are new.
                    int actual = m_lvs.Count;
                    if (parsed < actual)
                    {
                        filter.Clear();
                        for (; parsed < actual; parsed++)
                            filter.Or(ValuesFilter(m_lvs[parsed]));
                        Collect(filter); --cascadeLevels;
                    }
                    else break;
                }
            });
        }

        private class ColumnsPair
        {
            public String Table { get; set; }
            public String Id    { get; set; }
        }

        /// <summary>
        /// The first two pairs name output columns; the next two are the document and folder key
        /// columns of the dossier link table, the last two the parent and child keys of the
        /// document link table.
        /// </summary>
        private static readonly ColumnsPair
            s_dCartella = new ColumnsPair() { Table = _FASCICOLO_, Id = _CARTELLA_ },
            s_dDocumento = new ColumnsPair() { Table = _ARCHIVIO_, Id = _DOCUMENTO_ },

            s_fCartella = new ColumnsPair() { Table = "SYS_DS_SERIALE", Id = "SYS_DS_RECORD" },
            s_fDocumento = new ColumnsPair() { Table = _SYS_SERIALE_, Id = _SYS_RECORD_ },

            s_aParent = new ColumnsPair() { Table = "DB_PAR_SERIALE", Id = "DB_PAR_RECORD" },
            s_aChild = new ColumnsPair() { Table = "DB_SON_SERIALE", Id = "DB_SON_RECORD" };

        public const string _FASCICOLO_ = "FASCICOLO", _CARTELLA_ = "CARTELLA", _ARCHIVIO_ = "ARCHIVIO", _DOCUMENTO_ = "DOCUMENTO",
                            _SYS_SERIALE_ = "SYS_SERIALE", _SYS_RECORD_ = "SYS_RECORD";

        private struct LinkValues
        {
            public readonly String Seriale;
            public readonly Int32 Record;
            public LinkValues(String seriale, Int32 record) { Seriale = seriale; Record = record; }

            /// <summary>
            /// Orders by serial ignoring case, then by record number as a value.
            /// </summary>
            public static Int32 Compare(LinkValues a, LinkValues b)
            {
                int result = String.Compare(a.Seriale, b.Seriale, StringComparison.OrdinalIgnoreCase);
                if (result == 0) result = Any.Compare(a.Record, b.Record, AnyNumericCompare.ByValue);
                return result;
            }
        }

        private Boolean m_docLinks;
        /// <summary>
        /// Outer progress control of the running load; Collect reports the key count to it.
        /// </summary>
        private Threading.TaskControl m_tc;
        private ColumnsPair m_desc, m_parent, m_child;
        private List<LinkValues> m_lvs;
        /// <summary>
        /// Key of the starting record, never added to m_lvs.
        /// </summary>
        private EDMConfig m_config; private LinkValues m_source;
    }
}
