/*
 * Reads the VOLUMI table of storage volumes and resolves where a volume, and an archive on it,
 * lives on disk. Volumi offers static helpers that open a short-lived recordset and return records
 * or a copied row. VolumiRecord.GetPath uses the computer-specific path from VolumiPc when that
 * path passes IdCheck, and otherwise the record's own path. It then appends an archive subfolder
 * read from an ini file on the volume. IdCheck validates a path by checking an id file on it
 * against SysCatDisco.
 */
using System;

using ValroVex;
using ValroVex.OS;

namespace ValroVex.EDM
{
    internal sealed class Volumi : EDMRecordset<Volumi, VolumiRecord>
    {
        #region [ Public Constant ]

        public const String _TABLE_ = "VOLUMI";

        #endregion

        #region [ Constructors ]

        public Volumi(EDMConfig config = null) : base(config, _TABLE_)
        {
            // SYS_CAT_DISCO is the disk id used by GetVolume, IdCheck and the computer-specific
            // lookup.
            IdColumn = VolumiRecord._SYS_CAT_DISCO_;
            DescColumn = VolumiRecord._SYS_CAT_DESCR_;
        }
        #endregion

        #region[ Public Methods ]

        /// <summary>
        /// Opens every row and returns them as an array inside an ActionNone scope. The recordset
        /// is disposed when the method returns.
        /// </summary>
        public static VolumiRecord[] GetVolumi(EDMConfig config)
        {
            using (Fault.ActionNone(FaultSeverity.Information))
            {
                using (var vol = new Volumi(config))
                {
                    vol.Open();

                    return vol.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns a copy of the row with the given disk id, or null when OpenRowById fails or
        /// finds nothing.
        /// </summary>
        public static VolumiRecord GetVolume(EDMConfig config, String id)
        {
            using (Fault.ActionNone(FaultSeverity.Information))
            {
                using (var vol = new Volumi(config))
                {
                    return vol.OpenRowById(id) && !vol.IsEmpty
                        ? vol.Row.Copy()
                        : null;
                }
            }
        }
        #endregion
    }

    internal sealed class VolumiRecord : EDMRecord<Volumi, VolumiRecord>
    {
        #region [ Public Constant ]

        public const String _SYS_CAT_DISCO_ = "SYS_CAT_DISCO";
        public const String _SYS_CAT_PATH_ = "SYS_CAT_PATH";
        public const String _SYS_CAT_DESCR_ = "SYS_CAT_DESCR";
        public const String _SYS_CAT_SIZE_ = "SYS_CAT_SIZE";
        public const String _SYS_CAT_FREE_ = "SYS_CAT_FREE";
        public const String _FLAG_PATH_ERR_ = "FLAG_PATH_ERR";

        /// <summary>
        /// File names and ini keys on the volume that IdCheck and GetPath read.
        /// </summary>
        private const String s_fileId = "AMCat.id";
        private const String s_nomeId = "ArchiMaster Cat ID";
        private const String s_ini = "AMPath.ini";
        private const String s_iniArchivio = "Archivio";
        private const String s_iniPath = "Path";
        #endregion

        #region [ Public Properties ]

        public String SysCatDisco
        {
            get { return (String)GetValue(_SYS_CAT_DISCO_); }
            set { SetValue(_SYS_CAT_DISCO_, value); }
        }

        public PathItem SysCatPath
        {
            get { return (PathItem)GetValue(_SYS_CAT_PATH_); }
            set { SetValue(_SYS_CAT_PATH_, value); }
        }

        public String SysCatDescr
        {
            get { return (String)GetValue(_SYS_CAT_DESCR_); }
            set { SetValue(_SYS_CAT_DESCR_, value); }
        }

        public Double SysCatSize
        {
            get { return (Double)GetValue(_SYS_CAT_SIZE_); }
            set { SetValue(_SYS_CAT_SIZE_, value); }
        }

        public Double SysCatFree
        {
            get { return (Double)GetValue(_SYS_CAT_FREE_); }
            set { SetValue(_SYS_CAT_FREE_, value); }
        }

        public Boolean FlagPathErr
        {
            get { return (Boolean)GetValue(_FLAG_PATH_ERR_); }
            set { SetValue(_FLAG_PATH_ERR_, value); }

        }
        #endregion

        #region [ Public Methods ]

        /// <summary>
        /// Builds a DiskID from SysCatDisco and checks it against the id file under path. A
        /// mismatch throws; any failure is reported through Fault.Catch with the path as context
        /// and returns false.
        /// </summary>
        public Boolean IdCheck(PathItem path)
        {
            Boolean ok = true;

            try
            {
                var di = new DiskID { Nome = s_nomeId, Id = SysCatDisco };
                if (!di.CheckFile(path.Append(s_fileId)))
                    throw new ArgumentException(String.Format("Percorso del disco '{0}' non valido", SysCatDisco));
            }
            catch (Exception e)
            {
                ok = false;
                Fault.Catch(e, path);
            }

            return ok;
        }

        #endregion

        #region [ Public Methods ]

        /// <summary>
        /// Tries the computer-specific path if it validates, then the record's path if that
        /// validates, and otherwise returns PathItem.Empty. With a non-blank serial, it loads the
        /// volume's ini file and appends the Path value found in the section named by the serial;
        /// for example, volume root R and serial S1 with Path=docs give R/docs.
        /// </summary>
        public PathItem GetPath(String seriale = null)
        {
            var path = PathItem.Empty;

            using (Fault.ActionNone(FaultSeverity.Information))
            {
                var vpc = VolumiPc.GetVolumePc(Config, this);
                if (vpc != null && IdCheck(vpc.SysCatPath))
                    path = vpc.SysCatPath;
                else if (IdCheck(SysCatPath))
                    path = SysCatPath;

                seriale = seriale.ValidTrimmedString();
                if (path.IsSet && seriale.Length > 0)
                {
                    var iniarc = new ConfigIni(path.Append(s_ini));
                    if (iniarc.Load())
                    {
                        var arc = iniarc.Section(seriale);
                        var apath = (PathItem)arc.GetValue(s_iniPath);
                        // Nothing is appended when the ini file fails to load or the Path value is
                        // not set.
                        if (apath.IsSet)
                            path = path.Append((String)apath);
                    }
                }
            }

            return path;
        }
        #endregion
    }

    /// <summary>
    /// Row holding a computer-specific path for a disk id.
    /// </summary>
    internal sealed class VolumiPcRecord : EDMRecord<VolumiPc, VolumiPcRecord>
    {
        public const string _COMPUTER_ = "COMPUTER";
        public const string _SYS_CAT_DISCO_ = "SYS_CAT_DISCO";
        public const string _SYS_CAT_PATH_ = "SYS_CAT_PATH";

        #region [ Public Properties ]

        public String Computer
        {
            get { return (String)GetValue(_COMPUTER_); }
            set { SetValue(_COMPUTER_, value); }
        }

        public String SysCatDisco
        {
            get { return (String)GetValue(_SYS_CAT_DISCO_); }
            set { SetValue(_SYS_CAT_DISCO_, value); }
        }

        public PathItem SysCatPath
        {
            get { return (PathItem)GetValue(_SYS_CAT_PATH_); }
            set { SetValue(_SYS_CAT_PATH_, value); }
        }
        #endregion
    }
}
