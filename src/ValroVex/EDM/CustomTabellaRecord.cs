/*
 * Base for records of a CustomTabella recordset that carry three system columns: a record id, a
 * serial name and a stored description. Attaching caches the source's Info, which gates HasConfig
 * and is handed out through Info and into copied records. InitValues fills the serial name and, on
 * the Sql engine, reads the record id with an EXEC GetIdentity call. BuildDescrizione joins the
 * source's description columns, and PostUpdateDescrizione writes that text to the database with an
 * UPDATE keyed on SysRecord, then brings the in-memory row in line.
 */
using System;
using System.Data;
using ValroVex.Data;
using ValroVex.DB;

namespace ValroVex.EDM {
    public abstract class CustomTabellaRecord<TRecordset, TRecord> : EDMRecord<TRecordset, TRecord>
        where TRecordset : CustomTabella<TRecordset, TRecord>
        where TRecord : CustomTabellaRecord<TRecordset, TRecord>, new() {
#region Props
        public const String _SYS_DESCR_ = "SYS_DESCR";
        public const String _SYS_SERIALE_ = "SYS_SERIALE";
        public const String _SYS_RECORD_ = "SYS_RECORD";

        protected DbElencoRecord m_info;

        public Int32 SysRecord {
            // -1 is passed as the fallback, the same value InitValues falls back to.
            get { return GetValue(_SYS_RECORD_, -1); }
            private set { SetValue(_SYS_RECORD_, value); }
        }

        public String SysSeriale {
            get { return GetValue(_SYS_SERIALE_); }
            private set { SetValue(_SYS_SERIALE_, value); }
        }

        public String SysDescr {
            get { return GetValue(_SYS_DESCR_); }
            private set { SetValue(_SYS_DESCR_, value); }
        }

        protected override void OnPostAttach() {
            base.OnPostAttach();
            // Without a source, m_info becomes null, so HasConfig turns false and Info returns
            // null.
            m_info = Source?.Info;
        }

        protected override bool HasConfig {
            get {
                return base.HasConfig && m_info.IsNotNull();
                    }
        }

        public DbElencoRecord Info {
            get {
                // Returns m_info.Copy() rather than the cached object.
                return HasConfig ? m_info.Copy() : null;
            }
        }

        #endregion

        protected override void OnPostCopyValuesTo(TRecord target) {
            base.OnPostCopyValuesTo(target);
            // The target gets its own Copy() of the info, or null when there is none.
            target.m_info = m_info.IsNotNull() ? m_info.Copy() : null;
        }

        /// <summary>
        /// Reads m_info and Source without null checks, so it needs an attached record with info
        /// present.
        /// </summary>
        internal virtual void InitValues() {
            SysSeriale = m_info.SysSeriale;
            var db = Source.Database;
            if (db.Engine == DatabaseEngine.Sql) {
                using(var dbc=new DatabaseConnection(db,DataAccess.Read)) {
                    // Only runs on the Sql engine; on other engines SysRecord keeps its current
                    // value.
                    SysRecord = dbc.ExecuteScalar<Int32>("EXEC GetIdentity '{0}'".With(m_info.SysSeriale.FormatName()), -1);
                }
            }
        }

        public bool ApplyDizionario(DataColumn column, IDizionarioEntry entry = null) {
            try {
                using(Fault.ActionThrow(FaultSeverity.Warning)) {
                    // Any exception from here on, including one from _DeletedException, ends in
                    // the catch, which reports it and returns false.
                    _DeletedException();
                    return Source.ApplyDizionario(this, column, entry);
                }
                
            } catch(Exception e) {
                Fault.Catch(e);
                return false;
            }
        }

        public bool ApplyDizionario(String column,IDizionarioEntry entry=null) {
            // An unattached record returns false without looking the column up.
            return IsAttached ? ApplyDizionario(Source.Table.GetColumn(column), entry) : false;
        }

        public String BuildDescrizione(String sep=" ") {
            var res = "";
            if(IsAttached) {
                using(Fault.ActionNone(FaultSeverity.Information)) {
                    var cols = Source.GetDescrizioneColumns();
                    if(cols != null) {
                        res = Row.ConcatValues(cols, sep);
                        var l = Source.Columns[_SYS_DESCR_].MaxLength;
                        // With MaxLength 10, "Rossi Mario" (11 characters) becomes "Rossi Mari"; a
                        // MaxLength of 0 or less skips the cut.
                        if(l > 0 && res.Length > l) res = res.Substring(0, l);
                    }
                }
            }
            return res;
        }

        internal bool PostUpdateDescrizione() {
            var ret = true;
            // Captured before SysDescr is set, so only a row with no earlier pending edits is
            // accepted or rolled back below.
            bool unch = Row.RowState == DataRowState.Unchanged;
            try {
                using(Fault.ActionThrow(FaultSeverity.Warning)) {
                    var w = new QueryWhere();
                    w.Expression.And(new QueryCondition().SetColumn(_SYS_RECORD_, QueryOperator.Equal, SysRecord));
                    var descr = BuildDescrizione();
                    var sql = "UPDATE {0} SET {1} {2}".With(m_info.SysSeriale.FormatName(), new QueryAssignment().SetDataValue(_SYS_DESCR_, descr, null), w);
                    using(var dbc = new DatabaseConnection(Source.Database, DataAccess.Updatable)) {
                        dbc.Execute(sql);
                    }
                    SysDescr = descr;
                    // The database already holds the new text, so accepting keeps the row from
                    // looking modified.
                    if(unch) Row.AcceptChanges();
                }
            } catch(Exception e) {
                ret = false;
                if(unch) Row.RejectChanges();
                Fault.Catch(e);
            }
            return ret;
        }
    }
}
