using System;
using System.Collections.Generic;
using System.Data;

namespace ValroVex.Data
{
    // ************************************************************ RowsetMerger

    internal class RowsetMerger : RowsetTask
    {
        // **** Attributi

        protected Rowset m_target;

        private string[] m_skip;
        private bool m_identity;

        private RowsetCheck m_dup;
        private string[] m_custom;

        private bool m_overwrite;
        private bool m_skipfailure;

        private class ColumnsPair
        {
            public ColumnsPair(DataColumn source, DataColumn target)
            { Source = source; Target = target; }
            public DataColumn Source { get; private set; }
            public DataColumn Target { get; private set; }
        }

        private readonly ColumnMap m_map = new ColumnMap();
        private bool m_unmapped = true;

        private readonly List<ColumnsPair> m_check = new List<ColumnsPair>();
        private readonly List<ColumnsPair> m_copy = new List<ColumnsPair>();

        // **** Eventi

        public event EventHandler<RowsetTaskRowEventArgs>
            BeforeRow;

        public event EventHandler<RowsetMergerRowEventArgs>
            AfterCheck, AfterCopy, AfterUpdate, UpdateFailed;

        public event EventHandler<RowsetTaskRowEventArgs>
            AfterRow;

        // **** Interfaccia

        public RowsetMerger(Rowset source = null, Rowset target = null, string name = "RowsetMerger")
            : base(source, name)
        {
            Target = target;
        }

        public Rowset Target
        {
            get { return m_target; }
            set { if (!IsRunning) m_target = value; }
        }

        public ColumnMap MapColumns
        {
            get { return m_map; }
        }

        public bool UnmappedColumns
        {
            get { return m_unmapped; }
            set { if (!IsRunning) m_unmapped = value; }
        }

        public bool PreserveIdentity
        {
            get { return m_identity; }
            set { if (!IsRunning) m_identity = value; }
        }

        public RowsetCheck DuplicateCheck
        {
            get { return m_dup; }
            set { if (!IsRunning) m_dup = value; }
        }

        public string[] CustomCheck
        {
            get { return m_custom; }
            set { if (!IsRunning) m_custom = value; }
        }

        public string[] SkipColumns
        {
            get { return m_skip; }
            set { if (!IsRunning) m_skip = value; }
        }

        public bool Overwrite
        {
            get { return m_overwrite; }
            set { if (!IsRunning) m_overwrite = value; }
        }

        public bool SkipFailure
        {
            get { return m_skipfailure; }
            set { if (!IsRunning) m_skipfailure = value; }
        }

        private bool AddColumnPair(List<ColumnsPair> list, DataColumn target)
        {
            DataColumn source = null;
            if (target != null)
            {
                string name = target.ColumnName;
                if (m_map.Count > 0)
                {
                    int index = m_map.IndexOf(name);
                    if (index >= 0) name = m_map[index].Source;
                    else if (!m_unmapped) name = null;
                }
                if (!name.IsNullOrEmpty(false) && m_source.Columns.Contains(name))
                {
                    source = m_source.Columns[name];
                    list.Add(new ColumnsPair(source, target));
                }
            }
            return (source != null);
        }

        protected override void OnBeforeTask(object sender, EventArgs e)
        {
            base.OnBeforeTask(sender, e);
            if (TC.Success)
            {
                if (m_source == null) throw new ArgumentException("Recordset sorgente non specificato");
                if (m_target == null) throw new ArgumentException("Recordset destinazione non specificato");

                // **** Colonne controllo duplicati

                m_check.Clear();

                switch (m_dup)
                {
                    case RowsetCheck.Identity:

                        AddColumnPair(m_check, m_target.IdentityColumn);
                        break;

                    case RowsetCheck.PrimaryKey:

                        DataColumn[] keys = m_target.PrimaryKey;
                        for (int i = 0; i < keys.Length; i++) AddColumnPair(m_check, keys[i]);
                        break;

                    case RowsetCheck.Custom:

                        if (m_custom == null) throw new ArgumentException("Colonne per il controllo duplicati non specificate");
                        for (int i = 0; i < m_custom.Length; i++)
                            if (!(m_target.Columns.Contains(m_custom[i]) && AddColumnPair(m_check, m_target.Columns[m_custom[i]])))
                                throw new InvalidOperationException($"Colonna '{m_custom[i]}' non usabile per il controllo duplicati");
                        break;
                }

                // **** Colonne da copiare

                m_copy.Clear();

                DataColumnCollection columns = m_target.Columns;

                for (int i = 0; i < columns.Count; i++)
                {
                    DataColumn column = columns[i];

                    bool copy = (m_skip != null ? Array.IndexOf(m_skip, column.ColumnName) < 0 : true);
                    if (copy && !m_identity) copy = !column.AutoIncrement;

                    if (copy) AddColumnPair(m_copy, column);
                }

                if (m_copy.Count == 0)
                    throw new InvalidOperationException("Nessuna colonna corrispondente tra i due recordset");

                m_target.BeginUpdates();
            }
        }

