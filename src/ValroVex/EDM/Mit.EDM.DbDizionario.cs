/*
 * Reads dictionary definitions from DB_DIZIONARIO and the DB_DIZIONARIO_LINK rows that relate them
 * to a serial. GetItem loads one definition by ID and returns a copy of its row. A
 * DbDizionarioRecord derives its DizionarioType from its table name. GetDizionario builds the
 * matching IDizionario, opens it and stores it in the config's cache.
 */
using System;


namespace ValroVex.EDM
{
    public sealed class DbDizionario : EDMRecordset<DbDizionario, DbDizionarioRecord>
    {
        public DbDizionario(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = DbDizionarioRecord._ID_DIZIONARIO_;
            DescColumn = DbDizionarioRecord._DIZIONARIO_;
        }

        /// <summary>
        /// Returns a copy of the row whose ID equals the trimmed id. An empty id or no match raises
        /// ArgumentException inside the block. Every exception goes to Fault.Catch, and if that
        /// returns, the result is null.
        /// </summary>
        public static DbDizionarioRecord GetItem(EDMConfig config, String id)
        {
            DbDizionarioRecord result = null;
            try
            {
                using (Fault.ActionThrow())
                {
                    using (var d = new DbDizionario(config))
                    {
                        id = id.ValidTrimmedString();
                        if (id.Length == 0) throw new ArgumentException("L'ID del dizionario non è stato specificato");
                        d.OpenRowById(id, null);
                        if (d.IsEmpty) throw new ArgumentException(String.Format("ID '{0}' non trovato", id));
                        // The copy is taken before the recordset is disposed at the end of the
                        // using block.
                        result = d.Row.Copy();
                    }
                }
            }
            catch (Exception ex) { Fault.Catch(ex); }
            return result;
        }

        public const String _TABLE_ = "DB_DIZIONARIO";
    }
    public sealed class DbDizionarioLink : EDMRecordset<DbDizionarioLink, DbDizionarioLinkRecord>
    {
        public DbDizionarioLink(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = DbDizionarioLinkRecord._PROG_DIZ_; ParentIdColumn = DbDizionarioLinkRecord._SYS_SERIALE_;
        }

        public const String _TABLE_ = "DB_DIZIONARIO_LINK";
    }
    public sealed class DbDizionarioLinkRecord : EDMRecord<DbDizionarioLink, DbDizionarioLinkRecord>
    {
        public String IdDizionario
        {
            get { return (String)GetValue(_ID_DIZIONARIO_); }
            set { SetValue(_ID_DIZIONARIO_, value); }
        }

        public String SysSeriale
        {
            get { return (String)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }

        public String Field
        {
            get { return (String)GetValue(_FIELD_); }
            set { SetValue(_FIELD_, value); }
        }
        public String FieldToFind
        {
            get { return (String)GetValue(_FIELD_TO_FIND_); }
            set { SetValue(_FIELD_TO_FIND_, value); }
        }

        public String FieldCompileVal
        {
            get { return (String)GetValue(_FIELD_COMPILE_VAL_); }
            set { SetValue(_FIELD_COMPILE_VAL_, value); }
        }
        public String FieldCompileDes
        {
            get { return (String)GetValue(_FIELD_COMPILE_DES_); }
            set { SetValue(_FIELD_COMPILE_DES_, value); }
        }

        public Int32 ProgDiz
        {
            // Read-only. -1 is the fallback value passed to GetValue.
            get { return GetValue<Int32>(_PROG_DIZ_, -1); }
        }

        public const String
            _ID_DIZIONARIO_ = "ID_DIZIONARIO",

            _SYS_SERIALE_ = "SYS_SERIALE",

            _FIELD_ = "FIELD",
            _FIELD_TO_FIND_ = "FIELD_TO_FIND",

            _FIELD_COMPILE_VAL_ = "FIELD_COMPILE_VAL",
            _FIELD_COMPILE_DES_ = "FIELD_COMPILE_DES",

            _PROG_DIZ_ = "PROG_DIZ";
    }
    public sealed class DbDizionarioRecord : EDMRecord<DbDizionario, DbDizionarioRecord>
    {
        public String Id
        {
            get { return (String)GetValue(_ID_DIZIONARIO_); }
            set { SetValue(_ID_DIZIONARIO_, value); }
        }
        public String Dizionario
        {
            get { return (String)GetValue(_DIZIONARIO_); }
            set { SetValue(_DIZIONARIO_, value); }
        }
        public String NomeTabella
        {
            get { return (String)GetValue(_NOME_TABELLA_); }
            set { SetValue(_NOME_TABELLA_, value); }
        }

