/*
 * Reads the DB_ELENCO table of archives and dossiers and builds per-user XML trees of archives
 * grouped by area. DbElenco narrows its query in OnOpening using the logged-in user's permission
 * flags and the archive or dossier type, then resets the flags, so PermessiUtente has to be set
 * while the recordset is closed and before each Open. GetArchiviXml caches the result in a profile
 * XML file. It rebuilds that file through ToXmlSection, which first writes the Aree tree, then
 * places each record under its area section and prunes areas left empty. The record classes map
 * table columns to typed properties.
 */
using System;
using System.Data;

using ValroVex.OS;
using ValroVex.Threading;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Classe di gestione tabella "DB_ELENCO"
    /// </summary>
    public sealed class DbElenco : EDMRecordset<DbElenco, DbElencoRecord>
    {
        #region [ Public Constant ]

        public const String _TABLE_ = "DB_ELENCO";
        /// <summary>
        /// Metadata key storing the user's SysLastViewUpd at build time. GetArchiviXml compares it
        /// with the current value to decide whether the cached file is stale.
        /// </summary>
        public const String VersionKey = "@TreeVersion";

        #endregion

        #region [ Private Fields ]

        /// <summary>
        /// Permission flags read by the next OnOpening. They are reset to ApriDb after every
        /// opening.
        /// </summary>
        private PermessiUtente m_permessi;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// SYS_SERIALE is the id column and ARCHIVIO the description column. Type decides in
        /// OnOpening whether dossiers or archives are selected.
        /// </summary>
        public DbElenco(EDMConfig config = null, DbElencoType type = DbElencoType.Archivi) : base(config, _TABLE_)
        {
            IdColumn = DbElencoRecord._SYS_SERIALE_;
            DescColumn = DbElencoRecord._ARCHIVIO_;

            Type = type;
            PermessiUtente = PermessiUtente.ApriDb;
        }

        /// <summary>
        /// Uses the default config together with the chosen type.
        /// </summary>
        public DbElenco(DbElencoType type) : this(null, type)
        {
        }

        #endregion


        #region [ Properties ]

        public DbElencoType Type
        {
            get; private set;
        }

        public PermessiUtente PermessiUtente
        {
            get { return m_permessi; }
            // The value is stored only when _ClosedOnlyException returns true; otherwise the field
            // keeps its previous flags.
            set { if (_ClosedOnlyException("PermessiUtente")) m_permessi = value; }
        }

        #endregion

        #region [ Static Methods ]

        /// <summary>
        /// Opens one row by serial and returns a copy of it, taken before the recordset is disposed
        /// at the end of the using block. A serial that is blank after trimming, or one with no
        /// matching row, throws inside the ActionThrow scope. The exception goes to Fault.Catch and
        /// null is returned. The wording of the blank-serial message follows the requested type.
        /// </summary>
        public static DbElencoRecord GetItem(EDMConfig config, String seriale, DbElencoType type = DbElencoType.Archivi)
        {
            DbElencoRecord row = null;

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    using (var el = new DbElenco(config, type))
                    {
                        seriale = seriale.ValidTrimmedString();
                        if (seriale.Length == 0)
                            throw new ArgumentException(String.Format("Il seriale {0} non è stato specificato", type==DbElencoType.Archivi ? "dell'archivio" : "del fascicolo"));

                        el.OpenRowById(seriale);
                        if (el.IsEmpty)
                            throw new ArgumentException(String.Format("Seriale '{0}' non trovato", seriale));
                        
                        row = el.Row.Copy();
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }

            return row;
        }

        #endregion

        #region [ Private Methods ]
        /// <summary>
        /// Prunes depth-first. Each subsection is cleaned before it is tested, so an area whose
        /// only content was empty sub-areas is removed too. Names are read once up front, so
        /// removing a section does not disturb the loop. The section passed in is never removed
        /// itself.
        /// </summary>
        private void RemoveEmptyAree(ConfigXmlSection section)
        {
            var keys = section.GetSectionNames();
            for (var i = 0; i < keys.Length; i++)
            {
                var s = section.Section(keys[i]);

                RemoveEmptyAree(s);
                if (Aree.SectionIsEmpty(s))
                    section.RemoveSection(keys[i]);
            }
        }
        #endregion

        #region [ Public Methods ]

        /// <summary>
        /// Proceeds only for an undisposed recordset of type Archivi and a non-null section; any
        /// failure returns false after Fault.Catch. Only rows already loaded into this recordset
        /// are written, so it must be opened first.
        /// </summary>
        public Boolean ToXmlSection(ConfigXmlSection section, Int32 area = AreeRecord.RootId)
        {
            Boolean ok = !IsDisposed && Type == DbElencoType.Archivi && section != null;

            if (ok)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        // The area tree is written first, sorted by area name, so the loop below
                        // can find a section for each area id.
                        using (var aree = new Aree(Config))
                        {
                            aree.Sort = AreeRecord._AREA_;
                            aree.Open();

                            aree.ToSection(section, area);
                        }

                        // For the root, archives whose area has no section fall back to the
                        // section written for area 0. For a sub-area there is no fallback, so
                        // archives outside that subtree are skipped.
                        var rootSection = area == AreeRecord.RootId ? section.Section((String)new Any(area, null)) : null;
                        
                        foreach (var rec in this)
                        {
                            // The first section named by the record's area id gets a key equal to
                            // the serial with the archive name as its value; for example, serial
                            // S1 in area 5 becomes S1=name under section "5".
                            var secs = section.FindSections((String)new Any(rec.IdArea, null));
                            var areaSection = secs.Length > 0 ? secs[0] : rootSection;
                            if (areaSection != null)
                                areaSection.SetValue(rec.SysSeriale, rec.Archivio);
                        }

                        // Runs last, so areas that received no archive are dropped from the
                        // output.
                        RemoveEmptyAree(section);
                    }
                }
                catch (Exception ex)
                {
                    ok = false;
                    Fault.Catch(ex);
                }
            }

            return ok;
        }

        
        /* solo archivi per cui sono impostati permessi */
        public static ConfigXml GetArchiviXml(EDMConfig config, PermessiUtente permessi = PermessiUtente.ApriDb, Int32 area = AreeRecord.RootId)
        {
            // Returns null when the user is not logged in or on any failure. Otherwise it returns
            // the cached or freshly rebuilt XML for the given permissions and area.
            ConfigXml xml = null;

            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    config.NotExistsException();

                    if (config.IsLogin)
                    {
                        var utente = config.Utente;

                        // Builds one cache file per user, permission set and area. Permissions
                        // become four lowercase hex digits and a non-root area is appended in hex;
                        // for example, permission value 3 with area 26 gives
                        // FileId_Elenco_0003_1a.xml in the profiles folder.
                        var fileName = String.Format("{0}_Elenco_{1}", utente.FileId, ((UInt32)permessi).ToString("x4"));
                        if (area != AreeRecord.RootId)
                            fileName += String.Format("_{0}", area.ToString("x"));

                        var path = config.DefaultPath(EDMDefaultPath.Profili);
                        var pi = path.Append(fileName);
                        var file = pi.AppendExtension("xml");

                        xml = new ConfigXml(file);
                        
                        // The file is rebuilt when it is missing or when its stored version is
                        // older than the user's last view update.
                        Boolean refresh = !file.FileExists();
                        if (!refresh)
                        {
                            xml.Load();
                            refresh = (DateTime)xml.GetValue(VersionKey) < utente.SysLastViewUpd;
                        }

                        if (refresh)
                        {
                            // Cleared first so that rebuilt content never mixes with sections from
                            // the previous build.
                            xml.Clear();
                            using (var el = new DbElenco(config))
                            {
                                // Set before Open, while the recordset is still closed, because
                                // the setter only accepts values in that state and OnOpening
                                // consumes them.
                                el.PermessiUtente = permessi;
                                
                                el.Sort = DbElencoRecord._ARCHIVIO_;
                                el.Open();

                                el.ToXmlSection(xml, area);
                            }

                            // Stamped after building so that later calls skip the rebuild until
                            // SysLastViewUpd moves forward.
                            xml.SetValue(VersionKey, utente.SysLastViewUpd);
                            xml.Save();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                xml = null;

                Fault.Catch(ex);
            }

            return xml;
        }

        public static ConfigXml GetArchiviXml(PermessiUtente permessi = PermessiUtente.ApriDb, Int32 area = AreeRecord.RootId)
        {
            // Passes a null config through to the main overload.
            return GetArchiviXml(null, permessi, area);
        }


        #endregion

        #region [ Overridden ]

        /// <summary>
        /// Puts the type and permission filter in front of any existing filter, except when a
        /// single row is being opened by id.
        /// </summary>
        protected override void OnOpening(TaskControl tc)
        {
            if (!IsOpenRow)
            {
                String f = "";
                // Without a login the filter becomes ForNoRows, so the recordset opens with no
                // rows.
                if (Config.IsLogin)
                {
                    bool fascicoli = Type == DbElencoType.Fascicoli;
                    if (!fascicoli)
                    {
                        // Adds one condition per permission flag set in m_permessi, skipping Tutti
                        // and Nessuno. Enum.GetValues also lists combined values, and HasFlag is
                        // true for those only when all their bits are set. Two flags mapped to
                        // columns A and B yield "([A] <> 0) AND ([B] <> 0)".
                        ParamCollection conditions = new ParamCollection(" AND ");
                        var ps = Enum.GetValues(typeof(PermessiUtente));
                        foreach (PermessiUtente p in ps)
                        {
                            if ((p != PermessiUtente.Tutti) && (p != PermessiUtente.Nessuno) && m_permessi.HasFlag(p))
                                conditions.Add(String.Format("([{0}] <> 0)", Permessi.ColumnName(p)));
                        }
                        // Keeps serials that have a DB_PERMESSI entry whose permission belongs to
                        // the current user and has every required column non-zero. With no
                        // conditions, no permission restriction is added.
                        if (conditions.Count > 0)
                           f = string.Format("SYS_SERIALE IN (SELECT [SYS_SERIALE] FROM [DB_PERMESSI] WHERE [ID_PERMESSO] IN (SELECT [ID_PERMESSO] FROM [PERMESSI] WHERE [ID_PERMESSO] IN (SELECT [ID_PERMESSO] FROM [UTENTE_PERMESSI] WHERE [ID_UTENTE] = {0}) AND {1}))", Config.Utente.Id, conditions.ToString());
                    }
                    // SYS_DOSSIER must be true for dossiers and false for archives. It is ANDed
                    // with the permission filter, which stays empty for dossiers.
                    f = QueryExpression.Concat(new QueryCondition(null).SetColumn("SYS_DOSSIER", QueryOperator.Equal, fascicoli), f, QueryJunction.And);
                }
                else
                    f = QueryCondition.ForNoRows;

                // The built filter is combined with AND with any filter the caller already set.
                m_filter = QueryExpression.Concat(f, m_filter, QueryJunction.And);
            }
            // Reset on every opening, single-row ones included, so a later Open without setting
            // PermessiUtente again uses ApriDb.
            m_permessi = PermessiUtente.ApriDb;

            base.OnOpening(tc);
        }

        /// <summary>
        /// When a layout is present, every column except ARCHIVIO (matched case-insensitively) is
        /// hidden, and ARCHIVIO fills the available width.
        /// </summary>
        protected override void OnOpen(TaskControl tc)
        {
            if (HasLayout)
            {
                Layout.Clear();
                foreach (DataColumn c in Columns)
                    if (!c.ColumnName.EqualsNoCase(DbElencoRecord._ARCHIVIO_))
                        Layout[c].IsVisible = false;
                    else
                        Layout[c].WidthType = ColumnLayoutWidthType.Fill;
            }

            base.OnOpen(tc);
        }

        #endregion
    }

    /// <summary>
    /// Row of a per-computer table that holds a document path for each serial and computer.
    /// </summary>
    internal sealed class DbElencoPCRecord : EDMRecord<DbElencoPC, DbElencoPCRecord>
    {
        public const string _COMPUTER_ = "COMPUTER";
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _SYS_PATH_DOCS_ = "SYS_PATH_DOCS";

        public String Computer
        {
            get { return (String)GetValue(_COMPUTER_); }
            set { SetValue(_COMPUTER_, value); }
        }

        public String SysSeriale
        {
            get { return (String)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }

        public PathItem SysPathDocs
        {
            get { return (PathItem)GetValue(_SYS_PATH_DOCS_); }
            set { SetValue(_SYS_PATH_DOCS_, value); }
        }

    }

    /// <summary>
    /// Classe di riga di tabella "DB_ELENCO"
    /// </summary>
    public sealed class DbElencoRecord : EDMRecord<DbElenco, DbElencoRecord>
    {
        /// <summary>
        /// Column names of DB_ELENCO. DbElenco uses SYS_SERIALE as its id, ARCHIVIO as its
        /// description, sort and only visible column, and SYS_DOSSIER in its opening filter.
        /// </summary>
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _ID_AREA_ = "ID_AREA";
        public const string _ID_CLASSE_ = "ID_CLASSE";
        public const string _ID_UTENTE_ = "ID_UTENTE";
        public const string _CREAZIONE_ = "CREAZIONE";
        public const string _ARCHIVIO_ = "ARCHIVIO";
        public const string _SYS_DOSSIER_ = "SYS_DOSSIER";
        public const string _SYS_AUTOUPD_ = "SYS_AUTOUPD";
        public const string _SYS_VERSIONE_ = "SYS_VERSIONE";
        public const string _SYS_PATH_DOCS_ = "SYS_PATH_DOCS";
        public const string _SYS_READONLY_ = "SYS_READONLY";
        public const string _SYS_LOCKED_ = "SYS_LOCKED";
        public const string _SYS_LOCKED_NOTE_ = "SYS_LOCKED_NOTE";
        public const string _SYS_PROPERTY_ = "SYS_PROPERTY";
        public const string _SYS_AIPA_RESTRICT_ = "SYS_AIPA_RESTRICT";
        public const string _SYS_AIPA_USER_ID_ = "SYS_AIPA_USER_ID";
        public const string _SYS_AIPA_SIGN_ALL_FILES_ = "SYS_AIPA_SIGN_ALL_FILES";
        public const string _SYS_AIPA_FILES_OK_ = "SYS_AIPA_FILES_OK";
        public const string _SYS_AIPA_FILES_KO_ = "SYS_AIPA_FILES_KO";
        public const string _SYS_AIPA_LOCATION_ = "SYS_AIPA_LOCATION";
        public const string _SYS_INDEX_DESCR_ = "SYS_INDEX_DESCR";
        public const string _SYS_DB_SECRET_ = "SYS_DB_SECRET";
        public const string _SYS_USER_SECRET_ = "SYS_USER_SECRET";
        public const string _SYS_QUERY_ = "SYS_QUERY";
        public const string _SYS_FIRMA_CONT_ = "SYS_FIRMA_CONT";
        public const string _SYS_FILTRO_INT_ = "SYS_FILTRO_INT";
        public const string _MAIL_DA_ = "MAIL_DA";
        public const string _MAIL_DA_ADDR_ = "MAIL_DA_ADDR";
        public const string _MAIL_A_ = "MAIL_A";
        public const string _MAIL_A_ADDR_ = "MAIL_A_ADDR";
        public const string _MAIL_OGGETTO_ = "MAIL_OGGETTO";
        public const string _MAIL_DATA_ = "MAIL_DATA";
        public const string _MAIL_CC_ = "MAIL_CC";
        public const string _MAIL_PROTO_DATA_ = "MAIL_PROTO_DATA";
        public const string _SYS_WEB_ = "SYS_WEB";
        
        public const string _ANNUALE_ = "ANNUALE";
        public const string _ANNO_ = "ANNO";
        public const string _PIVA_ = "PIVA";
        public const string _CODFIS_ = "CODFIS";
        public const string _TIPO_ARCH_ = "TIPO_ARCH";
        public const string _SYS_REGISTRO_ = "SYS_REGISTRO";
        public const string _SYS_RESPCONS_ = "SYS_RESPCONS";
        public const string _SYS_CODLUOGO_ = "SYS_CODLUOGO";
        public const string _SYS_INTTRASM_ = "SYS_INTTRASM";
        public const string _SYS_IMPEGNONUM_ = "SYS_IMPEGNONUM";
        public const string _SYS_IMPEGNODATA_ = "SYS_IMPEGNODATA";
        public const string _SYS_IMPSOGGETTOOBBL_ = "SYS_IMPSOGGETTOOBBL";
        public const string _FLAG_RESPLOOKUP_ = "FLAG_RESPLOOKUP";
        public const string _PROTOCOLLO_ = "PROTOCOLLO";
        public const string _ANNO_SUCC_ = "ANNO_SUCC";
        public const string _SERIALE_SUCC_ = "SERIALE_SUCC";

        #region Properties
        /// <summary>
        /// Key of the row. GetItem opens rows by it and ToXmlSection uses it as the key name under
        /// each area.
        /// </summary>
        public String SysSeriale
        {
            get { return (String)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }

        /// <summary>
        /// ToXmlSection matches this value against the area section names.
        /// </summary>
        public Int32 IdArea
        {
            get { return (Int32)GetValue(_ID_AREA_); }
            set { SetValue(_ID_AREA_, value); }
        }

        public Int32 IdClasse
        {
            get { return (Int32)GetValue(_ID_CLASSE_); }
            set { SetValue(_ID_CLASSE_, value); }
        }

        public Int32 IdUtente
        {
            get { return (Int32)GetValue(_ID_UTENTE_); }
            set { SetValue(_ID_UTENTE_, value); }
        }

        public DateTime Creazione
        {
            get { return (DateTime)GetValue(_CREAZIONE_); }
            set { SetValue(_CREAZIONE_, value); }
        }

        /// <summary>
        /// ToXmlSection writes this value under each serial, and GetArchiviXml sorts the rows by
        /// it.
        /// </summary>
        public String Archivio
        {
            get { return (String)GetValue(_ARCHIVIO_); }
            set { SetValue(_ARCHIVIO_, value); }
        }

        /// <summary>
        /// True marks a dossier row. OnOpening filters on it according to Type.
        /// </summary>
        public Boolean SysDossier
        {
            get { return (Boolean)GetValue(_SYS_DOSSIER_); }
            set { SetValue(_SYS_DOSSIER_, value); }
        }

        public Boolean SysAutoUpd
        {
            get { return (Boolean)GetValue(_SYS_AUTOUPD_); }
            set { SetValue(_SYS_AUTOUPD_, value); }
        }

        public Int32 SysVersione
        {
            get { return (Int32)GetValue(_SYS_VERSIONE_); }
            set { SetValue(_SYS_VERSIONE_, value); }
        }

        public PathItem SysPathDocs
        {
            get { return (PathItem)GetValue(_SYS_PATH_DOCS_); }
            set { SetValue(_SYS_PATH_DOCS_, value); }
        }

        public Boolean SysReadonly
        {
            get { return (Boolean)GetValue(_SYS_READONLY_); }
            set { SetValue(_SYS_READONLY_, value); }
        }

        public Boolean SysLocked
        {
            get { return (Boolean)GetValue(_SYS_LOCKED_); }
            set { SetValue(_SYS_LOCKED_, value); }
        }

        public String SysLockedNote
        {
            get { return (String)GetValue(_SYS_LOCKED_NOTE_); }
            set { SetValue(_SYS_LOCKED_NOTE_, value); }
        }

        public String SysProperty
        {
            get { return (String)GetValue(_SYS_PROPERTY_); }
            set { SetValue(_SYS_PROPERTY_, value); }
        }

        public Boolean SysAipaRestrict
        {
            get { return (Boolean)GetValue(_SYS_AIPA_RESTRICT_); }
            set { SetValue(_SYS_AIPA_RESTRICT_, value); }
        }

        public Int32 SysAipaUserId
        {
            get { return (Int32)GetValue(_SYS_AIPA_USER_ID_); }
            set { SetValue(_SYS_AIPA_USER_ID_, value); }
        }

        public Boolean SysAipaSignAllFiles
        {
            get { return (Boolean)GetValue(_SYS_AIPA_SIGN_ALL_FILES_); }
            set { SetValue(_SYS_AIPA_SIGN_ALL_FILES_, value); }
        }

        public String SysAipaFilesOk
        {
            get { return (String)GetValue(_SYS_AIPA_FILES_OK_); }
            set { SetValue(_SYS_AIPA_FILES_OK_, value); }
        }

        public String SysAipaFilesKo
        {
            get { return (String)GetValue(_SYS_AIPA_FILES_KO_); }
            set { SetValue(_SYS_AIPA_FILES_KO_, value); }
        }

        public Int32 SysAipaLocation
        {
            get { return (Int32)GetValue(_SYS_AIPA_LOCATION_); }
            set { SetValue(_SYS_AIPA_LOCATION_, value); }
        }

        public String SysIndexDescr
        {
            get { return (String)GetValue(_SYS_INDEX_DESCR_); }
            set { SetValue(_SYS_INDEX_DESCR_, value); }
        }

        public Boolean SysDbSecret
        {
            get { return (Boolean)GetValue(_SYS_DB_SECRET_); }
            set { SetValue(_SYS_DB_SECRET_, value); }
        }

        public Boolean SysUserSecret
        {
            get { return (Boolean)GetValue(_SYS_USER_SECRET_); }
            set { SetValue(_SYS_USER_SECRET_, value); }
        }

        public Boolean SysQuery
        {
            get { return (Boolean)GetValue(_SYS_QUERY_); }
            set { SetValue(_SYS_QUERY_, value); }
        }

        public Boolean SysFirmaCont
        {
            get { return (Boolean)GetValue(_SYS_FIRMA_CONT_); }
            set { SetValue(_SYS_FIRMA_CONT_, value); }
        }

        public Boolean SysFiltroInt
        {
            get { return (Boolean)GetValue(_SYS_FILTRO_INT_); }
            set { SetValue(_SYS_FILTRO_INT_, value); }
        }

        public String MailDa
        {
            get { return (String)GetValue(_MAIL_DA_); }
            set { SetValue(_MAIL_DA_, value); }
        }

        public String MailDaAddr
        {
            get { return (String)GetValue(_MAIL_DA_ADDR_); }
            set { SetValue(_MAIL_DA_ADDR_, value); }
        }

        public String MailA
        {
            get { return (String)GetValue(_MAIL_A_); }
            set { SetValue(_MAIL_A_, value); }
        }

        public String MailAAddr
        {
            get { return (String)GetValue(_MAIL_A_ADDR_); }
            set { SetValue(_MAIL_A_ADDR_, value); }
        }

        public String MailOggetto
        {
            get { return (String)GetValue(_MAIL_OGGETTO_); }
            set { SetValue(_MAIL_OGGETTO_, value); }
        }

        public String MailData
        {
            get { return (String)GetValue(_MAIL_DATA_); }
            set { SetValue(_MAIL_DATA_, value); }
        }

        public String MailCC
        {
            get { return (String)GetValue(_MAIL_CC_); }
            set { SetValue(_MAIL_CC_, value); }
        }

        public String MailProtoData
        {
            get { return (String)GetValue(_MAIL_PROTO_DATA_); }
            set { SetValue(_MAIL_PROTO_DATA_, value); }
        }

        public Boolean SysWeb
        {
            get { return (Boolean)GetValue(_SYS_WEB_); }
            set { SetValue(_SYS_WEB_, value); }
        }

        public Boolean Annuale
        {
            get { return (Boolean)GetValue(_ANNUALE_); }
            set { SetValue(_ANNUALE_, value); }
        }

        /// <summary>
        /// This value and AnnoSucc are read as Int16, not Int32.
        /// </summary>
        public Int16 Anno
        {
            get { return (Int16)GetValue(_ANNO_); }
            set { SetValue(_ANNO_, value); }
        }

        public String PIVA
        {
            get { return (String)GetValue(_PIVA_); }
            set { SetValue(_PIVA_, value); }
        }

        public String CodFis
        {
            get { return (String)GetValue(_CODFIS_); }
            set { SetValue(_CODFIS_, value); }
        }

        public Int32 TipoArch
        {
            get { return (Int32)GetValue(_TIPO_ARCH_); }
            set { SetValue(_TIPO_ARCH_, value); }
        }

        public Int32 SysRegistro
        {
            get { return (Int32)GetValue(_SYS_REGISTRO_); }
            set { SetValue(_SYS_REGISTRO_, value); }
        }

        public Int32 SysRespCons
        {
            get { return (Int32)GetValue(_SYS_RESPCONS_); }
            set { SetValue(_SYS_RESPCONS_, value); }
        }

        public Int32 SysCodLuogo
        {
            get { return (Int32)GetValue(_SYS_CODLUOGO_); }
            set { SetValue(_SYS_CODLUOGO_, value); }
        }

        public Int32 SysIntTrasm
        {
            get { return (Int32)GetValue(_SYS_INTTRASM_); }
            set { SetValue(_SYS_INTTRASM_, value); }
        }

        public Int32 SysImpegnoNum
        {
            get { return (Int32)GetValue(_SYS_IMPEGNONUM_); }
            set { SetValue(_SYS_IMPEGNONUM_, value); }
        }

        public DateTime SysImpegnoData
        {
            get { return (DateTime)GetValue(_SYS_IMPEGNODATA_); }
            set { SetValue(_SYS_IMPEGNODATA_, value); }
        }

        public Int32 SysImpSoggettoObbl
        {
            get { return (Int32)GetValue(_SYS_IMPSOGGETTOOBBL_); }
            set { SetValue(_SYS_IMPSOGGETTOOBBL_, value); }
        }

        public Boolean FlagRespLookup
        {
            get { return (Boolean)GetValue(_FLAG_RESPLOOKUP_); }
            set { SetValue(_FLAG_RESPLOOKUP_, value); }
        }

        public Boolean Protocollo
        {
            get { return (Boolean)GetValue(_PROTOCOLLO_); }
            set { SetValue(_PROTOCOLLO_, value); }
        }

        public Int16 AnnoSucc
        {
            get { return (Int16)GetValue(_ANNO_SUCC_); }
            set { SetValue(_ANNO_SUCC_, value); }
        }

        public String SerialeSucc
        {
            get { return (String)GetValue(_SERIALE_SUCC_); }
            set { SetValue(_SERIALE_SUCC_, value); }
        }
        #endregion
    }
    /// <summary>
    /// Row linking a serial to a user id.
    /// </summary>
    internal sealed class DbElencoUtentiCNIPARecord : EDMRecord<DbElencoUtentiCNIPA, DbElencoUtentiCNIPARecord>
    {
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _ID_UTENTE_ = "ID_UTENTE";

        public String SysSeriale
        {
            get { return (String)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }
        public Int32 IdUtente
        {
            get { return (Int32)GetValue(_ID_UTENTE_); }
            set { SetValue(_ID_UTENTE_, value); }
        }
    }

}