        protected virtual void OnBeforeRow(object sender, RowsetTaskRowEventArgs e)
        {
            if (BeforeRow != null) BeforeRow(sender, e);
        }

        protected virtual void OnAfterCheck(object sender, RowsetMergerRowEventArgs e)
        {
            if (AfterCheck != null) AfterCheck(sender, e);
        }

        protected virtual void OnAfterCopy(object sender, RowsetMergerRowEventArgs e)
        {
            if (AfterCopy != null) AfterCopy(sender, e);
        }

        protected virtual void OnAfterUpdate(object sender, RowsetMergerRowEventArgs e)
        {
            if (AfterUpdate != null) AfterUpdate(sender, e);
        }

        protected virtual void OnUpdateFailed(object sender, RowsetMergerRowEventArgs e)
        {
            if (UpdateFailed != null) UpdateFailed(sender, e);
        }

        protected virtual void OnAfterRow(object sender, RowsetTaskRowEventArgs e)
        {
            if (AfterRow != null) AfterRow(sender, e);
        }

        private void RowCheck(RowsetMergerRowEventArgs e)
        {
            e.Target = null;
            if (m_check.Count > 0)
            {
                QueryExpression where = new QueryExpression();
                int index;

                for (index = 0; index < m_check.Count; index++)
                    where.And(new QueryCondition().SetColumn(
                        m_check[index].Target,
                        QueryOperator.Equal,
                        e.Source.GetValue(m_check[index].Source, DataRowVersion.Default)));

                DataRow[] items = m_target.Table.Select(where);
                if (items.Length > 0) e.Target = items[0];
            }
        }

        private void RowCopy(RowsetMergerRowEventArgs e)
        {
            for (int index = 0; index < m_copy.Count; index++)
            {
                Any value = e.Source.GetValue(m_copy[index].Source, DataRowVersion.Default);
                if (!value.IsDBNull || e.Action == RowsetAction.Overwrite) e.Target.SetValue(m_copy[index].Target, value);
            }
        }

        protected override void OnRow(object sender, RowsetTaskRowEventArgs e)
        {
            OnBeforeRow(this, e);
            if (TC.Success)
            {
                RowsetMergerRowEventArgs item = new RowsetMergerRowEventArgs(e);

                RowCheck(item);
                item.Action = (item.Target == null ? RowsetAction.Append :
                    (m_overwrite ? RowsetAction.Overwrite : RowsetAction.Skip));

                OnAfterCheck(this, item);
                if (TC.Success && (item.Action != RowsetAction.Skip))
                {
                    bool append = (item.Action == RowsetAction.Append);
                    if (append) item.Target = m_target.NewRow();

                    RowCopy(item);
                    OnAfterCopy(this, item);

                    if (append) m_target.Add(item.Target);
                    if (TC.Success)
                    {
                        using (new Fault(m_skipfailure ? FaultActions.Ignore : FaultActions.Exception, FaultSeverity.Warning))
                        {
                            if (m_target.Update()) OnAfterUpdate(this, item);
                            else
                            {
                                OnUpdateFailed(this, item);
                                if (!(item.Target.RowState == DataRowState.Unchanged))
                                {
                                    m_target.CancelUpdate();
                                    item.Action = RowsetAction.Skip;
                                }
                            }
                        }
                    }
                    if (!TC.Success) item.Action = RowsetAction.Skip;
                }
            }
            OnAfterRow(this, e);
        }

        protected override void OnAfterTask(object sender, EventArgs e)
        {
            m_target.EndUpdates();
            base.OnAfterTask(sender, e);
        }
    }

    // ************************************************************ RowsetTaskRowEventArgs

    internal class RowsetTaskRowEventArgs : EventArgs
    {
        public RowsetTaskRowEventArgs(DataRow row) { Row = row; }

        public DataRow Row { get; private set; }
    }
}