        /// <summary>
        /// Carries the cached table name and type over, so a copy reports the same Type without
        /// looking it up again.
        /// </summary>
        protected override void OnPostCopyValuesTo(DbDizionarioRecord target)
        {
            base.OnPostCopyValuesTo(target);
            target.m_tabella = m_tabella;
            target.m_type = m_type;
        }

        private String m_tabella;
        private DizionarioType m_type = DizionarioType.Custom;
        /// <summary>
        /// Recomputed only when NomeTabella differs, ignoring case, from the name last used. A name
        /// that matches no DizionarioType string gives Custom, and the cached type starts as
        /// Custom.
        /// </summary>
        public DizionarioType Type
        {
            get
            {
                String nome = NomeTabella;
                if (!m_tabella.EqualsNoCase(nome))
                using (Fault.ActionNone())
                {
                    m_tabella = nome;
                    m_type = EnumStringAttribute.FirstItemWithString(nome, DizionarioType.Custom);
                }
                return m_type;
            }
        }

        /// <summary>
        /// Returns null without a config, or when anything in the block throws, after Fault.Catch.
        /// Custom dictionaries are keyed by their trimmed table name and require one; other types
        /// are keyed by their enum string. For example, a Custom table CLIENTI uses the cache key
        /// GetDizionario_CLIENTI. With cached false the cache is not read, but the new dictionary
        /// still replaces the stored one.
        /// </summary>
        public IDizionario GetDizionario(Boolean cached = false)
        {
            IDizionario dizionario = null;
            if (HasConfig)
            try
            {
                using (Fault.ActionThrow())
                {
                    Config.NotExistsException();
                    DizionarioType type = Type;
                    String name = null, strkey = "";
                    if (type == DizionarioType.Custom)
                    {
                        name = NomeTabella.ValidTrimmedString();
                        if (name.Length == 0) throw new InvalidOperationException("Nome tabella mancante");
                        strkey = name;
                    }
                    else strkey = EnumStringAttribute.FirstStringOf(type, null);
                    strkey = String.Format("GetDizionario_{0}", strkey);
                    // verifico la presenza del dizionario richiesto
                    // e se è ancora valido in cache
                    dizionario = cached ? Config.Cache[strkey].To<IDizionario>() : null;
                    // A cached dictionary is reused only while it is at most 10 seconds old. An
                    // older one is disposed and rebuilt, and the new one is opened before it is
                    // stored.
                    if (dizionario == null || dizionario.Age.TotalSeconds > 10)
                    {
                        // se non è valido, rimuovo quello esistente e ne ricreo uno nuovo
                        Config.Cache[strkey].DisposeIfValid();
                        switch (type)
                        {
                            case DizionarioType.Anagrafiche: dizionario = new FiscoAnagrafiche(Config); break;
                            case DizionarioType.TipoDocF: dizionario = new SysTipoDocF(Config); break;
                            case DizionarioType.Registri: dizionario = new SysRegistri(Config); break;
                            // Custom and every other type not listed here get a CustomDizionario
                            // built on the table name.
                            default: dizionario = new CustomDizionario(name, Config); break;
                        }
                        dizionario.OpenFiltered();
                        Config.Cache[strkey] = dizionario;
                    }
                }
            }
            catch (Exception ex) { dizionario = null; Fault.Catch(ex); }
            return dizionario;
        }

        public const String
            _ID_DIZIONARIO_ = "ID_DIZIONARIO",
            _DIZIONARIO_ = "DIZIONARIO",
            _NOME_TABELLA_ = "NOME_TABELLA";
    }
}
