/*
 * Keeps per-column display settings for a Rowset: display order, visibility, width mode and width.
 * It reads and writes them in a configuration section, an XML file or a stream. Column entries are
 * built lazily by Init on first access from the rowset's columns, and Clear or Reset drops them,
 * so every public accessor calls Init first. Two collections share the same entries: one in column
 * order for lookup, one in display order that Position changes. Stored widths are in units of a
 * reference font width and are converted to the current FontWidth through a ratio.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using ValroVex.OS;

namespace ValroVex.Data
{
    /// <summary>
    /// Gestisce il layout delle singole colonne di un Rowset
    /// </summary>
    public class RowsetLayout : IEnumerable<IColumnLayout>
    {
        #region Dati
        
        // Implementazione di IColumnLayout per ciascuna colonna
        private class CL : IColumnLayout
        {
            /// <summary>
            /// Owning layout, which Position and Width use for ordering and font conversion.
            /// </summary>
            private readonly RowsetLayout m_layout;
            
            // Override di EffectiveWidth
            private ColumnLayoutWidthType m_wt;
            /// <summary>
            /// Width in reference-font units, where zero means no manual width; the two setters
            /// below keep it in step with m_wt.
            /// </summary>
            private int m_effective;

            public CL(RowsetLayout layout, DataColumn column)
            {
                m_layout = layout;
                Column = column;
                IsVisible = true;
            }

            public DataColumn Column { get; private set; }

            // Restituisce un valore di esempio dalla lunghezza massima ammessa dalla colonna
            public String MaxValueSample(int maxLength = 20)
            {
                String sample = "";
                int completeWith = 0;

                // Builds a string as wide as the widest value the column is expected to show, for
                // measuring. Types with a length use a run of 'M', and DateTime and Boolean use
                // fixed text. Example: a String column with MaxLength 50 and the default limit 20
                // gives twenty 'M's, and a Numeric column gives twelve.
                switch (Column.GetDataTypeKind())
                {
                    case TypeKind.DateTime:     // Format: dd/MM/yyyy hh:mm:ss
                        sample = "99/99/9999 99:99:99MM";
                        break;
                    case TypeKind.Boolean:      // True or False
                        sample = "MMMMM";
                        break;
                    case TypeKind.Numeric:      // 12 digit
                        completeWith = 12;
                        break;
                    case TypeKind.String:       // La dimensione massima ammessa dalla colonna
                        completeWith = Column.MaxLength;
                        break;
                }

                // The limit is forced into 1..250, with zero or a negative value meaning 20.
                if (maxLength <= 0) maxLength = 20;
                if (maxLength > 250) maxLength = 250;

                if (completeWith > maxLength) completeWith = maxLength;
                // A non-positive length, such as a String column without a MaxLength, keeps the
                // fixed text, which is empty for other type kinds. Fixed text is cut to the limit,
                // so the 21-character DateTime sample becomes 20 characters by default.
                if (completeWith > 0) sample = new String('M', completeWith);
                else if (sample.Length > maxLength) sample = sample.Substring(0, maxLength);

                return sample;
            }

            public int Position
            {
                // -1 when the layout cannot be initialised.
                get { return m_layout.PositionOf(this); }
                // Moves the entry in display order only; invalid or unchanged positions are
                // ignored.
                set { m_layout.ChangePositionOf(this, value); }
            }

            public int Alignment
            {
                get { return Any.GetTypeAlignment(Column.DataType); }
            }

            public ColumnLayoutWidthType WidthType
            {
                get { return m_wt; }
                set
                {
                    m_wt = value;
                    // Leaving Manual discards the stored width, so a later switch back to Manual
                    // starts from zero.
                    if (m_wt != ColumnLayoutWidthType.Manual) m_effective = 0;
                }
            }

            public bool IsAutoWidth
            {
                get { return m_wt == ColumnLayoutWidthType.Auto; }
            }

            public bool IsFillWidth
            {
                get { return m_wt == ColumnLayoutWidthType.Fill; }
            }

            public bool IsManualWidth
            {
                get { return m_wt == ColumnLayoutWidthType.Manual; }
            }

            public int EffectiveWidth
            {
                get { return m_effective; }
                set
                {
                    m_effective = value;
                    // Any positive width forces Manual. Setting zero from Manual falls back to
                    // Auto, while Fill keeps its mode.
                    if (m_effective > 0) m_wt = ColumnLayoutWidthType.Manual;
                    else
                    {
                        if (m_wt == ColumnLayoutWidthType.Manual) m_wt = ColumnLayoutWidthType.Auto;
                    }
                }
            }

            public int Width
            {
                // The getter scales the stored width to the current font and the setter scales
                // back, so a value read and written again stays the same apart from rounding.
                get { return m_layout.ConvertWidth(EffectiveWidth); }
                set { EffectiveWidth = m_layout.ConvertWidth(value, true); }
            }

            public bool IsVisible { get; set; }
        }

        protected Rowset Rowset { get; private set; }

        /// <summary>
        /// Entries in the rowset's column order; null until Init succeeds, which is what IsInit
        /// tests.
        /// </summary>
        private CL[] m_cls;
        /// <summary>
        /// The same entries in display order; an entry's index in this list is its Position.
        /// </summary>
        private List<CL> m_sorted;
        
        protected bool IsInit
        {
            get { return m_cls != null; }
        }
        #endregion

        #region Creazione/Inizializzazione
        public RowsetLayout(Rowset rowset, PathItem file = default(PathItem), String name = null)
        {
            Rowset = rowset;

            FontWidth = 0;
            FilePath = file;
            Name = name;

            Clear();
        }

        public void Clear()
        {
            // Only drops the entries; the next access rebuilds them with defaults from the
            // rowset's current columns.
            if (IsInit)
            {
                m_cls = null;
                m_sorted = null;
            }
        }

        protected virtual void OnInit() { }

        private bool Init()
        {
            // A missing or disposed rowset discards any entries and reports not initialised;
            // otherwise the entries are built once and reused.
            if ((Rowset == null) || Rowset.IsDisposed) Clear();
            else if (!IsInit)
                try
                {
                    using (Fault.ActionThrow())
                    {
                        m_sorted = new List<CL>();
                        // Every entry starts visible with Auto width, and display order equals
                        // column order.
                        foreach(DataColumn column in Rowset.Columns) m_sorted.Add(new CL(this, column));
                        m_cls = m_sorted.ToArray();
                        // OnInit runs inside the same try, so an exception from an override also
                        // discards the new entries.
                        OnInit();
                    }
                }
                catch (Exception e)
                {
                    using (Fault.ActionMessage())
                    {
                        Fault.Catch(e);
                    }
                    // After a failure the layout stays uninitialised, and Init tries again on the
                    // next call.
                    Clear();
                }
            return IsInit;
        }
        #endregion

        #region Accesso

        // Numero delle colonne
        public int Count
        {
            get { return !Init() ? 0 : m_cls.Length; }
        }

        public IColumnLayout this[int index]
        {
            // An out-of-range index returns null rather than throwing.
            get { return (!Init() || !m_cls.IsValidIndex(index)) ? null : m_cls[index]; }
        }

        public IColumnLayout this[DataColumn column]
        {
            get { return (!Init() || (column == null)) ? null : Array.Find(m_cls, (_cl) => _cl.Column == column); }
        }

        public IColumnLayout this[String name]
        {
            get
            {
                name = name.ValidTrimmedString();
                // Both sides are trimmed and compared without case, and the first matching column
                // wins; a blank name gives null.
                return (!Init() || (name == null)) ? null : Array.Find(m_cls, (_cl) => _cl.Column.ColumnName.Trim().EqualsNoCase(name));
            }
        }

        public IEnumerator<IColumnLayout> GetEnumerator()
        {
            // Enumerates in column order, not display order, which Sorted gives instead. Yields
            // nothing when the layout is not initialised.
            if (Init()) foreach (var _cl in m_cls) yield return _cl;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        #endregion

        #region Posizione in ordine di visualizzazione
        // Restituisce la posizione della colonna specificata in ordine di visualizzazione
        private int PositionOf(CL cl)
        {
            return !Init() ? -1 : m_sorted.IndexOf(cl);
        }

        // Cambia la posizione di visualizzazione di una colonna
        private void ChangePositionOf(CL cl, int position)
        {
            int p = PositionOf(cl);
            // The target must be a valid index among all columns.
            if ((p >= 0) && m_cls.IsValidIndex(position) && (position != p))
            {
                // Removing before inserting shifts the entries in between by one: moving from 0 to
                // 2 in [A,B,C] gives [B,C,A].
                m_sorted.RemoveAt(p);
                m_sorted.Insert(position, cl);
            }
        }

        public IColumnLayout[] Sorted()
        {
            // Returns a copy, so changing the array does not reorder the layout.
            return !Init() ? null : m_sorted.ToArray();
        }
        #endregion

        #region Fattore correttivo in base alle dimensioni dei caratteri utilizzati
        /// <summary>
        /// Reference font width that the stored column widths are measured in.
        /// </summary>
        private int m_effective;
        /// <summary>
        /// Current font width, set through FontWidth.
        /// </summary>
        private int m_actual;
        /// <summary>
        /// Ratio actual/effective used by ConvertWidth; it stays 1 when either width is unknown.
        /// </summary>
        private double m_factor = 1.0d;

        // Aggiorna il fattore correttivo in base alle dimensioni
        private void UpdateFontFactor(int actual = -1, int effective = -1)
        {
            // Recomputes the ratio from scratch, and a negative argument keeps the stored value.
            // When no reference width is known it adopts the current one, so widths saved now are
            // in current units. Example: reference 7 and actual 8 give 8/7 ≈ 1.143.
            m_factor = 1.0d;
            
            if (actual >= 0) m_actual = actual;
            if (effective >= 0) m_effective = effective;
            
            if (m_effective != m_actual)
            {
                if (m_effective == 0)
                    m_effective = m_actual;
                else if (m_actual > 0)
                    m_factor = ((double)m_actual) / ((double)m_effective);
            }
        }

        public int FontWidth
        {
            set { UpdateFontFactor(actual: value); }
            get { return m_actual; }
        }

        public const String FontWidthSample = "MI0";

        // Converte una dimensione effettiva in una applicabile correntemente e viceversa
        private int ConvertWidth(int width, bool effective = false)
        {
            // With ratio 8/7, a stored 70 converts to 80 for display, and 80 entered converts back
            // to 70. Zero and negative widths always give 0.
            if ((width > 0) && (m_factor != 1.0d))
            {
                var w = (double)width;
                width = (int)Math.Round(effective ? (w / m_factor) : (w * m_factor));
            }

            return width <= 0 ? 0 : width;
        }
        #endregion

        #region Caricamento/Salvataggio

        private void ColumnsSectionException(IConfigSection section)
        {
            // Guard used at the start of load and save, throwing when the section is null.
            if (section == null) throw new ArgumentException("Sezione non specificata");
        }

        protected virtual void OnLoadFromSection(IConfigSection section)
        {
        }

        public bool LoadFromSection(IConfigSection section)
        {
            bool r = Init();
            
            if (r)
                try
                {
                    using (Fault.ActionThrow())
                    {
                        ColumnsSectionException(section);

                        // The reference font width is read first, so the widths set below convert
                        // against it.
                        UpdateFontFactor(effective: section.GetValue(s_fontwidth, 0));

                        var columns = section.Section(s_columns);
                        var names = columns.GetSectionNames();

                        // A column's index among the saved section names gives its display
                        // position, and names match without case. Columns missing from the section
                        // get Auto width and become visible but keep their current position.
                        foreach (var cl in m_cls)
                        {
                            var name = cl.Column.ColumnName;
                            int p = Array.FindIndex(names, (_name) => _name.EqualsNoCase(name));
                            if (p >= 0)
                            {
                                var confs = columns.Section(name);

                                // A saved index beyond the current column count is ignored by
                                // ChangePositionOf.
                                cl.Position = p;
                                // An absent or zero width turns a Manual column back to Auto
                                // through EffectiveWidth's setter.
                                cl.EffectiveWidth = confs.GetValue(s_width, 0);
                                cl.IsVisible = confs.GetValue(s_isvisible, true);
                            }
                            else
                            {
                                cl.EffectiveWidth = 0;
                                cl.IsVisible = true;
                            }
                        }

                        OnLoadFromSection(section);
                    }
                }
                catch (Exception e)
                {
                    // Errors are reported through Fault.Catch and turned into false; columns
                    // already updated keep their new values.
                    r = false;
                    Fault.Catch(e);
                }

            return r;
        }

        protected virtual void OnSaveToSection(IConfigSection section)
        {
        }

        public bool SaveToSection(IConfigSection section)
        {
            bool r = Init();

            if (r)
                try
                {
                    using (Fault.ActionThrow())
                    {
                        ColumnsSectionException(section);

                        // Saves the reference width, not the current one, because stored widths
                        // are in its units.
                        section.SetValue(s_fontwidth, m_effective);
                        // The columns section is rebuilt, so columns no longer in the rowset leave
                        // no entries.
                        section.RemoveSection(s_columns);

                        var columns = section.Section(s_columns);
                        // Writing in display order lets LoadFromSection read each column's
                        // position back from its index among the section names.
                        foreach (var cl in m_sorted)
                        {
                            var confs = columns.Section(cl.Column.ColumnName);
                            // Only non-default values carry data: width for Manual columns and
                            // visibility when hidden. Any.Null is written otherwise.
                            confs.SetValue(s_width, cl.IsManualWidth ? new Any(cl.EffectiveWidth) : Any.Null);
                            confs.SetValue(s_isvisible, cl.IsVisible ? Any.Null : new Any(false));
                        }
                        OnSaveToSection(section);
                    }
                }
                catch (Exception e)
                {
                    r = false;
                    Fault.Catch(e);
                }

            return r;
        }

        private const String s_fontwidth = "FontWidth";
        private const String s_columns = "Columns";
        private const String s_width = "Width";
        private const String s_isvisible = "IsVisible";
        /// <summary>
        /// Section name used when none is given.
        /// </summary>
        private const String s_name = "Layout";

        private enum LayoutOp
        {
            Load,
            Save,
            Reset
        }

        private bool FileOperation(LayoutOp op, PathItem file, Stream stream, String name)
        {
            bool r = true;

            try
            {
                using (Fault.ActionThrow())
                {
                    // Shared body of the stream and file variants; a stream, when given, takes
                    // precedence over the file.
                    bool save = (op == LayoutOp.Save);
                    bool isStream = stream != null;

                    if (save)
                    {
                        // Saving needs a target; loading or resetting without one does nothing.
                        if (!isStream && !file.IsSet) throw new ArgumentException("File di layout non specificato");
                    }

                    var xml = new ConfigXml(file);
                    // Without a stream and with no existing file, load and reset do nothing and
                    // still return true, while a save starts from an empty document.
                    if (isStream || file.FileExists() || save)
                    {
                        if (isStream || file.FileExists())
                        {
                            // Existing content is read first, so sections other than the named one
                            // are preserved when writing.
                            if (isStream) xml.LoadFrom(stream);
                            else xml.Load();
                        }

                        name = name.ValidTrimmedString(s_name);
                        switch (op)
                        {
                            case LayoutOp.Load:
                                // The bool results of LoadFromSection and SaveToSection are not
                                // used here; their errors are reported inside them.
                                LoadFromSection(xml.Section(name));
                                break;
                            case LayoutOp.Save:
                                SaveToSection(xml.Section(name));
                                break;
                            case LayoutOp.Reset:
                                xml.RemoveSection(name);
                                break;
                        }

                        // Load never writes back.
                        if (op != LayoutOp.Load)
                        {
                            if (isStream) xml.SaveTo(stream);
                            else xml.Save();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                r = false;
                Fault.Catch(e, file);
            }

            return r;
        }

        public PathItem FilePath { get; protected set; }
        public String Name
        {
            get { return m_name; }
            // A null or blank name becomes "Layout".
            protected set { m_name = value.ValidTrimmedString(s_name); }
        }
        private String m_name;

        // Caricamento/Salvataggio da/in stream
        public bool LoadFrom(Stream stream, String name = null) { return Init() ? FileOperation(LayoutOp.Load, PathItem.Empty, stream, name) : false; }
        public bool SaveTo(Stream stream, String name = null) { return Init() ? FileOperation(LayoutOp.Save, PathItem.Empty, stream, name) : false; }

        // Caricamento/Salvataggio da/in file
        public bool LoadFrom(PathItem file, String name = null) { return Init() ? FileOperation(LayoutOp.Load, file, null, name) : false; }
        public bool SaveTo(PathItem file, String name = null) { return Init() ? FileOperation(LayoutOp.Save, file, null, name) : false; }

        // Reset stream/file
        public bool ResetIn(Stream stream, String name = null) { return FileOperation(LayoutOp.Reset, PathItem.Empty, stream, name); }
        public bool ResetIn(PathItem file, String name = null) { return FileOperation(LayoutOp.Reset, file, null, name); }

        protected virtual void OnLoad() { }

        public bool Load()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    // Without a FilePath only OnLoad runs. LoadFrom's result is not passed on, so
                    // false comes only from an exception reaching the catch.
                    if (FilePath.IsSet)
                        LoadFrom(FilePath, Name);
                    OnLoad();
                }
                return true;
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        protected virtual void OnSave() { }

        public bool Save()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    if (FilePath.IsSet)
                        SaveTo(FilePath, Name);
                    OnSave();
                }
                return true;
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        protected virtual void OnReset() { }

        public bool Reset()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    // Entries are dropped first, so the next access rebuilds defaults whatever the
                    // file held.
                    Clear();

                    if (FilePath.IsSet)
                        ResetIn(FilePath, Name);
                    OnReset();
                }
                return true;
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }
        #endregion
    }
}
